/*
 * Code-behind for a reset-password popup that exposes its single password entry and sends every
 * focus request to it.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPopupMaterial
    {
        public CUEntry PasswordEntryField { get; set; }

        public ResetPasswordPopupMaterial()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which assigns the XAML-named PasswordEntry field.
            this.PasswordEntryField = this.PasswordEntry;
        }

        /// <summary>
        /// fieldName is ignored because only one field exists.
        /// </summary>
        public override void FocusField(string fieldName)
        {
            this.PasswordEntry.Focus();
        }

        public override void UnfocusFields()
        {
            this.PasswordEntry.Unfocus();
        }
    }
}
