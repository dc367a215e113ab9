/*
 * Wraps a Salesperson model for list display, exposing its name and number in several formatted
 * forms along with an original-selection flag that selection pages use to detect changes. Ordering
 * uses the base comparison first and breaks ties by Number in the current culture.
 */
using System;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class SalespersonViewModel : BaseViewModel
    {
        public SalespersonViewModel(Salesperson salesperson, bool isForMultiSelectList = false)
        {
            SetIsForMultiSelectList(isForMultiSelectList);

            Salesperson = salesperson;
        }
        public string AddProspectSalespersonDescription => Number + " - " + Name;
        public string FormattedNameUpper => Name.ToUpper();
        public string FormattedNumber => string.Format("Salesperson {0}", Number);
        public string Identity => Number;
        public bool IsOriginalSelection { get; set; }

        /// <summary>
        /// Name and Number read straight through Salesperson, as do the formatted properties above
        /// that depend on them.
        /// </summary>
        public string Name => Salesperson.Name;
        public string Number => Salesperson.Number;
        public Salesperson Salesperson { get; set; }

        /// <summary>
        /// When the base comparison returns zero, the tie is broken by Number. The cast throws
        /// InvalidCastException if obj is not a SalespersonViewModel.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int compareTo = base.CompareTo(obj);

            if (compareTo == 0)
            {
                var objToCompareTo = (SalespersonViewModel)obj;

                compareTo = string.Compare(Number, objToCompareTo.Number, StringComparison.CurrentCulture);
            }

            return compareTo;
        }
    }
}
