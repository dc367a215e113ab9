/*
 * Lays out a menu of MainMenuView items supplied by a subclass, either one item per row or as rows
 * of equal-width columns, always placing items in ascending DisplayIndex order. The constructor
 * builds the outer grid, fills it through the chosen builder and then sets it as Content. Each
 * builder takes the dictionary from CreateViewDictionary and removes items from it until it is
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;

namespace IxreVio.MobileCore.UserInterface.Views
{
  public abstract class MainMenuGrid : ContentView
  {
    /// <summary>
    /// Called from the base constructor, so it runs before any derived constructor body; the
    /// builders remove every entry from the dictionary it returns.
    /// </summary>
    public abstract Dictionary<int, MainMenuView> CreateViewDictionary();

    protected MainMenuGrid() : this(isVerticalLayout: false)
    {
    }

    protected MainMenuGrid(bool isVerticalLayout)
    {
      Grid mainGrid = new Grid()
      {
        VerticalOptions = LayoutOptions.Start,
        Padding = new Thickness(0, 0, 0, 0),
        RowDefinitions = new RowDefinitionCollection(),
        RowSpacing = 10
      };

      if (isVerticalLayout)
      {
        _BuildVerticalLayoutGrid(mainGrid);
      }
      else
      {
        _BuildHorizontalLayoutGrid(mainGrid);
      }

      Content = mainGrid;
    }

    private void _BuildHorizontalLayoutGrid(Grid mainGrid)
    {
      Dictionary<int, MainMenuView> views = CreateViewDictionary();

      // Tablets always use 2 columns. On phones the count uses 3 columns if it divides by 3, else
      // 2 if it divides by 2, else stays at 3. For example, 4 views give 2 columns (rows of 2 and
      // 2), and 5 views give 3 (rows of 3 and 2).
      int columns = Device.Idiom == TargetIdiom.Tablet ? 2 : 3;
      if (Device.Idiom == TargetIdiom.Tablet)
      {
        columns = 2;
      }
      else
      {
        if (views.Count % 3 == 0)
          columns = 3;
        else if (views.Count % 2 == 0)
          columns = 2;
      }

      int row = 0;
      while (views.Count > 0)
      {
        mainGrid.RowDefinitions.Add(new RowDefinition());

        // The last row may be short; it gets only as many star columns as there are items left, so
        // they share the full width.
        int numColumns = views.Count >= columns ? columns : views.Count;

        Grid secondaryGrid = new Grid()
        {
          ColumnDefinitions = new ColumnDefinitionCollection(),
          RowSpacing = 0,
          ColumnSpacing = 0
        };

        // On phones, rows after the first get a 25-unit top gap.
        if (Device.Idiom != TargetIdiom.Tablet && row > 0)
        {
          secondaryGrid.Margin = new Thickness(0, 25, 0, 0);
        }

        for (int column = 0; column < numColumns; column++)
        {
          secondaryGrid.ColumnDefinitions.Add(new ColumnDefinition()
          {
            Width = new GridLength(1, GridUnitType.Star),
          });

          // Takes the lowest DisplayIndex left; removing it right after makes the loop end and
          // keeps any item from being placed twice.
          var menuItem = views
            .OrderBy(singleView => singleView.Value.DisplayIndex)
            .First();

          views.Remove(menuItem.Key);

          secondaryGrid.AddChild(menuItem.Value, columnIndex: column, rowIndex: 0);
        }

        mainGrid.AddChild(secondaryGrid, rowIndex: row, columnIndex: 0);

        row++;
      }
    }

    private void _BuildVerticalLayoutGrid(Grid grid)
    {
      Dictionary<int, MainMenuView> views = CreateViewDictionary();

      int row = 0;
      while (views.Count > 0)
      {
        grid.RowDefinitions.Add(new RowDefinition());

        // One item per row, again lowest DisplayIndex first.
        var menuItem = views
          .OrderBy(singleView => singleView.Value.DisplayIndex)
          .First();

        views.Remove(menuItem.Key);

        grid.AddChild(menuItem.Value, rowIndex: row, columnIndex: 0);

        row++;
      }
    }
  }
}
