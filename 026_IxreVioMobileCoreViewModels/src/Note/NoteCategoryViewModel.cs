/*
 * Wraps its own copy of a note category so the page can toggle IsTiedToNote without changing the
 * category passed in. It hands out new copies for saving and comparison, which
 * BaseNoteEntryPageViewModel uses both for its JSON baseline and for Note.Categories.
 */
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.ViewModels.Note
{
    public class NoteCategoryViewModel : BaseViewModel
    {
        //##############################################################################################################
        // Members
        //##############################################################################################################
        private readonly NoteCategory mNoteCategory;


        //##############################################################################################################
        // Properties
        //##############################################################################################################
        public string Code => mNoteCategory.Code;

        public string Description => mNoteCategory.Description;

        public bool IsPrintedOnMobileReceipt => mNoteCategory.IsPrintedOnMobileReceipt;

        public bool IsShownOnMobileApplication => mNoteCategory.IsShownOnMobileApplication;

        /// <summary>
        /// The only writable property; it writes through to the private copy, not to the caller's
        /// category.
        /// </summary>
        public bool IsTiedToNote
        {
            get => mNoteCategory.IsTiedToNote;
            set => mNoteCategory.IsTiedToNote = value;
        }


        public NoteCategoryViewModel(NoteCategory category)
        {
            // Only these five properties are copied; any other NoteCategory properties keep their
            // defaults in the copy.
            mNoteCategory = new NoteCategory
            {
                IsPrintedOnMobileReceipt = category.IsPrintedOnMobileReceipt,
                IsShownOnMobileApplication = category.IsShownOnMobileApplication,
                Code = category.Code,
                Description = category.Description,
                IsTiedToNote = category.IsTiedToNote
            };
        }


        //##############################################################################################################
        // Public Methods
        //##############################################################################################################
        public NoteCategory GetNoteCategory()
        {
            // Each call returns a new object with the current values, so a list built from it
            // stays fixed while the page's toggles keep changing. Example: a copy taken while tied
            // still says tied after the user unticks the category.
            return new NoteCategory
            {
                Code = Code,
                Description = Description,
                IsTiedToNote = IsTiedToNote,
                IsPrintedOnMobileReceipt = IsPrintedOnMobileReceipt,
                IsShownOnMobileApplication = IsShownOnMobileApplication
            };
        }
    }
}
