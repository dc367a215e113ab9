/*
 * Groups the note and task templates; it does not derive from ConfigurationBase, and both lists
 * are null until set.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    public class NotesConfiguration
    {
        public List<NoteTemplate> NoteTemplates { get; set; }

        public List<TaskTemplate> TaskTemplates { get; set; }
    }
}
