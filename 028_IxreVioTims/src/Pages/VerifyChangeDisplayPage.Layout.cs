/*
 * Builds a read-only cylinder detail page in code. A four-row page grid holds a navigation bar,
 * the cylinder counts, a scrolling detail grid and a button group where only cancel is wired.
 * CreateDetailGrid fills 28 auto-height rows with caption/value pairs and nests the lot, exchange
 * and plus/star sub-grids, while small static factories create the labels and disabled switches.
 * Every binding is OneTime and resolves against the view model given to the setter, which also
 * becomes the BindingContext. Fields that may be blank stack a label and a disabled entry in one
 * cell, and resource converters decide which of the two shows.
 */
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;

namespace IxreVio.Tims.Pages
{
    public partial class VerifyChangeDisplayPage : BaseDetailPage
    {
        #region Setters

        VerifyChangeDisplayPageViewModel _verifyChangeDisplayPageViewModel;
        /// <summary>
        /// Write-only: assigning it stores the view model and makes it the page's BindingContext.
        /// Because every binding here is OneTime, values are read when the context is assigned, and
        /// later property changes on the view model are not pushed to the page.
        /// </summary>
        public VerifyChangeDisplayPageViewModel ChangeCylinderWithManualDataEntryViewModel
        {
            set
            {
                _verifyChangeDisplayPageViewModel = value;
                BindingContext = _verifyChangeDisplayPageViewModel;
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// Resource keys that GetConverter looks up, first in the page resources and then in the
        /// application's.
        /// </summary>
        const string StringToVisibilityConverterKey = "StringToVisibilityConverter";
        const string InvertedStringToVisibilityConverterKey = "InvertedStringToVisibilityConverter";
        /// <summary>
        /// Must cover the highest row index used in CreateDetailGrid, which is 27, because each
        /// caption/value pair takes two rows.
        /// </summary>
        const int DetailRowCount = 28;

        /// <summary>
        /// Row 2 is star-sized, so the scroll view gets all the height left after the three auto
        /// rows. The save button is hidden and only the cancel command is bound.
        /// </summary>
        void InitializeComponent()
        {
            Visual = VisualMarker.Material;

            var pageGrid = new Grid { RowSpacing = 0 };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            pageGrid.Children.Add(new StandardNavigationBar(), 0, 0);

            var cylinderCounts = new CylinderCounts();
            cylinderCounts.SetValue(Grid.RowSpacingProperty, 0d);
            pageGrid.Children.Add(cylinderCounts, 0, 1);

            var scrollView = new ScrollView { Content = CreateDetailGrid() };
            pageGrid.Children.Add(scrollView, 0, 2);

            var buttonGroup = new StandardButtonGroup();
            buttonGroup.SetValue(StandardButtonGroup.SaveButtonIsVisibleProperty, false);
            buttonGroup.SetBinding(StandardButtonGroup.CancelButtonCommandProperty, new Binding("CancelCommand", BindingMode.OneTime));
            pageGrid.Children.Add(buttonGroup, 0, 3);

            Content = pageGrid;
        }

        Grid CreateDetailGrid()
        {
            var detailGrid = new Grid
            {
                RowSpacing = 0,
                Margin = new Thickness(0),
                Padding = new Thickness(5, 0, 5, 0)
            };
            // All rows are auto-height with zero row spacing, so rows whose content is bound
            // invisible take little or no space.
            for (int row = 0; row < DetailRowCount; row++)
            {
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            detailGrid.Children.Add(CreateCaption("MFG CODE"), 0, 0);
            AddValueOrEmptyEntry(detailGrid, 1, "CylinderViewModel.ManufacturerCode", false);

            detailGrid.Children.Add(CreateCaption("MFG SERIAL NUMBER"), 0, 2);
            detailGrid.Children.Add(CreateValueLabel("CylinderViewModel.ManufacturerSerialNumber"), 0, 3);

            detailGrid.Children.Add(CreateCaption("ITEM"), 0, 4);
            detailGrid.Children.Add(CreateValueLabel("CylinderViewModel.SupplierPartLocation"), 0, 5);

            detailGrid.Children.Add(CreateCaption("WORK FLOW STATE"), 0, 6);
            detailGrid.Children.Add(CreateValueLabel("CylinderViewModel.WorkFlowStateWithDescription"), 0, 7);

            // Rows 8 to 10 are shared: the customer elements here and the vendor elements below go
            // into the same cells. Each set is gated by its own flag, IsCylinderAtCustomerSite or
            // IsCylinderAtVendorSite.
            var customerCaption = CreateCaption("CUSTOMER");
            BindVisibility(customerCaption, "CylinderViewModel.IsCylinderAtCustomerSite");
            detailGrid.Children.Add(customerCaption, 0, 8);

            var customerCode = CreateValueLabel("CylinderViewModel.CustomerCode");
            BindVisibility(customerCode, "CylinderViewModel.IsCylinderAtCustomerSite");
            detailGrid.Children.Add(customerCode, 0, 9);

            var customerShippingName = CreateValueLabel("CylinderViewModel.ShippingName");
            // Tail truncation keeps a long shipping name on one line, ending it with an ellipsis.
            customerShippingName.LineBreakMode = LineBreakMode.TailTruncation;
            BindVisibility(customerShippingName, "CylinderViewModel.IsCylinderAtCustomerSite");
            detailGrid.Children.Add(customerShippingName, 0, 10);

            var vendorCaption = CreateCaption("VENDOR");
            BindVisibility(vendorCaption, "CylinderViewModel.IsCylinderAtVendorSite");
            detailGrid.Children.Add(vendorCaption, 0, 8);

            var vendorNumber = CreateValueLabel("CylinderViewModel.LastFilledVendorNumber");
            BindVisibility(vendorNumber, "CylinderViewModel.IsCylinderAtVendorSite");
            detailGrid.Children.Add(vendorNumber, 0, 9);

            var vendorShippingName = CreateValueLabel("CylinderViewModel.ShippingName");
            vendorShippingName.LineBreakMode = LineBreakMode.TailTruncation;
            BindVisibility(vendorShippingName, "CylinderViewModel.IsCylinderAtVendorSite");
            detailGrid.Children.Add(vendorShippingName, 0, 10);

            // The lot block takes a single detail row but holds four rows of its own, and it is
            // hidden as a whole by IsLotTracked.
            detailGrid.Children.Add(CreateLotGrid(), 0, 11);

            var shelfLifeCaption = CreateCaption("SHELF LIFE DATE");
            BindVisibility(shelfLifeCaption, "CylinderViewModel.IsShelfLifeRequired");
            detailGrid.Children.Add(shelfLifeCaption, 0, 12);

            var shelfLifeDate = CreateValueLabel("CylinderViewModel.ShelfLifeExpirationDate");
            BindVisibility(shelfLifeDate, "CylinderViewModel.IsShelfLifeRequired");
            detailGrid.Children.Add(shelfLifeDate, 0, 13);

            detailGrid.Children.Add(CreateCaption("MFG DATE"), 0, 14);
            AddValueOrEmptyEntry(detailGrid, 15, "CylinderViewModel.ManufacturersDate", false);

            detailGrid.Children.Add(CreateCaption("NEXT RETEST DATE"), 0, 16);
            // True is passed here, so the disabled entry also binds the retest date text. For the
            // MFG date, DOT number and truck rows, false leaves the entry empty.
            AddValueOrEmptyEntry(detailGrid, 17, "CylinderViewModel.RetestDate", true);

            detailGrid.Children.Add(CreateCaption("DOT NUMBER"), 0, 18);
            AddValueOrEmptyEntry(detailGrid, 19, "CylinderViewModel.DotNumber", false);

            detailGrid.Children.Add(CreateCaption("TRUCK"), 0, 20);
            AddValueOrEmptyEntry(detailGrid, 21, "CylinderViewModel.TruckNumberString", false);

            var volumeCaption = CreateCaption("VOLUME");
            BindVisibility(volumeCaption, "CylinderViewModel.IsVariableVolumeGas");
            detailGrid.Children.Add(volumeCaption, 0, 22);

            var volume = CreateValueLabel("CylinderViewModel.Volume");
            BindVisibility(volume, "CylinderViewModel.IsVariableVolumeGas");
            detailGrid.Children.Add(volume, 0, 23);

            detailGrid.Children.Add(CreateExchangeGrid(), 0, 24);
            detailGrid.Children.Add(CreatePlusStarGrid(), 0, 25);

            detailGrid.Children.Add(CreateCaption("OWNERSHIP"), 0, 26);
            detailGrid.Children.Add(CreateValueLabel("CylinderViewModel.Ownership"), 0, 27);

            return detailGrid;
        }

        Grid CreateLotGrid()
        {
            var lotGrid = new Grid
            {
                Margin = new Thickness(0),
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            BindVisibility(lotGrid, "CylinderViewModel.IsLotTracked");
            for (int row = 0; row < 4; row++)
            {
                lotGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            lotGrid.Children.Add(CreateCaption("LOT NUMBER"), 0, 0);
            AddValueOrEmptyEntry(lotGrid, 1, "CylinderViewModel.GasLotNumber", true);

            lotGrid.Children.Add(CreateCaption("LOT NUMBER EXP DATE"), 0, 2);
            AddValueOrEmptyEntry(lotGrid, 3, "CylinderViewModel.LotNumberExpirationDate", true);

            return lotGrid;
        }

        Grid CreateExchangeGrid()
        {
            var exchangeGrid = new Grid { Margin = new Thickness(0, 10, 0, 0) };
            // Bound to CanExchangeCylinder on the page view model itself, not through
            // CylinderViewModel like the other paths.
            BindVisibility(exchangeGrid, "CanExchangeCylinder");
            exchangeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            exchangeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            exchangeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            exchangeGrid.Children.Add(CreateReadOnlySwitch("CylinderViewModel.IsExchange"), 0, 0);
            exchangeGrid.Children.Add(CreateSwitchCaption("EXCHANGE"), 1, 0);

            return exchangeGrid;
        }

        Grid CreatePlusStarGrid()
        {
            // Six columns: the PLUS pair sits in columns 0 and 1 and the STAR pair in columns 3
            // and 4. Star columns 2 and 5 split the spare width, which pushes the STAR pair toward
            // the middle of the row.
            var plusStarGrid = new Grid { Margin = new Thickness(0, 10, 0, 0) };
            plusStarGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            plusStarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            plusStarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            plusStarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            plusStarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            plusStarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            plusStarGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            plusStarGrid.Children.Add(CreateReadOnlySwitch("CylinderViewModel.IsPlus"), 0, 0);
            plusStarGrid.Children.Add(CreateSwitchCaption("PLUS"), 1, 0);
            plusStarGrid.Children.Add(CreateReadOnlySwitch("CylinderViewModel.IsStar"), 3, 0);
            plusStarGrid.Children.Add(CreateSwitchCaption("STAR"), 4, 0);

            return plusStarGrid;
        }

        /// <summary>
        /// Puts a label and a disabled entry in the same cell, both bound to one path. The label's
        /// visibility goes through the converter under StringToVisibilityConverterKey and the
        /// entry's through the inverted one, so those converters pick which control shows for a
        /// given value.
        /// </summary>
        void AddValueOrEmptyEntry(Grid grid, int row, string path, bool entryShowsText)
        {
            var valueLabel = CreateValueLabel(path);
            BindVisibility(valueLabel, path, StringToVisibilityConverterKey);
            grid.Children.Add(valueLabel, 0, row);

            // The entry is disabled, so it only displays the value. With entryShowsText false it
            // stays blank and serves as an empty placeholder.
            var entry = new CUEntry { IsEnabled = false };
            if (entryShowsText)
            {
                entry.SetBinding(Entry.TextProperty, new Binding(path, BindingMode.OneTime));
            }
            BindVisibility(entry, path, InvertedStringToVisibilityConverterKey);
            grid.Children.Add(entry, 0, row);
        }

        /// <summary>
        /// Top margin 10 and bottom 5 separate each caption from the previous value and from its
        /// own value.
        /// </summary>
        static Label CreateCaption(string text)
        {
            return new Label
            {
                Text = text,
                TextColor = AppColors.Gray,
                Margin = new Thickness(0, 10, 0, 5)
            };
        }

        static Label CreateSwitchCaption(string text)
        {
            return new Label
            {
                Text = text,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = AppColors.Gray
            };
        }

        static Label CreateValueLabel(string path)
        {
            var label = new Label();
            // OneTime, so the text is read once from the BindingContext and not refreshed
            // afterward.
            label.SetBinding(Label.TextProperty, new Binding(path, BindingMode.OneTime));
            return label;
        }

        static YesNoSwitch CreateReadOnlySwitch(string path)
        {
            var yesNoSwitch = new YesNoSwitch();
            yesNoSwitch.SetBinding(Switch.IsToggledProperty, new Binding(path, BindingMode.OneTime));
            // Disabled after binding, so the switch shows the bound flag but the user cannot
            // toggle it.
            yesNoSwitch.IsEnabled = false;
            return yesNoSwitch;
        }

        /// <summary>
        /// Binds IsVisible directly to a boolean path with no converter. It can be static because,
        /// unlike the overload below, it needs no resource lookup.
        /// </summary>
        static void BindVisibility(VisualElement element, string path)
        {
            element.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, BindingMode.OneTime));
        }

        void BindVisibility(VisualElement element, string path, string converterKey)
        {
            element.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, BindingMode.OneTime, GetConverter(converterKey)));
        }

        /// <summary>
        /// Looks first in the page's own Resources and then in the application's, returning the
        /// first match.
        /// </summary>
        IValueConverter GetConverter(string key)
        {
            object converter;
            if (Resources.TryGetValue(key, out converter))
            {
                // The cast throws InvalidCastException if the resource under this key is not an
                // IValueConverter.
                return (IValueConverter)converter;
            }
            // Application.Current is checked because it can be null, for example when no
            // application is running.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out converter))
            {
                return (IValueConverter)converter;
            }
            // With no match, the binding is built with a null converter, and IsVisible receives
            // the bound value unconverted.
            return null;
        }

        #endregion
    }
}
