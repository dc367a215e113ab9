/*
 * A text entry whose input rules live in an attached CUEntryBehavior: each behaviour-related
 * bindable property copies its new value into the behaviour's CUEntryBehaviorInfo through
 * _CreateBehaviorProperty, so the entry itself holds no formatting logic. The constructor attaches
 * the behaviour and wires Completed, Unfocused and Focused. The first two run their command with
 * its parameter through _Execute, and Focused selects the existing text. IsValid only recolours
 * the text, and the static validity functions are there to be assigned to IsValidFunction.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.UserInterface.Behaviors;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// The app's entry. CUEntryBehavior formats and limits its text by the behaviour properties
    /// below; the commands run on Completed and on losing focus with their parameters.
    /// </summary>
    public class CUEntry : Entry
    {
        #region Bindable Properties

        /// <summary>
        /// The default is AlphaNumeric. Xamarin.Forms runs propertyChanged only when the value
        /// actually changes, so leaving or re-setting the default never writes into the behaviour's
        /// settings, which then keep whatever they start with.
        /// </summary>
        public static readonly BindableProperty CUEntryBehaviorTypeProperty =
            _CreateBehaviorProperty(nameof(CUEntryBehaviorType), CUEntryBehaviorType.AlphaNumeric, (info, value) => info.CUEntryBehaviorType = value);

        /// <summary>
        /// Null means no fixed number of decimal places. The nullable type argument is written out
        /// because a bare null default gives the compiler nothing to infer TValue from.
        /// </summary>
        public static readonly BindableProperty DecimalPlacesProperty =
            _CreateBehaviorProperty<int?>(nameof(DecimalPlaces), null, (info, value) => info.DecimalPlaces = value);

        public static readonly BindableProperty DisallowNegativesProperty =
            _CreateBehaviorProperty(nameof(DisallowNegatives), false, (info, value) => info.DisallowNegatives = value);

        public static readonly BindableProperty IsUppercaseProperty =
            _CreateBehaviorProperty(nameof(IsUppercase), false, (info, value) => info.IsUppercase = value);

        /// <summary>
        /// Null is passed on as null. Any function, such as IsEmailAddressValidFunction below,
        /// replaces the previous one in the behaviour's settings.
        /// </summary>
        public static readonly BindableProperty IsValidFunctionProperty =
            _CreateBehaviorProperty<Func<string, bool>>(nameof(IsValidFunction), null, (info, value) => info.IsValidFunction = value);

        /// <summary>
        /// Null passes no character limit to the behaviour.
        /// </summary>
        public static readonly BindableProperty MaxCharactersProperty =
            _CreateBehaviorProperty<int?>(nameof(MaxCharacters), null, (info, value) => info.MaxCharacters = value);

        /// <summary>
        /// Null leaves the upper bound unset in the behaviour's settings; the bound is a decimal,
        /// like MinimumValue.
        /// </summary>
        public static readonly BindableProperty MaximumValueProperty =
            _CreateBehaviorProperty<decimal?>(nameof(MaximumValue), null, (info, value) => info.MaximumValue = value);

        public static readonly BindableProperty MinimumValueProperty =
            _CreateBehaviorProperty<decimal?>(nameof(MinimumValue), null, (info, value) => info.MinimumValue = value);

        /// <summary>
        /// Run instead of typing: the behaviour drops the focus and then runs the command.
        /// </summary>
        public static readonly BindableProperty OnFocusCommandProperty =
            _CreateBehaviorProperty<ICommand>(nameof(OnFocusCommand), null,
                (info, value) => info.OnFocusCommandAction = value == null ? (Action)null : () => _Execute(value, null));

        /// <summary>
        /// CompleteCommand and its parameter are plain bindable properties with no change callback.
        /// The Completed handler reads both at the moment the event fires, so rebinding either
        /// takes effect on the next completion.
        /// </summary>
        public static readonly BindableProperty CompleteCommandProperty =
            BindableProperty.Create(nameof(CompleteCommand), typeof(ICommand), typeof(CUEntry));

        public static readonly BindableProperty CompleteCommandParameterProperty =
            BindableProperty.Create(nameof(CompleteCommandParameter), typeof(object), typeof(CUEntry));

        /// <summary>
        /// Read when Unfocused fires, the same way as the complete pair.
        /// </summary>
        public static readonly BindableProperty UnfocusCommandProperty =
            BindableProperty.Create(nameof(UnfocusCommand), typeof(ICommand), typeof(CUEntry));

        public static readonly BindableProperty UnfocusCommandParameterProperty =
            BindableProperty.Create(nameof(UnfocusCommandParameter), typeof(object), typeof(CUEntry));

        /// <summary>
        /// When set, focusing the entry selects all its text, so typing replaces it.
        /// </summary>
        public static readonly BindableProperty IsHighlightOnFocusProperty =
            BindableProperty.Create(nameof(IsHighlightOnFocus), typeof(bool), typeof(CUEntry), true);

        /// <summary>
        /// Set by the behaviour's validation; an invalid entry shows its text in red.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(CUEntry), true,
                propertyChanged: (bindable, oldValue, newValue) => ((CUEntry)bindable).TextColor = (bool)newValue ? Color.Default : AppColors.Red);

        /// <summary>
        /// Title of the keyboard's action key, for the platform renderer.
        /// </summary>
        public static readonly BindableProperty ActionButtonTitleProperty =
            BindableProperty.Create(nameof(ActionButtonTitle), typeof(string), typeof(CUEntry));

        /// <summary>
        /// Whether the keyboard's action key completes the entry, for the platform renderer.
        /// </summary>
        public static readonly BindableProperty ActionButtonInvokesCompleteProperty =
            BindableProperty.Create(nameof(ActionButtonInvokesComplete), typeof(bool), typeof(CUEntry), false);

        #endregion

        /// <summary>
        /// Validity checks for IsValidFunction: an e-mail address is name@domain.tld; a phone
        /// number is one the app can format (7 or 10 digits).
        /// </summary>
        public static Func<string, bool> IsEmailAddressValidFunction => text => Regex.IsMatch(text ?? string.Empty, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// Valid when the FormatPhoneNumber extension, called with true, returns a non-empty
        /// string. Unlike the e-mail check, the text is handed over as is, without null being
        /// turned into an empty string.
        /// </summary>
        public static Func<string, bool> IsPhoneNumberValidFunction => text => !string.IsNullOrEmpty(text.FormatPhoneNumber(true));

        /// <summary>
        /// Every behaviour property callback writes into this instance's CUEntryBehaviorInfo. The
        /// field initializer runs before the constructor body, so the behaviour exists before any
        /// property can change.
        /// </summary>
        private readonly CUEntryBehavior mBehavior = new CUEntryBehavior();

        public CUEntry()
        {
            // Attaching the behaviour lets it hook into this entry; it is the same instance that
            // the property callbacks update.
            Behaviors.Add(mBehavior);
            // The command and parameter are read when the event fires, not captured here. _Execute
            // skips a null command or one whose CanExecute is false.
            Completed += (sender, args) => _Execute(CompleteCommand, CompleteCommandParameter);
            Unfocused += (sender, args) => _Execute(UnfocusCommand, UnfocusCommandParameter);
            Focused += _OnFocused;
        }

        #region Properties

        public string ActionButtonTitle
        {
            get => (string)GetValue(ActionButtonTitleProperty);
            set => SetValue(ActionButtonTitleProperty, value);
        }

        public bool ActionButtonInvokesComplete
        {
            get => (bool)GetValue(ActionButtonInvokesCompleteProperty);
            set => SetValue(ActionButtonInvokesCompleteProperty, value);
        }

        public ICommand CompleteCommand
        {
            get => (ICommand)GetValue(CompleteCommandProperty);
            set => SetValue(CompleteCommandProperty, value);
        }

        public object CompleteCommandParameter
        {
            get => GetValue(CompleteCommandParameterProperty);
            set => SetValue(CompleteCommandParameterProperty, value);
        }

        public CUEntryBehaviorType CUEntryBehaviorType
        {
            get => (CUEntryBehaviorType)GetValue(CUEntryBehaviorTypeProperty);
            set => SetValue(CUEntryBehaviorTypeProperty, value);
        }

        public int? DecimalPlaces
        {
            get => (int?)GetValue(DecimalPlacesProperty);
            set => SetValue(DecimalPlacesProperty, value);
        }

        public bool DisallowNegatives
        {
            get => (bool)GetValue(DisallowNegativesProperty);
            set => SetValue(DisallowNegativesProperty, value);
        }

        public bool IsHighlightOnFocus
        {
            get => (bool)GetValue(IsHighlightOnFocusProperty);
            set => SetValue(IsHighlightOnFocusProperty, value);
        }

        public bool IsUppercase
        {
            get => (bool)GetValue(IsUppercaseProperty);
            set => SetValue(IsUppercaseProperty, value);
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public Func<string, bool> IsValidFunction
        {
            get => (Func<string, bool>)GetValue(IsValidFunctionProperty);
            set => SetValue(IsValidFunctionProperty, value);
        }

        public int? MaxCharacters
        {
            get => (int?)GetValue(MaxCharactersProperty);
            set => SetValue(MaxCharactersProperty, value);
        }

        public decimal? MaximumValue
        {
            get => (decimal?)GetValue(MaximumValueProperty);
            set => SetValue(MaximumValueProperty, value);
        }

        public decimal? MinimumValue
        {
            get => (decimal?)GetValue(MinimumValueProperty);
            set => SetValue(MinimumValueProperty, value);
        }

        /// <summary>
        /// A plain CLR property, not bindable, so it cannot be a binding target and raises no
        /// change notification.
        /// </summary>
        public object Tag { get; set; }

        public ICommand OnFocusCommand
        {
            get => (ICommand)GetValue(OnFocusCommandProperty);
            set => SetValue(OnFocusCommandProperty, value);
        }

        public ICommand UnfocusCommand
        {
            get => (ICommand)GetValue(UnfocusCommandProperty);
            set => SetValue(UnfocusCommandProperty, value);
        }

        public object UnfocusCommandParameter
        {
            get => GetValue(UnfocusCommandParameterProperty);
            set => SetValue(UnfocusCommandParameterProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Zip codes are typed on the numeric keyboard once one is filled in; an emptied field goes
        /// back to the full keyboard for a Canadian code's letters.
        /// </summary>
        public void SetZipCodeKeyboard(bool useZipCodeKeyboard)
        {
            // True switches to the numeric keyboard and false back to the default one; the text
            // itself is not looked at.
            Keyboard = useZipCodeKeyboard ? Keyboard.Numeric : Keyboard.Default;
        }

        /// <summary>
        /// The property writes its value into the behaviour's settings when it changes.
        /// </summary>
        private static BindableProperty _CreateBehaviorProperty<TValue>(string propertyName, TValue defaultValue, Action<CUEntryBehaviorInfo, TValue> apply)
        {
            // Each property is typed as TValue, owned by CUEntry, and starts at the given default.
            // The callback casts the new value back to TValue, so a cleared nullable property
            // hands null to apply, along with this entry's own behaviour settings.
            return BindableProperty.Create(propertyName, typeof(TValue), typeof(CUEntry), defaultValue,
                propertyChanged: (bindable, oldValue, newValue) => apply(((CUEntry)bindable).mBehavior.CUEntryBehaviorInfo, (TValue)newValue));
        }

        private static void _Execute(ICommand command, object parameter)
        {
            // CanExecute is asked with the same parameter that Execute then gets; for
            // OnFocusCommand that parameter is always null.
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        private void _OnFocused(object sender, FocusEventArgs focusEventArgs)
        {
            // Empty or null text has nothing to select, so focus leaves the cursor alone.
            // IsHighlightOnFocus defaults to true, so the selection happens unless it is turned
            // off.
            if (IsHighlightOnFocus && !string.IsNullOrEmpty(Text))
            {
                // The cursor moves to the start first because the selection runs from
                // CursorPosition. With text "1234" this gives CursorPosition 0 and SelectionLength
                // 4, covering the whole value.
                CursorPosition = 0;
                SelectionLength = Text.Length;
            }
        }

        #endregion
    }
}
