/*
 * A single check on a value of T, with its failure message.
 */
namespace IxreVio.MobileCore.ViewModels.Validation
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }
}
