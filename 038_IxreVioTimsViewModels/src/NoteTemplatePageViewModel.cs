/*
 * Fills the template picker with stored note templates flagged for the mobile app, wiring each
 * item to the shared tap command before FinalizeListItems completes the list.
 */
using System.Linq;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.ViewModels.Note;
using IxreVio.Tims.DataAccess.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class NoteTemplatePageViewModel : BaseNoteTemplatePageViewModel
    {
        public void Initialize()
        {
			// Templates without ShowOnMobileApplication set are left out of the list.
			foreach (var noteTemplate in NoteTemplateDataAccess.SelectAll().Where((template) => template.ShowOnMobileApplication))
			{
                ListItems.Add(new NoteTemplateViewModel(noteTemplate)
                {
                    ListItemTappedCommand = ListItemTappedCommand
                });
            }

            FinalizeListItems();
        }

        protected INoteTemplateDataAccess NoteTemplateDataAccess => mNoteTemplateDataAccess.Value;

		private readonly LazyDependency<INoteTemplateDataAccess> mNoteTemplateDataAccess = new LazyDependency<INoteTemplateDataAccess>();
    }
}
