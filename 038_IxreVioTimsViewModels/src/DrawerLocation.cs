namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Drawer indexes for ShowHideDrawer, in the order the page adds its drawers.
    /// </summary>
    public static class DrawerLocation
    {
        public const int Top = 0;
    }
}
