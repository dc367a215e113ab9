/*
 * Starts SignaturePadActivity and returns a task that the activity completes through Complete or
 * Cancel. The config and the task source are single shared fields, so a new Request replaces both.
 * TrySetResult lets only the first outcome count, so a token cancellation that comes after a save
 * is ignored.
 */
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using IxreVio.MobileCore.Models.SignaturePad;
using IxreVio.MobileCore.UserInterface.Droid.Renderers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

[assembly: Dependency(typeof(SignatureService))]
namespace IxreVio.MobileCore.UserInterface.Droid.Renderers
{
	public class SignatureService : ISignatureService
	{
		#region Overrides

		public virtual Task<SignatureResult> Request(SignaturePadConfiguration config, CancellationToken cancelToken)
		{
			// A null config falls back to the default configuration.
			CurrentConfig = config ?? SignaturePadConfiguration.Default;

			mTcs = new TaskCompletionSource<SignatureResult>();
			cancelToken.Register(Cancel);

			Android.App.Application.Context.StartActivity(typeof(SignaturePadActivity));
			return mTcs.Task;
		}

		#endregion
		#region Methods

		internal SignaturePadConfiguration CurrentConfig { get; private set; }

		internal void Cancel()
		{
			mTcs.TrySetResult(new SignatureResult(true, null, null));
		}

		internal void Complete(SignatureResult result)
		{
			mTcs.TrySetResult(result);
		}

		#endregion

		#region Fields

		TaskCompletionSource<SignatureResult> mTcs;

		#endregion
	}
}
