/*
 * Base view model for entering or editing a note: title, body and a list of category toggles are
 * bound to the page. Saving copies them onto Note and hands off to the subclass's FinishSave.
 * Subclasses set InAddMode and Note and fill NoteCategories. On the first appearance the tied
 * categories are stored as JSON so later changes can be detected. The Title and Body setters and
 * the toggle action re-evaluate SaveCommand. It is enabled only with a non-empty title and body,
 * and only in add mode or when something differs from the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.ViewModels.Note
{
    public abstract class BaseNoteEntryPageViewModel : BasePageViewModel
    {
        //##############################################################################################################
        // Members
        //##############################################################################################################
        private string mBody;
        private bool mIsKeyboardUp;
        private TimsRelayCommand mSaveCommand;
        private string mTitle;

        /// <summary>
        /// Set by subclasses; in add mode saving needs no change, and going back always asks for
        /// confirmation.
        /// </summary>
        protected bool InAddMode;
        protected Models.Note Note;

        /// <summary>
        /// JSON of the tied categories at first appearance; while null, _IsNoteDirty ignores
        /// category changes.
        /// </summary>
        private string mOriginalNoteTiedCategories;


        //##############################################################################################################
        // Properties
        //##############################################################################################################
        public string Body
        {
            get => mBody;
            set
            {
                Set(nameof(Body), ref mBody, value);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsKeyboardUp
        {
            get => mIsKeyboardUp;
            set => Set(ref mIsKeyboardUp, value);
        }

        public List<NoteCategoryViewModel> NoteCategories { get; set; }

        /// <summary>
        /// Built once, on first access. The action lock must allow the save before the category
        /// check. When no category is tied, the error dialog's OK releases the lock so the user can
        /// fix the choice and save again.
        /// </summary>
        public TimsRelayCommand SaveCommand => mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(() =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
            {
                if (NoteCategories.Any(category => category.IsTiedToNote))
                {
                    _Save();
                    return;
                }

                DialogManager.Show(new DialogMessage
                {
                    Title = "Note Entry Error",
                    Message = "You must choose at least one category",
                    ButtonAcceptText = "OK",
                    AcceptAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveCommand.Name))
                });
            }
        }, CanSaveExecute));

        public string Title
        {
            get => mTitle;
            set
            {
                Set(nameof(Title), ref mTitle, value);
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A new delegate is returned on each read. During the first appearance toggles do not
        /// re-evaluate the command, since _IsNoteDirty treats that time as unchanged anyway.
        /// </summary>
        public Action ToggledNoteCategoryAction => () =>
        {
            if (!IsInitialPageAppearance)
            {
                SaveCommand.RaiseCanExecuteChanged();
            }
        };


        protected BaseNoteEntryPageViewModel()
        {
            PageTitle = "Note Entry";
            ShowBackIcon = false;

            NoteCategories = new List<NoteCategoryViewModel>();
        }

        protected abstract Task FinishSave();


        //##############################################################################################################
        // Public Methods
        //##############################################################################################################
        public override void OnPageAppearing()
        {
            if (IsInitialPageAppearance)
            {
                // Taken only once, before the base call, so whatever toggles NoteCategories holds
                // at this point form the baseline.
                mOriginalNoteTiedCategories = JsonConvert.SerializeObject(_GetTiedCategories());
            }

            base.OnPageAppearing();
        }


        //##############################################################################################################
        // Private Methods
        //##############################################################################################################
        private List<NoteCategory> _GetTiedCategories()
        {
            return NoteCategories.Where(noteCategory => noteCategory.IsTiedToNote)
                .Select(noteCategory => noteCategory.GetNoteCategory()).ToList();
        }

        private bool _IsNoteDirty()
        {
            // Title and body compare ignoring case, so a change of letter case alone does not
            // count. Categories compare as the whole serialized list, including each category's
            // other fields.
            return !IsInitialPageAppearance &&
                   (!string.Equals(Note.Title, Title, StringComparison.CurrentCultureIgnoreCase) ||
                    !string.Equals(Note.Text, Body, StringComparison.CurrentCultureIgnoreCase) ||
                    mOriginalNoteTiedCategories != null &&
                    !string.Equals(mOriginalNoteTiedCategories, JsonConvert.SerializeObject(_GetTiedCategories()), StringComparison.CurrentCultureIgnoreCase));
        }

        private void _Save()
        {
            Note.Title = Title;
            Note.Text = Body;
            // A fresh list of copies is stored, so later toggles on the page do not alter
            // Note.Categories.
            Note.Categories = _GetTiedCategories();

            FinishSave();
        }


        //##############################################################################################################
        // Protected and Internalized Overrides
        //##############################################################################################################
        protected override bool ConfirmOnBack
        {
            get
            {
                if (InAddMode || _IsNoteDirty())
                {
                    return true;
                }

                // Compares against Note.Categories by Code, which still works when no JSON
                // snapshot was taken. Example: originally tied A and B, now A and C; the counts
                // are equal but B is missing, so confirmation is asked.
                var originalTiedCategories = Note.Categories.Where(noteCategory => noteCategory.IsTiedToNote).ToList();
                var tiedCategories = _GetTiedCategories();

                return originalTiedCategories.Count != tiedCategories.Count || //count is different
                       originalTiedCategories.Any(originalCategory => !tiedCategories.Any(cat => string.Equals(cat.Code, originalCategory.Code))); //an originally tied category that is no longer tied. We know the counts are equal, so we don't need to check for the opposite.
            }
        }

        protected virtual bool CanSaveExecute() => !string.IsNullOrEmpty(Title) && !string.IsNullOrEmpty(Body) && (InAddMode || _IsNoteDirty());

        /// <summary>
        /// Default logic is that if there is only one category, it should be toggled and this developing using this should always assume this is part of the logic.
        /// </summary>
        protected virtual void FinishLoadData()
        {
            if (InAddMode && NoteCategories.Count == 1)
            {
                // An existing note keeps its loaded toggles even when there is only one category.
                NoteCategories[0].IsTiedToNote = true;
            }
        }
    }
}
