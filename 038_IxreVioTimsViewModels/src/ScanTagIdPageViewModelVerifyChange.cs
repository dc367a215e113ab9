/*
 * Drives the Verify/Change scan page, turning a scanned tag ID or manufacturer serial number into
 * a found cylinder or an error dialog. In tag-ID mode the base class does the search; in
 * manufacturer-serial mode a background task searches here and passes the result to
 * HandleRetrievedCylinderResultForTagId, as does a Cylinder handed in through Refresh. If there
 * are several manufacturer matches, the page opens a cylinder list instead, and mMfgResultHandled
 * stops that empty result from also being reported. HandleExistingCylinderResult chooses between a
 * not-found dialog, a read-only display page for cylinders at a customer site or vendor, and the
 * detail page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using Acr.UserDialogs;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels 

{
	public class ScanTagIdPageViewModelVerifyChange : ScanTagIdPageViewModelBase
	{
		/// <summary>
		/// Created on first read of ToggleSearchModeCommand and then reused, so its Name, and with
		/// it the action-lock URI, stays the same.
		/// </summary>
		TimsRelayCommand<object> mToggleSearchModeCommand;
		/// <summary>
		/// Set when a manufacturer search navigated to the list page; without it, the
		/// Success-with-null-Value result would also raise "MFG serial number not on file".
		/// </summary>
		bool mMfgResultHandled;

		public override string SearchBarPlaceholderText
		{
			get
			{
				// Looked up by the current mode, so the text changes whenever SearchMode changes.
				return CoreConstants.CylinderSearchBarPlaceholderTexts[SearchMode];
			}
		}

		public override CylinderSearchModeType SearchMode
		{
			get
			{
				return base.SearchMode;
			}

			set
			{
				base.SearchMode = value;

				// The placeholder is computed from SearchMode and has no setter of its own, so the
				// change notice is raised here to refresh the bound search bar.
				RaisePropertyChanged(() => SearchBarPlaceholderText);
			}
		}

		public TimsRelayCommand<object> ToggleSearchModeCommand
		{
			get
			{
				return mToggleSearchModeCommand ?? (mToggleSearchModeCommand = new TimsRelayCommand<object>(newMode =>
				{
					// The mode changes only when the action lock for this command's URI allows it,
					// and the lock is released afterwards; a refused call does nothing.
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mToggleSearchModeCommand.Name), true))
					{
						SearchMode = (CylinderSearchModeType)newMode;

						ActionLockCoordinator.UnlockAction(BuildActionUri(mToggleSearchModeCommand.Name));
					}

				}, "DefaultTimsRelayCommandName"));
			}
		}

		/// <summary>
		/// Changes the cylinder search mode
		/// </summary>
		/// <param name="newSearchMode"> Mode that the page will be switched to</param>
		public override void ChangeCylinderSearchMode(CylinderSearchModeType newSearchMode)
		{
			// Goes through the SearchMode setter so the placeholder notification fires as well.
			SearchMode = newSearchMode;
		}

		/// <summary>
		///     Used to set the page title
		/// </summary>
		public void Initialize()
		{
			SetPageTitle();
		}

		public override void Refresh(object data)
		{
			base.Refresh(data);

			// A Cylinder passed in is treated as a successful lookup: its barcode fills TagId and
			// it takes the same path as a search hit; any other data gets only the base refresh.
			var cylinder = data as Cylinder;

			if (cylinder != null)
			{
				TagId = cylinder.Barcode;

				HandleRetrievedCylinderResultForTagId(new Result<Cylinder> { Success = true, Value = cylinder });
			}
		}

		public override void OnPageAppearing()
		{
			base.OnPageAppearing();

			// Please see https://bugzilla.xamarin.com/show_bug.cgi?id=33843 for additional information regarding this code

			ThreadCoordinator.BeginInvokeOnMainThread(() =>
			{
				// Cleared on the main thread after the base appearing logic, each time the page
				// appears.
				FilterText = string.Empty;
			});
		}

		public override void RegisterMessages()
		{
			base.RegisterMessages();

			// Paired with Unregister in UnregisterMessages; the two must stay matched.
			Messenger.Register<ChangeModeMessage>(this, message =>
			{
				ViewModelHelper.LocalSettings.LastTaggedCylinder = null;

				ThreadCoordinator.BeginInvokeOnMainThread(SetPageTitle);
			});
		}

		public override void SearchCylinders(string barcode)
		{
			if (SearchMode == CylinderSearchModeType.MfgSerialNumber)
			{
				// Runs without awaiting, so SearchCylinders returns before the search finishes,
				// and the result is handled from the background task.
				Task.Run(async () =>
				{
					var result = await _SearchCylindersByManufacturer(barcode);

					if (!mMfgResultHandled)
						HandleRetrievedCylinderResultForTagId(result);
				});
			}
			else
			{
				base.SearchCylinders(barcode);
			}
		}

		public override void UnregisterMessages()
		{
			base.UnregisterMessages();

			Messenger.Unregister<ChangeModeMessage>(this);
		}

		async Task<Result<Cylinder>> _SearchCylindersByManufacturer(string barcode)
		{
			// Reset for every search so a flag left by an earlier multi-result search does not
			// hide this one.
			mMfgResultHandled = false;

			UserDialogs.ShowLoading("Searching for cylinder...");

			var retVal = new Result<Cylinder>();

			var results = await CylinderManager.SearchCylindersByManufacturer(string.Empty, barcode);

			UserDialogs.HideLoading();

			// A lock failure counts as success here, so the found cylinders are still used.
			if (results.Success || results.ValidationFailureType == ValidationFailureType.CouldNotObtainLock)
			{
				retVal.Success = true;

				// No data leaves Success true with a null Value, which the caller reports as not
				// on file.
				if (results.Value.HasData())
				{
                    foreach (var cylinder in results.Value)
                    {
                        // Every match gets its volume copied as the fill default before one is
                        // chosen.
                        cylinder.FillCylinderDefaultVolume = cylinder.CylinderVolume;
                    }

					// Example: one match is returned directly; three matches set the flag, open
					// the list page and return a null Value.
					if (results.Value.Count == 1)
					{
						retVal.Value = results.Value.First();
					}
					else
					{
						mMfgResultHandled = true;

						NavigateForward(DestinationMappings.CylinderListPage, results.Value);
					}
				}
			}
			else
			{
				retVal.Success = false;
				// ErrorCode is copied so the caller can check for an authorization failure.
				retVal.ErrorCode = results.ErrorCode;
				retVal.Message = results.Message;
			}

			return retVal;
		}

		protected override void HandleExistingCylinderResult(Cylinder cylinder)
		{
			//go to the detail page with the found cylinder and set it as the current viewModel.
			if (string.IsNullOrEmpty(cylinder.Supplier))
			{
				DialogManager.Show(new DialogMessage
				{
					ButtonAcceptText = "OK",
					Message = $"No item associated with {(SearchMode == CylinderSearchModeType.TagId ? "tag ID" : "MFG serial")} in Cylinders",
					Title = TextLibrary.ResolveAlertTitle(SearchMode)
				});

				FilterText = string.Empty;
			}
			else
			{
				// Stored as the current cylinder in every found branch, before any dialog or
				// navigation.
				Cylinder = cylinder;

				if (cylinder.CylinderStatus == CylinderStatusType.CustomerSite)
				{
					// If a lock is held it is released, because this status leads only to the
					// display page, and only after the dialog's OK.
					if (cylinder.LockId.HasValue)
						ReferenceDataManager.UnlockResource(ResourceLock.ToCylinderUnlock(cylinder));

					DialogManager.Show(new DialogMessage
					{
						ButtonAcceptText = "OK",
						Message = "Cylinder is at customer site – any changes must be done in Cylinders program",
						Title = TextLibrary.ResolveAlertTitle(SearchMode),
						AcceptAction = () => NavigateToDetailsPage(ApplicationModeType.VerifyChangeDisplayPage)
					});
				}
				else if (cylinder.CylinderStatus == CylinderStatusType.AtVendor)
				{
					if (cylinder.LockId.HasValue)
						ReferenceDataManager.UnlockResource(ResourceLock.ToCylinderUnlock(cylinder));

					DialogManager.Show(new DialogMessage
						{
							ButtonAcceptText = "OK",
							Message = "Cylinder is at vendor – any changes must be done in Cylinders program",
							Title = TextLibrary.ResolveAlertTitle(SearchMode),
							AcceptAction = () => NavigateToDetailsPage(ApplicationModeType.VerifyChangeDisplayPage)
						});
				}
				else
				{
					// All other statuses go straight to the editable detail page, and any lock is
					// kept.
					NavigateToDetailsPage(ApplicationModeType.VerifyChangeDetailPage);
				}
			}
		}

		protected override void HandleRetrievedCylinderResultForTagId(Result<Cylinder> retrieveResult)
		{
			// Authorization failures are handled first; if one is handled, no dialog below is
			// shown.
			if (!TryHandleAuthorizationFailure(retrieveResult.ErrorCode, NavigateForward))
			{
				//basic success.
				if (retrieveResult.Success || retrieveResult.ValidationFailureType == ValidationFailureType.CouldNotObtainLock)
				{
					if (retrieveResult.Value != null)
					{
						// The supplied check always passes (true, empty message).
						HandleExistingCylinderResultBase(retrieveResult, () => new Tuple<bool, string>(true, string.Empty));
					}
					else
					{
						// With a Bluetooth scanner, OK clears the filter and puts focus back on
						// the TagId field for the next scan.
						System.Action callback = () =>
						{
							if (ViewModelHelper.LocalSettings.UseBluetoothScanner)
							{
								FilterText = string.Empty;

								SendMessageOnUiThread(new FocusMessage {FieldName = "TagId"});
							}
						};

						DialogManager.Show(new DialogMessage
						{
							ButtonAcceptText = "OK",
							Message = SearchMode == CylinderSearchModeType.TagId ? "Tag ID not on file" : "MFG serial number not on file",
							Title = TextLibrary.ResolveAlertTitle(SearchMode),
							AcceptAction = callback
						});
					}
				}
				else if (retrieveResult.ValidationFailureType == ValidationFailureType.NotOnFile)
				{
					// Not-on-file failures show the service's own message; any other failure goes
					// to the generic service-call error.
					DialogManager.Show(new DialogMessage
					{
						ButtonAcceptText = "OK",
						Message = retrieveResult.Message,
						Title = TextLibrary.ResolveAlertTitle(SearchMode)
					});
				}
				else
				{
					DisplayServiceCallError(retrieveResult.Message);
				}
			}
		}

		protected sealed override void SetPageTitle()
		{
			// Sealed so that subclasses keep this title.
			PageTitle = "Verify/Change";
		}
	}
}
