namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// A reason a user may give for overriding the automatic order selection; IsSelected marks the
    /// current choice in the list.
    /// </summary>
    public class AutoSelectOverride
    {
        public string Code { get; set; }

        public string Description { get; set; }

        public bool IsSelected { get; set; }
    }
}
