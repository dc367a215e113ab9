/*
 * Contract for checking one field's string contents, with a ValidationMessage property.
 */
namespace IxreVio.Tims.ServiceProxies.Contracts
{
    public interface IEisFieldValidatorEngine
    {
        string ValidationMessage { get; }

        bool Validate(string fieldContents);
    }
}
