/*
 * Builds and caches the app's Xamarin.Forms sizes, grid layouts and Label styles, adjusted for
 * device idiom and platform. Each public getter reads a static Lazy field whose factory runs on
 * first access and then returns the same value for the rest of the process. Sizes go through
 * GetDeviceIconSize or GetDeviceTextSize, which add a tablet offset and then apply an iOS
 * correction. Text styles come from GetTextStyle, and bold variants pass a fresh copy through
 * AddBoldToTextStyle. RegisterStyles puts implicit styles into the application resources, and
 * RetrieveResource reads them back, falling back to the dictionary stored by InitializeMockStyles
 * when no application exists. IsTimsMobile switches fonts and extra styles, so it must be set
 * before the first style is built.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Common
{
    /// <summary>
    /// Defines utility properties and methods to obtain commonly used styles.
    /// Specialized defaults should be defined in the app specific derivative
    /// of App.xaml.
    /// </summary>
    public class AppStyles
    {
        #region Private Read-Only Fields

        /// <summary>
        /// Subtracted from every text size on iOS by ApplyTextSizeOsFactor, whatever the idiom.
        /// </summary>
        private const double IOS_TEXT_SIZE_OFFSET = 1.0;
        /// <summary>
        /// Added to icon sizes on non-phone idioms by GetDeviceIconSize and subtracted from icon
        /// sizes on iOS by ApplyIconSizeOsFactor, so the two cancel out on an iOS tablet.
        /// </summary>
        private const double TABLET_ICON_SIZE_OFFSET = 4.0;
        /// <summary>
        /// Added to text sizes by GetDeviceTextSize for any idiom other than Phone.
        /// </summary>
        private const double TABLET_TEXT_SIZE_OFFSET = 4.0;

        /// <summary>
        /// Set only by InitializeMockStyles, and stays null until that call has run.
        /// RetrieveResource falls back to it when Application.Current is null.
        /// </summary>
        private static ResourceDictionary mMockStyles;

        /// <summary>
        /// Each size field caches one GetDeviceIconSize result. Lazy's default mode is thread-safe,
        /// and Device.Idiom and Device.RuntimePlatform are read only once, on the first Value
        /// access.
        /// </summary>
        private static readonly Lazy<double> mDeviceIconSize15 =
            new Lazy<double>(() => GetDeviceIconSize(15));

        private static readonly Lazy<double> mDeviceIconSize18 =
            new Lazy<double>(() => GetDeviceIconSize(18));

        private static readonly Lazy<double> mDeviceIconSize20 =
            new Lazy<double>(() => GetDeviceIconSize(20));

        private static readonly Lazy<double> mDeviceIconSize25 =
            new Lazy<double>(() => GetDeviceIconSize(25));

        private static readonly Lazy<double> mDeviceIconSize28 =
            new Lazy<double>(() => GetDeviceIconSize(28));

        private static readonly Lazy<double> mDeviceIconSize30 =
            new Lazy<double>(() => GetDeviceIconSize(30));

        private static readonly Lazy<double> mDeviceIconSize35 =
            new Lazy<double>(() => GetDeviceIconSize(35));

        private static readonly Lazy<double> mDeviceIconSize40 =
            new Lazy<double>(() => GetDeviceIconSize(40));

        private static readonly Lazy<double> mDeviceIconSize45 =
            new Lazy<double>(() => GetDeviceIconSize(45));

        private static readonly Lazy<double> mDeviceIconSize55 =
            new Lazy<double>(() => GetDeviceIconSize(55));

        private static readonly Lazy<double> mDeviceIconSize60 =
            new Lazy<double>(() => GetDeviceIconSize(60));

        private static readonly Lazy<double> mDeviceIconSize70 =
            new Lazy<double>(() => GetDeviceIconSize(70));

        /// <summary>
        /// Text sizes use the text offsets instead. For 12, an Android phone gives 12, an Android
        /// tablet 16, an iOS phone 11 and an iOS tablet 15.
        /// </summary>
        private static readonly Lazy<double> mDeviceTextSize12 =
            new Lazy<double>(() => GetDeviceTextSize(12));

        private static readonly Lazy<double> mDeviceTextSize14 =
            new Lazy<double>(() => GetDeviceTextSize(14));

        private static readonly Lazy<double> mDeviceTextSize15 =
            new Lazy<double>(() => GetDeviceTextSize(15));

        private static readonly Lazy<double> mDeviceTextSize17 =
            new Lazy<double>(() => GetDeviceTextSize(17));

        /// <summary>
        /// An absolute grid length built from the adjusted icon size, for example 44 units on an
        /// Android tablet and 40 on an Android phone.
        /// </summary>
        private static readonly Lazy<GridLength> mGridLength40 =
            new Lazy<GridLength>(() => new GridLength(GetDeviceIconSize(40)));

        /// <summary>
        /// Same computation as mDeviceIconSize20, but cached as a separate value.
        /// </summary>
        private static readonly Lazy<double> mInputFieldErrorIconSize =
            new Lazy<double>(() => GetDeviceIconSize(20));

        /// <summary>
        /// Builds a three-row layout of two content-sized rows followed by the separator row. The
        /// collection is created once and every caller shares that instance, so altering it alters
        /// it for all later readers.
        /// </summary>
        private static readonly Lazy<RowDefinitionCollection> mListGroupedViewCellRowDefinitions =
            new Lazy<RowDefinitionCollection>(() =>
            {
                RowDefinitionCollection retval = new RowDefinitionCollection();

                retval.Add(_GetAutoRowDefinition());
                retval.Add(_GetAutoRowDefinition());
                // Reading the ListSeparatorHeight property forces mListSeparatorHeight to
                // initialize first, which gives a fixed 5.0-unit row.
                retval.Add(new RowDefinition { Height = ListSeparatorHeight });

                return retval;
            });

        /// <summary>
        /// Fixed absolute lengths; unlike the icon and text sizes, these are not adjusted for idiom
        /// or platform.
        /// </summary>
        private static readonly Lazy<GridLength> mListSeparatorHeight =
            new Lazy<GridLength>(() => new GridLength(5.0));

        private static readonly Lazy<GridLength> mListSideBarWidth =
            new Lazy<GridLength>(() => new GridLength(4.0));

        /// <summary>
        /// Two columns: a narrow fixed side bar of 4.0 units taken from ListSideBarWidth, and a
        /// star column that takes all the remaining width.
        /// </summary>
        private static readonly Lazy<ColumnDefinitionCollection> mListViewCellColumnDefinitions =
            new Lazy<ColumnDefinitionCollection>(() =>
            {
                ColumnDefinitionCollection retval = new ColumnDefinitionCollection();

                // Reads ListSideBarWidth, so mListSideBarWidth is initialized as part of building
                // this collection.
                retval.Add(new ColumnDefinition { Width = ListSideBarWidth });
                retval.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });

                return retval;
            });

        /// <summary>
        /// Same as the grouped layout but with a single auto row before the separator row. This is
        /// also one shared instance.
        /// </summary>
        private static readonly Lazy<RowDefinitionCollection> mListViewCellRowDefinitions =
            new Lazy<RowDefinitionCollection>(() =>
            {
                RowDefinitionCollection retval = new RowDefinitionCollection();

                retval.Add(_GetAutoRowDefinition());
                retval.Add(new RowDefinition { Height = ListSeparatorHeight });

                return retval;
            });

        /// <summary>
        /// Gray Label style whose font size goes through GetDeviceIconSize rather than
        /// GetDeviceTextSize, so it follows the icon offsets: 17 on an Android phone, 21 on an
        /// Android tablet, 17 on an iOS tablet and 13 on an iOS phone. It sets no font family, so
        /// IsTimsMobile does not change it.
        /// </summary>
        private static readonly Lazy<Style> mPromptStyle =
            new Lazy<Style>(() => new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = AppColors.Gray },
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = GetDeviceIconSize(17)
                    }
                }
            });

        /// <summary>
        /// The Phone idiom gets 100 and every other idiom gets 200; no platform correction is
        /// applied.
        /// </summary>
        private static readonly Lazy<double> mSignatureViewHeight =
            new Lazy<double>(() => Device.Idiom == TargetIdiom.Phone
                                       ? 100
                                       : 200);

        /// <summary>
        /// Each bold field asks GetTextStyle for its own new Style and then adds the bold setter to
        /// it, so the matching plain style instance is never modified.
        /// </summary>
        private static readonly Lazy<Style> mSize10BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(10)));

        private static readonly Lazy<Style> mSize10TextStyle =
            new Lazy<Style>(() => GetTextStyle(10));

        private static readonly Lazy<Style> mSize11BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(11)));

        private static readonly Lazy<Style> mSize11TextStyle =
            new Lazy<Style>(() => GetTextStyle(11));

        private static readonly Lazy<Style> mSize12BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(12)));

        private static readonly Lazy<Style> mSize12TextStyle =
            new Lazy<Style>(() => GetTextStyle(12));

        private static readonly Lazy<Style> mSize13BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(13)));

        private static readonly Lazy<Style> mSize13TextStyle =
            new Lazy<Style>(() => GetTextStyle(13));

        private static readonly Lazy<Style> mSize14BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(14)));

        private static readonly Lazy<Style> mSize14TextStyle =
            new Lazy<Style>(() => GetTextStyle(14));

        private static readonly Lazy<Style> mSize15BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(15)));

        private static readonly Lazy<Style> mSize15TextStyle =
            new Lazy<Style>(() => GetTextStyle(15));

        private static readonly Lazy<Style> mSize16BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(16)));

        /// <summary>
        /// Plain size values computed like the DeviceTextSize fields. Size16TextSize equals the
        /// value that GetTextStyle(16) puts in its FontSize setter.
        /// </summary>
        private static readonly Lazy<double> mSize16TextSize =
            new Lazy<double>(() => GetDeviceTextSize(16));

        private static readonly Lazy<Style> mSize16TextStyle =
            new Lazy<Style>(() => GetTextStyle(16));

        private static readonly Lazy<Style> mSize17BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(17)));

        private static readonly Lazy<double> mSize17TextSize =
            new Lazy<double>(() => GetDeviceTextSize(17));

        private static readonly Lazy<Style> mSize17TextStyle =
            new Lazy<Style>(() => GetTextStyle(17));

        private static readonly Lazy<Style> mSize18BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(18)));

        private static readonly Lazy<Style> mSize18TextStyle =
            new Lazy<Style>(() => GetTextStyle(18));

        private static readonly Lazy<Style> mSize19BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(19)));

        private static readonly Lazy<Style> mSize19TextStyle =
            new Lazy<Style>(() => GetTextStyle(19));

        private static readonly Lazy<Style> mSize20BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(20)));

        private static readonly Lazy<Style> mSize20TextStyle =
            new Lazy<Style>(() => GetTextStyle(20));

        private static readonly Lazy<Style> mSize21BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(21)));

        private static readonly Lazy<Style> mSize21TextStyle =
            new Lazy<Style>(() => GetTextStyle(21));

        private static readonly Lazy<Style> mSize22BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(22)));

        private static readonly Lazy<Style> mSize22TextStyle =
            new Lazy<Style>(() => GetTextStyle(22));

        private static readonly Lazy<Style> mSize23BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(23)));

        private static readonly Lazy<Style> mSize23TextStyle =
            new Lazy<Style>(() => GetTextStyle(23));

        private static readonly Lazy<Style> mSize24BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(24)));

        private static readonly Lazy<Style> mSize24TextStyle =
            new Lazy<Style>(() => GetTextStyle(24));

        private static readonly Lazy<Style> mSize25BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(25)));

        private static readonly Lazy<Style> mSize25TextStyle =
            new Lazy<Style>(() => GetTextStyle(25));

        private static readonly Lazy<Style> mSize26BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(26)));

        private static readonly Lazy<Style> mSize26TextStyle =
            new Lazy<Style>(() => GetTextStyle(26));

        private static readonly Lazy<Style> mSize27BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(27)));

        private static readonly Lazy<Style> mSize27TextStyle =
            new Lazy<Style>(() => GetTextStyle(27));

        private static readonly Lazy<Style> mSize28BoldTextStyle =
            new Lazy<Style>(() => AddBoldToTextStyle(GetTextStyle(28)));

        private static readonly Lazy<Style> mSize28TextStyle =
            new Lazy<Style>(() => GetTextStyle(28));

        /// <summary>
        /// Sizes 29 and above have only plain variants, with no bold fields.
        /// </summary>
        private static readonly Lazy<Style> mSize29TextStyle =
            new Lazy<Style>(() => GetTextStyle(29));

        private static readonly Lazy<Style> mSize30TextStyle =
            new Lazy<Style>(() => GetTextStyle(30));

        private static readonly Lazy<Style> mSize32TextStyle =
            new Lazy<Style>(() => GetTextStyle(32));

        private static readonly Lazy<Style> mSize40TextStyle =
            new Lazy<Style>(() => GetTextStyle(40));

        #endregion Private Read-Only Fields

        #region Public Styles/Style Getters

        /// <summary>
        /// Every getter below only returns the Value of its Lazy field. The first read triggers the
        /// computation, so a value read before IsTimsMobile is set keeps the result it had at that
        /// moment.
        /// </summary>
        public static double DeviceIconSize15
        {
            get { return mDeviceIconSize15.Value; }
        }

        public static double DeviceIconSize18
        {
            get { return mDeviceIconSize18.Value; }
        }

        public static double DeviceIconSize20
        {
            get { return mDeviceIconSize20.Value; }
        }

        public static double DeviceIconSize25
        {
            get { return mDeviceIconSize25.Value; }
        }

        public static double DeviceIconSize28
        {
            get { return mDeviceIconSize28.Value; }
        }

        public static double DeviceIconSize30
        {
            get { return mDeviceIconSize30.Value; }
        }

        public static double DeviceIconSize35
        {
            get { return mDeviceIconSize35.Value; }
        }

        public static double DeviceIconSize40
        {
            get { return mDeviceIconSize40.Value; }
        }

        public static double DeviceIconSize45
        {
            get { return mDeviceIconSize45.Value; }
        }

        public static double DeviceIconSize55
        {
            get { return mDeviceIconSize55.Value; }
        }

        public static double DeviceIconSize60
        {
            get { return mDeviceIconSize60.Value; }
        }

        public static double DeviceIconSize70
        {
            get { return mDeviceIconSize70.Value; }
        }

        public static double DeviceTextSize12
        {
            get { return mDeviceTextSize12.Value; }
        }

        public static double DeviceTextSize14
        {
            get { return mDeviceTextSize14.Value; }
        }

        public static double DeviceTextSize15
        {
            get { return mDeviceTextSize15.Value; }
        }

        public static double DeviceTextSize17
        {
            get { return mDeviceTextSize17.Value; }
        }

        public static GridLength GridLength40
        {
            get { return mGridLength40.Value; }
        }

        public static double InputFieldErrorIconSize
        {
            get { return mInputFieldErrorIconSize.Value; }
        }

        /// <summary>
        /// A plain settable flag read by RegisterStyles, GetTextStyle and AddBoldToTextStyle at
        /// call time. Cached styles keep whatever value the flag had when they were first built.
        /// </summary>
        public static bool IsTimsMobile { get; set; }

        public static RowDefinitionCollection ListGroupedViewCellRowDefinitions
        {
            get { return mListGroupedViewCellRowDefinitions.Value; }
        }

        public static GridLength ListSeparatorHeight
        {
            get { return mListSeparatorHeight.Value; }
        }

        public static GridLength ListSideBarWidth
        {
            get { return mListSideBarWidth.Value; }
        }

        public static ColumnDefinitionCollection ListViewCellColumnDefinitions
        {
            get { return mListViewCellColumnDefinitions.Value; }
        }

        public static RowDefinitionCollection ListViewCellRowDefinitions
        {
            get { return mListViewCellRowDefinitions.Value; }
        }

        public static Style PromptStyle
        {
            get { return mPromptStyle.Value; }
        }

        public static double SignatureViewHeight
        {
            get { return mSignatureViewHeight.Value; }
        }

        public static Style Size10BoldTextStyle
        {
            get { return mSize10BoldTextStyle.Value; }
        }

        public static Style Size10TextStyle
        {
            get { return mSize10TextStyle.Value; }
        }

        public static Style Size11BoldTextStyle
        {
            get { return mSize11BoldTextStyle.Value; }
        }

        public static Style Size11TextStyle
        {
            get { return mSize11TextStyle.Value; }
        }

        public static Style Size12BoldTextStyle
        {
            get { return mSize12BoldTextStyle.Value; }
        }

        public static Style Size12TextStyle
        {
            get { return mSize12TextStyle.Value; }
        }

        public static Style Size13BoldTextStyle
        {
            get { return mSize13BoldTextStyle.Value; }
        }

        public static Style Size13TextStyle
        {
            get { return mSize13TextStyle.Value; }
        }

        public static Style Size14BoldTextStyle
        {
            get { return mSize14BoldTextStyle.Value; }
        }

        public static Style Size14TextStyle
        {
            get { return mSize14TextStyle.Value; }
        }

        public static Style Size15BoldTextStyle
        {
            get { return mSize15BoldTextStyle.Value; }
        }

        public static Style Size15TextStyle
        {
            get { return mSize15TextStyle.Value; }
        }

        public static Style Size16BoldTextStyle
        {
            get { return mSize16BoldTextStyle.Value; }
        }

        public static double Size16TextSize
        {
            get { return mSize16TextSize.Value; }
        }

        public static Style Size16TextStyle
        {
            get { return mSize16TextStyle.Value; }
        }

        public static Style Size17BoldTextStyle
        {
            get { return mSize17BoldTextStyle.Value; }
        }

        public static double Size17TextSize
        {
            get { return mSize17TextSize.Value; }
        }

        public static Style Size17TextStyle
        {
            get { return mSize17TextStyle.Value; }
        }

        public static Style Size18BoldTextStyle
        {
            get { return mSize18BoldTextStyle.Value; }
        }

        public static Style Size18TextStyle
        {
            get { return mSize18TextStyle.Value; }
        }

        public static Style Size19BoldTextStyle
        {
            get { return mSize19BoldTextStyle.Value; }
        }

        public static Style Size19TextStyle
        {
            get { return mSize19TextStyle.Value; }
        }

        public static Style Size20BoldTextStyle
        {
            get { return mSize20BoldTextStyle.Value; }
        }

        public static Style Size20TextStyle
        {
            get { return mSize20TextStyle.Value; }
        }

        public static Style Size21BoldTextStyle
        {
            get { return mSize21BoldTextStyle.Value; }
        }

        public static Style Size21TextStyle
        {
            get { return mSize21TextStyle.Value; }
        }

        public static Style Size22BoldTextStyle
        {
            get { return mSize22BoldTextStyle.Value; }
        }

        public static Style Size22TextStyle
        {
            get { return mSize22TextStyle.Value; }
        }

        public static Style Size23BoldTextStyle
        {
            get { return mSize23BoldTextStyle.Value; }
        }

        public static Style Size23TextStyle
        {
            get { return mSize23TextStyle.Value; }
        }

        public static Style Size24BoldTextStyle
        {
            get { return mSize24BoldTextStyle.Value; }
        }

        public static Style Size24TextStyle
        {
            get { return mSize24TextStyle.Value; }
        }

        public static Style Size25BoldTextStyle
        {
            get { return mSize25BoldTextStyle.Value; }
        }

        public static Style Size25TextStyle
        {
            get { return mSize25TextStyle.Value; }
        }

        public static Style Size26BoldTextStyle
        {
            get { return mSize26BoldTextStyle.Value; }
        }

        public static Style Size26TextStyle
        {
            get { return mSize26TextStyle.Value; }
        }

        public static Style Size27BoldTextStyle
        {
            get { return mSize27BoldTextStyle.Value; }
        }

        public static Style Size27TextStyle
        {
            get { return mSize27TextStyle.Value; }
        }

        public static Style Size28BoldTextStyle
        {
            get { return mSize28BoldTextStyle.Value; }
        }

        public static Style Size28TextStyle
        {
            get { return mSize28TextStyle.Value; }
        }

        public static Style Size29TextStyle
        {
            get { return mSize29TextStyle.Value; }
        }

        public static Style Size30TextStyle
        {
            get { return mSize30TextStyle.Value; }
        }

        public static Style Size32TextStyle
        {
            get { return mSize32TextStyle.Value; }
        }

        public static Style Size40TextStyle
        {
            get { return mSize40TextStyle.Value; }
        }

        #endregion Public Styles/Style Getters

        #region Public Methods

        /// <summary>
        /// Adds the tablet icon offset for non-phone idioms, then lets ApplyIconSizeOsFactor
        /// correct for iOS. For 30, an Android phone gives 30, an Android tablet 34, an iOS tablet
        /// 30 and an iOS phone 26.
        /// </summary>
        public static double GetDeviceIconSize(double iconSize)
        {
            double retval = iconSize;

            // Any idiom that is not Phone is treated as a tablet here, including desktop and
            // unsupported idioms.
            if (Device.Idiom != TargetIdiom.Phone)
            {
                retval += TABLET_ICON_SIZE_OFFSET;
            }

            // The iOS correction is applied after the offset, whatever the idiom.
            return ApplyIconSizeOsFactor(retval);
        }

        /// <summary>
        /// Same two steps, using the text offsets. For 17, an Android phone gives 17, an Android
        /// tablet 21, an iOS phone 16 and an iOS tablet 20.
        /// </summary>
        public static double GetDeviceTextSize(double textSize)
        {
            double retval = textSize;

            if (Device.Idiom != TargetIdiom.Phone)
            {
                retval += TABLET_TEXT_SIZE_OFFSET;
            }

            return ApplyTextSizeOsFactor(retval);
        }

        /// <summary>
        /// Called from unit tests to register the latest default styles only
        /// once, but to make sure all tests use the latest registered styles.
        /// </summary>
        public static void InitializeMockStyles()
        {
            // With no Application.Current, RegisterStyles builds a new dictionary. Each call
            // therefore replaces mMockStyles with a fresh set that reflects the current
            // IsTimsMobile value.
            mMockStyles = RegisterStyles();
        }

        /// <summary>
        /// Issues important registration of fonts and default styles to be
        /// inherited by all Xamarin.Forms pages in the app.
        /// </summary>
        /// <returns>Registered application resources.</returns>
        public static ResourceDictionary RegisterStyles()
        {
            // When an application is running, styles are written straight into its resources.
            // Otherwise they go into a standalone dictionary that only the returned value holds.
            ResourceDictionary retval =
                Application.Current?.Resources ??
                new ResourceDictionary();

            // Implicit style for every Label and Label subclass, with the device-adjusted size 17
            // and black text.
            Style labelStyle =
                new Style(typeof(Label))
                {
                    ApplyToDerivedTypes = true,
                    Setters =
                    {
                        new Setter
                        {
                            Property = Label.FontSizeProperty,
                            Value = GetDeviceTextSize(17)
                        },
                        new Setter
                        {
                            Property = Label.TextColorProperty,
                            Value = AppColors.Black
                        }
                    }
                };

            // The extra styles and the font family are added only if IsTimsMobile is already true
            // at this point; setting the flag later does not change what was registered.
            if (IsTimsMobile)
            {
                labelStyle.Setters.Add(new Setter
                {
                    Property = Label.FontFamilyProperty,
                    Value = _ResolveProductSansFont()
                });

                // Entry text uses the regular font from _ResolveProductSansFont and the
                // device-adjusted size 16, for example 20 on an Android tablet.
                retval.Add(new Style(typeof(Entry))
                {
                    ApplyToDerivedTypes = true,
                    Setters =
                    {
                        new Setter
                        {
                            Property = Entry.FontFamilyProperty,
                            Value = _ResolveProductSansFont()
                        },
                        new Setter
                        {
                            Property = Entry.FontSizeProperty,
                            Value = GetDeviceTextSize(16)
                        }
                    }
                });

                retval.Add(new Style(typeof(SearchBar))
                {
                    ApplyToDerivedTypes = true,
                    Setters =
                    {
                        new Setter
                        {
                            Property = Entry.FontFamilyProperty,
                            Value = _ResolveProductSansFont()
                        }
                    }
                });

                // Without ApplyToDerivedTypes, this style applies only to controls whose type is
                // exactly ActivityIndicator.
                retval.Add(new Style(typeof(ActivityIndicator))
                {
                    Setters =
                    {
                        new Setter
                        {
                            Property = ActivityIndicator.ColorProperty,
                            Value = AppColors.BlueTims
                        }
                    }
                });
            }

            // Added last, so the optional font setter above is already in its Setters collection.
            // Implicit styles are keyed by their target type, so a second call against the same
            // application resources repeats the same keys.
            retval.Add(labelStyle);

            return retval;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns a new definition on each call, so the two auto rows in the grouped layout are
        /// distinct objects.
        /// </summary>
        private static RowDefinition _GetAutoRowDefinition()
        {
            return new RowDefinition
            {
                Height = new GridLength(1.0, GridUnitType.Auto)
            };
        }

        /// <summary>
        /// Determines the name of the bold product sans font.
        /// </summary>
        /// <returns>Name of bold product sans font.</returns>
        private static string _ResolveProductSansBoldFont()
        {
            return "ProductSansBold";
        }

        /// <summary>
        /// Determines the name of the product sans font.
        /// </summary>
        /// <returns>Name of product sans font.</returns>
        private static string _ResolveProductSansFont()
        {
            return "ProductSans";
        }

        /// <summary>
        /// Changes the passed Style in place and returns that same object. Under IsTimsMobile it
        /// sets the bold font family from _ResolveProductSansBoldFont; otherwise it sets the Bold
        /// font attribute. Pass a style that nothing else holds; the cached fields do this by
        /// building a fresh one with GetTextStyle.
        /// </summary>
        protected static Style AddBoldToTextStyle(Style textStyle)
        {
            if (IsTimsMobile)
            {
                textStyle.Setters.Add(new Setter
                {
                    Property = Label.FontFamilyProperty,
                    Value = _ResolveProductSansBoldFont()
                });
            }
            else
            {
                textStyle.Setters.Add(new Setter
                {
                    Property = Label.FontAttributesProperty,
                    Value = FontAttributes.Bold
                });
            }

            return textStyle;
        }

        /// <summary>
        /// Subtracts the tablet icon offset on iOS for every idiom. This is how GetDeviceIconSize
        /// returns the base size on an iOS tablet and 4 below it on an iOS phone.
        /// </summary>
        protected static double ApplyIconSizeOsFactor(double value)
        {
            return (Device.RuntimePlatform == Device.iOS)
                       ? value - TABLET_ICON_SIZE_OFFSET
                       : value;
        }

        /// <summary>
        /// On iOS this takes 1 off any size; other platforms pass the value through unchanged.
        /// </summary>
        protected static double ApplyTextSizeOsFactor(double value)
        {
            return (Device.RuntimePlatform == Device.iOS)
                       ? value - IOS_TEXT_SIZE_OFFSET
                       : value;
        }

        /// <summary>
        /// Builds a fresh, keyless Label style on each call, with the device-adjusted size and
        /// black text. For example, GetTextStyle(24) sets 28 on an Android tablet and 23 on an iOS
        /// phone.
        /// </summary>
        protected static Style GetTextStyle(double textSize)
        {
            Style retval = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = Label.FontSizeProperty,
                        Value = GetDeviceTextSize(textSize)
                    },
                    new Setter
                    {
                        Property = Label.TextColorProperty,
                        Value = AppColors.Black
                    }
                }
            };

            // Only under IsTimsMobile does the style also apply to Label subclasses and set the
            // regular font family. Otherwise it applies only to controls whose type is exactly
            // Label.
            if (IsTimsMobile)
            {
                retval.ApplyToDerivedTypes = true;

                retval.Setters.Add(new Setter
                {
                    Property = Label.FontFamilyProperty,
                    Value = _ResolveProductSansFont()
                });
            }

            return retval;
        }

        /// <summary>
        /// Looks up a key in the running application's resources, or in mMockStyles when there is
        /// no application, and casts the result to TResource.
        /// </summary>
        protected static TResource RetrieveResource<TResource>(string key)
        {
            // The fallback is also taken when the application lookup yields null. With no
            // application and no earlier InitializeMockStyles call, mMockStyles is null and
            // indexing it fails. A stored value of another type makes the cast throw
            // InvalidCastException.
            return (TResource) (Application.Current?.Resources[key] ??
                                mMockStyles[key]);
        }

        #endregion Private Methods
    }
}
