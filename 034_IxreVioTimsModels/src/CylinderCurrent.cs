using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Represents information about current cylinders
    /// </summary>
    public class CylinderCurrent
    {
        /// <summary>
        /// Represents BeginningBalance
        /// </summary>
        public int BeginningBalance { get; set; }

        /// <summary>
        /// Represents ContestedQuantity
        /// </summary>
        public decimal ContestedQuantity { get; set; }

        /// <summary>
        /// Represents CustomerOwnedQuantity
        /// </summary>
        public decimal CustomerOwnedQuantity { get; set; }

        /// <summary>
        /// Represents CylinderDetails
        /// </summary>
        public List<CylinderDetail> CylinderDetails { get; set; }

        /// <summary>
        /// Represents EndingBalance
        /// </summary>
        public int EndingBalance { get; set; }

        /// <summary>
        /// Represents GasPrice
        /// </summary>
        public decimal GasPrice { get; set; }

        /// <summary>
        /// Represents ItemDescription
        /// </summary>
        public string ItemDescription { get; set; }

        /// <summary>
        /// Represents Leases
        /// </summary>
        public int Leases { get; set; }

        /// <summary>
        /// Represents NetBalance
        /// </summary>
        public int NetBalance { get; set; }

        /// <summary>
        /// Represents Part
        /// </summary>
        public string Part { get; set; }

        /// <summary>
        /// Represents RentalGroup
        /// </summary>
        public string RentalGroup { get; set; }

        /// <summary>
        /// Represents RentalGroupDescription
        /// </summary>
        public string RentalGroupDescription { get; set; }

        /// <summary>
        /// Represents RentalMethod
        /// </summary>
        public int RentalMethod { get; set; }

        /// <summary>
        /// Represents RentalRate
        /// </summary>
        public decimal RentalRate { get; set; }

        /// <summary>
        /// Represents Returns
        /// </summary>
        public int Returns { get; set; }

        /// <summary>
        /// Represents Ships
        /// </summary>
        public int Ships { get; set; }

        /// <summary>
        /// Represents Supplier
        /// </summary>
        public string Supplier { get; set; }
    }
}
