using System;
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Represents a CustomerInteractionRequest
    /// </summary>
    public class CustomerInteractionRequest
    {
        /// <summary>
        /// Represents CustomerContact
        /// </summary>
        public CustomerContact CustomerContact { get; set; }

        /// <summary>
        /// Represents CustomerId
        /// </summary>
        public Guid CustomerId { get; set; }

        /// <summary>
        /// Represents InteractionDate
        /// </summary>
        public DateTime InteractionDate { get; set; }

        /// <summary>
        /// Represents InteractionType
        /// </summary>
        public InteractionType InteractionType { get; set; }

        /// <summary>
        /// Represents OutcomeDetails
        /// </summary>
        public string OutcomeDetails { get; set; }

        /// <summary>
        /// Represents OutcomeTitle
        /// </summary>
        public string OutcomeTitle { get; set; }
    }
}
