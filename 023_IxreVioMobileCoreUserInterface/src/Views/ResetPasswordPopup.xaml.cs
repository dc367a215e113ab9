/*
 * Popup with a single password entry, which it exposes through a property and to which it routes
 * the base class's focus and unfocus requests.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPopup : BasePopup
    {
        public ResetPasswordPopup()
        {
            InitializeComponent();

            // Set only after InitializeComponent, which creates PasswordEntry from the XAML.
            PasswordEntryField = PasswordEntry;
        }

        public CUEntry PasswordEntryField { get; set; }

        public override void FocusField(string fieldName)
        {
            // The field name is ignored, so every request focuses the password entry.
            PasswordEntry.Focus();
        }

        public override void UnfocusFields()
        {
            PasswordEntry.Unfocus();
        }
    }
}
