namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Texts shown by the quick order page.
    /// </summary>
    public static class StringConstants
    {
        public const string QuickOrder = "Quick Order";
        public const string Searching = "Searching...";
    }
}
