/*
 * Chooses Block or Slide quantity break pricing; Block is zero and the default.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum QuantityBreakPriceApplyType
    {
        Block,
        Slide
    }
}
