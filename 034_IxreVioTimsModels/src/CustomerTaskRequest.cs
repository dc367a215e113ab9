using System;
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Parameter object for retrieving a customer's tasks
    /// </summary>
    public class CustomerTaskRequest
    {
        /// <summary>
        /// Represents a list of CustomerIds
        /// </summary>
        public List<Guid> CustomerIds { get; set; }
    }
}
