/*
 * Exposes a settable IsValid flag shared by validatable values.
 */
namespace IxreVio.MobileCore.ViewModels.Validation
{
    public interface IValidatable
    {
        bool IsValid { get; set; }
    }
}
