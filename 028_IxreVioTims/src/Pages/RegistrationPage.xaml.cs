/*
 * Shrinks the app title to zero height while the code, nickname or phone entry has focus, and
 * animates it back to its first measured height afterwards. Each entry's focus and unfocus events
 * copy the focus state into the view model's keyboard flag. The animation runs through a callback
 * that the parameterless constructor gives the view model.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegistrationPage : BaseContentPage
    {
        private readonly RegistrationPageViewModel mViewModel;
        /// <summary>
        /// Null until the first animation, then the title height to restore.
        /// </summary>
        private double? mHeight;

        public RegistrationPage()
		    : this(null)
        {
            // Only this constructor sets the callback. The chained constructor has already created
            // the view model, so it is non-null here.
            mViewModel.KeyboardVisibleAction = () => _Animate();
        }

        public RegistrationPage(object data)
        {
            InitializeComponent();
            RegistrationCodeEntry.Focused += _OnEntryFocusUnfocus;
            RegistrationCodeEntry.Unfocused += _OnEntryFocusUnfocus;

            DeviceNicknameEntry.Focused += _OnEntryFocusUnfocus;
            DeviceNicknameEntry.Unfocused += _OnEntryFocusUnfocus;

            PhoneNumberEntry.Focused += _OnEntryFocusUnfocus;
            PhoneNumberEntry.Unfocused += _OnEntryFocusUnfocus;

            PhoneNumberEntry.CUEntryBehaviorType = MobileCore.Models.Enums.CUEntryBehaviorType.Telephone;

            // A null argument stays a null string, but a non-string argument throws
            // InvalidCastException.
            mViewModel = new RegistrationPageViewModel((string)data);
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }
        }

        public void _OnEntryFocusUnfocus(object sender, FocusEventArgs focusEventArgs)
        {
            mViewModel.IsKeyboardVisible = focusEventArgs.IsFocused;
        }

        private void _Animate()
        {
            if (!this.mHeight.HasValue)
            {
                // This is read before any HeightRequest is set. For example, with a title height
                // of 120 the title animates from 120 to 0 on focus and from 0 back to 120 on
                // unfocus.
                this.mHeight = AppTitle.Height;
            }

            var endValue = mViewModel.IsKeyboardVisible ? 0 : this.mHeight.Value;

            // This skips the animation when the title already has the target height.
            if (endValue != AppTitle.Height)
            {
                var animation = new Animation(
                    d =>
                    {
                        AppTitle.HeightRequest = d;
                    },
                    AppTitle.Height,
                    endValue,
                    Easing.CubicIn);

                // The animation belongs to the title, with a 16 ms frame rate and a length of 250
                // ms.
                animation.Commit(
                    AppTitle,
                    "Foo",
                    16,
                    250);
            }
        }
    }
}
