/*
 * Flags where Both (3) equals Common (1) | Location (2), and None is 0.
 */
using System;

namespace IxreVio.Tims.Models
{
    [Flags]
    public enum InventorySource
    {
        None = 0,
        Common,
        Location,
        Both
    }
}
