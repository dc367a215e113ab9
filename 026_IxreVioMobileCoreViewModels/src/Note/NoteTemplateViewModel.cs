/*
 * Presents a note template as a list item. The trimmed title and body are read from the template
 * on each access, so assigning a different NoteTemplate changes them at once.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.MobileCore.ViewModels.Note
{
    public class NoteTemplateViewModel : BaseViewModel
    {
        //##############################################################################################################
        // Properties
        //##############################################################################################################
        public string Body => NoteTemplate.Text.NullTrim();

        public RelayCommand<object> ListItemTappedCommand { get; set; }

        public NoteTemplate NoteTemplate { get; set; }

        public string Title => NoteTemplate.Title.NullTrim();


        //##############################################################################################################
        // Constructor
        //##############################################################################################################
        public NoteTemplateViewModel(NoteTemplate noteTemplate)
        {
            NoteTemplate = noteTemplate;
        }


        //##############################################################################################################
        // Public Methods
        //##############################################################################################################
        public override int CompareTo(object obj)
        {
            // The base order decides first; only ties fall back to the title in current-culture
            // order. For example, equal base results for 'Leak check' and 'Delivery' put
            // 'Delivery' first. The cast assumes the other item is also a NoteTemplateViewModel.
            var result = base.CompareTo(obj);

            if (result == 0)
            {
                var noteTemplateViewModel = (NoteTemplateViewModel) obj;
                result = string.Compare(Title, noteTemplateViewModel.Title, StringComparison.CurrentCulture);
            }

            return result;
        }
    }
}
