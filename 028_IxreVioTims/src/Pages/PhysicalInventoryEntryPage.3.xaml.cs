/*
 * Code-behind for a detail page that shows a tapped grid row's history in a side menu, filling the
 * view model's detail before the menu opens and clearing it when the menu closes.
 */
using IxreVio.MobileCore.UserInterface.Controls;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.ViewModels;
using System.ComponentModel;
using Xamarin.Forms;
namespace IxreVio.Tims.Pages
{
    public partial class PhysicalInventoryEntryPage : BaseDetailPage
    {
        public PhysicalInventoryEntryPage()
        {
            InitializeComponent();
            // This registers for the details of each hardgood/warehouse location FIFO.
            DetailsSideMenu.PropertyChanged += DetailsSideMenu_PropertyChanged;
        }

        /// <summary>
        /// Only changes to IsOpen matter here, and only the closing case acts; opening the menu
        /// does nothing in this handler.
        /// </summary>
        private void DetailsSideMenu_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOpen")
            {
                if (!DetailsSideMenu.IsOpen)
                {
                    PageViewModel.ClearDetailViewModel();
                }
            }
        }

        /// <summary>
        /// Assumes BindingContext is a PhysicalInventoryEntryViewModel; any other type makes this
        /// cast throw.
        /// </summary>
        public PhysicalInventoryEntryViewModel PageViewModel => (PhysicalInventoryEntryViewModel)BindingContext;

        private void OnGridTap(object sender, System.EventArgs args)
        {
            // Get the selected history record.
            var physicalInventoryHardgoodDetailHistoryViewModel = ((TimsDataGrid)sender).SelectedItem as PhysicalInventoryHardgoodDetailHistoryViewModel;

            // An empty selection or a row of another type gives null here, so the tap is ignored
            // and the menu is not shown.
            if (physicalInventoryHardgoodDetailHistoryViewModel != null)
            {
                // Copy these over to the details (side menu).
                PageViewModel.SetDetailCountViewModel(physicalInventoryHardgoodDetailHistoryViewModel);

                // And show the details.
                DetailsSideMenu.Show();
            }
        }
    }
}
