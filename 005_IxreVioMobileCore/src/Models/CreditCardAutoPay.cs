/*
 * Holds one stored auto-pay credit card and has no behavior. It keeps the card company, the
 * holder's names and only the last digits of the card number, along with a credential id and start
 * and expiration dates.
 */
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class CreditCardAutoPay
    {
        public int ActiveStatus { get; set; }
        public Guid CcdCredentialId { get; set; }
        public Guid CreditCardAutoPayId { get; set; }
        public CreditCardType CreditCardCompany { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string FirstName { get; set; }
        public bool IsNewCard { get; set; }
        public string LastDigitsOfCardNumber { get; set; }
        public string LastName { get; set; }
        public string Notes { get; set; }
        public string PaymentAccountId { get; set; }
        public DateTime StartDate { get; set; }
    }
}
