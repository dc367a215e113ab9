/*
 * List page of note templates that filters by title or body. When a template is picked, it opens
 * the note entry page with that template, removing this page from the navigation stack. Selection
 * only navigates when the action lock allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.Note
{
    public abstract class BaseNoteTemplatePageViewModel : BaseListPageViewModel<NoteTemplateViewModel>
    {
        //##############################################################################################################
        // Properties
        //##############################################################################################################
        public override string SearchBarPlaceholderText => "Filter note templates";

        
        //##############################################################################################################
        // Constructor
        //##############################################################################################################
        protected BaseNoteTemplatePageViewModel()
        {
            PageTitle = "Note Templates";
        }
        
        //##############################################################################################################
        // Protected Methods
        //##############################################################################################################
        protected override List<NoteTemplateViewModel> GetFilteredListItems() => ListItems.Where(note =>
            note.Title.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
            note.Body.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();

        protected override void ItemSelectedAction()
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri()))
            {
                // The template model, not its view model, is passed as the navigation parameter.
                NavigateForwardRemoveFromStack(DestinationMappings.NoteEntryPage, SelectedViewModel.NoteTemplate);
            }
        }
    }
}
