/*
 * Represents a row in the select-list popup: a piece of text with a selection flag, set up for
 * multi-select lists. The row notifies its owner through RaiseCanExecute each time
 * HandleListItemSelected runs.
 */
using System;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.ViewModels.SelectListPopup
{
    public class SelectableTextViewModel : BaseViewModel
    {
        #region Fields
        private string mText;
        #endregion fields

        public SelectableTextViewModel(bool isSelected, string text)
        {
            SetIsForMultiSelectList(true);
            IsSelected = isSelected;
            mText = text;
        }

        #region Properties
        /// <summary>
        /// Excluded from JSON so the popup's serialized snapshots compare only row data, not the
        /// delegate.
        /// </summary>
        [JsonIgnore]
        public Action RaiseCanExecute { get; set; }
        public string Text
        {
            get { return mText; }
            set
            {
                // Assigning the same text again raises no change notification.
                if (value == mText)
                {
                    return;
                }
                mText = value;
                RaisePropertyChanged(() => Text);
            }
        }
        #endregion

        #region Methods
        public override void HandleListItemSelected()
        {
            base.HandleListItemSelected();

            RaiseCanExecute?.Invoke();
        }
        #endregion methods
    }
}
