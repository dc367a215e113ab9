using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
	/// Wildcard request info for the CustomerNote Service.
	/// </summary>
	public class CustomerNoteRequest
    {
        /// <summary>
        /// Represents a unique Identifier
        /// </summary>
        public Guid CustomerId { get; set; }
    }
}
