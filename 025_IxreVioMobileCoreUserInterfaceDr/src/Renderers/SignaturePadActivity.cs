/*
 * Shows a full-screen signature pad styled from the CurrentConfig of the registered
 * SignatureService and reports the outcome back to that service. Save writes the trimmed,
 * transparent signature image to a fixed temporary file. It then passes Complete a result that
 * holds the stroke points and a way to reopen that file. Cancel and the back key both call the
 * service's Cancel, and both paths finish the activity.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using IxreVio.MobileCore.Models.SignaturePad;
using IxreVio.MobileCore.UserInterface.Droid.Renderers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Controls;
using Xamarin.Forms.Platform.Android;
using Environment = System.Environment;
using SignaturePadView = Xamarin.Controls.SignaturePadView;

namespace IxreVio.MobileCore.UserInterface.Droid.Renderers
{
	[Activity]
	public class SignaturePadActivity : Activity
	{
		#region Fields

		Button mBtnCancel;
		Button mBtnSave;

		SignaturePadView mSignatureView;

		/// <summary>
		/// One fixed path under the personal documents folder. Each save overwrites it, because
		/// FileMode.Create truncates an existing file.
		/// </summary>
		static readonly string mFileStore = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "signature.tmp");
		
		#endregion

		#region Methods

		void _OnCancel(object sender, System.EventArgs args)
		{
			_Resolve().Cancel();
			Finish();
		}

		void _OnSave(object sender, System.EventArgs args)
		{
			// A blank pad leaves the activity open and reports nothing.
			if (mSignatureView.IsBlank)
			{
				return;
			}

			var signature = mSignatureView.Points.Select(pointF => new DrawPoint(pointF.X, pointF.Y));
			var service = _Resolve();

			using (Bitmap bitmap = mSignatureView.GetImage(trimmed: true, transparent: true))
			{
				using (var stream = new FileStream(mFileStore, FileMode.Create))
				{
					// A Png config gives PNG, and every other image type falls back to JPEG. Both
					// are written at quality 100.
					var format = service.CurrentConfig.ImageType == ImageFormatType.Png
						? Bitmap.CompressFormat.Png
						: Bitmap.CompressFormat.Jpeg;

					bitmap.Compress(format, 100, stream);
				}
			}

			Finish();
			// false marks a completed result, where Cancel passes true. The delegate opens a new
			// read-only stream on the saved file each time it is called.
			service.Complete(new SignatureResult(false, () => new FileStream(mFileStore, FileMode.Open, FileAccess.Read, FileShare.Read), signature));
		}

		static SignatureService _Resolve()
		{
			// Returns null when the registered ISignatureService is not of this SignatureService
			// type.
			return Xamarin.Forms.DependencyService.Get<ISignatureService>() as SignatureService;
		}

		#endregion
		#region Overrides

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.SignaturePad);

			RelativeLayout rootLayout = FindViewById<RelativeLayout>(Resource.Id.rootView);
			mSignatureView = FindViewById<SignaturePadView>(Resource.Id.signatureView);
			mBtnSave = FindViewById<Button>(Resource.Id.btnSave);
			mBtnCancel = FindViewById<Button>(Resource.Id.btnCancel);

			var config = _Resolve().CurrentConfig;

			rootLayout.SetBackgroundColor(config.MainBackgroundColor.ToAndroid());

			mSignatureView.SetBackgroundColor(config.SignatureBackgroundColor.ToAndroid());
			mSignatureView.Caption.Text = config.CaptionText;
			mSignatureView.Caption.SetTextColor(config.CaptionTextColor.ToAndroid());
			mSignatureView.ClearLabel.Text = config.ClearText;
			mSignatureView.ClearLabel.SetTextColor(config.ClearTextColor.ToAndroid());
			mSignatureView.SignatureLineColor = config.SignatureLineColor.ToAndroid();
			mSignatureView.SignaturePrompt.Text = config.PromptText;
			mSignatureView.SignaturePrompt.SetTextColor(config.PromptTextColor.ToAndroid());
			mSignatureView.StrokeColor = config.StrokeColor.ToAndroid();
			mSignatureView.StrokeWidth = config.StrokeWidth;

			mBtnSave.Text = config.SaveText;
			mBtnCancel.Text = config.CancelText;
		}

		protected override void OnPause()
		{
			base.OnPause();

			// Click handlers are added in OnResume and removed here. They fire only while the
			// activity is in the foreground, and they do not pile up across repeated resumes.
			mBtnSave.Click -= _OnSave;
			mBtnCancel.Click -= _OnCancel;
		}

		protected override void OnResume()
		{
			base.OnResume();

			mBtnSave.Click += _OnSave;
			mBtnCancel.Click += _OnCancel;
		}

		public override void OnBackPressed()
		{
			_OnCancel(this, System.EventArgs.Empty);
		}

		#endregion
	}
}
