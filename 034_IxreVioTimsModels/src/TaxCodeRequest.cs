/*
 * Tax code lookup request, by search text and/or an array of ids.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class TaxCodeRequest
    {
        public string SearchText { get; set; }

        public Guid[] TaxCodeIds { get; set; }
    }
}
