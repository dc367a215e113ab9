/*
 * Drives a popup where the user ticks any number of text values from a list and can add new ones;
 * subclasses supply the title, the popup type and the messages for duplicate or invalid entries.
 * Initialize fills ItemsList, dropping blank values, invalid values and case-insensitive
 * duplicates. ShowPopup then snapshots the list, both as text/selection pairs and as JSON, before
 * showing the popup on the main thread. Saving is allowed only while the entry box is empty and
 * the list's JSON differs from that snapshot. Accepting passes the ticked texts to
 * ApplySelectedItems, while cancelling rebuilds the list from the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels.Contracts;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.ViewModels.SelectListPopup
{
    public abstract class BaseSelectListPopupViewModel : BasePageViewModel, IPopupPageViewModel, ISelectListPopupViewModel
    {
        #region Fields
        private TimsRelayCommand mAcceptSelectedItemsCommand;

        private TimsRelayCommand mAddNewItemCommand;

        private TimsRelayCommand mCancelCommand;

        private string mNewItem;

        private TimsRelayCommand mNewItemInvalidCommand;

        /// <summary>
        /// Either 0 or 1, as set by _SetWarningImageOpacity. NewItemInvalidCommand can run only
        /// while it is exactly 1.
        /// </summary>
        private double mWarningImageOpacity;

        /// <summary>
        /// Holds the text and selection of each row as captured by ShowPopup. _RestoreListState
        /// rebuilds the rows from it, so Cancel relies on ShowPopup having run first.
        /// </summary>
        private List<Tuple<string, bool>> mListState;

        /// <summary>
        /// Holds the JSON of ItemsList as captured by ShowPopup, which is compared with the current
        /// JSON to detect changes. While it is still null, before the first ShowPopup, any list
        /// counts as changed.
        /// </summary>
        private string mItemsListAtShowing;
        #endregion
        
        #region Properties
        public abstract string Title { get; }
        /// <summary>
        /// The lambda reads mAcceptSelectedItemsCommand.Name only when it executes, and by then the
        /// field has been assigned by this same expression.
        /// </summary>
        public TimsRelayCommand AcceptSelectedItemsCommand => mAcceptSelectedItemsCommand ?? (mAcceptSelectedItemsCommand = new TimsRelayCommand(() =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mAcceptSelectedItemsCommand.Name)))
            {
                // The ticked texts are passed out before the popup is hidden, and the lock taken
                // above is released last.
                ApplySelectedItems(SelectedItems);
                TogglePopup(null, false);
                ActionLockCoordinator.UnlockAction(BuildActionUri(mAcceptSelectedItemsCommand.Name));
            }
        }, () => CanSaveExecute));

        public TimsRelayCommand AddNewItemCommand => mAddNewItemCommand ?? (mAddNewItemCommand = new TimsRelayCommand(_InsertNewItem));

        public Action<string[]> ApplySelectedItems { get; set; }

        public TimsRelayCommand CancelCommand => mCancelCommand ?? (mCancelCommand = new TimsRelayCommand(() =>
        {
            var actionUri = BuildActionUri(mCancelCommand.Name);
            if (!ActionLockCoordinator.CanActionExecute(actionUri))
            {
                return;
            }

            // Asks for confirmation when the entry box holds text or the list differs from its
            // state at ShowPopup. Declining only releases the lock, leaving the popup open with
            // its edits.
            if (!string.IsNullOrEmpty(NewItem) 
                || !string.Equals(mItemsListAtShowing, JsonConvert.SerializeObject(ItemsList)))
            {
                var dialogQuestion = new DialogQuestion
                {
                    Title = "Cancel",
                    Message = "Cancel and lose any changes?",
                    IsYesNoAlert = true,
                    AcceptAction = new Action(_Cancel),
                    DeclineAction = new Action(() =>
                    {
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mCancelCommand.Name));
                    })
                };
                DialogManager.Show(dialogQuestion);
                return;
            }
            _Cancel();
        }));

        /// <summary>
        /// Example: after the user ticks one more row, the JSON no longer matches the snapshot and
        /// saving is enabled. Typing into the entry box disables it again until the text is added
        /// or cleared, and unticking the row restores the match and disables it too. Rows raise
        /// this property through RaiseCanExecute, and NewItem's setter raises it as well, so the
        /// bound view re-reads it.
        /// </summary>
        public bool CanSaveExecute => string.IsNullOrEmpty(NewItem)
                                      && !string.Equals(mItemsListAtShowing, JsonConvert.SerializeObject(ItemsList));

        /// <summary>
        /// Keyboard appearing and behavior types for use when adding a new item
        /// </summary>
        /// <value>The DORVEVO entry behavior type.</value>
        public CUEntryBehaviorType CUEntryBehaviorType => IsPhoneNumber ? CUEntryBehaviorType.Telephone : CUEntryBehaviorType.Email;

        /// <summary>
        /// Can be used to focus on the new item entry control.
        /// </summary>
        /// <value>The focus on new item entry.</value>
        public Action FocusOnNewItemEntry { get; set; }

        /// <summary>
        /// This function can be injected for validating the new entry contents.
        /// Should return true if valid, false if invalid.
        /// </summary>
        /// <value>The is entry valid.</value>
        public Func<string, bool> IsEntryValid { get; set; }

        /// <summary>
        /// Indicates whether or not this popup is for phone #s.
        /// If true, this will result in masked entry being applied.
        /// </summary>
        public virtual bool IsPhoneNumber => false;

        /// <summary>
        /// Gets or sets the list items.
        /// </summary>
        /// <value>The list items.</value>
        public ObservableCollection<SelectableTextViewModel> ItemsList { get; set; }

        public string NewItem
        {
            get => mNewItem;
            set
            {
                // Every change recomputes the warning opacity, which in turn refreshes
                // NewItemInvalidCommand and CanSaveExecute.
                Set(() => NewItem, ref mNewItem, value);
                _SetWarningImageOpacity();
            }
        }

        /// <summary>
        /// Placeholder text for the new item entry.
        /// </summary>
        /// <value>The new item entry placeholder.</value>
        public virtual string NewItemEntryPlaceholder => string.Empty;

        public TimsRelayCommand NewItemInvalidCommand => mNewItemInvalidCommand ?? (mNewItemInvalidCommand = new TimsRelayCommand(() =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mNewItemInvalidCommand.Name)))
            {
                NotifyInvalidValue();
            }
        }, () => WarningImageOpacity == 1));

        /// <summary>
        /// Call this function to reset new item entry.
        /// Designed primarily to be used if you don't
        /// navigate to this page before showing.
        /// </summary>
        /// <value>The reset new item entry validity.</value>
        public Action ResetNewItemEntryValidity { get; set; }

        /// <summary>
        /// Gets or sets the function for toggling popup visibility.
        /// </summary>
        /// <value>The toggle popup.</value>
        public Action<PopupType?, bool> TogglePopup { get; set; }

        public double WarningImageOpacity
        {
            get => mWarningImageOpacity;
            set
            {
                Set(() => WarningImageOpacity, ref mWarningImageOpacity, value);
                NewItemInvalidCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Returns the texts of the ticked rows in list order, which puts rows added by
        /// _InsertNewItem first.
        /// </summary>
        protected string[] SelectedItems => ItemsList.Where(item => item.IsSelected).Select(item => item.Text).ToArray();
        #endregion
        
        #region Constructor
        protected BaseSelectListPopupViewModel()
        {
            ItemsList = new ObservableCollection<SelectableTextViewModel>();
        }
        #endregion

        #region Methods
        protected abstract void NotifyDuplicateValue(string value);

        protected abstract void NotifyInvalidValue();
        
        public void Initialize(SelectListPopupItemInfo[] itemInfos)
        {
            // Example: the values "abc", "ABC" and " " leave a single row "abc". A selected value
            // of "ABC" then finds no row, because this lookup is case-sensitive while the Distinct
            // step in _AddModels is not.
            _AddModels(itemInfos.Select(itemInfo => itemInfo.Value).ToArray());
            var selectedItems = itemInfos.Where(itemInfo => itemInfo.IsSelected).Select(itemInfo => itemInfo.Value).ToArray();
            foreach (var model in ItemsList.Where(model => selectedItems.Contains(model.Text)).Select(model => model))
            {
                model.IsSelected = true;
            }
        }

        public void Initialize(string[] items)
        {
            _AddModels(items);

            if (ItemsList.Any())
            {
                // Only the first kept row is ticked, and the resulting selection is pushed out at
                // once through ApplySelectedItems, which must already be assigned. With no rows,
                // it receives an empty array.
                ItemsList.First().IsSelected = true;
            }
            ApplySelectedItems(SelectedItems);
        }

        public void ShowPopup()
        {
            // Both snapshots are taken synchronously before the main-thread work, so they describe
            // the list exactly as it was when the popup was asked to open.
            _SaveListState();
            mItemsListAtShowing = JsonConvert.SerializeObject(ItemsList);
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                // Clearing NewItem also recomputes the warning opacity, so an invalid entry left
                // over from a previous showing does not keep the warning visible.
                NewItem = string.Empty;
                ResetNewItemEntryValidity?.Invoke();
                TogglePopup(PopupType, true);

                // With no rows to pick from, focus goes straight to the entry box.
                // FocusOnNewItemEntry is invoked without a null check, so it must be assigned
                // whenever the list can be empty.
                if (!ItemsList.Any())
                {
                    FocusOnNewItemEntry();
                }
            });
        }

        protected abstract PopupType PopupType { get; }

        private void _AddModels(string[] items)
        {
            // Clearing first makes each Initialize call replace the list rather than extend it.
            ItemsList.Clear();
            // Distinct keeps the first spelling it meets. Invalid stored values are dropped only
            // if IsEntryValid was injected before Initialize. Each new row is wired to raise
            // CanSaveExecute when it is selected.
            foreach (var model in items.Where(item => !string.IsNullOrWhiteSpace(item) && !_IsEntryInValid(item))
                .Distinct(StringComparer.InvariantCultureIgnoreCase)
                .Select(item => new SelectableTextViewModel(false, item)
                {
                    RaiseCanExecute = () => RaisePropertyChanged(() => CanSaveExecute)
                }).ToList())
            {
                ItemsList.Add(model);
            }
        }

        private void _Cancel()
        {
            // Rows are rebuilt as new objects from the snapshot, so edits made while the popup was
            // open are discarded.
            _RestoreListState();
            TogglePopup(null, false);
            ActionLockCoordinator.UnlockAction(BuildActionUri(mCancelCommand.Name));
        }

        private void _InsertNewItem()
        {
            // The checks run in order: empty text does nothing, an invalid entry shows the invalid
            // message, and a case-insensitive match with an existing row shows the duplicate
            // message. Only after all three is the entry added.
            if (string.IsNullOrEmpty(NewItem))
            {
                return;
            }
            if (_IsEntryInValid(NewItem))
            {
                NotifyInvalidValue();
                return;
            }
            if (ItemsList.Any(item => item.Text.Equals(NewItem, StringComparison.InvariantCultureIgnoreCase)))
            {
                NotifyDuplicateValue(NewItem);
                return;
            }
            // New entries go to the top of the list already ticked. Clearing NewItem afterward
            // re-enables saving if the list now differs from the snapshot.
            ItemsList.Insert(0,
                new SelectableTextViewModel(true, NewItem)
                {
                    RaiseCanExecute = () => RaisePropertyChanged(() => CanSaveExecute)
                });
            NewItem = string.Empty;
        }

        private bool _IsEntryInValid(string item)
        {
            // An empty string is never "invalid", so an empty entry shows no warning. With no
            // IsEntryValid injected, every entry counts as valid.
            return !string.IsNullOrEmpty(item) && IsEntryValid != null && !IsEntryValid(item);
        }

        private void _RestoreListState()
        {
            ItemsList.Clear();
            foreach (var item in mListState)
            {
                ItemsList.Add(new SelectableTextViewModel(item.Item2, item.Item1)
                {
                    RaiseCanExecute = () => RaisePropertyChanged(() => CanSaveExecute)
                });
            }
        }

        private void _SaveListState()
        {
            // Only text and selection are kept; the RaiseCanExecute delegates are reattached when
            // _RestoreListState rebuilds the rows.
            mListState = ItemsList.Select(item => new Tuple<string, bool>(item.Text, item.IsSelected)).ToList();
        }

        private void _SetWarningImageOpacity()
        {
            // The opacity setter already raises NewItemInvalidCommand's CanExecuteChanged, so the
            // call below raises it a second time.
            WarningImageOpacity = _IsEntryInValid(NewItem) ? 1 : 0;
            NewItemInvalidCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => CanSaveExecute);
        }

        #endregion methods
    }
}
