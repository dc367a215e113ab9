/*
 * Request model carrying a single Guid id.
 */
namespace IxreVio.Tims.Models
{
    using System;
    
    public class IdentityRequest
    {
        public Guid Id { get; set; }
    }
}
