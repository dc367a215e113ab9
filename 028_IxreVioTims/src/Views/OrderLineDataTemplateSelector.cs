/*
 * Builds the list cells for order lines and puts a category header with a line count above the
 * first line of each group. OnSelectTemplate stores the item's view model in a field and returns
 * one shared DataTemplate. That template's factory, _GetViewCell, then reads the field, so each
 * cell is built from whichever view model was selected last. The header counts its lines from
 * CurrentOrder rather than from the list items.
 */
using System.Linq;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class OrderLineDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// One template is reused for every item. Its factory method reads mViewModel each time it
        /// builds a cell.
        /// </summary>
        private readonly DataTemplate mViewCell;

        /// <summary>
        /// Set by OnSelectTemplate and read by _GetViewCell, so selection has to come before each
        /// cell is built.
        /// </summary>
        private IOrderLineViewModel mViewModel;

        public OrderLineDataTemplateSelector()
        {
            mViewCell = new DataTemplate(_GetViewCell);
        }

        private static Grid _AddHeader(ItemType itemType)
        {
            // The label and the count use the same three-way split, and anything that is neither
            // Rental nor Gas counts as hardgoods. With three Gas lines in the current order, the
            // text is "CYLINDERS (3)".
            var vm = string.Format(
                itemType == ItemType.Rental
                    ? "RENTALS ({0})"
                    : itemType == ItemType.Gas
                        ? "CYLINDERS ({0})"
                        : "HARDGOODS ({0})",
                CurrentOrder.Instance.CurrentOrderLines()
                    .Count(line =>
                        itemType == ItemType.Rental
                            ? line.ItemType == ItemType.Rental
                            : itemType == ItemType.Gas
                                ? line.ItemType == ItemType.Gas
                                : line.ItemType != ItemType.Gas && line.ItemType != ItemType.Rental)
            );

            // The star, 2, auto, 2 and star widths keep the label centered between two equal
            // flexible side areas.
            var add = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    , new ColumnDefinition {Width = new GridLength(2, GridUnitType.Absolute)}
                    , new ColumnDefinition {Width = GridLength.Auto}
                    , new ColumnDefinition {Width = new GridLength(2, GridUnitType.Absolute)}
                    , new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = GridLength.Auto}
                }
                , BackgroundColor = AppColors.White
                , RowSpacing = 0
            };

            var label = new Label
            {
                Style = AppStyles.Size14TextStyle,
                TextColor = AppColors.Gray,
                Text = vm,
                VerticalOptions = LayoutOptions.Center
            };
            // This and the second one-unit-high gray BoxView go at positions 0 and 4, the star
            // columns, so they draw a rule on each side of the label.
            add.AddChild(new BoxView {HeightRequest = 1, VerticalOptions = LayoutOptions.Center, Color = AppColors.Gray},
                0, 0, 1, 1);
            add.AddChild(label, 0, 2, 1, 1);
            add.AddChild(new BoxView {HeightRequest = 1, VerticalOptions = LayoutOptions.Center, Color = AppColors.Gray},
                0, 4, 1, 1);

            return add;
        }

        private ViewCell _GetViewCell()
        {
            var cell = new ViewCell();
            var content = OrderLineListItemFactory.CreateOrderLineListItem(mViewModel);
            content.Margin = new Thickness(0, 0, 0, 4);

            // Odd list indexes get the light gray background and even ones get white, so rows
            // alternate. Index 3 is gray.
            content.BackgroundColor = mViewModel.ListIndex%2 == 1 ? AppColors.GrayVeryLight : AppColors.White;
            // Only the first line of a group is wrapped in a StackLayout with the header above it.
            if (!mViewModel.IsFirstInGroup)
            {
                cell.View = content;
            }
            else
            {
                var add = new StackLayout();
                var scanType = mViewModel.OrderLine.ItemType;
                add.Children.Add(_AddHeader(scanType));
                add.Children.Add(content);
                cell.View = add;
            }

            return cell;
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            mViewModel = item as IOrderLineViewModel;
            if (mViewModel == null)
            {
                // This also fires for a non-null item that is not an IOrderLineViewModel, because
                // the "as" cast yields null.
                throw new System.NullReferenceException("Null scan view model");
            }

            return mViewCell;
        }
    }
}
