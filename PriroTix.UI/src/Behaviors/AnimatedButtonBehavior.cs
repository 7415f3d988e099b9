/*
 * Slides a shadow frame across a ToggleButton when its left or right side is clicked, swaps the
 * two labels' colours and raises Completed once the slide ends. The click handlers pass the
 * button's IsLeftOptionDefault and the click's IsAnimating flag to the async MoveTo. That method
 * finds the frame and labels by child index in the button's Grid content. CurrentMoveToState
 * remembers the last side, so some repeat clicks on the same side do nothing.
 */
using PriroTix.UI.Controls;
using Simplicity.UI.XF;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Label = Simplicity.UI.XF.Label;

namespace PriroTix.UI.Behaviors
{
    public class AnimatedButtonBehavior : BindableBehavior<ToggleButton>
    {
        #region Constants

        /// <summary>
        /// Indices into the Children of the Grid that is the button's Content; the shadow frames
        /// must sit at 1 and 2 and the labels at 3 and 4, or the lookups fail.
        /// </summary>
        private const int LeftShadowFrame = 1;
        private const int RightShadowFrame = 2;
        private const int LeftLabel = 3;
        private const int RightLabel = 4;

        #endregion

        #region Properties

        /// <summary>
        /// Starts at Left, the enum's first value, whatever IsLeftOptionDefault says, and is set
        /// before the slide begins.
        /// </summary>
        private MoveToType CurrentMoveToState { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Not raised when a click is ignored or a label lookup fails.
        /// </summary>
        public event EventHandler<EventArgs> Completed;

        #endregion

        #region Override Methods
        protected override void OnAttachedTo(ToggleButton bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.LeftClicked += OnLeftClicked;
            bindable.RightClicked += OnRightClicked;
        }

        protected override void OnDetachingFrom(ToggleButton bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.LeftClicked -= OnLeftClicked;
            bindable.RightClicked -= OnRightClicked;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Handlers don't await this async void method, so a click returns at the first await. With
        /// the left option default, the left frame moves between X = 0 (under the left label) and X
        /// = its Width, so a 120-wide frame slides 120 right. With the right option default, the
        /// right frame moves between 0 and -Width.
        /// </summary>
        private async void MoveTo(bool isDefaultLeftOptionSelected, MoveToType moveTo, bool isAnimating = true)
        {
            var gridLayout = GetGridElement();
            var toggleButton = GetBindableObject();

            if(isDefaultLeftOptionSelected)
            {
                var leftShadowElement = GetLeftShadowElement();

                if (moveTo == MoveToType.Left)
                {
                    // A left click before any right click, or a second one in a row, does nothing
                    // here.
                    if(CurrentMoveToState == MoveToType.Right)
                    {
                        // A child that is not a Label ends the method with no slide and no
                        // Completed; if the second check fails, the first label is already
                        // recoloured.
                        if (!(gridLayout.Children[LeftLabel] is Label selectedLabel))
                            return;
                        selectedLabel.TextColor = toggleButton.SelectedColor;

                        if (!(gridLayout.Children[RightLabel] is Label unselectedLabel))
                            return;
                        unselectedLabel.TextColor = toggleButton.UnselectedColor;

                        CurrentMoveToState = MoveToType.Left;
                        await MoveTo(leftShadowElement, Easing.SinInOut, 0, 0, isAnimating);
                        Completed?.Invoke(this, EventArgs.Empty);
                    }
                }
                else
                {
                    // Runs on every right click, even when already Right, so Completed fires
                    // again.
                    if (!(gridLayout.Children[LeftLabel] is Label selectedLabel))
                        return;
                    selectedLabel.TextColor = toggleButton.UnselectedColor;

                    if (!(gridLayout.Children[RightLabel] is Label unselectedLabel))
                        return;
                    unselectedLabel.TextColor = toggleButton.SelectedColor;

                    CurrentMoveToState = MoveToType.Right;
                    await MoveTo(leftShadowElement, Easing.SinInOut, leftShadowElement.Width, 0, isAnimating);
                    Completed?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                var rightShadowElement = GetRightShadowElement();

                if (moveTo == MoveToType.Left)
                {
                    if (!(gridLayout.Children[LeftLabel] is Label selectedLabel))
                        return;
                    selectedLabel.TextColor = toggleButton.SelectedColor;

                    if (!(gridLayout.Children[RightLabel] is Label unselectedLabel))
                        return;
                    unselectedLabel.TextColor = toggleButton.UnselectedColor;

                    CurrentMoveToState = MoveToType.Left;
                    await MoveTo(rightShadowElement, Easing.SinInOut, -rightShadowElement.Width, 0, isAnimating);
                    Completed?.Invoke(this, EventArgs.Empty);
                }
                else
                {

                    // The state starts at Left, so the first right click here still runs and
                    // translates to 0.
                    if(CurrentMoveToState == MoveToType.Left)
                    {
                        if (!(gridLayout.Children[LeftLabel] is Label selectedLabel))
                            return;
                        selectedLabel.TextColor = toggleButton.UnselectedColor;

                        if (!(gridLayout.Children[RightLabel] is Label unselectedLabel))
                            return;
                        unselectedLabel.TextColor = toggleButton.SelectedColor;

                        CurrentMoveToState = MoveToType.Right;
                        await MoveTo(rightShadowElement, Easing.SinInOut, 0, 0, isAnimating);
                        Completed?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        private enum MoveToType
        {
            Left,
            Right
        }

        /// <summary>
        /// Completes the task in a continuation of TranslateTo, whatever its result, taking 0 ms
        /// when not animating and 250 ms otherwise.
        /// </summary>
        private Task MoveTo(MaterialFrame element, Easing easing, double x = 0, double y = 0, bool isAnimating = true)
        {
            var tcs = new TaskCompletionSource<bool>();

            if (!isAnimating)
                element.TranslateTo(x, y, 0, easing).ContinueWith(task => tcs.SetResult(true));
            else
                element.TranslateTo(x, y, 250, easing).ContinueWith(task => tcs.SetResult(true));

            return tcs.Task;
        }

        private ToggleButton GetBindableObject()
        {
            return AssociatedObject;
        }

        private Grid GetGridElement()
        {
            var toggleButton = GetBindableObject();
            return toggleButton?.Content as Grid;
        }

        private MaterialFrame GetLeftShadowElement()
        {
            var gridLayout = GetGridElement();
            if (gridLayout?.Children[LeftShadowFrame] is MaterialFrame leftShadowFrame)
                return leftShadowFrame;

            return null;
        }

        private MaterialFrame GetRightShadowElement()
        {
            var gridLayout = GetGridElement();
            if(gridLayout?.Children[RightShadowFrame] is MaterialFrame rightShadowFrame)
                return rightShadowFrame;

            return null;
        }

        #endregion

        #region Event Handler
        private void OnLeftClicked(object sender, ToggleButtonEventArgs eventArgs)
        {
            var toggleButton = GetBindableObject();
            MoveTo(toggleButton.IsLeftOptionDefault, MoveToType.Left, eventArgs.IsAnimating);
        }

        private void OnRightClicked(object sender, ToggleButtonEventArgs eventArgs)
        {
            var toggleButton = GetBindableObject();
            MoveTo(toggleButton.IsLeftOptionDefault, MoveToType.Right, eventArgs.IsAnimating);
        }
        #endregion
    }
}
