/*
 * Holds a message dialog's title, text, accept button label and the callback run when it is
 * accepted.
 */
using System;

namespace IxreVio.MobileCore.Models
{
    public class DialogMessage
    {
        public Action AcceptAction { get; set; }
        public string ButtonAcceptText { get; set; }
        public string Message { get; set; }
        public string Title { get; set; }
    }
}
