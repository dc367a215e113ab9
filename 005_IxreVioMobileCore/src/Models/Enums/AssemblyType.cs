namespace IxreVio.MobileCore.Models.Enums
{
    public enum AssemblyType
    {
        /// <summary>
        /// Regular item associated to an Order Line
        /// </summary>
        Regular = 0,
        /// <summary>
        /// Kit item associated to an Order Line
        /// </summary>
        Kit = 1,
        /// <summary>
        /// Component item associated to a Kit item
        /// </summary>
        Component = 2
    }
}
