/*
 * Contract for sending a PrintInfo job to a printer.
 */
using IxreVio.MobileCore.Models.ZebraPrinting;

namespace IxreVio.MobileCore.Interfaces.ZebraPrinting
{
    public interface IPrintManager
    {
        void Print(PrintInfo printInfo);
    }
}
