/*
 * Two-option switch control: taps on the left or right part raise LeftClicked or RightClicked and
 * then run the matching bound command with its parameter. The bindable text, color and position
 * properties let a page drive the control from a view model. Setting IsLeftOptionDefault recolors
 * the two labels so the default side gets SelectedColor. Changing ResetPosition to true compares
 * the default side with IsCurrentPositionLeft and, if they differ, raises the event for the
 * default side with IsAnimating false, so subscribers can move back without animation.
 */
using System;
using System.Windows.Input;
using Simplicity.UI.XF;
using PriroTix.UI.Behaviors;
using PriroTix.UI.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToggleButton : ContentView
    {
        /// <summary>
        /// Both events start with an empty handler, so they are never null even with no
        /// subscribers.
        /// </summary>
        public event EventHandler<ToggleButtonEventArgs> LeftClicked = (a, b) => { };
        public event EventHandler<ToggleButtonEventArgs> RightClicked = (a, b) => { };
        public static readonly BindableProperty LeftCommandProperty =
            BindableProperty.Create(nameof(LeftCommand), typeof(ICommand), typeof(ToggleButton), null,
                BindingMode.TwoWay);

        public static readonly BindableProperty LeftCommandParameterProperty =
            BindableProperty.Create(nameof(LeftCommandParameter), typeof(object), typeof(ToggleButton), null,
                BindingMode.TwoWay);

        public static readonly BindableProperty RightCommandProperty =
            BindableProperty.Create(nameof(RightCommand), typeof(ICommand), typeof(ToggleButton), null,
                BindingMode.TwoWay);

        public static readonly BindableProperty RightCommandParameterProperty =
            BindableProperty.Create(nameof(RightCommandParameter), typeof(object), typeof(ToggleButton), null,
                BindingMode.TwoWay);

        public ToggleButton()
        {
            InitializeComponent();
            // Each read of LeftTapCommand and RightTapCommand builds a new Command, so each
            // gesture gets its own instance here, once per control.
            LeftTapGesture.Command = LeftTapCommand;
            RightTapGesture.Command = RightTapCommand;
        }

        public ICommand LeftCommand
        {
            get => (ICommand)GetValue(LeftCommandProperty);
            set => SetValue(LeftCommandProperty, value);
        }

        public object LeftCommandParameter
        {
            get => GetValue(LeftCommandParameterProperty);
            set => SetValue(LeftCommandParameterProperty, value);
        }

        public ICommand RightCommand
        {
            get => (ICommand)GetValue(RightCommandProperty);
            set => SetValue(RightCommandProperty, value);
        }

        public object RightCommandParameter
        {
            get => GetValue(RightCommandParameterProperty);
            set => SetValue(RightCommandParameterProperty, value);
        }

        /// <summary>
        /// The event fires before the command runs, so handlers see the tap first. IsAnimating is
        /// true here to tell user taps apart from resets, which pass false.
        /// </summary>
        private ICommand LeftTapCommand => new Command(() =>
        {
            LeftClicked?.Invoke(this, new ToggleButtonEventArgs { IsAnimating = true });
            // With no LeftCommand bound, a tap only raises the event.
            LeftCommand?.Execute(LeftCommandParameter);
        });

        private ICommand RightTapCommand => new Command(() =>
        {
            RightClicked?.Invoke(this, new ToggleButtonEventArgs { IsAnimating = true });
            RightCommand?.Execute(RightCommandParameter);
        });

        public static readonly BindableProperty LeftTextProperty =
            BindableProperty.Create(nameof(LeftText), typeof(string), typeof(ToggleButton), null,
                BindingMode.TwoWay);

        public string LeftText
        {
            get => (string)GetValue(LeftTextProperty);
            set => SetValue(LeftTextProperty, value);
        }

        public static readonly BindableProperty RightTextProperty =
            BindableProperty.Create(nameof(RightText), typeof(string), typeof(ToggleButton), null,
                BindingMode.TwoWay);

        public string RightText
        {
            get => (string)GetValue(RightTextProperty);
            set => SetValue(RightTextProperty, value);
        }

        /// <summary>
        /// The default White color is looked up through ResourceHelper when the type's static
        /// fields initialize, not per instance.
        /// </summary>
        public static readonly BindableProperty SelectedColorProperty =
            BindableProperty.Create(nameof(SelectedColor), typeof(Color), typeof(ToggleButton),
                (Color)ResourceHelper.GetResource("White"), BindingMode.TwoWay);

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public static readonly BindableProperty UnselectedColorProperty =
            BindableProperty.Create(nameof(UnselectedColor), typeof(Color), typeof(ToggleButton),
                PeltebexColor.Grey60, BindingMode.TwoWay);

        public Color UnselectedColor
        {
            get => (Color)GetValue(UnselectedColorProperty);
            set => SetValue(UnselectedColorProperty, value);
        }

        /// <summary>
        /// The callback runs only when the value actually changes, so with the default false
        /// nothing in this class colors the labels until it is set to true.
        /// </summary>
        public static readonly BindableProperty IsLeftOptionDefaultProperty =
            BindableProperty.Create(nameof(IsLeftOptionDefault), typeof(bool), typeof(ToggleButton), false,
                BindingMode.TwoWay, propertyChanged: OnLeftOptionDefaultChanged);

        public bool IsLeftOptionDefault
        {
            get => (bool)GetValue(IsLeftOptionDefaultProperty);
            set => SetValue(IsLeftOptionDefaultProperty, value);
        }

        /// <summary>
        /// The control only reads this, in OnResetPositionChanged, so whatever binds it decides
        /// whether a reset raises an event.
        /// </summary>
        public static readonly BindableProperty IsCurrentPositionLeftProperty =
            BindableProperty.Create(nameof(IsCurrentPositionLeft), typeof(bool), typeof(ToggleButton), false,
                BindingMode.TwoWay);

        public bool IsCurrentPositionLeft
        {
            get => (bool)GetValue(IsCurrentPositionLeftProperty);
            set => SetValue(IsCurrentPositionLeftProperty, value);
        }

        /// <summary>
        /// The callback fires only on a change, so a binding must set this back to false before
        /// another true can trigger a reset.
        /// </summary>
        public static readonly BindableProperty ResetPositionProperty =
            BindableProperty.Create(nameof(ResetPosition), typeof(bool), typeof(ToggleButton), false,
                BindingMode.TwoWay, propertyChanged: OnResetPositionChanged);

        public bool ResetPosition
        {
            get => (bool)GetValue(ResetPositionProperty);
            set => SetValue(ResetPositionProperty, value);
        }

        /// <summary>
        /// Colors are copied into the labels at this moment only; later changes to SelectedColor or
        /// UnselectedColor do not recolor them until IsLeftOptionDefault changes again.
        /// </summary>
        private static void OnLeftOptionDefaultChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is ToggleButton toggleButton) || !(newvalue is bool newValue))
            {
                return;
            }

            // Example with the defaults: true gives a White left label and a Grey60 right label;
            // false swaps them.
            if (newValue)
            {
                toggleButton.LeftLabel.TextColor = toggleButton.SelectedColor;
                toggleButton.RightLabel.TextColor = toggleButton.UnselectedColor;
            }
            else
            {
                toggleButton.LeftLabel.TextColor = toggleButton.UnselectedColor;
                toggleButton.RightLabel.TextColor = toggleButton.SelectedColor;
            }
        }

        private static void OnResetPositionChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is ToggleButton toggleButton) || !(newvalue is bool newValue))
            {
                return;
            }

            // Setting false does nothing, so only the switch to true can raise an event.
            if (newValue)
            {
                // Example: default left but current position right raises LeftClicked. Default
                // right but current left raises RightClicked. When the current side already
                // matches the default, no event is raised.
                if (toggleButton.IsLeftOptionDefault && !toggleButton.IsCurrentPositionLeft)
                {
                    // Unlike the tap path, the sender passed here is null and no bound command is
                    // executed, so handlers must not rely on the sender argument.
                    toggleButton.LeftClicked?.Invoke(null, new ToggleButtonEventArgs { IsAnimating = false });
                }
                else if (!toggleButton.IsLeftOptionDefault && toggleButton.IsCurrentPositionLeft)
                {
                    toggleButton.RightClicked?.Invoke(null, new ToggleButtonEventArgs { IsAnimating = false });
                }
            }
        }
    }
}
