/*
 * Template data for a note: title, text, categories and the same show and print flags a Note
 * carries. NoteCategories stays null until it is set.
 */
using System;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Models
{
    public class NoteTemplate
    {
        #region Property Definitions
        public List<NoteCategory> NoteCategories { get; set; }
        public Guid NoteTemplateId { get; set; }
        public bool PrintOnMobileReceipt { get; set; }
        public bool ShowOnMobileApplication { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        #endregion
    }
}
