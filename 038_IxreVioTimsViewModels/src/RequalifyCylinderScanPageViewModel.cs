/*
 * Requalifies each scanned cylinder against the target values held by the page's own Cylinder: its
 * location, retest date and workflow state. HandleTagIdFound loads the scanned cylinder into its
 * scan row and validates it with _ValidateCylinder. If the row passes, it calls
 * CylinderManager.Requalify and pushes each state change to the list through UpsertScanViewModel.
 * ResolveScan picks a dialog from the row's ErrorType. Several accept actions change the row, by
 * setting IgnoreLocationValidation or a new status, and then call HandleTagIdFound again with the
 * same cylinder, so every check runs a second time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class RequalifyCylinderScanPageViewModel : BaseTransferTransitionRequalifyScanPageViewModel
    {
        public RequalifyCylinderScanPageViewModel(Cylinder cylinder) 
            : base(cylinder) => PageTitle = "Requalify | Scan";

        public override string ModeForAlreadyScanText => "requalified";

        public override string SuccessCount => string.Format("Requalified: {0}", SuccessCounter);

        /// <summary>
        /// Checks run in a fixed order, and only the first one that fails sets ErrorType and State.
        /// The four status checks come first, then location, then the workflow transition, then
        /// customer site. When no check fails, State is left exactly as the caller set it.
        /// </summary>
        private void _ValidateCylinder(TransferTransitionRequalifyScanViewModel viewModel)
        {
            // Marks only the four status errors, so the message rewrite below touches just their
            // text.
            var isStatusError = false;
            if (viewModel.WorkflowState.StatusType == CylinderStatusType.Frozen)
            {
                isStatusError = true;
                viewModel.ErrorType = FillCylinderScanErrorType.StatusFrozen;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Lost)
            {
                isStatusError = true;
                viewModel.ErrorType = FillCylinderScanErrorType.StatusLost;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Retired)
            {
                isStatusError = true;
                viewModel.ErrorType = FillCylinderScanErrorType.StatusRetired;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.WorkflowState.StatusType == CylinderStatusType.OutOfScope)
            {
                isStatusError = true;
                viewModel.ErrorType = FillCylinderScanErrorType.StatusOutOfScope;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (!viewModel.IgnoreLocationValidation && !viewModel.Cylinder.Location.Matches(Cylinder.Location))
            {
                viewModel.ErrorType = FillCylinderScanErrorType.InvalidLocationForTagIdRequiredItem;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (!ValidTransition(viewModel.Cylinder.Workflow, viewModel.WorkflowState))
            {
                viewModel.ErrorType = FillCylinderScanErrorType.InvalidWorkflowStateTransition;
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (viewModel.Cylinder.CylinderStatus == CylinderStatusType.CustomerSite)
            {
                viewModel.ErrorType = FillCylinderScanErrorType.AtCustomerSite;
                viewModel.State = FillCylinderScanState.Error;
            }

            // Any error, whether from a status check or a later check, plays the alarm sound.
            if (viewModel.State == FillCylinderScanState.Error)
            {
                if (isStatusError)
                {
                    // The shared error text carries fill wording, so for status errors "fill not
                    // allowed" becomes "requalify not allowed"; the replace is case-sensitive and
                    // changes nothing if the exact phrase is absent.
                    viewModel.ErrorTypeToString = viewModel.ErrorTypeToString
                        .Replace("fill not allowed", "requalify not allowed");
                }
                Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
            }
        }

        protected override string ConfirmBackMessage => "Are you sure you are done requalifying cylinders?";

        /// <summary>
        /// Runs for a fresh scan and again from ResolveScan's accept actions, so it must tolerate a
        /// row that already holds the same cylinder. The row ends in Success or Error, and the list
        /// is updated in both cases.
        /// </summary>
        protected override async Task HandleTagIdFound(Result<Cylinder> retrieveResult,
            TransferTransitionRequalifyScanViewModel viewModel)
        {
            viewModel.ResetCylinder(retrieveResult.Value);
            viewModel.FormattedSupplierPart = DataFormatter.FormatSupplierPart(viewModel.Cylinder.Supplier, viewModel.Cylinder.Part);
            // Validation runs before any service call, so rejected rows never reach Requalify.
            _ValidateCylinder(viewModel);
            if (viewModel.State != FillCylinderScanState.Error)
            {
                viewModel.MatchInProgressText = "Requalifying cylinder...";
                viewModel.State = FillCylinderScanState.MatchInProgress;
                // Publishes the in-progress state before the awaits so the list shows progress
                // while the calls run.
                UpsertScanViewModel(viewModel);

                // After a location override the local location check was skipped, so the item is
                // fetched for the page cylinder's location and checked by ValidateItem, which can
                // set Error.
                if (viewModel.IgnoreLocationValidation)
                {
                    viewModel.MatchInProgressText = "Retrieving and validating item...";
                    viewModel.State = FillCylinderScanState.MatchInProgress;
                    UpsertScanViewModel(viewModel);

                    var retrieveCylinderResult = await TryRetrieveItem(Cylinder, viewModel.Cylinder.Supplier, viewModel.Cylinder.Part);
                    ValidateItem(retrieveCylinderResult, viewModel);
                }
                // Checked again because ValidateItem may have turned the row into an error.
                if (viewModel.State != FillCylinderScanState.Error)
                {
                    // The page cylinder's RetestDate must hold a value here, since Nullable.Value
                    // throws when it is empty.
                    var result = await CylinderManager.Requalify(Cylinder.LocationId, Cylinder.RetestDate.Value,
                        viewModel.Cylinder.CylinderId, Cylinder.WorkflowState);

                    if (result.Success)
                    {
                        viewModel.IsMatch = true;
                        viewModel.State = FillCylinderScanState.Success;
                        SuccessCounter++;
                        // SuccessCount is computed from SuccessCounter, so its change is raised
                        // explicitly and on the main thread, because this code runs after awaits.
                        ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => SuccessCount));
                    }
                    else
                    {
                        // A failed service call marks the row as an error and shows the service
                        // message in a dialog.
                        viewModel.State = FillCylinderScanState.Error;
                        DialogManager.Show(new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Message = "Requalify cylinder error: " + result.Message,
                            Title = "Error Requalifying Cylinder",
                        });
                    }

                    UpsertScanViewModel(viewModel);
                }
            }
            // Covers rows rejected by _ValidateCylinder, which were never upserted above; rows
            // that fail after the in-progress step are upserted a second time here.
            if (viewModel.State == FillCylinderScanState.Error)
            {
                UpsertScanViewModel(viewModel);
            }
        }

        /// <summary>
        /// Every branch offers a way to discard the row; only some branches offer a way to fix it.
        /// </summary>
        protected override void ResolveScan(TransferTransitionRequalifyScanViewModel viewModel)
        {
            var errorType = viewModel.ErrorType;
            switch (errorType)
            {
                case FillCylinderScanErrorType.AtCustomerSite:
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "YES",
                        ButtonDeclineText = "NO",
                        ButtonNeutralText = "DISCARD",
                        Message = "Cylinder status is customer site.  Perform adjustment? ",
                        NeutralAction = () => Discard(viewModel),
                        AcceptAction = async () =>
                        {
                            // With EmptyInventory set, the AtCustomerSite check passes when
                            // HandleTagIdFound runs again.
                            viewModel.Cylinder.CylinderStatus = CylinderStatusType.EmptyInventory;

                            viewModel.State = FillCylinderScanState.MatchInProgress;

                            await HandleTagIdFound(new Result<Cylinder> {Success = true, Value = viewModel.Cylinder}, viewModel);
                        },
                        Title = "Adjust Status",
                    });
                    break;
                case FillCylinderScanErrorType.MultipleCylinders:
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "YES",
                        ButtonDeclineText = "NO",
                        ButtonNeutralText = "DISCARD",
                        Message = TextLibrary.MultipleCylindersTitleMessage.Item2,
                        NeutralAction = () => Discard(viewModel),
                        AcceptAction = async () =>
                        {
                            // Keeps the row in SavedViewModel while the candidate cylinders are
                            // listed on CylinderListPage.
                            SavedViewModel = viewModel;
                            NavigateForward(DestinationMappings.CylinderListPage, viewModel.Cylinders.ToList());
                        },
                        Title = TextLibrary.MultipleCylindersTitleMessage.Item1,
                    });
                    break;
                // OK has no action, so the row stays in its error state; only DISCARD removes it.
                case FillCylinderScanErrorType.ServiceCallError:
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "OK",
                        ButtonDeclineText = "DISCARD",
                        Message = viewModel.WebServiceErrorMessage,
                        DeclineAction = () => Discard(viewModel),
                        Title = "Web Service Error",
                    });
                    break;
                case FillCylinderScanErrorType.InvalidLocationForTagIdRequiredItem:
                    // When IgnoreLocationValidation is already set, _ValidateCylinder's location
                    // check was skipped, so this error cannot come from that check and only
                    // discarding is offered.
                    if (viewModel.IgnoreLocationValidation)
                    {
                        ShowDiscardQuestion(() => Discard(viewModel));
                        break;
                    }
                    DialogManager.Show(new DialogQuestion
                    {
                        ButtonAcceptText = "YES",
                        ButtonDeclineText = "NO",
                        ButtonNeutralText = "DISCARD",
                        Message = "Change item location from " + viewModel.Cylinder.Location + " to " + Cylinder.Location + "?",
                        NeutralAction = () => Discard(viewModel),
                        AcceptAction = async () =>
                        {
                            viewModel.State = FillCylinderScanState.MatchInProgress;
                            // Makes the re-run skip the location comparison and retrieve and
                            // validate the item instead.
                            viewModel.IgnoreLocationValidation = true;

                            await HandleTagIdFound(new Result<Cylinder>
                            {
                                Success = true,
                                Value = viewModel.Cylinder,
                            }, viewModel);
                        },
                        Title = "Change Item Location",
                    });
                    break;
                case FillCylinderScanErrorType.TagIDNotOnFile:
                    if (ViewModelHelper.IsAuthorizedForAttachTags)
                    {
                        var actionSheetItems = TextLibrary.GetAttachTagActionSheetItems();
                        DialogManager.Show(new DialogActionSheet
                        {
                            Title = "Cylinder Actions",
                            Prompts = actionSheetItems.Values.ToList(),
                            SelectedActionString = selectedAction =>
                            {
                                // Maps the chosen prompt back to its key by trimmed,
                                // case-insensitive text. If no prompt matches, FirstOrDefault
                                // returns a default pair with key 0, which no case handles, so
                                // nothing happens.
                                var matchingAction = actionSheetItems.FirstOrDefault(item =>
                                    item.Value.StringsNullTrimMatchIgnoreCase(selectedAction.NullTrim()));
                                switch (matchingAction.Key)
                                {
                                    case 1:
                                    case 2:
                                        // Keys 1 and 2 both format the barcode and mark the
                                        // cylinder NotOnFile. Key 1 selects the ScanSwitch
                                        // sub-mode and key 2 selects MarkAttached.
                                        // SavedViewModelId records which row started the attach
                                        // flow.
                                        viewModel.Cylinder.Barcode = viewModel.Cylinder.Barcode.ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);
                                        viewModel.Cylinder.CylinderState = CylinderState.NotOnFile;
                                        ViewModelHelper.LocalSettings.ApplicationSubModeType = matchingAction.Key == 1
                                            ? ApplicationSubModeType.ScanSwitch
                                            : ApplicationSubModeType.MarkAttached;
                                        SavedViewModelId = viewModel.Id;
                                        NavigateForward(DestinationMappings.AttachTagsDetailPage, viewModel.Cylinder);
                                        break;
                                    case 3:
                                        Discard(viewModel);
                                        break;
                                }
                            },
                        });
                    }
                    else
                    {
                        ShowDiscardQuestion(() => Discard(viewModel));
                    }
                    break;
                default:
                    ShowDiscardQuestion(() => Discard(viewModel));
                    break;
            }
        }
    }
}
