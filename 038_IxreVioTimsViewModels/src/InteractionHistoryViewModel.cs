/*
 * Wraps one sales pipeline history entry and exposes its fields as display strings: contact
 * details, date and time in the current culture's short formats, the entry type's description, and
 * the note title and text. Its CompareTo puts entries in newest-first order.
 */
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// One entry of a customer's interaction history (calls, emails, visits, workflow and task
    /// events).
    /// </summary>
    public class InteractionHistoryViewModel : BaseViewModel
    {
        public InteractionHistoryViewModel(SalesPipelineAccountHistory history)
        {
            History = history;
        }

        /// <summary>
        /// A null Contact makes this and the other contact fields null rather than throwing.
        /// </summary>
        public string Contact => History.Contact?.Contact.NullTrim();
        public string Email => History.Contact?.Email.NullTrim();
        /// <summary>
        /// "d" and "t" are the current culture's short date and short time patterns.
        /// </summary>
        public string EventDate => History.EventDate.ToString("d");
        public string EventTime => History.EventDate.ToString("t");
        public string EventType => History.SalesPipelineAccountHistoryEntryType.ToDescription();
        public SalesPipelineAccountHistory History { get; }
        public string OutcomeDescription => History.NoteTitle.NullTrim();
        public string OutcomeDetails => History.NoteData.NullTrim();
        /// <summary>
        /// The phone value is turned into text and then formatted; with no contact or no phone the
        /// result is null.
        /// </summary>
        public string PhoneNumber => History.Contact?.Phone?.ToString().FormatPhoneNumber();
        public string Title => History.Contact?.Title.NullTrim();

        public string WorkflowState => History.WorkflowStateDescription.NullTrim();

        /// <summary>
        /// Newest entries first.
        /// </summary>
        public override int CompareTo(object obj)
        {
            // The other entry's date is compared with this one's, which reverses the usual order.
            // If this entry is later, the result is negative and this entry sorts first. Any
            // object other than an InteractionHistoryViewModel throws InvalidCastException.
            return ((InteractionHistoryViewModel)obj).History.EventDate.CompareTo(History.EventDate);
        }
    }
}
