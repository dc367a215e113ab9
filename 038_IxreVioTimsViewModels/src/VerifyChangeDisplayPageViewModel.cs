/*
 * Backs the read-only verify/change display page. Initialize sets the title and menu icon and
 * loads the given cylinder. CancelCommand, guarded by the action lock coordinator, clears the last
 * tagged cylinder and returns the app to verify/change tag scanning with a reset detail page.
 */
using IxreVio.Tims.Managers.Contracts;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public class VerifyChangeDisplayPageViewModel : BaseCylinderPageViewModel
	{
		#region Instance Variables

		private TimsRelayCommand mCancelCommand;

		#endregion Instance Variables

		#region Properties

		public TimsRelayCommand CancelCommand =>
			mCancelCommand ?? (mCancelCommand = new TimsRelayCommand(() =>
			{
				if (ActionLockCoordinator.CanActionExecute(base.BuildActionUri(mCancelCommand.Name)))
				{
					// Clearing the last tagged cylinder and switching to VerifyChangeTags returns
					// the app to the verify/change scan page with a reset detail page.
					ViewModelHelper.LocalSettings.LastTaggedCylinder = null;
					ViewModelHelper.LocalSettings.ApplicationModeType = ApplicationModeType.VerifyChangeTags;
					SendMessageOnUiThread(
						new ChangeModeMessage
						{
							Mode = ApplicationModeType.VerifyChangeTags,
							ResetDetailPage = true
						});
					// Unlike the edit page's cancel, this path sends no cylinder unlock request.
					ActionLockCoordinator.UnlockActionWithDelay(base.BuildActionUri(mCancelCommand.Name));
				}
			}, "Command"));

		public string GenericInformation => "Tag ID: " + CylinderViewModel.Barcode;

		#endregion Properties

		public void Initialize(Cylinder cylinder)
		{
			Initialize();

			ShowMenuIcon = true;

			PageTitle = "Verify/Change";

			LoadCylinder(cylinder);
		}

	}
}
