/*
 * Static accessors let the customer detail page read and write the salesperson 2 and 3 fields of
 * the nested customer view model, and read two visibility flags from the page view model. Each
 * getter pairs its value with an isSet flag. When the source is missing, the getter returns
 * default, which is (null, false) or (false, false), so a missing source can be told apart from a
 * real null or false. Setters write into CustomerViewModel and do nothing when it is absent.
 * DataContext helpers return the page view model, and Source helpers return the nested object.
 */
using Acr.UserDialogs;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class CustomerDetailPage : BaseContentPage
    {
        /// <summary>
        /// The {} pattern matches only non-null values, so a missing page view model or
        /// CustomerViewModel yields (null, false) instead of throwing.
        /// </summary>
        private static (string Text, bool isSet) GetFormattedSalesperson2Number(CustomerDetailPageViewModel d) => d?.CustomerViewModel is {} e ? (e.FormattedSalesperson2Number, true) : default;

        /// <summary>
        /// With a null page view model or CustomerViewModel, the incoming text is dropped without
        /// raising an error.
        /// </summary>
        private static void SetFormattedSalesperson2Number(CustomerDetailPageViewModel d, string e)
        {
            if (d?.CustomerViewModel is {} viewModel)
            {
                viewModel.FormattedSalesperson2Number = e;
            }
        }

        /// <summary>
        /// Returns the page view model as given, null included, as the root the property path
        /// starts from.
        /// </summary>
        private static object GetFormattedSalesperson2NumberDataContext(CustomerDetailPageViewModel d) =>
            d;

        /// <summary>
        /// Is null when either link is missing, which is the same case where the getter reports
        /// isSet false.
        /// </summary>
        private static object GetFormattedSalesperson2NumberSource(CustomerDetailPageViewModel d) =>
            d?.CustomerViewModel;

        /// <summary>
        /// Reads the same FormattedSalesperson2Number property as GetFormattedSalesperson2Number,
        /// so both getters report the same value.
        /// </summary>
        private static (string Text, bool isSet) GetSalesperson2Number(CustomerDetailPageViewModel d) => d?.CustomerViewModel is {} e ? (e.FormattedSalesperson2Number, true) : default;

        private static void SetSalesperson2Number(CustomerDetailPageViewModel d, string e)
        {
            if (d?.CustomerViewModel is {} viewModel)
            {
                viewModel.FormattedSalesperson2Number = e;
            }
        }

        private static object GetSalesperson2NumberDataContext(CustomerDetailPageViewModel d) =>
            d;

        private static object GetSalesperson2NumberSource(CustomerDetailPageViewModel d) =>
            d?.CustomerViewModel;
        /// <summary>
        /// There is no setter under this name; writes reach FormattedSalesperson2Name through
        /// SetSalesperson2Name.
        /// </summary>
        private static (string Text, bool isSet) GetFormattedSalesperson2Name(CustomerDetailPageViewModel d) => d?.CustomerViewModel is {} e ? (e.FormattedSalesperson2Name, true) : default;

        private static (string Text, bool isSet) GetSalesperson2Name(CustomerDetailPageViewModel d) => d?.CustomerViewModel is {} e ? (e.FormattedSalesperson2Name, true) : default;

        private static void SetSalesperson2Name(CustomerDetailPageViewModel d, string e)
        {
            if (d?.CustomerViewModel is {} viewModel)
            {
                viewModel.FormattedSalesperson2Name = e;
            }
        }

        private static object GetSalesperson2NameDataContext(CustomerDetailPageViewModel d) =>
            d;

        private static object GetSalesperson2NameSource(CustomerDetailPageViewModel d) =>
            d?.CustomerViewModel;
        private static (string Text, bool isSet) GetFormattedSalesperson3Number(CustomerDetailPageViewModel d) => d?.CustomerViewModel is {} e ? (e.FormattedSalesperson3Number, true) : default;

        private static (string Text, bool isSet) GetSalesperson3Number(CustomerDetailPageViewModel d) => d?.CustomerViewModel is {} e ? (e.FormattedSalesperson3Number, true) : default;

        private static void SetSalesperson3Number(CustomerDetailPageViewModel d, string e)
        {
            if (d?.CustomerViewModel is {} viewModel)
            {
                viewModel.FormattedSalesperson3Number = e;
            }
        }

        private static object GetSalesperson3NumberDataContext(CustomerDetailPageViewModel d) =>
            d;

        private static object GetSalesperson3NumberSource(CustomerDetailPageViewModel d) =>
            d?.CustomerViewModel;

        /// <summary>
        /// This is a third getter and setter pair over FormattedSalesperson3Number, so a write
        /// through any of its setters shows up in every getter of that property.
        /// </summary>
        private static (string Text, bool isSet) GetSalesperson3NumberValue(CustomerDetailPageViewModel d) => d?.CustomerViewModel is {} e ? (e.FormattedSalesperson3Number, true) : default;

        private static void SetSalesperson3NumberValue(CustomerDetailPageViewModel d, string e)
        {
            if (d?.CustomerViewModel is {} viewModel)
            {
                viewModel.FormattedSalesperson3Number = e;
            }
        }

        private static object GetSalesperson3NumberValueDataContext(CustomerDetailPageViewModel d) =>
            d;

        private static object GetSalesperson3NumberValueSource(CustomerDetailPageViewModel d) =>
            d?.CustomerViewModel;
        private static (string Text, bool isSet) GetFormattedSalesperson3Name(CustomerDetailPageViewModel d) => d?.CustomerViewModel is {} e ? (e.FormattedSalesperson3Name, true) : default;

        private static (string Text, bool isSet) GetSalesperson3Name(CustomerDetailPageViewModel d) => d?.CustomerViewModel is {} e ? (e.FormattedSalesperson3Name, true) : default;

        private static void SetSalesperson3Name(CustomerDetailPageViewModel d, string e)
        {
            if (d?.CustomerViewModel is {} viewModel)
            {
                viewModel.FormattedSalesperson3Name = e;
            }
        }

        private static object GetSalesperson3NameDataContext(CustomerDetailPageViewModel d) =>
            d;

        private static object GetSalesperson3NameSource(CustomerDetailPageViewModel d) =>
            d?.CustomerViewModel;
        /// <summary>
        /// Reads from the page view model rather than CustomerViewModel, so only a null page view
        /// model gives (false, false); no setter exists, so the flag is read-only here.
        /// </summary>
        private static (bool IsVisible, bool isSet) GetAccountInquiryViewsVisible(CustomerDetailPageViewModel d) =>
            d is {} e ? (e.ShowAccountInquiry, true) : default;

        private static object GetAccountInquiryViewsVisibleDataContext(CustomerDetailPageViewModel d) =>
            d;
        /// <summary>
        /// Has the same shape as the account inquiry flag but reads ShowAccountActions, paired with
        /// its own DataContext helper.
        /// </summary>
        private static (bool IsVisible, bool isSet) GetAccountActionsViewsVisible(CustomerDetailPageViewModel d) =>
            d is {} e ? (e.ShowAccountActions, true) : default;

        private static object GetAccountActionsViewsVisibleDataContext(CustomerDetailPageViewModel d) =>
            d;
    }
}
