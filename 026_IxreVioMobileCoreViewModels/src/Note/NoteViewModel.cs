/*
 * Presents a note as a list item. The trimmed title and body and the dates are read from the
 * wrapped Note on each access. Notes sort by the base comparison, then most recently modified
 * first, then by title.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.MobileCore.ViewModels.Note
{
    public class NoteViewModel : BaseViewModel
    {
        //##############################################################################################################
        // Properties
        //##############################################################################################################
        public string Body => Note.Text.NullTrim();

        public DateTime? CreatedOnDate => Note.CreatedOnDate;

        public bool IsBulkGasInstallationNote
        {
            get => Note.IsBulkGasInstallationNote;
            // Writes straight through to the Note model, so the change is on the note itself.
            set => Note.IsBulkGasInstallationNote = value;
        }

        public bool IsLocalToApp => Note.IsLocalToApp;

        public DateTime? LastModifiedDate => Note.LastModifiedDate;

        public RelayCommand<object> ListItemTappedCommand { get; set; }

        public Models.Note Note { get; set; }

        public PhoneNumberViewModel[] PhoneNumberViewModels { get; set; }

        public string Title => Note.Title.NullTrim();


        //##############################################################################################################
        // Constructor
        //##############################################################################################################
        public NoteViewModel(Models.Note note)
        {
            Note = note;
        }


        //##############################################################################################################
        // Public Methods
        //##############################################################################################################
        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);

            if (result == 0)
            {
                var noteViewModel = (NoteViewModel) obj;
                // The operands are swapped so that later dates sort first; a missing date counts
                // as DateTime.MinValue and so sorts after dated notes. Example: comparing a note
                // with a later date to one with an earlier date gives a negative result, so the
                // later note comes first.
                result = (noteViewModel.LastModifiedDate ?? DateTime.MinValue).CompareTo(LastModifiedDate ?? DateTime.MinValue);

                if (result == 0)
                {
                    // Notes with the same date, or both without one, fall back to title in
                    // current-culture order.
                    result = string.Compare(Title, noteViewModel.Title, StringComparison.CurrentCulture);
                }
            }

            return result;
        }
    }
}
