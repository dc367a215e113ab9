/*
 * Wraps an array of Cylinder records in the shared ResponseBase response shape.
 */
using IxreVio.MobileCore.Core;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class CylinderResponse : ResponseBase
    {
        public Cylinder[] Cylinders { get; set; }
    }
}
