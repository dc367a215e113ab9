/*
 * Handles each tag scan on the transfer scan page: the scanned cylinder is copied into its row
 * view model, checked locally by _ValidateCylinder, then its inventory item is fetched and checked
 * by ValidateItem, and CylinderManager.Transfer is called only if every check passes. The page's
 * own Cylinder holds the transfer target (location, truck number and optional workflow state), and
 * each scanned cylinder is compared against it. Each step writes ErrorType and State on the row
 * view model and pushes the row to the list through UpsertScanViewModel, so the row shows
 * progress, success or the first error hit. Rows left in error are later handled by ResolveScan,
 * which picks a dialog by error type.
 */
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.ViewModels
{
	public class TransferCylinderScanPageViewModel : BaseTransferTransitionRequalifyScanPageViewModel
	{
		public TransferCylinderScanPageViewModel(Cylinder cylinder) : base(cylinder)
		{
			PageTitle = "Transfer | Scan";
		}

		public override string ModeForAlreadyScanText => "transferred";

		/// <summary>
		/// For example, a SuccessCounter of 3 gives "Transferred: 3"; the text is refreshed after
		/// each successful transfer.
		/// </summary>
		public override string SuccessCount => string.Format("Transferred: {0}", SuccessCounter);

		/// <summary>
		/// Runs its checks in order and stops at the first failure: a missing supplier or part, an
		/// item that is not tag-id required, a cylinder at a customer site, and then, only when the
		/// page has a target workflow state, an invalid workflow transition or a status mismatch. A
		/// cylinder that passes every check keeps its current State, and any error also plays the
		/// alarm sound.
		/// </summary>
		private void _ValidateCylinder(TransferTransitionRequalifyScanViewModel viewModel)
		{
			// A blank or whitespace-only supplier or part leaves no item to look up, so this check
			// comes first.
			if (string.IsNullOrWhiteSpace(viewModel.Cylinder.Supplier.NullTrim()) ||
				string.IsNullOrWhiteSpace(viewModel.Cylinder.Part.NullTrim()))
			{
				viewModel.ErrorType = FillCylinderScanErrorType.NoItemAssociated;
				viewModel.State = FillCylinderScanState.Error;
			}
			else if (!viewModel.Cylinder.IsTagIdRequired)
			{
				viewModel.ErrorType = FillCylinderScanErrorType.NotTagIdRequiredItem;
				viewModel.State = FillCylinderScanState.Error;
			}
			else if (viewModel.Cylinder.CylinderStatus == CylinderStatusType.CustomerSite)
			{
				viewModel.ErrorType = FillCylinderScanErrorType.AtCustomerSite;
				// Appends to the current error text instead of replacing it, so the customer-site
				// message gains a transfer-specific suffix.
				viewModel.ErrorTypeToString = viewModel.ErrorTypeToString + " - transfer not allowed";
				viewModel.State = FillCylinderScanState.Error;
			}
			else if (Cylinder.WorkflowState != null)
			{
				if (!ValidTransition(viewModel.Cylinder.Workflow, viewModel.WorkflowState))
				{
					viewModel.ErrorType = FillCylinderScanErrorType.InvalidWorkflowStateTransition;
					viewModel.State = FillCylinderScanState.Error;
				}
				else if (viewModel.Cylinder.CylinderStatus != Cylinder.WorkflowState.StatusType)
				{
					viewModel.ErrorType = FillCylinderScanErrorType.InvalidStatusTransfer;
					viewModel.ErrorTypeToString = $"Attempting to transfer cylinder from a {viewModel.Cylinder.CylinderStatus.ToDescription()} cylinder status to a {Cylinder.WorkflowState.StatusType.ToDescription()} cylinder status";
					viewModel.State = FillCylinderScanState.Error;
				}
			}

			if (viewModel.State == FillCylinderScanState.Error)
			{
				Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
			}
		}

        protected override string ConfirmBackMessage => "Are you sure you are done transferring cylinders?";

        protected override async Task HandleTagIdFound(Result<Cylinder> retrieveResult, TransferTransitionRequalifyScanViewModel viewModel)
		{
			// Replaces the row's cylinder with the retrieved one before anything below reads
			// viewModel.Cylinder.
			viewModel.ResetCylinder(retrieveResult.Value);
			viewModel.FormattedSupplierPart = DataFormatter.FormatSupplierPart(viewModel.Cylinder.Supplier, viewModel.Cylinder.Part);
			// Marks the row as a transfer so its Status text reads "Cylinder transferred" on
			// success.
			viewModel.IsTransfer = true;

			_ValidateCylinder(viewModel);

			if (viewModel.State != FillCylinderScanState.Error)
			{
				viewModel.MatchInProgressText = "Retrieving and validating item...";
				viewModel.State = FillCylinderScanState.MatchInProgress;
				// Pushes the in-progress state to the list before the awaited lookup, so the row
				// shows the message while it waits.
				UpsertScanViewModel(viewModel);

				var itemResult = await TryRetrieveItem(Cylinder, viewModel.Cylinder.Supplier, viewModel.Cylinder.Part);

				ValidateItem(itemResult, viewModel);

				if (viewModel.State != FillCylinderScanState.Error)
				{
					viewModel.MatchInProgressText = "Transferring cylinder...";
					viewModel.State = FillCylinderScanState.MatchInProgress;
					UpsertScanViewModel(viewModel);

                    // A truck number equal to the decimal default is sent as null. For example, 0
                    // becomes null and 12 stays 12.
                    var locationId = Cylinder.TruckNumber == default(decimal) ? default(decimal?) : Cylinder.TruckNumber;

                    // The page's target workflow state is used when it is set; otherwise the
                    // scanned cylinder keeps its own workflow state.
                    var transferResult = await CylinderManager.Transfer(Cylinder.LocationId, locationId, viewModel.Cylinder.CylinderId, Cylinder.WorkflowState ?? viewModel.Cylinder.WorkflowState);

					if (transferResult.Success)
					{
						viewModel.IsMatch = true;
						viewModel.State = FillCylinderScanState.Success;
						SuccessCounter++;
                        // The count is updated after an await, so the property change is raised
                        // through ThreadCoordinator on the main thread for the bound text.
                        ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => SuccessCount));
                    }
					else
					{
                        viewModel.State = FillCylinderScanState.Error;
                        
                        // On failure the service message is shown in a dialog and the row stays in
                        // Error.
                        DialogManager.Show(new DialogMessage() { ButtonAcceptText = "OK", Message = $"Transfer cylinder error: {transferResult.Message}", Title = "Error Transferring Cylinder"});
					}

					UpsertScanViewModel(viewModel);
				}
			}

			// Catches errors from local validation, item validation and the transfer call alike,
			// so a row that fails at any stage is pushed to the list with its error.
			if (viewModel.State == FillCylinderScanState.Error)
			{
				UpsertScanViewModel(viewModel);
			}
		}

		/// <summary>
		/// Chooses the follow-up for a row in error by its ErrorType. Service errors get an
		/// OK/DISCARD dialog, multiple matches let the user go to a cylinder list, unknown tags
		/// offer attach-tag actions when authorized, and every other type gets a plain discard
		/// question.
		/// </summary>
		protected override void ResolveScan(TransferTransitionRequalifyScanViewModel scanViewModel)
		{
			switch (scanViewModel.ErrorType)
			{
				case FillCylinderScanErrorType.ServiceCallError:

					DialogManager.Show(new DialogQuestion
					{
						ButtonAcceptText = "OK",
						ButtonDeclineText = "DISCARD",
						Message = scanViewModel.WebServiceErrorMessage,
						Title = "Web Service Error",
						DeclineAction = () => Discard(scanViewModel)
					});

					break;

				case FillCylinderScanErrorType.MultipleCylinders:
				{
					var titleMessageTuple = TextLibrary.MultipleCylindersTitleMessage;

					DialogManager.Show(new DialogQuestion
					{
						ButtonAcceptText = "YES",
						ButtonDeclineText = "NO",
						ButtonNeutralText = "DISCARD",
						Message = titleMessageTuple.Item2,
						Title = titleMessageTuple.Item1,
						NeutralAction = () => Discard(scanViewModel),
						AcceptAction = async () =>
						{
							SavedViewModel = scanViewModel;

							NavigateForward(DestinationMappings.CylinderListPage, scanViewModel.Cylinders.ToList());
						}
					});

					break;
				}

                case FillCylinderScanErrorType.TagIDNotOnFile:
                    if (ViewModelHelper.IsAuthorizedForAttachTags)
                    {
                        var actionSheetItems = TextLibrary.GetAttachTagActionSheetItems();

                        DialogManager.Show(new DialogActionSheet {
                            Title = "Cylinder Actions",
                            Prompts = actionSheetItems.Values.ToList(),
                            SelectedActionString = (selectedAction) =>
                            {
                                // A prompt that matches no item yields a default pair whose key
                                // matches no case below, so nothing happens.
                                var selectedActionKvp = actionSheetItems.FirstOrDefault(item => item.Value.StringsNullTrimMatchIgnoreCase(selectedAction.NullTrim()));

                                switch (selectedActionKvp.Key)
                                {
                                    case 1:
                                    case 2:
                                        // Both attach options put the barcode in the configured
                                        // tag format and reset the cylinder state. Key 1 sets the
                                        // AttachTags sub-mode and key 2 sets
                                        // AttachTagsToCylinders.
                                        scanViewModel.Cylinder.Barcode = scanViewModel.Cylinder.Barcode.ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);
                                        scanViewModel.Cylinder.CylinderState = CylinderState.NotDefined;
                                        ViewModelHelper.LocalSettings.ApplicationSubModeType = (selectedActionKvp.Key == 1 ? ApplicationSubModeType.AttachTags : ApplicationSubModeType.AttachTagsToCylinders);
                                        // Only the row's Id is kept here, which each row gets as a
                                        // new Guid in its constructor.
                                        SavedViewModelId = scanViewModel.Id;

                                        NavigateForward(DestinationMappings.AttachTagsDetailPage, scanViewModel.Cylinder);

                                        break;

                                    case 3:
                                        Discard(scanViewModel);

                                        break;
                                }
                            }
                        });

                        break;
                    }
                    else
                    {
                        ShowDiscardQuestion(() => Discard(scanViewModel));
                    }

                    break;

				default:
                    ShowDiscardQuestion(() => Discard(scanViewModel));

                    break;
            }
		}

		/// <summary>
		/// An authorization failure is handled by TryHandleAuthorizationFailure and returns early,
		/// leaving the row's state untouched. Otherwise the base checks run, and if they pass, the
		/// first inventory location must be tag-id required and, when a target workflow state is
		/// set, must allow that transition.
		/// </summary>
		protected override void ValidateItem(Result<Inventory> inventoryResult, TransferTransitionRequalifyScanViewModel viewModel)
		{
		    if (TryHandleAuthorizationFailure(inventoryResult.ErrorCode, NavigateForward))
		    {
		        return;
		    }

			base.ValidateItem(inventoryResult, viewModel);

			if (viewModel.State != FillCylinderScanState.Error)
			{
				var inventory = inventoryResult.Value;
				// Only the first location of the inventory is checked.
				var inventoryLocation = inventory.Locations[0];

                if (!inventoryLocation.IsTagIdRequired)
				{
					viewModel.ErrorType = FillCylinderScanErrorType.NotTagIdRequiredItem;
					viewModel.State = FillCylinderScanState.Error;
				}
				else if (Cylinder.WorkflowState != null && !ValidTransition(inventoryLocation.CylinderWorkflow, Cylinder.WorkflowState))
				{
					viewModel.ErrorType = FillCylinderScanErrorType.InvalidWorkflowStateForTagIdRequiredItem;
					// Fills the "[sup part]" placeholder in the error text with the formatted
					// supplier and part.
					viewModel.ErrorTypeToString = viewModel.ErrorTypeToString.Replace("[sup part]", DataFormatter.FormatSupplierPart(viewModel.Cylinder.Supplier, viewModel.Cylinder.Part));
					viewModel.State = FillCylinderScanState.Error;
				}

				// Only errors raised in this block play the alarm here; errors set by
				// base.ValidateItem skip this block.
				if (viewModel.State == FillCylinderScanState.Error)
				{
					Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
				}
			}
		}
	}
}
