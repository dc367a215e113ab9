/*
 * A logged JSON payload with its URI and time, a request flag, and an optional associated request
 * ID.
 */
using System;

namespace IxreVio.MobileCore.Models
{
    public class JsonLog
	{
        public Guid? AssociatedRequestId { get; set; }
        public string Data { get; set; }
        public DateTime DateTimeLogged { get; set; }
        public Guid Id { get; set; }
        public bool IsRequest { get; set; }
        public string Uri { get; set; }
    }
}
