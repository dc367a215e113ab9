/*
 * Wraps one customer AR document so a view can bind to its values and to display strings built
 * from them. Raw properties read through to the wrapped document on every access, and the
 * Formatted properties turn those values into labels such as a currency balance, a days-past-due
 * phrase or a document type name. CompareTo orders wrapped documents for lists: it keeps the base
 * ordering first, then puts later document dates and higher document numbers first.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Models;

    public class AccountsReceivableViewModel : BaseViewModel
    {
        #region Constructors    
        /// <summary>
        /// The document is held by reference and read on every property access, so changes made to
        /// it later show up in the bindings.
        /// </summary>
        public AccountsReceivableViewModel(CustomerArDocument arDocument)
        {
            CustomerArDocument = arDocument;
        }
        #endregion

        #region Binding Properties    
        public string ApplyToNumber => CustomerArDocument.ApplyToNumber;

        public decimal Balance => CustomerArDocument.Balance;

        public CustomerArDocument CustomerArDocument { get; set; }

        public string CustomerCode => CustomerArDocument.CustomerCode;

        public int DaysPastDue => CustomerArDocument.DaysPastDue;

        public int DetailedDocumentType => CustomerArDocument.DetailedDocumentType;

        public int DocumentAge => CustomerArDocument.DocumentAge;

        public DateTime? DocumentDate => CustomerArDocument.DocumentDate;

        public string DocumentNumber => CustomerArDocument.DocumentNumber;

        public int DocumentType => CustomerArDocument.DocumentType;

        public DateTime? DueDate => CustomerArDocument.DueDate;

        public string FormattedBalance => $"{Balance:C}";

        /// <summary>
        /// Zero and above read as a count and negatives read as "Current"; for example 5 formats
        /// with N to "5.00", loses ".00" and becomes "5 days past due", and 0 gives "0 days past
        /// due".
        /// </summary>
        public string FormattedDaysPastDue =>
            DaysPastDue >= 0 ? $"{DaysPastDue:N}".Replace(".00", string.Empty).Trim() + " days past due" : "Current";

        /// <summary>
        /// Maps the numeric detailed type to a label; 9 and any other unlisted code fall through
        /// the switch and give an empty string.
        /// </summary>
        public string FormattedDetailedDocumentType
        {
            get
            {
                string returnValue = string.Empty;

                switch (DetailedDocumentType)
                {
                    case 1:
                        returnValue = "Lease";
                        break;
                    case 2:
                        returnValue = "Rental";
                        break;
                    case 3:
                        returnValue = "Invoice";
                        break;
                    case 4:
                        returnValue = "Payment";
                        break;
                    case 5:
                        returnValue = "Credit";
                        break;
                    case 6:
                        returnValue = "Finance charge";
                        break;
                    case 7:
                        returnValue = "Debit";
                        break;
                    case 8:
                        returnValue = "Nsf";
                        break;
                    case 10:
                        returnValue = "Credit transfer";
                        break;
                    case 11:
                        returnValue = "Debit transfer";
                        break;
                    case 12:
                        returnValue = "Ref";
                        break;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Reads DocumentDate.Value, so a document with no date makes this getter throw
        /// InvalidOperationException.
        /// </summary>
        public string FormattedDocumentDate => $"Invoice date: {DocumentDate.Value.ToString("d")}";

        public string FormattedDocumentNumber => $"Document {DocumentNumber}";

        public string FormattedOriginalAmount => $"Original amount: {OriginalDocumentAmount:C}";

        /// <summary>
        /// Identity is the customer code, so every document of one customer has the same Identity.
        /// </summary>
        public string Identity => CustomerCode;

        public decimal OriginalDocumentAmount => CustomerArDocument.OriginalDocumentAmount;
        #endregion

        #region Public Functions
        /// <summary>
        /// Only when the base comparison ties does it cast obj, so a non-matching type throws only
        /// on a tie. The other object is passed first, which reverses the order: later dates and
        /// higher document numbers sort first, and since Nullable.Compare ranks null below any
        /// date, undated documents sort last.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var returnValue = base.CompareTo(obj);

            if (returnValue == 0)
            {
                var vm = (AccountsReceivableViewModel)obj;
                returnValue = Nullable.Compare(vm.DocumentDate, DocumentDate);
                if (returnValue == 0)
                {
                    returnValue = string.Compare(vm.DocumentNumber, DocumentNumber);
                }
            }

            return returnValue;
        }
        #endregion
    }
}
