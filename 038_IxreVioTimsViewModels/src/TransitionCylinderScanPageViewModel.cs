/*
 * Each scan's view model moves through MatchInProgress to Success or Error. UpsertScanViewModel is
 * called after each state change so the list shows progress while the awaits run. The page's own
 * Cylinder supplies the target location and workflow state. SuccessCounter, shown through
 * SuccessCount, counts only successful transitions.
 */
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Handles each tag scan on the transition page: checks the scanned cylinder, then its item,
    /// then asks the server to move it to this page's workflow state at this page's location.
    /// Resolving an error scan works as on the transfer page.
    /// </summary>
    public class TransitionCylinderScanPageViewModel : TransferCylinderScanPageViewModel
    {
        public TransitionCylinderScanPageViewModel(Cylinder cylinder) : base(cylinder)
        {
            PageTitle = "Transition | Scan";
        }

        public override string ModeForAlreadyScanText => "transitioned";

        /// <summary>
        /// Example: after three successful transitions the label reads "Transitioned: 3".
        /// </summary>
        public override string SuccessCount => string.Format("Transitioned: {0}", SuccessCounter);

        protected override string ConfirmBackMessage => "Are you sure you are done transitioning cylinders?";

        protected override async Task HandleTagIdFound(Result<Cylinder> retrieveResult, TransferTransitionRequalifyScanViewModel viewModel)
        {
            // The scan's view model is reset to the retrieved cylinder before any check, so every
            // check below reads the scanned cylinder rather than the page's cylinder.
            viewModel.ResetCylinder(retrieveResult.Value);
            viewModel.FormattedSupplierPart = DataFormatter.FormatSupplierPart(viewModel.Cylinder.Supplier, viewModel.Cylinder.Part);
            viewModel.IsTranstiion = true;

            // Validation only sets State to Error and an ErrorType and does not stop the method.
            // Each later step therefore tests State itself.
            _ValidateCylinder(viewModel);

            if (viewModel.State != FillCylinderScanState.Error)
            {
                viewModel.MatchInProgressText = "Retrieving and validating item...";
                viewModel.State = FillCylinderScanState.MatchInProgress;
                UpsertScanViewModel(viewModel);

                // The item is looked up by the scanned cylinder's supplier and part. ValidateItem
                // may set the Error state, which skips the server call below.
                ValidateItem(await TryRetrieveItem(Cylinder, viewModel.Cylinder.Supplier, viewModel.Cylinder.Part), viewModel);

                if (viewModel.State != FillCylinderScanState.Error)
                {
                    viewModel.MatchInProgressText = "Transitioning cylinder...";
                    viewModel.State = FillCylinderScanState.MatchInProgress;
                    UpsertScanViewModel(viewModel);

                    // The target workflow state is the page cylinder's when set. When it is null,
                    // the scanned cylinder's own workflow state is sent, so only the location
                    // changes.
                    var transitionResult = await CylinderManager.Transition(viewModel.Cylinder.CylinderId, Cylinder.LocationId, Cylinder.WorkflowState ?? viewModel.Cylinder.WorkflowState);

                    if (transitionResult.Success)
                    {
                        viewModel.IsMatch = true;
                        viewModel.State = FillCylinderScanState.Success;
                        SuccessCounter++;
                        // The SuccessCount change notification is dispatched to the main thread,
                        // since this code runs after awaits.
                        ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => SuccessCount));
                    }
                    else
                    {
                        viewModel.State = FillCylinderScanState.Error;
                        DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = $"Transition cylinder error: {transitionResult.Message}", Title = "Error Transitioning Cylinder" });
                    }
                }
            }

            // This final upsert records the outcome, whether Success or an Error set by any step
            // above.
            UpsertScanViewModel(viewModel);
        }

        private void _ValidateCylinder(TransferTransitionRequalifyScanViewModel viewModel)
        {
            // The checks run in order and only the first failure is recorded. The order is:
            // missing supplier or part, an item that needs no tag id, a cylinder at a customer
            // site, then an invalid workflow transition.
            if (string.IsNullOrWhiteSpace(viewModel.Cylinder.Supplier.NullTrim()) || string.IsNullOrWhiteSpace(viewModel.Cylinder.Part.NullTrim()))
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
                // The suffix is appended to whatever ErrorTypeToString holds once ErrorType has
                // been set.
                viewModel.ErrorTypeToString = viewModel.ErrorTypeToString + " - transition not allowed";
                viewModel.State = FillCylinderScanState.Error;
            }
            else if (Cylinder.WorkflowState != null && !ValidTransition(viewModel.Cylinder.Workflow, viewModel.WorkflowState))
            {
                // This check runs only when the page has a target workflow state. It tests the
                // scanned cylinder's workflow against the view model's WorkflowState.
                viewModel.ErrorType = FillCylinderScanErrorType.InvalidWorkflowStateTransition;
                viewModel.State = FillCylinderScanState.Error;
            }

            if (viewModel.State == FillCylinderScanState.Error)
            {
                // The alarm plays only for failures found in this method. Item and server failures
                // do not reach this call.
                Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
            }
        }
    }
}
