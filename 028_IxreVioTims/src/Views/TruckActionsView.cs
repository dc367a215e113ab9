/*
 * A stack with a "TRUCK ACTIONS" header followed by Load and Unload arrow rows. Each row names its
 * command, TruckLoadCommand or TruckUnloadCommand, as a string.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.Settings.Contracts;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class TruckActionsView : StackLayout
    {
        /// <summary>
        /// Holds a LazyDependency wrapper; the settings object is obtained through its Value
        /// whenever the protected LocalSettings property is read.
        /// </summary>
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        public TruckActionsView()
        {
            Children.Add(new Label
            {
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.BlueTims,
                Text = "TRUCK ACTIONS",
                Margin = new Thickness(5, 5, 0, 5)
            });
            
            Children.Add(new RightArrowClickableView("Load", "TruckLoadCommand"));
            Children.Add(new RightArrowClickableView("Unload", "TruckUnloadCommand"));
        }
    }
}
