/*
 * Supplies layout pieces for editing an order line. One is a three-column grid that splits the
 * width between the product name and the price. The other is a ContentView that rebuilds its
 * content through OrderLineEditViewFactory whenever its ViewModel property is set to a non-null
 * value.
 */
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
    public class OrderLineEditGrid : Grid
    {
        public OrderLineEditGrid()
        {
            ColumnSpacing = 0;
            // PRODUCT NAME
            ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(3, GridUnitType.Star)
            });
            // This 4-unit fixed gap separates the columns because ColumnSpacing is 0. The name
            // then gets three quarters of the remaining width and the price one quarter.
            ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(4, GridUnitType.Absolute)
            });

            // Price
            ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            });
        }
    }

    public class OrderLineEditContentView : ContentView
    {
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create("ViewModel",
            typeof(IOrderLineViewModel), typeof(OrderLineEditViewBase), null, BindingMode.OneWay, null,
            _ViewModelChanged);

        public IOrderLineViewModel ViewModel
        {
            get => (IOrderLineViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        private static void _ViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as OrderLineEditContentView;
            // Setting ViewModel to null leaves the existing content in place. Any non-null value
            // replaces the content with a new view.
            if (view != null && newValue != null)
                view.Content = OrderLineEditViewFactory.CreateOrderLineEditView(view.ViewModel);
        }
    }
}
