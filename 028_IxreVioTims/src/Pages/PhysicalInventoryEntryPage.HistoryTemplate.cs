/*
 * Builds the row template for a list whose items expose SupplierPart, BinLocation, Count,
 * NewOrUpdate, CreationDate and CreationTime, each shown through a one-time binding. Each cell
 * nests three layouts: an outer grid with a content row and a separator row, an inner grid with a
 * light gray side bar beside the content column, and a six-row ListViewGrid holding the text
 * lines. Date and time share grid cells with the count and action lines and sit at the right edge.
 */
using System;

using Xamarin.Forms;

using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.MobileCore.MessengerService.Messenger;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;

using GalaSoft.MvvmLight.Messaging;

namespace IxreVio.Tims.Pages
{
  public partial class PhysicalInventoryEntryPage : BaseDetailPage
  {
    #region Methods
    /// <summary>
    /// The factory lambda runs once per cell the list creates, so every row gets its own fresh set
    /// of views and bindings rather than sharing instances.
    /// </summary>
    private object LoadDataTemplate()
    {
      return new DataTemplate(() =>
        {
          ViewCell viewCell = new ViewCell();

          // Row 0 sizes to the content and row 1 has the fixed separator height; RowSpacing 0
          // keeps the separator flush against the content.
          var outerGrid = new Grid()
          {
            RowSpacing = 0.0,
            RowDefinitions =
            {
              new RowDefinition
              {
                // Converting "Auto" through the type converter gives the same value as
                // GridLength.Auto.
                Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
              },
              new RowDefinition
              {
                Height = MobileCore.UserInterface.Common.AppStyles.ListSeparatorHeight
              }
            }
          };

          // Column 0 has the fixed side bar width and the star column takes all remaining width.
          var grid = new Grid()
          {
            RowSpacing = 1.0,
            ColumnSpacing = 1.0,
            ColumnDefinitions =
            {
              new ColumnDefinition
              {
                Width = MobileCore.UserInterface.Common.AppStyles.ListSideBarWidth
              },
              new ColumnDefinition
              {
                Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
              }
            }
          };
          BoxView backgroundBoxView = new Xamarin.Forms.BoxView()
          {
            BackgroundColor = MobileCore.UserInterface.Common.AppColors.GrayVeryLight
          };
          // The box in column 0, row 0 stretches to the row's height, so the side bar is as tall
          // as the text block beside it.
          grid.Children.Add(backgroundBoxView, 0, 0);

          // The 5-unit rows at each end pad the block, leaving rows 1 to 4 for the four auto-sized
          // text lines.
          ListViewGrid listViewGrid = new MobileCore.UserInterface.Views.ListViewGrid()
          {
            CanBeSelected = false,
            RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("5,Auto,Auto,Auto,Auto,5")
          };

          Label partLabel = new Label()
          {
            Style = MobileCore.UserInterface.Common.AppStyles.Size17BoldTextStyle,
            Margin = new Thickness(0.0, 0.0, 5.0, 0.0)
          };
          // OneTime reads the value when the cell's BindingContext is set; later property changes
          // on the same item do not update the label.
          partLabel.SetBinding(Label.TextProperty, new Binding() { Path = nameof(PhysicalInventoryHardgoodDetailHistoryViewModel.SupplierPart), Mode = BindingMode.OneTime });
          listViewGrid.Children.Add(partLabel, 0, 1);

          Label binLabel = new Label()
          {
            Style = MobileCore.UserInterface.Common.AppStyles.Size16TextStyle,
            LineBreakMode = LineBreakMode.NoWrap
          };
          // The first span is a fixed gray caption and the second carries the bound value, so the
          // binding below must target Spans[1]; the same two-span pattern repeats for count and
          // action.
          FormattedString binFormattedString = new FormattedString();
          binFormattedString.Spans.Add(new Span()
          {
            Text = "Bin: ",
            TextColor = MobileCore.UserInterface.Common.AppColors.Gray
          });
          binFormattedString.Spans.Add(new Span());
          binLabel.FormattedText = binFormattedString;

          binFormattedString.Spans[1].SetBinding(Span.TextProperty, new Binding() { Path = nameof(PhysicalInventoryHardgoodDetailHistoryViewModel.BinLocation), Mode = BindingMode.OneTime });
          listViewGrid.Children.Add(binLabel, 0, 2);

          Label countLabel = new Label()
          {
            Style = MobileCore.UserInterface.Common.AppStyles.Size16TextStyle
          };
          FormattedString countFormattedString = new FormattedString();
          countFormattedString.Spans.Add(new Span()
          {
            Text = "Count: ",
            TextColor = MobileCore.UserInterface.Common.AppColors.Gray
          });
          countFormattedString.Spans.Add(new Span());
          countLabel.FormattedText = countFormattedString;

          countFormattedString.Spans[1].SetBinding(Span.TextProperty, new Binding() { Path = nameof(PhysicalInventoryHardgoodDetailHistoryViewModel.Count), Mode = BindingMode.OneTime });
          listViewGrid.Children.Add(countLabel, 0, 3);

          Label actionLabel = new Label()
          {
            Style = MobileCore.UserInterface.Common.AppStyles.Size16TextStyle
          };
          FormattedString formattedString = new FormattedString();
          formattedString.Spans.Add(new Span()
          {
            Text = "Action: ",
            TextColor = MobileCore.UserInterface.Common.AppColors.Gray
          });
          formattedString.Spans.Add(new Span());
          actionLabel.FormattedText = formattedString;

          formattedString.Spans[1].SetBinding(Span.TextProperty, new Binding() { Path = nameof(PhysicalInventoryHardgoodDetailHistoryViewModel.NewOrUpdate), Mode = BindingMode.OneTime });
          listViewGrid.Children.Add(actionLabel, 0, 4);

          Label dateLabel = new Label()
          {
            Style = MobileCore.UserInterface.Common.AppStyles.Size16TextStyle,
            HorizontalOptions = LayoutOptions.End
          };
          dateLabel.SetBinding(Label.TextProperty, new Binding() { Path = nameof(PhysicalInventoryHardgoodDetailHistoryViewModel.CreationDate), Mode = BindingMode.OneTime });
          // Shares row 3, column 0 with countLabel; End alignment pushes the date to the right so
          // both fit on one line, and the time does the same with the action line in row 4.
          listViewGrid.Children.Add(dateLabel, 0, 3);

          Label timeLabel = new Label()
          {
            Style = MobileCore.UserInterface.Common.AppStyles.Size16TextStyle,
            HorizontalOptions = LayoutOptions.End
          };
          timeLabel.SetBinding(Label.TextProperty, new Binding() { Path = nameof(PhysicalInventoryHardgoodDetailHistoryViewModel.CreationTime), Mode = BindingMode.OneTime });
          listViewGrid.Children.Add(timeLabel, 0, 4);

          // Column 1 places the text block to the right of the side bar.
          grid.Children.Add(listViewGrid, 1, 0);

          // With no position given, the inner grid lands in row 0, column 0 of the outer grid.
          outerGrid.Children.Add(grid);
          // The separator fills the fixed-height row 1 under each entry.
          outerGrid.Children.Add(new CUListViewSeparator(), 0, 1);
          viewCell.View = outerGrid;
          return viewCell;
        });
    }
    #endregion
  }
}
