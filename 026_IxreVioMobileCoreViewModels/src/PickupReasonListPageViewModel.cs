/*
 * Lets the user pick a pickup reason from a filterable list and returns the choice through Back.
 * When the page model supplies reasons, they are listed as given. Otherwise all reasons are read
 * from ApplicationDataAccess, selection is enabled, and the reason matching the current one is
 * preselected and its code remembered. In required mode a tap returns the reason at once. In
 * optional mode taps toggle items, and SaveCommand, enabled only when the selection differs from
 * the remembered code, returns the choice or a placeholder. Leaving with an unsaved or missing
 * choice goes through ConfirmBack dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.MobileCore.ViewModels
{
    public class PickupReasonListPageViewModel : BaseListPageViewModel<IPickupReasonViewModel>
    {
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        private bool mCanSelectReason;
        private TimsRelayCommand mSaveCommand;
        private readonly bool mIsOptional;
        private readonly string mPreviousSelectedPickupReasonCode;

        public PickupReasonListPageViewModel(PickupReasonListPageModel pickupReasonListPageModel)
        {
            PageTitle = "Pickup Reasons";
            mIsOptional = pickupReasonListPageModel.IsReasonOptional;

            // A supplied list is shown as it is: CanSelectReason stays false and nothing is
            // preselected.
            if (pickupReasonListPageModel.PickupReasons != null)
            {
                foreach (var pickupReason in pickupReasonListPageModel.PickupReasons)
                {
                    ListItems.Add(new PickupReasonViewModel(pickupReason, mIsOptional));
                }
            }
            else
            {
                // The back icon is hidden when a reason is required. The page model's
                // PickupReasonViewModel must be non-null in this branch, because its Code is read
                // for every reason.
                CanSelectReason = true;
                ShowBackIcon = !mIsOptional;
                var pickupReasons = ApplicationDataAccess.SelectPickupReasons();

                foreach (var pickupReason in pickupReasons)
                {
                    var pickupReasonViewModel = new PickupReasonViewModel(pickupReason, mIsOptional);

                    if (pickupReason.Code.Matches(pickupReasonListPageModel.PickupReasonViewModel.Code))
                    {
                        SetSelectedViewModel(pickupReasonViewModel);
                        // Remembered so that _CanSave can tell whether the selection has changed.
                        mPreviousSelectedPickupReasonCode = pickupReasonListPageModel.PickupReasonViewModel.Code;
                    }

                    ListItems.Add(pickupReasonViewModel);
                }
            }

            FinalizeListItems();
        }

        public bool AreReasonsOptional => mIsOptional;

        public bool CanSelectReason
        {
            get => mCanSelectReason;

            set => Set(ref mCanSelectReason, value);
        }

        public TimsRelayCommand SaveCommand
            => mSaveCommand ??= new TimsRelayCommand(
                () =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
                    {
                        // With nothing selected, a placeholder with an empty code is returned
                        // instead of null; which placeholder depends on the optional or required
                        // mode.
                        var pickupReason = ListItems.FirstOrDefault(reason => reason.IsSelected);

                        if (pickupReason == null)
                        {
                            pickupReason = mIsOptional ? PickupReasonViewModel.DefaultOptional : PickupReasonViewModel.DefaultRequired;
                        }

                        Back(pickupReason);
                    }
                },
                _CanSave);

        public override string SearchBarPlaceholderText => "Filter pickup reasons";

        /// <summary>
        /// Saving is possible only in optional mode, and only when the selected code differs from
        /// the preselected one, ignoring case. Example: preselected "A1" with "a1" selected cannot
        /// save. Clearing the selection compares null with "A1" and can save. With no preselection
        /// and nothing selected, both are null and save stays disabled.
        /// </summary>
        private bool _CanSave()
        {
            return mIsOptional
                   && !string.Equals(SelectedViewModel?.Code, mPreviousSelectedPickupReasonCode, StringComparison.CurrentCultureIgnoreCase);
        }

        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;

        /// <summary>
        /// Back needs confirmation when an optional choice is unsaved, or when a required reason
        /// can be chosen but none is.
        /// </summary>
        protected override bool ConfirmOnBack => _CanSave() || (!mIsOptional && CanSelectReason && SelectedViewModel == null);

        protected override void ConfirmBack()
        {
            // Each dialog callback releases the back command's action lock. Accepting in optional
            // mode leaves with null and discards the change.
            if (mIsOptional)
            {
                DialogManager.Show(new DialogQuestion
                {
                    Title = ConfirmBackTitle,
                    Message = ConfirmBackMessage,
                    IsYesNoAlert = true,
                    AcceptAction = () => { ActionLockCoordinator.UnlockAction(BackCommandActionUri); Back(null); },
                    DeclineAction = () => ActionLockCoordinator.UnlockAction(BackCommandActionUri)
                });
            }
            else if (SelectedViewModel == null)
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Pickup Reason Required",
                    ButtonAcceptText = "OK",
                    Message = "Selection of a pickup reason is required.",
                    AcceptAction = () => ActionLockCoordinator.UnlockAction(BackCommandActionUri)
                });
            }
        }

        protected override List<IPickupReasonViewModel> GetFilteredListItems()
        {
            // Keeps items whose code or description contains the filter text, ignoring case under
            // the current culture.
            return
                ListItems.Where(provider => provider.Code.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                            || provider.Description.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))
                           .ToList();
        }

        protected override void ItemSelectedAction()
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                // In required mode a tap ends the page with the tapped reason.
                if (!mIsOptional)
                {
                    Back(SelectedViewModel);
                }
                else
                {
                    // In optional mode a tap can toggle the item off. The selection is then
                    // cleared, so _CanSave compares null with the remembered code.
                    if (!SelectedViewModel.IsSelected)
                    {
                        SelectedViewModel = null;
                    }

                    // The lock is released because the page stays open, and SaveCommand
                    // re-evaluates _CanSave for the new selection.
                    ActionLockCoordinator.UnlockAction(BuildActionUri(nameof(ItemSelectedAction)));
                    SaveCommand.RaiseCanExecuteChanged();
                }
            }
        }
    }
}
