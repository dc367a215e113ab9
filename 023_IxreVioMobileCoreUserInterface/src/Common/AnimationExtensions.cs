using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Common
{
    /// <summary>
    /// The short press feedback that the clickable views play before they run their command.
    /// </summary>
    public static class AnimationExtensions
    {
        /// <summary>
        /// Flashes the background very light gray for 100 ms, then restores the colour it had.
        /// </summary>
        public static async Task AnimateBackgroundColor(this VisualElement view)
        {
            var color = view.BackgroundColor;
            view.BackgroundColor = AppColors.GrayVeryLight;
            await Task.Delay(100);
            view.BackgroundColor = color;
        }

        /// <summary>
        /// Plays the background flash, then runs the action.
        /// </summary>
        public static async void AnimateBackgroundColorOnPress(this VisualElement view, Action action)
        {
            await view.AnimateBackgroundColor();
            action();
        }

        /// <summary>
        /// Stretches the view by a tenth and back, 50 ms each way: downwards from its top edge, or
        /// else leftwards from its right edge.
        /// </summary>
        public static async Task AnimateScaleUp(this VisualElement view, bool downwards)
        {
            if (downwards)
            {
                view.AnchorY = 0;
                await view.ScaleYTo(1.1, 50);
                await view.ScaleYTo(1.0, 50);
            }
            else
            {
                view.AnchorX = 1;
                await view.ScaleXTo(1.1, 50);
                await view.ScaleXTo(1.0, 50);
            }
        }

        /// <summary>
        /// Fades the view in and out again, 50 ms each way, as ClickableView does with its box.
        /// </summary>
        public static async Task AnimateOpacity(this VisualElement view)
        {
            await view.FadeTo(1.0, 50, Easing.Linear);
            await view.FadeTo(0.0, 50, Easing.Linear);
        }
    }
}
