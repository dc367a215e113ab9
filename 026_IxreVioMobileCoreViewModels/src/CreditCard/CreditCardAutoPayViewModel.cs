/*
 * Wraps a CreditCardAutoPay model for display in a card list, either as a stored card or as a
 * placeholder "New Card" entry made by the parameterless constructor. Display properties format
 * the name, card type and last digits from the model, and CompareTo orders entries for sorting.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.CreditCard
{
    public class CreditCardAutoPayViewModel : BaseViewModel
    {
        public CreditCardAutoPayViewModel()
        {
            // The placeholder has IsNewCard set and empty last digits, so CardNumber and
            // CardTypeAndNumber take their new-card branches.
            CreditCardAutoPay = new CreditCardAutoPay()
                {
                    IsNewCard = true,
                    FirstName = "New",
                    LastName = "Card",
                    CreditCardCompany = CreditCardType.Default,
                    LastDigitsOfCardNumber = string.Empty,
                    Notes = "Use this for entering a new card"
                };
        }

        public CreditCardAutoPayViewModel(CreditCardAutoPay creditCardAutoPay)
        {
            CreditCardAutoPay = creditCardAutoPay;
        }

        public string CardName => DataFormatter.FormatName(CreditCardAutoPay.FirstName.NullTrim(), CreditCardAutoPay.LastName.NullTrim());

        public string CardNumber => IsNewCard ? string.Empty : DataFormatter.FormatCardNumber(CreditCardAutoPay.LastDigitsOfCardNumber);

        public string CardType => CreditCardAutoPay.CreditCardCompany.ToDescription();

        public string CardTypeAndNumber
        {
            get
            {
                if(IsNewCard)
                {
                    return "New Card";
                }

                return $"{CardType} {CardNumber}";
            }
        } 

        public CreditCardAutoPay CreditCardAutoPay { get; }

        public Guid CreditCardAutoPayId => CreditCardAutoPay.CreditCardAutoPayId;

        public bool IsNewCard => CreditCardAutoPay.IsNewCard;

        /// <summary>
        /// Adds the "Notes: " prefix only when the trimmed notes are non-empty; otherwise returns
        /// an empty string.
        /// </summary>
        public string Notes => string.IsNullOrEmpty(CreditCardAutoPay.Notes.NullTrim()) ? 
                                  string.Empty : "Notes: " + CreditCardAutoPay.Notes.NullTrim();

        /// <summary>
        /// A tie from base.CompareTo falls back to IsNewCard with the operands swapped, so a new
        /// card sorts before a stored one: when this entry is new and obj is not,
        /// false.CompareTo(true) gives -1. Remaining ties compare CardType using the current
        /// culture. The cast throws InvalidCastException if obj is another type.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var compareResult = base.CompareTo(obj);
            if (compareResult == 0)
            {
                var creditCardAutoPayViewModel = (CreditCardAutoPayViewModel)obj;
                compareResult = creditCardAutoPayViewModel.IsNewCard.CompareTo(IsNewCard);
                if (compareResult == 0)
                {
                    compareResult = string.Compare(CardType, creditCardAutoPayViewModel.CardType, StringComparison.CurrentCulture);
                }
            }
            return compareResult;
        }
    }
}
