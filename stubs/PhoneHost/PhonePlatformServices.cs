// Stand-in for the Android host: Xamarin.Forms.Platform.Android's AndroidPlatformServices
// (Device.PlatformServices on a phone), answering as an Android phone would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
	/// <summary>
	/// The platform services Xamarin.Forms asks the phone for: the UI thread, timers, the animation
	/// ticker, font sizes, the size of native controls, hashing, files, web streams and URIs.
	/// </summary>
	internal sealed class PhonePlatformServices : IPlatformServices
	{
		#region Fields

		/// <summary>Average glyph width and line height, as fractions of the font size (Roboto on Android).</summary>
		private const double CharacterWidth = 0.55;
		private const double LineHeight = 1.2;

		private static readonly HttpClient m_HttpClient = new HttpClient();

		private readonly PhoneMainThread m_MainThread;
		private readonly PhoneTicker m_Ticker;
		private Assembly[] m_Assemblies;

		#endregion

		#region Constructor

		/// <summary>Creates the services on the given UI thread and ticker.</summary>
		public PhonePlatformServices(PhoneMainThread mainThread, PhoneTicker ticker)
		{
			m_MainThread = mainThread;
			m_Ticker = ticker;
		}

		#endregion

		#region Properties

		/// <inheritdoc/>
		public bool IsInvokeRequired => m_MainThread.IsInvokeRequired;

		/// <inheritdoc/>
		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		/// <inheritdoc/>
		public string RuntimePlatform => Device.Android;

		#endregion

		#region Methods

		/// <inheritdoc/>
		public void BeginInvokeOnMainThread(Action action)
		{
			m_MainThread.BeginInvoke(action);
		}

		/// <inheritdoc/>
		public Ticker CreateTicker()
		{
			return m_Ticker;
		}

		/// <summary>
		/// The app's assemblies. On the phone every assembly of the package is loaded; here they load
		/// on first use, so the ones the loaded assemblies reference are loaded first (DependencyService
		/// looks for [assembly: Dependency] in these).
		/// </summary>
		public Assembly[] GetAssemblies()
		{
			if (m_Assemblies == null)
			{
				Queue<Assembly> pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
				HashSet<string> seen = new HashSet<string>(pending.Select(a => a.GetName().Name));
				while (pending.Count > 0)
				{
					foreach (AssemblyName reference in pending.Dequeue().GetReferencedAssemblies())
					{
						if (!seen.Add(reference.Name) || IsFrameworkAssembly(reference.Name))
							continue;
						try
						{
							pending.Enqueue(Assembly.Load(reference));
						}
						catch (Exception e) when (e is FileNotFoundException || e is FileLoadException || e is BadImageFormatException)
						{
						}
					}
				}
				m_Assemblies = AppDomain.CurrentDomain.GetAssemblies();
			}
			return m_Assemblies;
		}

		/// <inheritdoc/>
		public string GetHash(string input)
		{
			return GetMD5Hash(input);
		}

		/// <inheritdoc/>
		public string GetMD5Hash(string input)
		{
			using (MD5 md5 = MD5.Create())
				return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
		}

		/// <summary>Android's sizes (sp) for each named size.</summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Default:
					return typeof(Button).IsAssignableFrom(targetElementType) ? 14
						: typeof(InputView).IsAssignableFrom(targetElementType) ? 18
						: 14;
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Title: return 24;
				default: throw new ArgumentOutOfRangeException(nameof(size));
			}
		}

		/// <summary>Android knows no named colours beyond its theme's; Forms then uses its defaults.</summary>
		public Color GetNamedColor(string name)
		{
			return Color.Default;
		}

		/// <summary>
		/// The size a native control would ask for: text controls from their text's length and font
		/// size (wrapping labels to the width given), others a fixed size as Android's controls have.
		/// </summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			double fontSize = FontSizeOf(view);
			switch (view)
			{
				case Label label:
					bool wraps = label.LineBreakMode == LineBreakMode.WordWrap || label.LineBreakMode == LineBreakMode.CharacterWrap;
					return new SizeRequest(MeasureText(label.FormattedText?.ToString() ?? label.Text, fontSize, widthConstraint, wraps, label.MaxLines));
				case Button button:
					return new SizeRequest(Pad(MeasureText(button.Text, fontSize, widthConstraint - 32, false, 1), 32, 24, 88, 48));
				case InputView input:
					string text = string.IsNullOrEmpty(input.Text) ? input.Placeholder : input.Text;
					return new SizeRequest(Pad(MeasureText(text, fontSize, widthConstraint - 8, input is Editor, -1), 8, 24, 48, 48));
				case Picker picker:
					return new SizeRequest(Pad(MeasureText((picker.SelectedItem ?? picker.Title)?.ToString(), fontSize, widthConstraint - 8, false, 1), 8, 24, 48, 48));
				case DatePicker datePicker:
					return new SizeRequest(Pad(MeasureText(datePicker.Date.ToString(datePicker.Format), fontSize, widthConstraint - 8, false, 1), 8, 24, 48, 48));
				case TimePicker timePicker:
					return new SizeRequest(Pad(MeasureText(DateTime.Today.Add(timePicker.Time).ToString(timePicker.Format), fontSize, widthConstraint - 8, false, 1), 8, 24, 48, 48));
				case Switch _:
					return new SizeRequest(new Size(52, 32));
				case CheckBox _:
					return new SizeRequest(new Size(32, 32));
				case ActivityIndicator _:
					return new SizeRequest(new Size(48, 48));
				case ProgressBar _:
					return new SizeRequest(new Size(Fill(widthConstraint, 100), 4));
				case Slider _:
					return new SizeRequest(new Size(Fill(widthConstraint, 100), 32));
				case WebView _:
					return new SizeRequest(new Size(Fill(widthConstraint, PhonePlatform.ScreenSize.Width), Fill(heightConstraint, PhonePlatform.ScreenSize.Height)));
				case Image _:
				case ImageButton _:
					return new SizeRequest(new Size(100, 100));
				default:
					return new SizeRequest(new Size(40, 40));
			}
		}

		/// <inheritdoc/>
		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			HttpResponseMessage response = await m_HttpClient.GetAsync(uri, cancellationToken).ConfigureAwait(false);
			if (!response.IsSuccessStatusCode)
				return null;
			return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
		}

		/// <inheritdoc/>
		public IIsolatedStorageFile GetUserStoreForApplication()
		{
			return new PhoneIsolatedStorage(Path.Combine(PhonePlatform.StateDirectory, "isolated"));
		}

		/// <summary>Opens a URI in another app: here it is recorded and shown on the screen.</summary>
		public void OpenUriAction(Uri uri)
		{
			PhonePlatform.RecordOpenedUri(uri);
		}

		/// <inheritdoc/>
		public void QuitApplication()
		{
			PhonePlatform.RequestQuit();
		}

		/// <inheritdoc/>
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			m_MainThread.StartTimer(interval, callback);
		}

		/// <summary>The font size of a text control, or Android's default.</summary>
		private static double FontSizeOf(VisualElement view)
		{
			return view.GetType().GetProperty("FontSize")?.GetValue(view) is double size && size > 0 ? size : 14;
		}

		/// <summary>Text measured line by line, wrapped to the width if it wraps, else cut to it.</summary>
		private static Size MeasureText(string text, double fontSize, double widthConstraint, bool wraps, int maxLines)
		{
			double glyph = fontSize * CharacterWidth;
			double width = 0;
			int lines = 0;
			foreach (string line in (text ?? string.Empty).Split('\n'))
			{
				double lineWidth = line.TrimEnd('\r').Length * glyph;
				if (wraps && widthConstraint > 0 && lineWidth > widthConstraint)
				{
					lines += (int)Math.Ceiling(lineWidth / widthConstraint);
					lineWidth = widthConstraint;
				}
				else
				{
					lines++;
				}
				width = Math.Max(width, Math.Min(lineWidth, Math.Max(widthConstraint, 0)));
			}
			if (maxLines > 0)
				lines = Math.Min(lines, maxLines);
			return new Size(Math.Ceiling(width), Math.Ceiling(lines * fontSize * LineHeight));
		}

		/// <summary>A control's size: its content plus padding, at least its minimum size.</summary>
		private static Size Pad(Size content, double horizontal, double vertical, double minimumWidth, double minimumHeight)
		{
			return new Size(Math.Max(content.Width + horizontal, minimumWidth), Math.Max(content.Height + vertical, minimumHeight));
		}

		/// <summary>The whole constraint when it is finite, else the given size.</summary>
		private static double Fill(double constraint, double otherwise)
		{
			return double.IsInfinity(constraint) ? otherwise : constraint;
		}

		/// <summary>Assemblies of the runtime itself, which hold no app code.</summary>
		private static bool IsFrameworkAssembly(string name)
		{
			return name == "mscorlib" || name == "netstandard" || name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal);
		}

		#endregion
	}
}
