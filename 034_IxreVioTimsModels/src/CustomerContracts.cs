using System;

using Newtonsoft.Json;

using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Request for all contract kinds of one customer, keyed only by the customer's Guid. The
    /// response is the CustomerContracts container below, whose arrays group the results by
    /// contract kind; which arrays come back null rather than empty depends on the service.
    /// </summary>
    public class CustomerContractsRequest
    {
        /// <summary>
        /// Guid.Empty is a valid value for this non-nullable field, so an unset request still
        /// serializes and is sent with an all-zero id instead of failing locally.
        /// </summary>
        public Guid CustomerId { get; set; }
    }

    /// <summary>
    /// CustomerContracts
    /// <para>Represents a container for all customer contracts</para>
    /// </summary>
    public class CustomerContracts
    {
        /// <summary>
        /// Represents BulkCodeContracts
        /// </summary>
        public BulkCodeContract[] BulkCodeContracts { get; set; }

        /// <summary>
        /// Represents CustomerId
        /// </summary>
        public Guid CustomerId { get; set; }

        /// <summary>
        /// Represents CylinderRentalContracts
        /// </summary>
        public CylinderRentalContract[] CylinderRentalContracts { get; set; }

        /// <summary>
        /// Represents DeliveryChargeContracts
        /// </summary>
        public DeliveryChargeContract[] DeliveryChargeContracts { get; set; }

        /// <summary>
        /// Represents DiscountContracts
        /// </summary>
        public DiscountContract[] DiscountContracts { get; set; }

        /// <summary>
        /// Represents FamilyCodeContracts
        /// </summary>
        public FamilyCodeContract[] FamilyCodeContracts { get; set; }

        /// <summary>
        /// Represents GuaranteedQuantities
        /// </summary>
        public GuaranteedQuantityContract[] GuaranteedQuantities { get; set; }

        /// <summary>
        /// Represents NounCodeContracts
        /// </summary>
        public NounCodeContract[] NounCodeContracts { get; set; }

        /// <summary>
        /// Represents PriceContracts
        /// </summary>
        public PriceContract[] PriceContracts { get; set; }

        /// <summary>
        /// Represents ProductCategoryContracts
        /// </summary>
        public ProductCategoryContract[] ProductCategoryContracts { get; set; }

        /// <summary>
        /// Represents RebateContracts
        /// </summary>
        public RebateContract[] RebateContracts { get; set; }

        /// <summary>
        /// Represents TaxCodeContracts
        /// </summary>
        public TaxCodeContract[] TaxCodeContracts { get; set; }

        /// <summary>
        /// Represents UomConverts
        /// </summary>
        public UomConvertContract[] UomConverts { get; set; }
        
        /// <summary>
        /// Represents VolumeContracts
        /// </summary>
        public VolumeContract[] VolumeContracts { get; set; }
    }
}
