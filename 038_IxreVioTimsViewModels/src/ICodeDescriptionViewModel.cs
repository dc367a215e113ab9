/*
 * Exposes a read-only code and description pair for display.
 */
namespace IxreVio.Tims.ViewModels
{
    public interface ICodeDescriptionViewModel
    {
        string Code { get; }
        string Description { get; }
    }
}
