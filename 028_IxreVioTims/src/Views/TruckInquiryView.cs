/*
 * A stack with a "TRUCK INQUIRY" header and four arrow rows in display order: Location, Inventory,
 * Base Stock, Orders. Each row names its command as a string.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.Settings.Contracts;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class TruckInquiryView : StackLayout
    {
        /// <summary>
        /// Holds a LazyDependency wrapper; settings are obtained through its Value when the
        /// protected LocalSettings property is read.
        /// </summary>
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        public TruckInquiryView()
        {
            Children.Add(new Label
            {
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.BlueTims,
                Text = "TRUCK INQUIRY",
                Margin = new Thickness(5, 5, 0, 5)
            });

            // The Location row names GeolocationCommand, unlike the Truck-prefixed names used by
            // the other three rows.
            Children.Add(new RightArrowClickableView("Location", "GeolocationCommand"));
            Children.Add(new RightArrowClickableView("Inventory", "TruckInventoryCommand"));
            Children.Add(new RightArrowClickableView("Base Stock", "TruckBaseStockCommand"));
            Children.Add(new RightArrowClickableView("Orders", "TruckOrdersCommand"));
        }
    }
}
