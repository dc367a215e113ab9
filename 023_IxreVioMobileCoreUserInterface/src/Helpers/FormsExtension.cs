using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Helpers
{
    /// <summary>
    /// Shorthands for building grids in code.
    /// </summary>
    public static class FormsExtension
    {
        /// <summary>
        /// Places the view in the given cell (the first one unless given) and spans, adds it to the
        /// grid and returns the grid, so calls can be chained.
        /// </summary>
        public static TGrid AddChild<TGrid>(this TGrid grid, View view, int rowIndex = 0, int columnIndex = 0, int rowSpan = 1, int columnSpan = 1) where TGrid : Grid
        {
            Grid.SetRow(view, rowIndex);
            Grid.SetColumn(view, columnIndex);
            Grid.SetRowSpan(view, rowSpan);
            Grid.SetColumnSpan(view, columnSpan);
            grid.Children.Add(view);
            return grid;
        }

        public static ColumnDefinition AutoColumn()
        {
            return new ColumnDefinition { Width = GridLength.Auto };
        }

        public static RowDefinition AutoRow()
        {
            return new RowDefinition { Height = GridLength.Auto };
        }
    }
}
