/*
 * Wraps a SignaturePadView in a grid and lays two tappable frames over it: one runs a bound
 * command, the other clears the pad. Both frames start hidden. Each completed stroke shows
 * whichever frames their Show flags allow, and tapping the clear frame wipes the pad and hides
 * both again. Changing a button's text rebuilds that frame and re-adds it, because the label text
 * is fixed when the frame is built.
 */
using System;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class CUSignaturePad : Grid
    {
        public CUSignaturePad()
        {
            // The 1:3 star rows give the top row a quarter of the height; for example, 400 units
            // of height split into 100 and 300. The two star columns split the width evenly.
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                new RowDefinition {Height = new GridLength(3, GridUnitType.Star)}
            };

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
            };

            Signature = new SignaturePadView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CaptionText = "Sign Here",
                CaptionTextColor = AppColors.Black,
                ClearText = string.Empty,
                ClearTextColor = AppColors.Transparent,
                BackgroundColor = AppColors.White,
                SignatureLineColor = AppColors.Black,
                StrokeColor = AppColors.Black,
                StrokeWidth = 3
            };
            // Button visibility is driven only from this event, so the buttons stay hidden until
            // the user draws at least one stroke.
            Signature.StrokeCompleted += _SignatureStrokeCompleted;

            // The pad is added before the buttons, so the frames added later draw on top of it.
            this.AddChild(Signature, 0, 0, 2, 2);

            // During construction the bindable properties still hold their defaults, so this
            // builds the frame with "ACCEPT". The property-changed callback does not run for a
            // default value.
            _BuildContinueButton();

            this.AddChild(ContinueButton, 0, 1, 1, 1);

            // The clear frame is built the same way, using the default "CLEAR".
            _BuildRedoButton();

            this.AddChild(RedoButton, 0, 0, 1, 1);
        }

        public string CaptionText
        {
            get => (string) GetValue(CaptionTextProperty);
            set => SetValue(CaptionTextProperty, value);
        }

        /// <summary>
        /// This frame is replaced each time ContinueButtonText changes, so outside code holding a
        /// reference to it may end up with a detached frame.
        /// </summary>
        public Frame ContinueButton { get; set; }

        public string ContinueButtonText
        {
            get => GetValue(ContinueButtonTextProperty).ToString();
            set => SetValue(ContinueButtonTextProperty, value);
        }

        public RelayCommand ContinueCommand
        {
            get => (RelayCommand) GetValue(ContinueCommandProperty);
            set => SetValue(ContinueCommandProperty, value);
        }

        /// <summary>
        /// Like ContinueButton, this frame is swapped for a new instance whenever RedoButtonText
        /// changes.
        /// </summary>
        public Frame RedoButton { get; set; }
        
        public string RedoButtonText
        {
            get => GetValue(RedoButtonTextProperty).ToString();
            set => SetValue(RedoButtonTextProperty, value);
        }

        /// <summary>
        /// A false value hides the button immediately. A true value only lets the next completed
        /// stroke show it.
        /// </summary>
        public bool ShowContinueButton
        {
            get => (bool) GetValue(ShowContinueButtonProperty);
            set => SetValue(ShowContinueButtonProperty, value);
        }

        public bool ShowRedoButton
        {
            get => (bool) GetValue(ShowRedoButtonProperty);
            set => SetValue(ShowRedoButtonProperty, value);
        }

        /// <summary>
        /// The stroke handler, the clear tap and the caption callback all work through this
        /// instance.
        /// </summary>
        public SignaturePadView Signature { get; set; }

        #region HelperMethod

        private void _BuildContinueButton()
        {
            ContinueButton = new Frame
            {
                BackgroundColor = AppColors.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Content = _CreateFrameGrid(ContinueButtonText),
                IsVisible = false,
                HasShadow = false
            };

            // A tap recognizer on the frame is the only input path, because the label inside it is
            // input-transparent.
            var buttonTap = new TapGestureRecognizer();
            buttonTap.Tapped += (sender, args) =>
            {
                // With no command bound, or CanExecute false, the tap does nothing. The command
                // always receives a null parameter.
                if (ContinueCommand != null && ContinueCommand.CanExecute(null))
                {
                    ContinueCommand.Execute(null);
                }
            };
            ContinueButton.GestureRecognizers.Add(buttonTap);
        }

        private void _BuildRedoButton()
        {
            RedoButton = new Frame
            {
                BackgroundColor = AppColors.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Content = _CreateFrameGrid(RedoButtonText),
                IsVisible = false,
                HasShadow = false
            };

            var buttonTap = new TapGestureRecognizer();
            buttonTap.Tapped += (sender, args) =>
            {
                // Clearing the pad also hides both buttons, whatever the Show flags say. They
                // reappear after the next completed stroke.
                Signature.RedoSignature();
                ContinueButton.IsVisible = false;
                RedoButton.IsVisible = false;
            };
            RedoButton.GestureRecognizers.Add(buttonTap);
        }
        
        #endregion

        #region Property Changed

        private static void _CaptionTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thisClass = bindable as CUSignaturePad;
            var str = newValue as string;

            if (thisClass != null)
            {
                // The pad's own caption of "Sign Here" stays in place until this property is first
                // set.
                thisClass.Signature.CaptionText = str.NullTrim();
            }
        }

        private static void _CommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thisClass = bindable as CUSignaturePad;
            var value = newValue as RelayCommand;

            if (thisClass != null)
            {
                thisClass.ContinueCommand = value;
            }
        }

        private static void _ContinueButtonTextChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var thisClass = bindable as CUSignaturePad;

            if (thisClass != null)
            {
                // The old frame is removed before the rebuild overwrites the field; otherwise it
                // would be orphaned in the grid. The new frame starts hidden, so a visible Accept
                // button disappears until the next stroke.
                thisClass.Children.Remove(thisClass.ContinueButton);
                thisClass._BuildContinueButton();
                thisClass.AddChild(thisClass.ContinueButton, 0, 1, 1, 1);
            }
        }

        private static Grid _CreateFrameGrid(string text)
        {
            // InputTransparent lets taps on the text fall through to the frame's tap recognizer.
            var buttonLabel = new Label
            {
                Text = text,
                Style = AppStyles.Size16TextStyle,
                InputTransparent = true,
                TextColor = AppColors.OrangeTims,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = AppColors.Transparent
            };

            // Star, auto, star columns centre the label horizontally. For example, a 60-wide label
            // in a 200-wide frame leaves 70 on each side.
            var labelGrid = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                BackgroundColor = AppColors.Transparent
            };

            labelGrid.AddChild(buttonLabel, 0, 1, 1, 1);

            return labelGrid;
        }

        private static void _RedoButtonTextChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var thisClass = bindable as CUSignaturePad;

            if (thisClass != null)
            {
                // This mirrors the continue-button rebuild: remove, rebuild, then re-add at the
                // same grid position so the frame stays at the same spot over the pad.
                thisClass.Children.Remove(thisClass.RedoButton);
                thisClass._BuildRedoButton();
                thisClass.AddChild(thisClass.RedoButton, 0, 0, 1, 1);
            }
        }

        private static void _ShowContinueButtonChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thisClass = bindable as CUSignaturePad;

            // Only false is acted on, so switching back to true waits for a stroke rather than
            // showing the button at once.
            if (thisClass != null && !(bool) newValue)
            {
                thisClass.ContinueButton.IsVisible = false;
            }
        }

        private static void _ShowRedoButtonChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thisClass = bindable as CUSignaturePad;

            if (thisClass != null && !(bool) newValue)
            {
                thisClass.RedoButton.IsVisible = false;
            }
        }

        private void _SignatureStrokeCompleted(object sender, EventArgs args)
        {
            // Each stroke re-checks both flags, so changes to them take effect on the next stroke.
            if (ShowContinueButton)
                ContinueButton.IsVisible = true;

            if (ShowRedoButton)
                RedoButton.IsVisible = true;
        }

        #endregion

        #region Bindable Properties

        public static readonly BindableProperty CaptionTextProperty =
            BindableProperty.Create("CaptionText", typeof(string), typeof(CUSignaturePad), null,
                propertyChanged: _CaptionTextChanged);

        /// <summary>
        /// The default "ACCEPT" is the text used by the constructor's initial build.
        /// </summary>
        public static readonly BindableProperty ContinueButtonTextProperty =
            BindableProperty.Create("ContinueButtonText", typeof(string), typeof(CUSignaturePad), "ACCEPT",
                propertyChanged: _ContinueButtonTextChanged);

        public static readonly BindableProperty ContinueCommandProperty =
            BindableProperty.Create("ContinueCommand", typeof(RelayCommand), typeof(CUSignaturePad), null,
                propertyChanged: _CommandChanged);

        public static readonly BindableProperty RedoButtonTextProperty =
            BindableProperty.Create("RedoButtonText", typeof(string), typeof(CUSignaturePad), "CLEAR",
                propertyChanged: _RedoButtonTextChanged);

        /// <summary>
        /// Both Show flags default to true, so without bindings both buttons appear after the first
        /// stroke.
        /// </summary>
        public static readonly BindableProperty ShowContinueButtonProperty =
            BindableProperty.Create("ShowContinueButton", typeof(bool), typeof(CUSignaturePad), true,
                propertyChanged: _ShowContinueButtonChanged);

        public static readonly BindableProperty ShowRedoButtonProperty =
            BindableProperty.Create("ShowRedoButton", typeof(bool), typeof(CUSignaturePad), true,
                propertyChanged: _ShowRedoButtonChanged);

        #endregion
    }
}
