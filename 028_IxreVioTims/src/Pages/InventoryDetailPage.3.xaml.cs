/*
 * Builds the inventory detail page's controls in code, binding each to binding-context properties
 * and commands; tapping the header toggles between truncated and full descriptions.
 */
#region using statements

using IxreVio.MobileCore.App;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels.Interfaces;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.Core.UserInterface;
using IxreVio.Tims.Pages;
#endregion using statements

namespace IxreVio.Tims.Pages
{
	[XamlFilePathAttribute("Pages/InventoryDetailPage.xaml")]
	public partial class InventoryDetailPage : BaseContentPage
	{
        private CUListView LocationsListView;

        /// <summary>
        /// A DataTrigger matches only one value, so separate null and empty-string triggers hide
        /// the manufacturer's part row.
        /// </summary>
        private void InitializeComponent()
        {
            var customerPricedIndicator = new BoxView();
            customerPricedIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsCustomerPriced");

            var showHideDetailsTap = new TapGestureRecognizer();
            showHideDetailsTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideDetailsCommand");

            var supplierPartLabel = new Label { FontAttributes = FontAttributes.Bold };
            supplierPartLabel.SetBinding(Label.TextProperty, "InventoryViewModel.SupplierPartUpper");

            var shortDescriptionLabel = new Label { LineBreakMode = LineBreakMode.TailTruncation };
            shortDescriptionLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("ShowDetails"),
                Value = true,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });
            shortDescriptionLabel.SetBinding(Label.TextProperty, "InventoryViewModel.FullDescription");

            var fullDescriptionLabel = new Label { LineBreakMode = LineBreakMode.WordWrap };
            fullDescriptionLabel.SetBinding(Label.TextProperty, "InventoryViewModel.FullDescription");
            fullDescriptionLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowDetails");

            var headerLayout = new StackLayout
            {
                Children = { customerPricedIndicator, supplierPartLabel, shortDescriptionLabel, fullDescriptionLabel }
            };
            headerLayout.GestureRecognizers.Add(showHideDetailsTap);

            var itemTypeLabel = new Label();
            itemTypeLabel.SetBinding(Label.TextProperty, "InventoryViewModel.FormattedItemType");

            var uomsLabel = new Label();
            uomsLabel.SetBinding(Label.TextProperty, "InventoryViewModel.FormattedUoms");

            var listPriceLabel = new Label();
            listPriceLabel.SetBinding(Label.TextProperty, "InventoryViewModel.FormattedListPrice");

            var listCostLabel = new Label();
            listCostLabel.SetBinding(Label.TextProperty, "InventoryViewModel.FormattedListCost");
            listCostLabel.SetBinding(VisualElement.IsVisibleProperty, "InventoryViewModel.CanViewCost");

            var costLayout = new StackLayout { Children = { listCostLabel } };
            costLayout.SetBinding(VisualElement.IsVisibleProperty, "InventoryViewModel.CanViewCost");

            var manufacturersPartLabel = new Label();
            manufacturersPartLabel.SetBinding(Label.TextProperty, "InventoryViewModel.ManufacturersPartNumber");

            var manufacturersPartLayout = new StackLayout { Children = { manufacturersPartLabel } };
            manufacturersPartLayout.Triggers.Add(new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("InventoryViewModel.ManufacturersPartNumber"),
                Value = null,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });
            manufacturersPartLayout.Triggers.Add(new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("InventoryViewModel.ManufacturersPartNumber"),
                Value = string.Empty,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });

            LocationsListView = new CUListView();
            LocationsListView.SetBinding(ListView.ItemsSourceProperty, "FinalizedItemList");

            var priceButton = new Button { Text = "Price" };
            priceButton.SetBinding(VisualElement.IsEnabledProperty, "CanUseButtonGroup");
            priceButton.SetBinding(Button.CommandProperty, "PriceCommand");

            Content = new StackLayout
            {
                Children =
                {
                    headerLayout,
                    itemTypeLabel,
                    uomsLabel,
                    listPriceLabel,
                    costLayout,
                    manufacturersPartLayout,
                    LocationsListView,
                    priceButton
                }
            };
        }
	}
}
