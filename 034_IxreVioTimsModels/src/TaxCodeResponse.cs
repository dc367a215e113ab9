/*
 * Tax codes returned for a lookup, as a list.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    public class TaxCodeResponse
    {
        public List<TaxCode> TaxCodes { get; set; }
    }
}
