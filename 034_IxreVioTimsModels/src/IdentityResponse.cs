/*
 * Response model adding a Guid identity to the shared ResponseBase.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class IdentityResponse : ResponseBase
    {
        public Guid Identity { get; set; }
    }
}
