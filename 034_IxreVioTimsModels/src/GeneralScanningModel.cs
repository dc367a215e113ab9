/*
 * Scan context with part, supplier and location strings, lot number and quick order flags, and a
 * list of quick order search types that stays null until assigned.
 */
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    public class GeneralScanningModel
    {
        public bool IsLotNumber { get; set; }

        public bool IsQuickOrder { get; set; }

        public string Location { get; set; }

        public string Part { get; set; }

        public List<string> QuickOrderSearchTypes { get; set; }

        public string Supplier { get; set; }
    }
}
