/*
 * A tax code with its description and identifier.
 */
using System;

namespace IxreVio.MobileCore.Models
{
    public class TaxCode
    {
        #region Property Definitions
        public string Code { get; set; }
        public string Description { get; set; }
        public Guid TaxCodeId { get; set; }
        #endregion
    }
}
