/*
 * Defines one screen: its id and revision id, title and description, the order in which it is
 * presented, and the list of field definitions it contains.
 */
using System;
using System.Collections.Generic;

using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class EiScreenDefinition
    {
        public Guid ScreenDefinitionId { get; set; }

        public Guid ScreenDefinitionRevisionId { get; set; }

        public string ScreenDescription { get; set; }

        public List<EisFieldDefinition> ScreenFieldDefinitions { get; set; }

        public int ScreenPresentationOrder { get; set; }

        public string ScreenTitle { get; set; }
    }
}
