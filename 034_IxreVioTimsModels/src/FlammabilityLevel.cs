/*
 * Lists hazard classes numbered 0 to 8; NotUsed is zero, so an unset level reads as NotUsed.
 */
namespace IxreVio.Tims.Models
{
    public enum FlammabilityLevel
    {
        NotUsed,
        FlammableGas,
        NonFlammable,
        FlammableLiquid,
        CorrosiveLiquid,
        PoisonGas,
        InhalationHazard,
        Oxidizer,
        NonFlammableLiquid
    }
}
