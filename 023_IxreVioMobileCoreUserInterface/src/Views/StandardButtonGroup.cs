/*
 * Shows a cancel button and a save button side by side under a thin separator line, with their
 * commands, texts, colors, visibility and a color scheme exposed as bindable properties. The
 * constructor builds the three child controls once. After that, each property's changed callback
 * only updates those same instances. Assigning a command subscribes to its CanExecuteChanged
 * event, so the label color follows whether the command can run, turning gray when it cannot.
 * Visibility changes rebuild the grid children so that a lone visible button spreads across both
 * columns.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
namespace IxreVio.MobileCore.UserInterface.Views
{
    public class StandardButtonGroup : Grid
    {
        /// <summary>
        /// Changing the scheme restyles both buttons and the separator. Default gives a very light
        /// gray separator, and any other scheme gives a white one.
        /// </summary>
        public static readonly BindableProperty ButtonGroupColorSchemeProperty = BindableProperty.Create("ButtonGroupColorScheme", typeof(ButtonGroupColorScheme), typeof(StandardButtonGroup), ButtonGroupColorScheme.Default, BindingMode.OneWay, null, _ButtonColorSchemeChanged);
        public ButtonGroupColorScheme ButtonGroupColorScheme { get { return (ButtonGroupColorScheme)GetValue(ButtonGroupColorSchemeProperty); } set { SetValue(ButtonGroupColorSchemeProperty, value); } }

        public static readonly BindableProperty CancelButtonCommandProperty = BindableProperty.Create("CancelButtonCommand", typeof(RelayCommand), typeof(StandardButtonGroup), null, BindingMode.OneWay, null, _CancelButtonCommandChanged);
        public RelayCommand CancelButtonCommand { get { return (RelayCommand)GetValue(CancelButtonCommandProperty); } set { SetValue(CancelButtonCommandProperty, value); } }

        public static readonly BindableProperty CancelButtonIsVisibleProperty = BindableProperty.Create("CancelButtonIsVisible", typeof(bool), typeof(StandardButtonGroup), true, BindingMode.OneWay, null, _CancelButtonIsVisibleChanged);
        public bool CancelButtonIsVisible { get { return (bool)GetValue(CancelButtonIsVisibleProperty); } set { SetValue(CancelButtonIsVisibleProperty, value); } }

        /// <summary>
        /// The default is null, and Xamarin.Forms does not run the changed callback for a default
        /// value. The label therefore keeps the constructor's "CANCEL" until text is actually set.
        /// </summary>
        public static readonly BindableProperty CancelButtonTextProperty = BindableProperty.Create("CancelButtonText", typeof(string), typeof(StandardButtonGroup), null, BindingMode.OneWay, null, _CancelButtonTextChanged);
        public string CancelButtonText { get { return (string)GetValue(CancelButtonTextProperty); } set { SetValue(CancelButtonTextProperty, value); } }

        /// <summary>
        /// No callback applies this default to the label. It takes effect once a command is
        /// assigned, because the enablement handler reads this property.
        /// </summary>
        public static readonly BindableProperty CancelButtonTextColorProperty = BindableProperty.Create("CancelButtonTextColor", typeof(Color), typeof(StandardButtonGroup), AppColors.Black, BindingMode.OneWay, null, _CancelButtonTextColorChanged);
        public Color CancelButtonTextColor { get { return (Color)GetValue(CancelButtonTextColorProperty); } set { SetValue(CancelButtonTextColorProperty, value); } }

        public static readonly BindableProperty SaveButtonCommandProperty = BindableProperty.Create("SaveButtonCommand", typeof(RelayCommand), typeof(StandardButtonGroup), null, BindingMode.OneWay, null, _SaveButtonCommandChanged);
        public RelayCommand SaveButtonCommand { get { return (RelayCommand)GetValue(SaveButtonCommandProperty); } set { SetValue(SaveButtonCommandProperty, value); } }

        public static readonly BindableProperty SaveButtonIsVisibleProperty = BindableProperty.Create("SaveButtonIsVisible", typeof(bool), typeof(StandardButtonGroup), true, BindingMode.OneWay, null, _SaveButtonIsVisibleChanged);
        public bool SaveButtonIsVisible { get { return (bool)GetValue(SaveButtonIsVisibleProperty); } set { SetValue(SaveButtonIsVisibleProperty, value); } }

        public static readonly BindableProperty SaveButtonTextProperty = BindableProperty.Create("SaveButtonText", typeof(string), typeof(StandardButtonGroup), null, BindingMode.OneWay, null, _SaveButtonTextChanged);
        public string SaveButtonText { get { return (string)GetValue(SaveButtonTextProperty); } set { SetValue(SaveButtonTextProperty, value); } }

        /// <summary>
        /// As with the cancel color, this default only reaches the label through the enablement
        /// handler once a save command is set.
        /// </summary>
        public static readonly BindableProperty SaveButtonTextColorProperty = BindableProperty.Create("SaveButtonTextColor", typeof(Color), typeof(StandardButtonGroup), AppColors.OrangeTims, BindingMode.OneWay, null, _SaveButtonTextColorChanged);
        public Color SaveButtonTextColor { get { return (Color)GetValue(SaveButtonTextColorProperty); } set { SetValue(SaveButtonTextColorProperty, value); } }


        /// <summary>
        /// These are created once in the constructor and reused by every rebuild and callback. They
        /// are never replaced.
        /// </summary>
        private readonly BoxView mSeparatorLine;
        private readonly FlatButton mCancelButton;
        private readonly FlatButton mSaveButton;

        public StandardButtonGroup()
        {
            RowSpacing = 0;
            ColumnSpacing = 0;
            // Row 0 is a fixed one-unit strip for the separator, and row 1 sizes to fit the
            // buttons.
            RowDefinitions = new RowDefinitionCollection() {
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Absolute) },
                new RowDefinition() { Height = GridLength.Auto }
            };
            // Two equal star columns give each button half the width when both are shown.
            ColumnDefinitions = new ColumnDefinitionCollection() {
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
            };
            // During construction the scheme property still holds its Default value. Both buttons
            // and the separator start in the Default style until the scheme is set.
            mSaveButton = new FlatButton() { ButtonGroupColorScheme = ButtonGroupColorScheme, AutomationId = "StandardButtonGroupSaveButton", VerticalOptions = LayoutOptions.Center };
            // These are placeholder labels. The text callbacks replace them with the bound text in
            // upper case.
            mSaveButton.ButtonLabel.Text = "SAVE";
            mCancelButton = new FlatButton() { ButtonGroupColorScheme = ButtonGroupColorScheme, AutomationId = "StandardButtonGroupCancelButton", VerticalOptions = LayoutOptions.Center };
            mCancelButton.ButtonLabel.Text = "CANCEL";
            mSeparatorLine = new BoxView() { BackgroundColor = ButtonGroupColorScheme == ButtonGroupColorScheme.Default ? AppColors.GrayVeryLight : AppColors.White, HeightRequest = 1, Color = ButtonGroupColorScheme == ButtonGroupColorScheme.Default ? AppColors.GrayVeryLight : AppColors.White };
            // This is the same arrangement RebuildView produces when both buttons are visible.
            this.AddChild(mSeparatorLine, 0, 0, 1, 2);
            this.AddChild(mCancelButton, 1, 0, 1, 1);
            this.AddChild(mSaveButton, 1, 1, 1, 1);
            AutomationId = "StandardButtonGroupGrid";
        }

        public void RebuildView()
        {
            // Clearing first lets the same three child instances be re-added in a new arrangement
            // without ending up in the grid twice.
            Children.Clear();
            if (CancelButtonIsVisible && SaveButtonIsVisible)
            {
                this.AddChild(mSeparatorLine, 0, 0, 1, 2);
                this.AddChild(mCancelButton, 1, 0, 1, 1);
                this.AddChild(mSaveButton, 1, 1, 1, 1);
            }
            else
            {
                this.AddChild(mSeparatorLine, 0, 0, 1, 2);
                // The single visible button spans both columns. For example, hiding cancel puts
                // save across the full width below the separator.
                this.AddChild(CancelButtonIsVisible ? mCancelButton : mSaveButton, 1, 0, 1, 2);
            }
        }

        /// <summary>
        /// Both BackgroundColor and Color of the BoxView are set so the line shows the scheme's
        /// color either way.
        /// </summary>
        private static void _ButtonColorSchemeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((StandardButtonGroup)bindable).mSaveButton.ButtonGroupColorScheme = (ButtonGroupColorScheme)newValue;
            ((StandardButtonGroup)bindable).mCancelButton.ButtonGroupColorScheme = (ButtonGroupColorScheme)newValue;
            ((StandardButtonGroup)bindable).mSeparatorLine.BackgroundColor = (ButtonGroupColorScheme)newValue == ButtonGroupColorScheme.Default ? AppColors.GrayVeryLight : AppColors.White;
            ((StandardButtonGroup)bindable).mSeparatorLine.Color = (ButtonGroupColorScheme)newValue == ButtonGroupColorScheme.Default ? AppColors.GrayVeryLight : AppColors.White;
        }

        private static void _CancelButtonCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var standardButtonGroup = ((StandardButtonGroup)bindable);
            // Unsubscribing from the previous command stops it from recoloring this label. It also
            // stops its event from holding a reference to this view.
            var oldCancelButtonCommand = oldValue as RelayCommand;
            if (oldCancelButtonCommand != null)
            {
                oldCancelButtonCommand.CanExecuteChanged -= standardButtonGroup._HandleCancelButtonCanExecuteChanged;
            }
            var cancelButtonCommand = (RelayCommand)newValue;
            standardButtonGroup.mCancelButton.Command = cancelButtonCommand;
            if (cancelButtonCommand != null)
            {
                // Applying the current enablement immediately is needed because CanExecuteChanged
                // only fires on later changes.
                standardButtonGroup._HandleCancelButtonCanExecuteChanged(cancelButtonCommand, null);
                cancelButtonCommand.CanExecuteChanged += standardButtonGroup._HandleCancelButtonCanExecuteChanged;
            }
        }

        private static void _CancelButtonIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A rebuild happens only on a real change, which avoids clearing and re-adding
            // children needlessly.
            if ((bool)oldValue != (bool)newValue)
            {
                ((StandardButtonGroup)bindable).RebuildView();
            }
        }

        /// <summary>
        /// A null value clears the label. Otherwise the text is upper-cased, so "Discard" becomes
        /// "DISCARD".
        /// </summary>
        private static void _CancelButtonTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((StandardButtonGroup)bindable).mCancelButton.ButtonLabel.Text = newValue?.ToString().ToUpper();
        }

        private static void _CancelButtonTextColorChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var standardButtonGroup = (StandardButtonGroup)bindable;
            standardButtonGroup.mCancelButton.ButtonLabel.TextColor = (Color)newvalue;
            // Re-running the enablement handler replaces the raw color set above. A disabled
            // command still shows gray, and the blue-page scheme still shows white.
            if (standardButtonGroup.CancelButtonCommand != null)
            {
                standardButtonGroup._HandleCancelButtonCanExecuteChanged(standardButtonGroup.CancelButtonCommand, null);
            }
        }

        private void _HandleCancelButtonCanExecuteChanged(object sender, System.EventArgs eventArgs)
        {
            // The color is chosen in this order: a command that cannot execute gives gray; an
            // executable command on AllBlueBackgroundPage gives white; otherwise the label uses
            // CancelButtonTextColor.
            mCancelButton.ButtonLabel.TextColor = ((RelayCommand)sender).CanExecute(null) ? ButtonGroupColorScheme == ButtonGroupColorScheme.AllBlueBackgroundPage ? AppColors.White : CancelButtonTextColor : AppColors.Gray;
        }

        private void _HandleSaveButtonCanExecuteChanged(object sender, System.EventArgs eventArgs)
        {
            // Unlike cancel, the save color ignores the scheme. An enabled command uses
            // SaveButtonTextColor and a disabled one uses gray.
            mSaveButton.ButtonLabel.TextColor = ((RelayCommand)sender).CanExecute(null) ? SaveButtonTextColor : AppColors.Gray;
        }

        /// <summary>
        /// Same sequence as for cancel: detach the old command, assign the new one, apply its
        /// current state, then subscribe.
        /// </summary>
        private static void _SaveButtonCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var standardButtonGroup = ((StandardButtonGroup)bindable);
            var oldSaveButtonCommand = oldValue as RelayCommand;
            if (oldSaveButtonCommand != null)
            {
                oldSaveButtonCommand.CanExecuteChanged -= standardButtonGroup._HandleSaveButtonCanExecuteChanged;
            }
            var saveButtonCommand = (RelayCommand)newValue;
            standardButtonGroup.mSaveButton.Command = saveButtonCommand;
            if (saveButtonCommand != null)
            {
                standardButtonGroup._HandleSaveButtonCanExecuteChanged(saveButtonCommand, null);
                saveButtonCommand.CanExecuteChanged += standardButtonGroup._HandleSaveButtonCanExecuteChanged;
            }
        }

        /// <summary>
        /// The same change check as for cancel applies before the shared rebuild.
        /// </summary>
        private static void _SaveButtonIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool)oldValue != (bool)newValue)
            {
                ((StandardButtonGroup)bindable).RebuildView();
            }
        }

        /// <summary>
        /// Null clears the save label; any other value is shown upper-cased.
        /// </summary>
        private static void _SaveButtonTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((StandardButtonGroup)bindable).mSaveButton.ButtonLabel.Text = newValue?.ToString().ToUpper();
        }

        /// <summary>
        /// The handler is re-run after the raw color is set, so enablement and the gray state win
        /// over the new color.
        /// </summary>
        private static void _SaveButtonTextColorChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var StandardButtonGroup = (StandardButtonGroup)bindable;
            StandardButtonGroup.mSaveButton.ButtonLabel.TextColor = (Color)newvalue;
            if (StandardButtonGroup.SaveButtonCommand != null)
            {
                StandardButtonGroup._HandleSaveButtonCanExecuteChanged(StandardButtonGroup.SaveButtonCommand, null);
            }
        }
    }
}
