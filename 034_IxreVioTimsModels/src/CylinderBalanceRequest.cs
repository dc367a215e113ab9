using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Request information for accessing the CylinderBalance service
    /// </summary>
    public class CylinderBalanceRequest
    {
        /// <summary>
        /// Represents a Customer Code
        /// </summary>
        public String CustomerCode { get; set; }
    }
}
