/*
 * Data for an action sheet: a title, description and list of prompts, with callbacks for
 * cancelling and for a choice given either by index or by text.
 */
using System;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Models
{
    public class DialogActionSheet
    {
        public Action CancelledAction { get; set; }
        public string Description { get; set; }
        public List<string> Prompts { get; set; }
        public Action<int> SelectedAction { get; set; }
        public Action<string> SelectedActionString { get; set; }
        public string Title { get; set; }
    }
}
