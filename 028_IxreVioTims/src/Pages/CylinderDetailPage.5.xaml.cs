/*
 * Builds in code the cell template for cylinder detail rows. Each cell stacks five labels bound by
 * property name to its item's view model. A bold group header shows only on a group's first item,
 * and the extended-information line hides when it has no text.
 */
using IxreVio.MobileCore.Connectivity.Contracts;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.Managers;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CylinderDetailPage : BaseContentPage
    {
        /// <summary>
        /// Each call returns a new template. The lambda inside runs once per cell the list creates,
        /// so every cell gets its own labels and triggers.
        /// </summary>
        private static DataTemplate CreateCylinderDetailTemplate()
        {
            return new DataTemplate(() =>
            {
                var groupHeaderLabel = new Label { FontAttributes = FontAttributes.Bold };
                // The header's visibility follows IsFirstInGrouping, so a group's label appears
                // once above its first row rather than on every row.
                groupHeaderLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(CylinderDetailViewModel.IsFirstInGrouping));
                groupHeaderLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailViewModel.GroupHeader));

                var cellTitleLabel = new Label();
                cellTitleLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailViewModel.CellTitle));

                var invoiceDateLabel = new Label();
                invoiceDateLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailViewModel.InvoiceDate));

                var shipReturnTitleLabel = new Label();
                shipReturnTitleLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailViewModel.ShipReturnTitle));

                var extendedInformationLabel = new Label();
                extendedInformationLabel.SetBinding(Label.TextProperty, nameof(CylinderDetailViewModel.ShipReturnExtendedInformation));

                // A DataTrigger matches a single value, so null and the empty string each need
                // their own trigger. When neither matches, IsVisible falls back to its default of
                // true.
                var hideWhenNull = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding(nameof(CylinderDetailViewModel.ShipReturnExtendedInformation)),
                    Value = null
                };
                hideWhenNull.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                extendedInformationLabel.Triggers.Add(hideWhenNull);

                var hideWhenEmpty = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding(nameof(CylinderDetailViewModel.ShipReturnExtendedInformation)),
                    Value = string.Empty
                };
                hideWhenEmpty.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                extendedInformationLabel.Triggers.Add(hideWhenEmpty);

                // The stack shows its children top to bottom in the order listed, from group
                // header to extended information.
                return new ViewCell
                {
                    View = new StackLayout
                    {
                        Children =
                        {
                            groupHeaderLabel,
                            cellTitleLabel,
                            invoiceDateLabel,
                            shipReturnTitleLabel,
                            extendedInformationLabel
                        }
                    }
                };
            });
        }
    }
}
