/*
 * Search criteria for a prospect list: search text and search type, with optional filters by
 * customer ids and salespersons.
 */
using System;

using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class ProspectsListRequest
    {
        public Guid[] CustomerIds { get; set; }

        public CustomerSearchType CustomerSearchType { get; set; }

        public string[] SalesPersons { get; set; }

        public string SearchText { get; set; }
    }
}
