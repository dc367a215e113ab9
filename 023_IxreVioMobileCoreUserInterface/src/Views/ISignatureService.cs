/*
 * Declares an asynchronous signature request, optionally configured and cancellable, returning a
 * SignatureResult.
 */
using System.Threading;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models.SignaturePad;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public interface ISignatureService
    {
        Task<SignatureResult> Request(SignaturePadConfiguration config = null, CancellationToken cancelToken = default);
    }
}
