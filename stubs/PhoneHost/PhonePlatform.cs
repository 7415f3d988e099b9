// Stand-in for the Android host: what Xamarin.Forms.Forms.Init and Xamarin.Forms.Platform.Android's
// Platform do on a phone (platform services, renderers' part in layout, page lifecycle, dialogs).
// Used by the host program and by the tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
	/// <summary>
	/// The Xamarin.Forms platform of the phone stand-in. <see cref="Init"/> installs it; then the
	/// thread that pumps it (<see cref="Pump"/>, <see cref="RunUntil"/>) is the phone's UI thread:
	/// queued work, timers and animations run there, the shown pages get Appearing/Disappearing and
	/// are laid out on the screen, and the page's alerts, action sheets and prompts wait in
	/// <see cref="Dialogs"/> for an answer.
	/// </summary>
	/// <remarks>
	/// Xamarin.Forms' statics are process-wide, so there is one platform per process. Tests call
	/// <see cref="Init"/> at their start (it binds the calling thread) and drive the app with
	/// <see cref="RunUntil"/> from that thread.
	/// </remarks>
	public static class PhonePlatform
	{
		#region Fields

		/// <summary>The environment setting naming the folder that keeps the app's state between runs.</summary>
		public const string StateDirectoryVariable = "PRIROTIX_STATE_DIR";

		/// <summary>The screen in dp (a common Android phone), where the shown pages are laid out.</summary>
		public static readonly Size ScreenSize = new Size(360, 640);

		/// <summary>How long the UI thread waits between frames while nothing is queued.</summary>
		private static readonly TimeSpan m_FrameTime = TimeSpan.FromMilliseconds(16);

		private static readonly object m_Subscriber = new object();
		private static readonly List<PhoneDialog> m_Dialogs = new List<PhoneDialog>();
		private static readonly List<Uri> m_OpenedUris = new List<Uri>();
		private static PhoneMainThread m_MainThread;
		private static PhoneTicker m_Ticker;
		private static Application m_Application;
		private static List<Page> m_ShownPages = new List<Page>();
		private static bool m_IsQuitRequested;

		#endregion

		#region Properties

		/// <summary>
		/// The folder that keeps the app's state (Application.Properties, the private file store):
		/// the PRIROTIX_STATE_DIR setting, else PriroTix/state under the temp folder. Read at each use.
		/// </summary>
		public static string StateDirectory
		{
			get
			{
				string directory = Environment.GetEnvironmentVariable(StateDirectoryVariable);
				return string.IsNullOrEmpty(directory) ? Path.Combine(Path.GetTempPath(), "PriroTix", "state") : directory;
			}
		}

		/// <summary>
		/// The pages shown over the current page by the app's popup navigation, bottom first. The app's
		/// part of the host sets it; they are shown, laid out and sent Appearing as pages are.
		/// </summary>
		public static Func<IEnumerable<Page>> PopupStack { get; set; }

		/// <summary>
		/// The pages on the screen, outermost first: the top modal page (else the main page) and the
		/// current pages of its navigation and tabbed pages, then each popup likewise.
		/// </summary>
		public static IReadOnlyList<Page> ShownPages => FindShownPages();

		/// <summary>The page the user sees and touches: the top popup, else the innermost shown page; null before there is one.</summary>
		public static Page CurrentPage => FindShownPages().LastOrDefault();

		/// <summary>The open dialogs, oldest first; the last one is on top.</summary>
		public static IReadOnlyList<PhoneDialog> Dialogs => m_Dialogs;

		/// <summary>The dialog on top of the screen, or null.</summary>
		public static PhoneDialog Dialog => m_Dialogs.LastOrDefault();

		/// <summary>The URIs the app asked the phone to open (Device.OpenUri), oldest first.</summary>
		public static IReadOnlyList<Uri> OpenedUris => m_OpenedUris;

		/// <summary>True once the app asked to quit (Application.Quit).</summary>
		public static bool IsQuitRequested => m_IsQuitRequested;

		/// <summary>True while nothing is queued on the UI thread and no animation runs.</summary>
		public static bool IsIdle => m_MainThread != null && !m_MainThread.HasWork && !m_Ticker.IsRunning;

		#endregion

		#region Methods

		/// <summary>
		/// Installs the platform (once per process) and makes the calling thread the UI thread:
		/// Device.PlatformServices, Device.Info, the ticker, the phone idiom, the system resources,
		/// the properties store and the dialogs.
		/// </summary>
		public static void Init()
		{
			if (m_MainThread == null)
			{
				NewUiThread();
				Device.Info = new PhoneDeviceInfo();
				Device.SetIdiom(TargetIdiom.Phone);
				DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
				DependencyService.Register<IDeserializer, PhonePropertiesStore>();
				SubscribeDialogs();
			}
			m_MainThread.Bind();
		}

		/// <summary>A new UI thread and animation clock for Xamarin.Forms (Device.PlatformServices, Ticker.Default).</summary>
		private static void NewUiThread()
		{
			m_MainThread = new PhoneMainThread();
			m_Ticker = new PhoneTicker();
			Device.PlatformServices = new PhonePlatformServices(m_MainThread, m_Ticker);
			Ticker.SetDefault(m_Ticker);
		}

		/// <summary>
		/// Listens for the pages' alerts, action sheets and prompts (again, if a test cleared the
		/// process's messages between apps).
		/// </summary>
		private static void SubscribeDialogs()
		{
			MessagingCenter.Unsubscribe<Page, AlertArguments>(m_Subscriber, Page.AlertSignalName);
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(m_Subscriber, Page.ActionSheetSignalName);
			MessagingCenter.Unsubscribe<Page, PromptArguments>(m_Subscriber, Page.PromptSignalName);
			MessagingCenter.Subscribe<Page, AlertArguments>(m_Subscriber, Page.AlertSignalName, (page, arguments) => OpenDialog(PhoneDialog.ForAlert(page, arguments)));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(m_Subscriber, Page.ActionSheetSignalName, (page, arguments) => OpenDialog(PhoneDialog.ForActionSheet(page, arguments)));
			MessagingCenter.Subscribe<Page, PromptArguments>(m_Subscriber, Page.PromptSignalName, (page, arguments) => OpenDialog(PhoneDialog.ForPrompt(page, arguments)));
		}

		/// <summary>
		/// Forgets what the previous app left on the phone: queued work, timers, dialogs, opened URIs
		/// and shown pages, as when its process ended. For a test that starts a new app. The UI thread
		/// and animation clock are new ones, so work of the previous app that comes back later (an
		/// await on a request still under way) and its running animations stay with the old ones,
		/// which no longer run.
		/// </summary>
		public static void Reset()
		{
			Init();
			SubscribeDialogs();
			m_MainThread.Clear();
			NewUiThread();
			m_MainThread.Bind();
			m_Dialogs.Clear();
			m_OpenedUris.Clear();
			ForgetShownPages();
			m_Application = null;
			m_IsQuitRequested = false;
		}

		/// <summary>
		/// One turn of the UI thread, on the calling thread: runs the queued work and due timers,
		/// sends a frame to the running animations, then shows the current pages. Returns true if
		/// any work ran.
		/// </summary>
		public static bool Pump()
		{
			if (m_MainThread == null)
				throw new InvalidOperationException("PhonePlatform.Init has not been called.");
			if (m_MainThread.IsInvokeRequired)
				m_MainThread.Bind();
			bool ran = m_MainThread.RunPending();
			m_Ticker.Tick();
			ShowPages();
			return ran;
		}

		/// <summary>
		/// Pumps the UI thread until <paramref name="condition"/> holds (checked after each pump) or
		/// <paramref name="timeout"/> has passed. Returns whether the condition held.
		/// </summary>
		public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (true)
			{
				Pump();
				if (condition())
					return true;
				TimeSpan left = timeout - watch.Elapsed;
				if (left <= TimeSpan.Zero)
					return false;
				if (!m_MainThread.HasWork)
					m_MainThread.Wait(left < m_FrameTime ? left : m_FrameTime);
			}
		}

		/// <summary>Pumps until nothing is queued and no animation runs, or the timeout passed. Returns whether it got idle.</summary>
		public static bool RunUntilIdle(TimeSpan timeout)
		{
			return RunUntil(() => IsIdle, timeout);
		}

		/// <summary>
		/// Starts an app as Android's activity does: installs the platform (dropping what an app
		/// started before left), creates the app (LoadApplication), hands it the link the activity was
		/// opened with, if any, then starts it (OnStart). Returns the app.
		/// </summary>
		public static Application StartApplication(Func<Application> createApplication, Uri appLink = null)
		{
			Reset();
			Application application = createApplication();
			if (appLink != null)
				application.SendOnAppLinkRequestReceived(appLink);
			application.SendStart();
			return application;
		}

		/// <summary>Records a URI the app opened (Device.OpenUri).</summary>
		internal static void RecordOpenedUri(Uri uri)
		{
			m_OpenedUris.Add(uri);
		}

		/// <summary>Notes that the app asked to quit.</summary>
		internal static void RequestQuit()
		{
			m_IsQuitRequested = true;
		}

		/// <summary>Takes an answered dialog off the screen.</summary>
		internal static void CloseDialog(PhoneDialog dialog)
		{
			m_Dialogs.Remove(dialog);
		}

		/// <summary>Puts a dialog a page asked for on the screen.</summary>
		private static void OpenDialog(PhoneDialog dialog)
		{
			m_Dialogs.Add(dialog);
		}

		/// <summary>
		/// Brings the screen up to date as the Android platform does when pages change: pages newly
		/// shown get their elements platform-enabled and Appearing, pages no longer shown get
		/// Disappearing, and the shown pages are laid out on the screen.
		/// </summary>
		private static void ShowPages()
		{
			if (Application.Current != m_Application)
			{
				ForgetShownPages();
				m_Application = Application.Current;
			}

			List<Page> shown = FindShownPages();
			List<Page> hidden = m_ShownPages.Where(page => !shown.Contains(page)).Reverse().ToList();
			List<Page> added = shown.Where(page => !m_ShownPages.Contains(page)).ToList();
			m_ShownPages = shown;

			foreach (Page page in hidden)
			{
				page.DescendantAdded -= OnDescendantAdded;
				page.SendDisappearing();
			}
			foreach (Page page in added)
			{
				EnablePlatform(page);
				page.DescendantAdded += OnDescendantAdded;
			}
			foreach (Page page in added)
				page.SendAppearing();

			Rectangle screen = new Rectangle(Point.Zero, ScreenSize);
			foreach (Page page in shown)
			{
				bool isRoot = !(page.Parent is Page);
				if (isRoot ? page.Bounds != screen : page.Width <= 0 || page.Height <= 0)
					page.Layout(screen);
			}
		}

		/// <summary>Drops the shown pages without sending them anything (their app is gone).</summary>
		private static void ForgetShownPages()
		{
			foreach (Page page in m_ShownPages)
				page.DescendantAdded -= OnDescendantAdded;
			m_ShownPages = new List<Page>();
		}

		/// <summary>
		/// Gives an element and all it holds their native controls, as the renderers do for what is
		/// shown (Xamarin.Forms measures and lays out only elements that have one). Shown pages get
		/// this by themselves; it is for views shown outside them.
		/// </summary>
		public static void EnablePlatform(Element element)
		{
			EnableElement(element);
			foreach (Element descendant in element.Descendants())
				EnableElement(descendant);
		}

		/// <summary>Enables each element added to a shown page, as its renderer would.</summary>
		private static void OnDescendantAdded(object sender, ElementEventArgs e)
		{
			EnableElement(e.Element);
		}

		/// <summary>Marks one element as having its native control.</summary>
		internal static void EnableElement(Element element)
		{
			if (element is VisualElement visual && !visual.IsPlatformEnabled)
			{
				visual.IsPlatformEnabled = true;
				if (visual is WebView web)
					PhoneWebView.Attach(web);
				if (visual is Picker picker)
				{
					// Android's picker opens its list dialog when it gets focus (Focus() included).
					picker.FocusChangeRequested += (sender, e) =>
					{
						if (e.Focus)
							OpenDialog(PhoneDialog.ForPicker(picker));
						e.Result = e.Focus;
					};
				}
			}
		}

		/// <summary>The shown pages of the current application (see <see cref="ShownPages"/>).</summary>
		private static List<Page> FindShownPages()
		{
			List<Page> pages = new List<Page>();
			Application application = Application.Current;
			if (application?.MainPage == null)
				return pages;
			IReadOnlyList<Page> modals = application.NavigationProxy.ModalStack;
			AddPageAndCurrentPages(modals.Count > 0 ? modals[modals.Count - 1] : application.MainPage, pages);
			foreach (Page popup in PopupStack?.Invoke() ?? Enumerable.Empty<Page>())
				AddPageAndCurrentPages(popup, pages);
			return pages;
		}

		/// <summary>Adds a page, then the current page of it if it holds pages (navigation, tabbed), and so on.</summary>
		private static void AddPageAndCurrentPages(Page page, List<Page> pages)
		{
			for (; page != null && !pages.Contains(page); page = (page as IPageContainer<Page>)?.CurrentPage)
				pages.Add(page);
		}

		#endregion
	}
}
