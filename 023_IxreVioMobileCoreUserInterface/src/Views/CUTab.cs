/*
 * Builds one tab of a tab bar as a three-row grid, with a label, an optional image-and-badge strip
 * and a selection arrow. The tab's fixed settings come from the CUTabInfo passed to the
 * constructor, while bindable properties carry changing state from the binding context. PageMode
 * is bound to the context's PageMode, and each change compares it with the tab's TabMode to set
 * IsActive. IsActive then restyles the label and shows or hides the arrow through _Update. Count
 * and IsImageVisible are passed on to the badge and image only when the constructor created them.
 */
using Xamarin.Forms;

using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.Core.Models;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class CUTab : ClickableGrid
    {
        /// <summary>
        /// Forwarded to the badge by _CountChanged; on a tab built without a badge, values are
        /// stored but have no visible effect.
        /// </summary>
        public static readonly BindableProperty CountProperty = BindableProperty.Create("Count",
                                                                                        typeof(int),
                                                                                        typeof(CUTab),
                                                                                        0,
                                                                                        BindingMode.TwoWay,
                                                                                        propertyChanged: _CountChanged);

        /// <summary>
        /// The optional image is created hidden, so it appears only once this property changes to
        /// true; with the default false no change callback runs.
        /// </summary>
        public static readonly BindableProperty IsImageVisibleProperty = BindableProperty.Create("IsImageVisible",
                                                                                                 typeof(bool),
                                                                                                 typeof(CUTab),
                                                                                                 false,
                                                                                                 BindingMode.TwoWay,
                                                                                                 propertyChanged: _IsImageVisibleChanged);

        /// <summary>
        /// Bound to the binding context's PageMode in the constructor; each new value decides
        /// whether this tab is active.
        /// </summary>
        public static readonly BindableProperty PageModeProperty = BindableProperty.Create("PageMode",
                                                                                           typeof(int),
                                                                                           typeof(CUTab),
                                                                                           0,
                                                                                           BindingMode.TwoWay,
                                                                                           propertyChanged: _PageModeChanged);

        /// <summary>
        /// The constructor fills the label from LabelText, not from this property, so the label
        /// shows Text only after Text changes; a null value becomes an empty string.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text",
                                                                                       typeof(string),
                                                                                       typeof(CUTab),
                                                                                       string.Empty,
                                                                                       BindingMode.TwoWay,
                                                                                       propertyChanged: _TextChanged);

        public CUTab(CUTabInfo cuTabInfo)
        {
            mCUTabInfo               = cuTabInfo;
            BackgroundColor          = AppColors.NavigationBarColor;
            // The bound TabCommand receives this tab's TabMode as its parameter, so one command on
            // the binding context can tell which tab was chosen.
            CommandParameter         = cuTabInfo.TabMode;
            RowSpacing               = 0;
            VerticalOptions          = LayoutOptions.Fill;

            // TabCommand is looked up on whatever binding context the tab gets, not on CUTabInfo.
            SetBinding(ExtendedCommandProperty,
                       new Binding("TabCommand"));

            this.SetBinding(PageModeProperty,
                       "PageMode");

            ColumnDefinitions        = new ColumnDefinitionCollection
            {
                new ColumnDefinition
                {
                    Width            = GridLength.Star
                }
            };

            // The arrow's side length also sizes the bottom row, so that row is exactly as tall as
            // the arrow.
            var arrowImageSideLength = AppStyles.DeviceIconSize15;

            // Rows from the top are a fixed 10-unit row, an Auto row sized to its content, and the
            // arrow row.
            RowDefinitions           = new RowDefinitionCollection
            {
                new RowDefinition
                {
                    Height           = new GridLength(10)
                },
                new RowDefinition
                {
                    Height           = GridLength.Auto
                },
                new RowDefinition
                {
                    Height           = new GridLength(arrowImageSideLength)
                }
            };

            mLabel                   = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment   = TextAlignment.Center,
                TextColor               = AppColors.White,
                Text                    = cuTabInfo.LabelText ?? string.Empty,
            };

            this.AddChild(mLabel, 1, 0, 1);

            // A non-blank ImageSource means an image is added; a blank or null one skips it,
            // leaving mImage null.
            var bMoveImageToLeft = !string.IsNullOrWhiteSpace(cuTabInfo.ImageSource);

            if (bMoveImageToLeft || cuTabInfo.IsBadgeDesired)
            {
                // Column 0 of the inner grid is a Star column that takes the spare width and
                // pushes the image and badge to the right, into the Auto columns after it. With
                // both items, the image gets column 1 and the badge column 2; with the badge
                // alone, the badge gets column 1.
                int gridColumn               = 1;
                var    imageAndBadgeGrid     = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition
                        {
                            Width             = GridLength.Star
                        }
                    },
                    Margin                    = new Thickness(0, 0, 2, 0)
                };

                var badgeImageSideLength      = AppStyles.DeviceIconSize18;

                if (bMoveImageToLeft)
                {
                    imageAndBadgeGrid.ColumnDefinitions.Add
                        (new ColumnDefinition
                         {
                             Width            = GridLength.Auto
                         });

                    // Starts hidden; only a change of IsImageVisible to true shows it.
                    mImage                    = new SvgImageAdvanced
                    {
                        SvgFileName           = cuTabInfo.ImageSource,
                        HeightRequest         = badgeImageSideLength,
                        WidthRequest          = badgeImageSideLength,
                        VerticalOptions       = LayoutOptions.Center,
                        HorizontalOptions     = LayoutOptions.End,
                        IsVisible             = false
                    };

                    imageAndBadgeGrid.AddChild(mImage, 0, gridColumn);

                    gridColumn ++;
                }

                if (cuTabInfo.IsBadgeDesired)
                {
                    imageAndBadgeGrid.ColumnDefinitions.Add
                        (new ColumnDefinition
                         {
                             Width            = GridLength.Auto
                         });

                    // Uses the same side length as the image, so both items in the strip match in
                    // size.
                    mBadge                    = new Badge(badgeImageSideLength)
                    {
                        VerticalOptions       = LayoutOptions.Center,
                        HorizontalOptions     = LayoutOptions.End
                    };

                    imageAndBadgeGrid.AddChild(mBadge, 0, gridColumn);
                }

                this.AddChild(imageAndBadgeGrid, 0, 0, 2);
            }

            // Created for every tab; _Update toggles its visibility so it shows only while the tab
            // is active.
            mArrowImage                 = new SvgImageAdvanced
            {
                SvgFileName             = "TabArrowSelection.svg",
                HeightRequest           = arrowImageSideLength,
                WidthRequest            = arrowImageSideLength,
                HorizontalOptions       = LayoutOptions.Center,
                VerticalOptions         = LayoutOptions.Center
            };

            this.AddChild(mArrowImage, 2, 0, 1);

            // Must run after mLabel and mArrowImage exist. The tab starts active only if the
            // current PageMode already matches its TabMode.
            IsActive = mCUTabInfo.TabMode == PageMode;
        }

        public int Count
        {
            get => (int) GetValue(CountProperty);
            set => SetValue   (CountProperty, value);
        }

        /// <summary>
        /// The setter runs _Update on every assignment, even when the value is unchanged, so the
        /// label and arrow always match mIsActive.
        /// </summary>
        public bool IsActive
        {
            get { return mIsActive; }
            set
            {
                mIsActive = value;

                _Update();
            }
        }

        public bool IsImageVisible
        {
            get => (bool) GetValue(IsImageVisibleProperty);
            set => SetValue(IsImageVisibleProperty, value);
        }

        public int PageMode
        {
            get => (int) GetValue(PageModeProperty);
            set => SetValue(PageModeProperty, value);
        }

        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        #region Private methods and properties

        /// <summary>
        /// Does nothing when the tab was built without a badge, since mBadge is then null.
        /// </summary>
        private static void _CountChanged(BindableObject bindable,
                                          object         oldValue,
                                          object         newValue)
        {
            if (bindable is CUTab cuTab && cuTab.mBadge != null)
                cuTab.mBadge.Count = (int) newValue;
        }

        /// <summary>
        /// Does nothing when no ImageSource was given, since mImage is then null.
        /// </summary>
        private static void _IsImageVisibleChanged(BindableObject bindable,
                                                   object         oldValue,
                                                   object         newValue)
        {
            if (bindable is CUTab cuTab && cuTab.mImage != null)
                cuTab.mImage.IsVisible = (bool) newValue;
        }

        /// <summary>
        /// Example: on a tab whose TabMode is 2, a new PageMode of 2 makes it active and any other
        /// value makes it inactive.
        /// </summary>
        private static void _PageModeChanged(BindableObject bindable,
                                             object         oldValue,
                                             object         newValue)
        {
            if (bindable is CUTab cuTab)
                cuTab.IsActive = cuTab.mCUTabInfo.TabMode == (int) newValue;
        }

        private static void _TextChanged(BindableObject bindable,
                                         object         oldValue,
                                         object         newValue)
        {
            if (bindable is CUTab cuTab)
                cuTab.mLabel.Text = (string) newValue ?? string.Empty;
        }

        /// <summary>
        /// An active tab gets a fully opaque bold label and a visible arrow; an inactive one gets a
        /// label at 0.3 opacity in the regular style and a hidden arrow. UseLargeTextSize picks the
        /// 17-size styles over the 15-size ones in both states.
        /// </summary>
        private void _Update()
        {
            if (mIsActive)
            {
                mLabel.Opacity    = 1;
                mLabel.Style      = mCUTabInfo.UseLargeTextSize ? AppStyles.Size17BoldTextStyle
                                                                : AppStyles.Size15BoldTextStyle;

                mArrowImage.IsVisible = true;
            }
            else
            {
                mLabel.Opacity    = .3;
                mLabel.Style      = mCUTabInfo.UseLargeTextSize ? AppStyles.Size17TextStyle
                                                                : AppStyles.Size15TextStyle;

                mArrowImage.IsVisible = false;
            }
        }

        /// <summary>
        /// Null when the CUTabInfo did not ask for a badge; the Count callback checks for that.
        /// </summary>
        private readonly Badge  mBadge;
        /// <summary>
        /// Read by _PageModeChanged and the constructor for TabMode, and by _Update for
        /// UseLargeTextSize.
        /// </summary>
        private readonly CUTabInfo mCUTabInfo;
        private          bool   mIsActive;
        private readonly Label  mLabel;
        private readonly SvgImageAdvanced mArrowImage;
        /// <summary>
        /// Null when ImageSource was blank; the IsImageVisible callback checks for that.
        /// </summary>
        private readonly SvgImageAdvanced mImage;

        #endregion
    }
}
