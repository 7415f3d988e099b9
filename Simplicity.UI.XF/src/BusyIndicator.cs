/*
 * An image that spins while IsBusy is true. Setting IsBusy to true sets IndicatorVisible, cancels
 * any earlier spin through the shared CancellationTokenSource, and starts a RotateElement loop on
 * a worker task. Setting it to false only cancels. The loop fades the image in on its first turn,
 * then adds 360 degrees per RotateTo over RotationLength milliseconds using the bound Easing. When
 * the loop ends, it clears IndicatorVisible only if no newer run has replaced the token source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
	public class BusyIndicator : Image
	{
		public static BindableProperty IsBusyProperty = BindableProperty.Create(
			nameof(IsBusyProperty),
			typeof(bool),
			typeof(BusyIndicator),
			false,
			BindingMode.OneWay,
			null,
			null,
			null,
			null,
			null
		);

		public static BindableProperty IndicatorVisibleProperty = BindableProperty.Create(
			nameof(IndicatorVisible),
			typeof(bool),
			typeof(BusyIndicator),
			false,
			BindingMode.OneWay,
			null,
			null,
			null,
			null,
			null
		);

		public static BindableProperty RotationLengthProperty = BindableProperty.Create(
			nameof(RotationLength),
			typeof(int),
			typeof(BusyIndicator),
			2500,
			BindingMode.OneWay,
			null,
			null,
			null,
			null,
			null
		);

		public static BindableProperty EasingProperty = BindableProperty.Create(
			nameof(Easing),
			typeof(Easing),
			typeof(BusyIndicator),
			Easing.Linear,
			BindingMode.OneWay,
			null,
			null,
			null,
			null,
			null
		);

		public bool IsBusy
		{
			get { return (bool)GetValue(IsBusyProperty); }
			set { SetValue(IsBusyProperty, value); }
		}

		public bool IndicatorVisible
		{
			get { return (bool)GetValue(IndicatorVisibleProperty); }
			set { SetValue(IndicatorVisibleProperty, value); }
		}

		public int RotationLength
		{
			get { return (int)GetValue(RotationLengthProperty); }
			set { SetValue(RotationLengthProperty, value); }
		}

		public Easing Easing
		{
			get { return (Easing)GetValue(EasingProperty); }
			set { SetValue(EasingProperty, value); }
		}

		/// <summary>
		/// Shared between OnPropertyChanged and the loop; the loop compares its own token with this
		/// field to tell whether a newer run has started.
		/// </summary>
		private CancellationTokenSource cancellationToken;

		public BusyIndicator()
		{
			// Starts hidden so the first loop pass takes the fade-in branch.
			Opacity = 0;
		}

		protected override async void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			if (propertyName == IsBusyProperty.PropertyName)
			{
				if (IsBusy)
				{
					IndicatorVisible = true;
					// Cancels the loop from an earlier busy period before the source is replaced,
					// so that older loop exits after its current turn.
					cancellationToken?.Cancel();
                    cancellationToken = new CancellationTokenSource();

					await RotateElement(this, cancellationToken.Token);
				}
				else
				{
					cancellationToken?.Cancel();
				}
			}
		}

		Task RotateElement(VisualElement element, CancellationToken cancellation)
		{
			return Task.Run(async () =>
			{
				try
				{
					double rotation;

					try
					{
						rotation = element.Rotation;
					}
					catch
					{
						rotation = 0;
					}

					uint rotationLength;

					try
					{
						rotationLength = (uint)RotationLength;
					}
					catch
					{
						rotationLength = 2500;
					}

					// Cancellation is checked only between turns, so a stop takes effect once the
					// current RotateTo finishes, up to RotationLength milliseconds later.
					while (!cancellation.IsCancellationRequested)
					{
						try
						{
							if (this.Opacity == 0)
							{
								// Rotation accumulates: starting at 0 with the default 2500, the
								// turns target 360, 720, 1080 and so on, each taking 2.5 seconds.
								rotation += 360;

								// A 1 ms FadeTo makes the image visible almost at once while the
								// first turn runs.
								await Task.WhenAll(
									element.FadeTo(1, 1, Easing.Linear),
									element.RotateTo(rotation, rotationLength, Easing));
							}
							else
							{
								rotation += 360;

								await element
									.RotateTo(rotation, rotationLength, Easing);
							}
						}
						catch { }
					}

					// If IsBusy went false and then true again, the field holds a new source, so
					// the old loop leaves IndicatorVisible set for the new run.
					if (IndicatorVisible && cancellationToken?.Token == cancellation)
					{
						IndicatorVisible = false;
					}
				}
				catch
				{
					// A failure outside the per-turn catch still clears the visibility flag.
					IndicatorVisible = false;
				}
			});
		}
	}
}
