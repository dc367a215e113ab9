/*
 * Shows a rounded coloured box behind a one-line summary label, and swaps it for a detail label
 * when tapped. Both labels bind to properties of the inherited BindingContext. The box's
 * HeightRequest follows whichever label is showing. A label's first measured size is taken through
 * a SizeChanged handler that unsubscribes itself after one call.
 */
using System;

using Xamarin.Forms;

using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;

namespace IxreVio.Tims.Views
{
    public class GenericInformation : Grid
    {
        readonly BoxView mBoxView;

        public GenericInformation ()
        {
            mBoxView = new BoxView ()
            {
                BackgroundColor = AppColors.BlueLight,
                CornerRadius    = 5,
                Margin          = new Thickness (5),
            };

            // Summary label, truncated at the tail so it stays on one line; its first layout sets
            // the initial box height.
            var lSimpleInfo = new Label ()
            {
                Style               = AppStyles.Size15TextStyle,
                VerticalOptions     = LayoutOptions.Center,
                HorizontalOptions   = LayoutOptions.Center,
                LineBreakMode       = LineBreakMode.TailTruncation,
                TextColor           = AppColors.White,
            };
            lSimpleInfo.SetBinding (Label.TextProperty, new Binding ("GenericInformation"));
            lSimpleInfo.SizeChanged += _OnLabelSizeChanged;

            // Detail label starts hidden and, unlike the summary, wraps with side margins.
            var lExtendedInfo = new Label ()
            {
                Style               = AppStyles.Size15TextStyle,
                VerticalOptions     = LayoutOptions.Center,
                Margin              = new Thickness (10, 0, 10, 0),
                IsVisible           = false,
                TextColor           = AppColors.White,
            };
            lExtendedInfo.SetBinding (Label.TextProperty, new Binding ("GenericInformationDetail"));

            var lTapGesture     = new TapGestureRecognizer ();

            lTapGesture.Tapped += (sender, args) =>
            {
                // Expands only from the summary state and only when there is detail text, so a
                // blank detail makes taps do nothing.
                if (lSimpleInfo.IsVisible && !String.IsNullOrWhiteSpace (lExtendedInfo.Text))
                {
                    lSimpleInfo.IsVisible   = false;

                    // Height is -1 until Xamarin.Forms first lays out the label, so the box is
                    // sized on its first SizeChanged instead of from -1.
                    if (lExtendedInfo.Height == -1)
                    {
                        lExtendedInfo.SizeChanged += _OnLabelSizeChanged;
                    }
                    else
                    {
                        _SetBoxviewHeight (lExtendedInfo.Height);
                    }

                    lExtendedInfo.IsVisible = true;
                }
                else if (lExtendedInfo.IsVisible)
                {
                    // The summary label was measured before, so its current Height can size the
                    // box right away.
                    lSimpleInfo.IsVisible   = true;
                    _SetBoxviewHeight (lSimpleInfo.Height);
                    lExtendedInfo.IsVisible = false;
                }
            };

            GestureRecognizers.Add (lTapGesture);

            this.AddChild (mBoxView, 0, 0);
            this.AddChild (lSimpleInfo, 0, 0);
            this.AddChild (lExtendedInfo, 0, 0);
        }

        /// <summary>
        /// One-shot handler: it sizes the box from the sender's height, then detaches so later
        /// resizes are ignored.
        /// </summary>
        void _OnLabelSizeChanged (object sender, EventArgs e)
        {
            var lLabel  = (Label)sender;

            _SetBoxviewHeight (lLabel.Height);
            lLabel.SizeChanged -= _OnLabelSizeChanged;
        }

        void _SetBoxviewHeight (Double labelHeight)
        {
            // Pads the box 4 units beyond the label, e.g. a 20-high label gives a HeightRequest of
            // 24.
            mBoxView.HeightRequest  = labelHeight + 4;
        }
    }
}
