/*
 * Abstract base for a registration page: it subscribes one subclass-supplied handler to the focus
 * events of three input controls and marks the phone field as telephone input.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract partial class BaseRegistrationPage : BaseContentPage
    {
        protected BaseRegistrationPage()
        {
            // Must run before the subscriptions below, because it creates the named controls they
            // use.
            InitializeComponent();

            RegistrationCodeEntry.InnerFocus += _OnInnerFocus;
            DeviceNicknameEntry.InnerFocus += _OnInnerFocus;
            PhoneNumberEntry.InnerFocus += _OnInnerFocus;
            PhoneNumberEntry.Entry.CUEntryBehaviorType = CUEntryBehaviorType.Telephone;
        }

        /// <summary>
        /// Receives focus events from all three entries, so it must handle any of them.
        /// </summary>
        public abstract void _OnInnerFocus(object sender, FocusEventArgs focusEventArgs);

        /// <summary>
        /// IPageViewModel is an interface, so default here is null.
        /// </summary>
        public override IPageViewModel ViewModel => default;
    }
}
