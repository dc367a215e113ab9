using System;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// A vendor as the payables search returns it; SearchText carries the text of a search
    /// request.
    /// </summary>
    public class Vendor
    {
        public string SearchText { get; set; }

        public Guid? VendorId { get; set; }

        public string VendorName { get; set; }

        public string VendorNumber { get; set; }
    }
}
