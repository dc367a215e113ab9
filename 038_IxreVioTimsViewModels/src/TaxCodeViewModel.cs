/*
 * Wraps a TaxCode for selection lists. It exposes the code, an upper-cased description and a
 * combined label, plus a settable default flag that CompareTo uses for ordering.
 */
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels;
using System;

namespace IxreVio.Tims.ViewModels
{
    public class TaxCodeViewModel : BaseViewModel, ITaxCodeViewModel
    {
        #region Constructors

        public TaxCodeViewModel(TaxCode taxCode) => TaxCode = taxCode;

        #endregion Constructors

        #region Public Properties

        public string AddProspectsTaxCodeDescription
        {
            get
            {
                // For example, code "TX1" with description "state" gives "TX1 - STATE", and a null
                // or blank description leaves just the code.
                var ret = Code;
                if (!string.IsNullOrWhiteSpace(Description))
                {
                    ret += $" - {Description}";
                }

                return ret;
            }
        }

        public string Code => TaxCode.Code;

        /// <summary>
        /// Upper-cased with the current culture, while a null description stays null.
        /// </summary>
        public string Description => TaxCode.Description?.ToUpper();

        public bool IsDefault { get; set; }

        public TaxCode TaxCode { get; }

        public Guid TaxCodeId => TaxCode.TaxCodeId;

        #endregion Public Properties

        #region Public Methods

        public override int CompareTo(object obj)
        {
            // The base comparison decides first. On a tie the default code comes first, because
            // the other item's flag is compared to this one's. Codes then sort by current-culture
            // string order.
            var ret = base.CompareTo(obj);
            if (ret == 0)
            {
                var other = (TaxCodeViewModel)obj;
                ret = other.IsDefault.CompareTo(IsDefault);
                if (ret == 0)
                {
                    ret = string.Compare(Code, other.Code, StringComparison.CurrentCulture);
                }
            }

            return ret;
        }

        #endregion Public Methods
    }
}
