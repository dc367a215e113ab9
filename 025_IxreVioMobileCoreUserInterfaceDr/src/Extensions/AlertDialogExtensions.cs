/*
 * Recolors the buttons of a shown AlertDialog: negative and neutral text becomes black, and
 * positive text becomes the AppColors orange converted to an Android color.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Droid.Extensions;
using Xamarin.Forms.Platform.Android;

namespace IxreVio.MobileCore.UserInterface.Droid.Extensions
{
	public static class AlertDialogExtensions
	{
		#region Methods

		/// <summary>
		/// Call this after Show. GetButton returns null for a button the dialog lacks, or before
		/// the dialog is built, so each button is checked before it is recolored.
		/// </summary>
		public static void FormatDialogButtons(this AlertDialog alertDialog)
		{
			var negativeButton = alertDialog.GetButton((int)DialogButtonType.Negative);
			if (negativeButton != null)
				negativeButton.SetTextColor(global::Android.Graphics.Color.Black);

			var PositiveButton = alertDialog.GetButton((int)DialogButtonType.Positive);
			if (PositiveButton != null)
				PositiveButton.SetTextColor(AppColors.OrangeTims.ToAndroid());

			var NeutralButton = alertDialog.GetButton((int)DialogButtonType.Neutral);
			if (NeutralButton != null)
				NeutralButton.SetTextColor(global::Android.Graphics.Color.Black);
		}

		#endregion
	}
}
