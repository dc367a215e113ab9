/*
 * Drives the attach-tags scan page. When a scanned tag ID or serial number is already on file, it
 * asks whether to attach a new tag, then whether to keep the item from the Cylinders program,
 * checks status and workflow state, and opens the attach-tags detail page. The sub-mode comes from
 * local settings on each appearance or from a ChangeAttachTagsModeMessage, and each mode
 * assignment rewrites the page title. Before navigating, not-on-file cylinders receive retained
 * values from the last tagged cylinder, and barcode-on-file ones lose their lot data.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class ScanTagIdPageViewModelAttachTags : ScanTagIdPageViewModelBase
    {
        private ApplicationSubModeType mModeType;
        /// <summary>
        /// The setter calls SetPageTitle after Set, so the title follows every assignment.
        /// </summary>
        public ApplicationSubModeType ModeType { get { return mModeType; } set { Set(ref mModeType, value); SetPageTitle(); } }

        public void Initialize()
        {
            SetPageTitle();
        }

        public override void OnPageAppearing()
        {
            base.OnPageAppearing();
            // FilterText is cleared through the main-thread dispatcher, while ModeType is read
            // from settings right away without waiting for that clear.
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                FilterText = string.Empty;
            });
            ModeType = ViewModelHelper.LocalSettings.ApplicationSubModeType;
        }

        public override void RegisterMessages()
        {
            base.RegisterMessages();
            Messenger.Register<ChangeAttachTagsModeMessage>(this, message =>
            {
                // After a mode change, NavigateToDetailsPage passes null as the retained-values
                // source instead of the previous cylinder.
                ViewModelHelper.LocalSettings.LastTaggedCylinder = null;
                ThreadCoordinator.BeginInvokeOnMainThread(() =>
               {
                   FilterText = string.Empty;
                   ModeType = message.Mode;
               });
                if (ViewModelHelper.LocalSettings.UseBluetoothScanner)
                {
                    // With a Bluetooth scanner, a focus message returns input to the TagId field
                    // for the next scan.
                    SendMessageOnUiThread(new MobileCore.Models.Messages.FocusMessage { FieldName = "TagId" });
                }
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();
            // Mirrors the registration in RegisterMessages so the handler does not outlive the
            // page's registration.
            Messenger.Unregister<ChangeAttachTagsModeMessage>(this);
        }

        protected override void HandleExistingCylinderResult(MobileCore.Core.Cylinder cylinder)
        {
            // Shared tail for both answers to the item question. It stores the cylinder and, on
            // every path, ends on the attach-tags detail page, either directly or after an OK
            // dialog.
            var possibleWithLockStandardAction = new System.Action(() =>
            {
                Cylinder = cylinder;
                if (Cylinder.CylinderStatus == MobileCore.Models.Enums.CylinderStatusType.CustomerSite)
                {
                    // Customer-site cylinders still reach the detail page, but with workflow
                    // changes disabled.
                    Cylinder.DisableWorkflow = true;
                    DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = "Work flow state cannot be changed for cylinder with cylinder status customer site",
                        Title = TextLibrary.ResolveAlertTitle(SearchMode),
                        AcceptAction = () =>
                        {
                            NavigateToDetailsPage(ApplicationModeType.AttachTagsDetailPage);
                        }
                    });
                    return;
                }
                // Item1 is the pass flag, and Item2 is the message shown when it fails.
                var workFlowStateValidation = CylinderValidationEngine.ValidateWorkFlowState(Cylinder.WorkflowState);
                if (!workFlowStateValidation.Item1)
                {
                    DialogManager.Show(new MobileCore.Models.DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = workFlowStateValidation.Item2,
                        Title = "Work Flow State",
                        AcceptAction = () =>
                        {
                            NavigateToDetailsPage(ApplicationModeType.AttachTagsDetailPage);
                        }
                    });
                    return;
                }
                NavigateToDetailsPage(ApplicationModeType.AttachTagsDetailPage);
            });
            // Outer question: Yes leads to the item question, while No releases any held lock and
            // clears the filter for a new scan.
            DialogManager.Show(new DialogQuestion
            {
                AcceptAction = () =>
                {
                    DialogManager.Show(new DialogQuestion
                    {
                        AcceptAction = possibleWithLockStandardAction,
                        DeclineAction = () =>
                        {
                            // Declining the item blanks supplier, part and description before the
                            // same tail runs.
                            cylinder.Supplier = string.Empty;
                            cylinder.Part = string.Empty;
                            cylinder.ItemDescription = string.Empty;
                            possibleWithLockStandardAction.Invoke();
                        },
                        IsYesNoAlert = true,
                        Message =
                            $"Select Yes to use item {cylinder.Supplier} {cylinder.Part.NullTrim()} from the Cylinders program or No to use another item.",
                        Title = TextLibrary.ResolveAlertTitle(SearchMode)
                    });
                },
                DeclineAction = () =>
                {
                    if (cylinder.LockId != null)
                    {
                        // Unlocking is attempted only when a lock id is present, and the returned
                        // task is not awaited.
                        ReferenceDataManager.UnlockResource(ResourceLock.ToCylinderUnlock(cylinder)).ConfigureAwait(false);
                    }
                    FilterText = string.Empty;
                },
                IsYesNoAlert = true,
                Message = (SearchMode == MobileCore.Core.CylinderSearchModeType.TagId ? "Tag ID" : "MFG serial sumber") + $" already on file with work flow state {cylinder.WorkflowState.State.NullTrim()}.  Attach a new tag to this cylinder?",
                Title = TextLibrary.ResolveAlertTitle(SearchMode)
            });
        }

        protected override void HandleRetrievedCylinderResultForTagId(MobileCore.Core.Result<MobileCore.Core.Cylinder> retrieveResult)
        {
            if (!TryHandleAuthorizationFailure(retrieveResult.ErrorCode, NavigateForward))
            {
                // NotOnFile is treated like success. A null value means no cylinder exists, so the
                // flow goes straight to the detail page.
                if (retrieveResult.Success || retrieveResult.ValidationFailureType == MobileCore.Core.ValidationFailureType.NotOnFile)
                {
                    if (retrieveResult.Value == null)
                    {
                        NavigateToDetailsPage(ApplicationModeType.AttachTagsDetailPage);
                        return;
                    }
                    // The validation for an existing cylinder depends on the current sub-mode and
                    // the cylinder's ownership type.
                    HandleExistingCylinderResultBase(retrieveResult, () => CylinderValidationEngine.ValidateTagId(ModeType, retrieveResult.Value.OwnershipType));
                }
                else if (retrieveResult.ValidationFailureType == MobileCore.Core.ValidationFailureType.CouldNotObtainLock)
                {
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

        protected override void NavigateToDetailsPage(ApplicationModeType modeType)
        {
            // New cylinders are prefilled from LastTaggedCylinder, and barcode-on-file ones have
            // their lot expiry and gas lot cleared before the base navigation.
            if (Cylinder.CylinderState == CylinderState.NotOnFile)
            {
                CylinderManager.FillRetainedValues(ViewModelHelper.LocalSettings.LastTaggedCylinder, Cylinder);
            }
            else if (Cylinder.CylinderState == CylinderState.BarcodeOnFile)
            {
                Cylinder.LotExpirationDate = null;
                Cylinder.GasLotNumber = string.Empty;
            }
            base.NavigateToDetailsPage(modeType);
        }

        protected override sealed void SetPageTitle()
        {
            // For example, a mode whose description is "New" gives the title "Attach Tags | New".
            PageTitle = "Attach Tags | " + ModeType.ToDescription();
        }
    }
}
