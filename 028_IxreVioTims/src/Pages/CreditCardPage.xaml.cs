/*
 * Credit card page that picks its view model by the merchant type carried in the data object it is
 * given.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.CreditCard;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class CreditCardPage : BaseCreditCardPage
    {
        public CreditCardPage(object data) : base(data, _GetViewModel, delegate { return null; })
        {
        }

        private static BaseCreditCardPageViewModel _GetViewModel(object data)
        {
            // A non-CreditCardProcessingInformation argument throws InvalidCastException here, and
            // null throws NullReferenceException on the next line.
            var ccData = (CreditCardProcessingInformation) data;
            // Every merchant type except ElementPs falls through to the Verifone view model.
            if (ccData.MerchantType != MobileCore.Models.Enums.MerchantType.ElementPs)
                return new CreditCardVerifonePageViewModel(ccData);
            return new CreditCardElementPsPageViewModel(ccData);
        }
    }
}
