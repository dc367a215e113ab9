/*
 * One order line on a receipt: part and description text, quantities, price and volume, hazard and
 * tracking flags, plus nested comments, tracking entries and a bulk gas installation. The
 * constructor sets every string and array to empty, the installation to a new instance and Id to a
 * new Guid. Numeric fields start at zero and flags at false.
 */
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;
using System;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrderLine
    {
        public ReceiptOrderLine()
        {
            BulkGasInstallation = new ReceiptOrderLineBulkGasInstallation();
            CustomerItem = string.Empty;
            DepartmentOfTransportationDescription = string.Empty;
            DepartmentOfTransportationUnNumber = string.Empty;
            Description1 = string.Empty;
            Description2 = string.Empty;
            EquivalentItemDescription = string.Empty;
            EquivalentItemTimsPartNumber = string.Empty;
            // Each new instance gets a distinct Guid; when deserialized, a stored Id replaces it,
            // but JSON without an Id leaves the freshly generated one in place.
            Id = Guid.NewGuid();
            LineNumber = string.Empty;
            Location = string.Empty;
            // Empty arrays let comments and tracking entries be enumerated without null checks.
            OrderLineComments = new ReceiptOrderLineComment[0];
            OrderLineTrackingInformations = new ReceiptOrderLineTrackingInformation[0];
            Part = string.Empty;
            QuantityRemainingNarrative = string.Empty;
            Supplier = string.Empty;
            UnitOfMeasure = string.Empty;
        }

        public ReceiptOrderLineBulkGasInstallation BulkGasInstallation { get; set; }

        public string CustomerItem { get; set; }

        public decimal CylinderQuantityShipped { get; set; }

        public int DecimalsInPrice { get; set; }

        public int DecimalsInQuantity { get; set; }

        public int DecimalsInVolume { get; set; }

        public string DepartmentOfTransportationDescription { get; set; }

        public string DepartmentOfTransportationUnNumber { get; set; }

        public string Description1 { get; set; }

        public string Description2 { get; set; }

        public bool DisplayCustomerOwned { get; set; }

        public bool DoPrintDotDescriptionOnly { get; set; }

        public bool DoPrintFlammability { get; set; }

        public string EquivalentItemDescription { get; set; }

        public string EquivalentItemTimsPartNumber { get; set; }

        public decimal ExtendedPrice { get; set; }

        public decimal FillPercentage { get; set; }

        /// <summary>
        /// Not set by the constructor, so it starts at the enum's default value.
        /// </summary>
        public FlammabilityLevelType FlammabilityLevel { get; set; }

        public Guid Id { get; set; }

        public bool IsAcmItem { get; set; }

        public bool IsAssetTrackedRentalExchange { get; set; }

        public bool IsBulkRental { get; set; }

        public bool IsComponentLine { get; set; }

        public bool IsEquivalenceyExchange { get; set; }

        public bool IsFeeLine { get; set; }

        public bool IsLotTracked { get; set; }

        public bool IsSerialTracked { get; set; }

        public bool IsVariableVolumeOrVolumeInQuantityGas { get; set; }

        /// <summary>
        /// Nullable, unlike ExtendedPrice, so an absent price stays null instead of reading as
        /// zero.
        /// </summary>
        public decimal? ItemPrice { get; set; }

        public string LineNumber { get; set; }

        public string Location { get; set; }

        public ReceiptOrderLineComment[] OrderLineComments { get; set; }
        
        public ReceiptOrderLineTrackingInformation[] OrderLineTrackingInformations { get; set; }
        
        /// <summary>
        /// Like FlammabilityLevel, this is left at its enum default by the constructor.
        /// </summary>
        public ReceiptOrderLineType OrderLineType { get; set; }
        
        public string Part { get; set; }
        
        public bool PrintShipsReturns { get; set; }
        
        public bool PrintZeroForShipsAndReturns { get; set; }
        
        public decimal QuantityBackOrdered { get; set; }
        
        public decimal QuantityOrdered { get; set; }

        public string QuantityRemainingNarrative { get; set; }

        public decimal QuantityReturned { get; set; }

        public decimal QuantityShipped { get; set; }

        public string Supplier { get; set; }

        public string UnitOfMeasure { get; set; }

        public decimal Volume { get; set; }
    }
}
