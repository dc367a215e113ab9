/*
 * Builds the cylinder detail screen in code as a vertical stack of labels bound to a nested
 * current-response object, followed by a result-count label and a list of finalized items. All
 * bindings are string paths resolved against the page's BindingContext. CreateCurrentLabel
 * supplies the shared path prefix, and CreateAcmCustomerLabel reuses it while adding a visibility
 * binding. The XAML loader runs separately in __InitComponentRuntime.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlFilePath("Pages/CylinderDetailPage.xaml")]
    public partial class CylinderDetailPage : BaseContentPage
    {
        /// <summary>
        /// nameof yields only the last identifier, so this is "CylinderCurrentResponseViewModel."
        /// with the trailing dot ready for a property name to be appended.
        /// </summary>
        private const string CurrentPath = nameof(CylinderDetailPageViewModel.CylinderCurrentResponseViewModel) + ".";

        private void __InitComponentRuntime()
        {
            // Parses the XAML tied to this page type and applies it to this instance.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::IxreVio.Tims.Pages.CylinderDetailPage));
        }

        private View CreateCylinderDetailContent()
        {
            // Children appear top to bottom in the order they are added, so reordering these calls
            // reorders the screen.
            var layout = new StackLayout();

            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.FormattedSupplierPartUpper)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.MethodRate)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.ItemDescription)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.ItemDescription)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.ItemDescription)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.BeginningBalance)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.Ships)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.Returns)));
            layout.Children.Add(CreateAcmCustomerLabel(nameof(CylinderCurrentViewModel.EndingBalance)));
            layout.Children.Add(CreateAcmCustomerLabel(nameof(CylinderCurrentViewModel.EndingBalance)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.Leases)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.NetBalance)));
            layout.Children.Add(CreateAcmCustomerLabel(nameof(CylinderCurrentViewModel.Leases)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.Contested)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.CustomerOwned)));
            layout.Children.Add(CreateCurrentLabel(nameof(CylinderCurrentViewModel.NetBalance)));

            var resultCountLabel = new Label();
            // This path has no CurrentPath prefix, so it resolves on the root BindingContext
            // rather than the nested response object.
            resultCountLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailPageViewModel.ResultCountText));
            layout.Children.Add(resultCountLabel);

            var itemList = new ListView();
            // ListView derives from ItemsView<Cell>, so this static property is the ListView's own
            // ItemsSource.
            itemList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(CylinderDetailPageViewModel.FinalizedItemList));
            layout.Children.Add(itemList);

            return layout;
        }

        private static Label CreateCurrentLabel(string propertyName)
        {
            var label = new Label();
            // For "Ships" the path becomes "CylinderCurrentResponseViewModel.Ships", read through
            // the nested object on the BindingContext.
            label.SetBinding(Label.TextProperty, CurrentPath + propertyName);
            return label;
        }

        private static Label CreateAcmCustomerLabel(string propertyName)
        {
            var label = CreateCurrentLabel(propertyName);
            // The text still comes from the nested path, but visibility follows IsAcmCustomer on
            // the root BindingContext.
            label.SetBinding(VisualElement.IsVisibleProperty, nameof(CylinderDetailPageViewModel.IsAcmCustomer));
            return label;
        }
    }
}
