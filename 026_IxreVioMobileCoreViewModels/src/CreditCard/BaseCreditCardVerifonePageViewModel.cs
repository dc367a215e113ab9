/*
 * Backs a card payment page that adds CVV, expiration month and expiration year entry on top of
 * BaseCreditCardPageViewModel. The constructor fills fixed month and year pick lists. Each field
 * setter calls ProcessPaymentCommand.RaiseCanExecuteChanged so that CanProcessPayment runs again
 * after every edit. CanProcessPayment and IsDataValid both branch on IsExistingAuthorization and
 * on the selected CreditCardAutoPayViewModel's IsNewCard, and only the new-card path depends on
 * the expiration fields.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.CreditCard
{
    public abstract class BaseCreditCardVerifonePageViewModel : BaseCreditCardPageViewModel
    {
        private string mCvv;
        private string mExpirationMonth;
        private List<string> mExpirationMonthList;
        private string mExpirationYear;
        private List<string> mExpirationYearList;
        /// <summary>
        /// Longest CVV the Cvv setter accepts, counted after NullTrim.
        /// </summary>
        private const int MAX_CVV_LENGTH = 4;

        protected BaseCreditCardVerifonePageViewModel()
        {
            mExpirationMonthList = new List<string> { "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12" };
            var today = DateTime.Today;
            mExpirationYearList = new List<string>();
            // Twenty-one entries: the current year and each of the next twenty years, as
            // four-digit strings.
            for (int i = 0; i < 21; i++)
            {
                mExpirationYearList.Add(today.AddYears(i).Year.ToString());
            }
        }

        public string Cvv
        {
            get => mCvv;
            set
            {
                // A value longer than four characters is dropped and mCvv keeps its old text; the
                // forced change notification makes bindings read that old text again.
                if (value.NullTrim().Length <= MAX_CVV_LENGTH)
                {
                    Set(() => Cvv, ref mCvv, value);
                }
                else
                {
                    RaisePropertyChanged(() => Cvv);
                }
                // Runs on both branches so the command's enabled state follows every attempt,
                // including a rejected one.
                ProcessPaymentCommand.RaiseCanExecuteChanged();
            }
        }

        public string ExpirationMonth
        {
            get => mExpirationMonth;
            set
            {
                Set(() => ExpirationMonth, ref mExpirationMonth, value);
                ProcessPaymentCommand.RaiseCanExecuteChanged();
                // ExpirationMonthPrompt is computed from ExpirationMonth, so its change has to be
                // raised here by hand.
                RaisePropertyChanged(() => ExpirationMonthPrompt);
            }
        }

        public List<string> ExpirationMonthList
        {
            get => mExpirationMonthList;
            set => Set(() => ExpirationMonthList, ref mExpirationMonthList, value);
        }

        public string ExpirationMonthPrompt
        {
            get
            {
                // Gives two spaces while no month is picked and the word Month once one is.
                if(string.IsNullOrEmpty(ExpirationMonth))
                {
                    return "  ";
                }
                return "Month";
            }
        }

        public string ExpirationYear
        {
            get => mExpirationYear;
            set
            {
                Set(() => ExpirationYear, ref mExpirationYear, value);
                ProcessPaymentCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => ExpirationYearPrompt);
            }
        }

        public List<string> ExpirationYearList
        {
            get => mExpirationYearList;
            set => Set(() => ExpirationYearList, ref mExpirationYearList, value);
        }

        public string ExpirationYearPrompt
        {
            get
            {
                if(string.IsNullOrEmpty(ExpirationYear))
                {
                    return "  ";
                }
                return "Year";
            }
        }

        /// <summary>
        /// Follows the card picked in CreditCardAutoPayViewModel; LoadCreditCardAutoPayViewModel
        /// raises its change.
        /// </summary>
        public override bool IsNewVerifone => CreditCardAutoPayViewModel.IsNewCard;

        public override bool IsDataValid()
        {
            var valid = true;
            // Only a new card entered without an existing authorization is checked; every other
            // case returns true without calling base.IsDataValid.
            if(!IsExistingAuthorization && CreditCardAutoPayViewModel.IsNewCard)
            {
                // Builds day 1 of the chosen month, so month "07" becomes the first of July of the
                // chosen year, and IsValidExpirationDate then judges that date.
                var cardExpirationDateTime = new DateTime(Convert.ToInt32(ExpirationYear), Convert.ToInt32(ExpirationMonth), 1);
                valid = base.IsDataValid() && cardExpirationDateTime.IsValidExpirationDate();
                // Shown when either the base checks or the date check fail.
                if(!valid)
                {
                    DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = "You have entered an expired card",
                        Title = "Expired Card"
                    });
                }
            }
            return valid;
        }

        protected override bool CanProcessPayment()
        {
            bool canProcessPayment;
            if(IsExistingAuthorization)
            {
                // With an existing authorization the entry fields are ignored; payment is allowed
                // when that transaction reports expired or when the amount to charge differs from
                // its AppliedAmount.
                canProcessPayment = CreditCardTransaction.IsExpired() || AmountToCharge != CreditCardTransaction.AppliedAmount;
            }
            else if(CreditCardAutoPayViewModel.IsNewCard)
            {
                canProcessPayment = !PaymentHasBeenProcessed && IsEntryValid(Cardholder) && IsSignatureSet &&
                                    IsEntryValid(CardNumber) && !string.IsNullOrEmpty(ExpirationMonth) &&
                                    !string.IsNullOrEmpty(ExpirationYear);
            }
            else
            {
                // A saved card needs only a signature and no earlier processed payment.
                canProcessPayment = !PaymentHasBeenProcessed && IsSignatureSet;
            }
            return canProcessPayment;
        }

        protected override void LoadCreditCardAutoPayViewModel(CreditCardAutoPayViewModel creditCardAutoPayViewModel)
        {
            // The base load runs first so that IsNewVerifone reads the newly loaded view model
            // when the change is raised.
            base.LoadCreditCardAutoPayViewModel(creditCardAutoPayViewModel);
            RaisePropertyChanged(() => IsNewVerifone);
        }
    }
}
