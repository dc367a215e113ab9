namespace IxreVio.Tims.ViewModels
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// True when the reference is not null.
        /// </summary>
        public static bool HasValue(this object value) => value != null;
    }
}
