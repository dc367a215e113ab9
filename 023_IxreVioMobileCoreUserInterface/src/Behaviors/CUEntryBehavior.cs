/*
 * Constrains and reformats the text of a CUEntry while it is edited and again when it loses focus,
 * driven by the settings in CUEntryBehaviorInfo. Each of the three event handlers does nothing
 * unless the sender is a CUEntry. OnTextChanged filters each change by behavior type and writes
 * the result back to the entry. OnUnfocused clamps, pads, uppercases or formats the finished
 * value, then runs the validation function. OnFocused and OnUnfocused form a pair that grows and
 * shrinks the font by the same offset.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using System;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Behaviors
{
    public class CUEntryBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Font step passed through AppStyles.GetDeviceTextSize; it is added on focus and removed
        /// on unfocus when IsResizeOnFocus is set.
        /// </summary>
        private const double RESIZE_OFFSET = 8.0;
        public CUEntryBehavior()
        {
            // The handlers read this object without a null check, so the public setter must not be
            // given null.
            CUEntryBehaviorInfo = new CUEntryBehaviorInfo();
        }
        public CUEntryBehaviorInfo CUEntryBehaviorInfo { get; set; }

        /// <summary>
        /// Returns oldValue when newValue is longer than maxCharacters, otherwise newValue. A null,
        /// zero or negative limit means no limit, and a null newValue passes through because the
        /// lifted comparison is false. Example: with a limit of 5, "12345" is kept and "123456"
        /// yields oldValue, so the extra keystroke is undone rather than truncated.
        /// </summary>
        private string _ApplyMaxCharactersConstraint(
            string oldValue,
            string newValue,
            int? maxCharacters)
        {
            if (maxCharacters.HasValue
                && maxCharacters.Value > 0
                && newValue?.Length >= (maxCharacters.Value + 1))
            {
                return oldValue;
            }
            return newValue;
        }
        /// <summary>
        /// Pads only when both PadLeftCharacter and MaxCharacters are set, and then returns the
        /// NullTrim result even when no padding is needed. Example: limit 5 with pad '0' turns "42"
        /// into "00042".
        /// </summary>
        private string _TryPadLeft(string text)
        {
            if (CUEntryBehaviorInfo.PadLeftCharacter.HasValue)
            {
                if (CUEntryBehaviorInfo.MaxCharacters.HasValue)
                {
                    text = text.NullTrim();
                    if (!string.IsNullOrEmpty(text))
                    {
                        if (text.Length
                            < CUEntryBehaviorInfo.MaxCharacters.Value)
                        {
                            text = text
                                .PadLeft(
                                    CUEntryBehaviorInfo.MaxCharacters.Value,
                                    CUEntryBehaviorInfo.PadLeftCharacter.Value);
                        }
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Only OnFocused uses this.
        /// </summary>
        protected IThreadCoordinator ThreadCoordinator => mThreadCoordinator.Value;
        protected override void OnAttachedTo(Entry entry)
        {
            // Each subscription must be removed one for one in OnDetachingFrom, or the entry keeps
            // calling into a detached behavior.
            entry.TextChanged += OnTextChanged;
            entry.Focused += OnFocused;
            entry.Unfocused += OnUnfocused;
            base.OnAttachedTo(entry);
        }
        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            entry.Focused -= OnFocused;
            entry.Unfocused -= OnUnfocused;
            base.OnDetachingFrom(entry);
        }
        protected void OnFocused(
            object sender,
            FocusEventArgs focusEventArgs)
        {
            if (sender is CUEntry cuEntry
                && focusEventArgs.IsFocused)
            {
                // Resize takes precedence, so OnFocusCommandAction never runs while
                // IsResizeOnFocus is set.
                if (CUEntryBehaviorInfo.IsResizeOnFocus)
                {
                    cuEntry.FontSize += AppStyles.GetDeviceTextSize(RESIZE_OFFSET);
                }
                else if (CUEntryBehaviorInfo.OnFocusCommandAction != null)
                {
                    // The unfocus and the action go through BeginInvokeOnMainThread rather than
                    // running inside the Focused handler. Unfocusing drops the focus just gained,
                    // so focusing the entry only triggers the action.
                    ThreadCoordinator
                        .BeginInvokeOnMainThread(
                            () =>
                            {
                                cuEntry.Unfocus();
                                CUEntryBehaviorInfo
                                    .OnFocusCommandAction();
                            });
                }
            }
        }
        protected void OnTextChanged(
            object sender,
            TextChangedEventArgs textChangedEventArgs)
        {
            if (sender is CUEntry cuEntry
                && textChangedEventArgs.NewTextValue != null)
            {
                var text = textChangedEventArgs.NewTextValue;
                // Any minus sign undoes the whole change: typing '-' after "12" leaves "12".
                if (CUEntryBehaviorInfo.DisallowNegatives
                    && text.Contains("-"))
                {
                    text = textChangedEventArgs.OldTextValue;
                }
                var hasDecimalPlaces
                    = CUEntryBehaviorInfo.DecimalPlaces.HasValue;
                if (CUEntryBehaviorInfo.CUEntryBehaviorType
                    == CUEntryBehaviorType.Numeric)
                {
                    // A lone "." becomes "0." unless DecimalPlaces is 0 or less. With 0, the "."
                    // falls to the next branch and is refused there if the entry had earlier text.
                    if ((!hasDecimalPlaces
                        || CUEntryBehaviorInfo.DecimalPlaces.Value > 0)
                        && string.Equals(text, "."))
                    {
                        text = "0.";
                    }
                    else if (hasDecimalPlaces)
                    {
                        // Text arriving with no previous value is reformatted to DecimalPlaces
                        // places when it parses. Later changes are not reformatted; only a "." is
                        // refused when DecimalPlaces is 0.
                        if (textChangedEventArgs.OldTextValue == null)
                        {
                            if (decimal.TryParse(text, out var textValue))
                            {
                                text = textValue.ToString(
                                    CUEntryBehaviorInfo.DecimalPlaces.Value,
                                    "",
                                    "");
                            }
                        }
                        else if (CUEntryBehaviorInfo.DecimalPlaces.Value == 0
                            && text?.Contains(".") == true)
                        {
                            text = textChangedEventArgs.OldTextValue;
                        }
                    }
                }

                if (CUEntryBehaviorInfo.CUEntryBehaviorType
                    == CUEntryBehaviorType.Telephone)
                {
                    // Only the RemoveNonDigits results are counted against the 10-character cap,
                    // not the formatted text. An 11th digit restores the previous digits, which
                    // are then formatted again.
                    var oldDigitsOnly = textChangedEventArgs.OldTextValue
                        .RemoveNonDigits();
                    var newDigitsOnly = text.RemoveNonDigits();
                    text = _ApplyMaxCharactersConstraint(
                        oldDigitsOnly,
                        newDigitsOnly,
                        10);
                    text = text.FormatPhoneNumber();

                    // Runs only for text that arrives with no previous value and more than one
                    // digit; text typed key by key is validated in OnUnfocused.
                    if (textChangedEventArgs.OldTextValue == null
                        && newDigitsOnly.Length > 1
                        && CUEntryBehaviorInfo.IsValidFunction != null)
                    {
                        cuEntry.IsValid = CUEntryBehaviorInfo
                            .IsValidFunction(text);
                    }
                }
                else if (CUEntryBehaviorInfo.CUEntryBehaviorType
                    == CUEntryBehaviorType.ZipCode)
                {
                    text = text.NullTrim();
                    if (text == "-" || text == ".")
                    {
                        text = textChangedEventArgs.OldTextValue;
                    }
                    else
                    {
                        // IsStartCharacterForUSZipCode picks the scheme: 5+1+4 = 10 characters
                        // kept to digits, or 3+1+3 = 7 kept to digits and letters. The cap is
                        // checked against the formatted new text but falls back to the stripped
                        // old text. Writing that back raises TextChanged, which sends it through
                        // this branch again.
                        var isUsZipCode
                            = text.IsStartCharacterForUSZipCode();
                        var maximumZipCodeLength
                            = isUsZipCode ? 5 + 1 + 4 : 3 + 1 + 3;
                        var oldZipCode
                            = isUsZipCode
                                ? textChangedEventArgs.OldTextValue
                                 .RemoveNonDigits()
                                : textChangedEventArgs.OldTextValue
                                .RemoveNonDigitsAndLetters();
                        var newZipCode
                            = isUsZipCode
                                ? text.RemoveNonDigits().FormatUsZipCode()
                                : text.RemoveNonDigitsAndLetters()
                                .FormatCanadianZipCode();
                        text = _ApplyMaxCharactersConstraint(
                            oldZipCode,
                            newZipCode,
                            maximumZipCodeLength);
                        // Text that arrives non-empty with no previous value calls
                        // SetZipCodeKeyboard(true). Emptying the field, or a single character
                        // after an empty old value, resets IsValid to true and calls
                        // SetZipCodeKeyboard(false).
                        if (textChangedEventArgs.OldTextValue == null 
                           && newZipCode.Length >= 1)
                        {
                            cuEntry.SetZipCodeKeyboard(true);
                        }
                        else if ( string.IsNullOrEmpty(newZipCode) || 
                                (string.IsNullOrEmpty(oldZipCode) && text.Length == 1))
                        {
                            cuEntry.IsValid = true;
                            cuEntry.SetZipCodeKeyboard(false);
                        }
                    }
                }
                else if (CUEntryBehaviorInfo.MaxCharacters.HasValue)
                {
                    // Numeric entries also land here when MaxCharacters is set. Telephone and
                    // ZipCode ignore MaxCharacters and use their own caps.
                    text = _ApplyMaxCharactersConstraint(
                        textChangedEventArgs.OldTextValue,
                        text,
                        CUEntryBehaviorInfo.MaxCharacters.Value);
                }
                // Writing Text raises TextChanged again, so the handler runs on its own output.
                // This comparison ends that recursion once the output is stable.
                if (!string.Equals(
                    cuEntry.Text,
                    text,
                    StringComparison.CurrentCulture))
                {
                    cuEntry.Text = text;
                }
            }
        }
        protected void OnUnfocused(
            object sender,
            FocusEventArgs focusEventArgs)
        {
            if (sender is CUEntry cuEntry
                && !focusEventArgs.IsFocused)
            {
                // A null Text skips normalization, but validation and the font shrink below still
                // run.
                if (cuEntry.Text != null)
                {
                    var text = cuEntry.Text.NullTrim();
                    if (!string.IsNullOrEmpty(text))
                    {
                        if (CUEntryBehaviorInfo.CUEntryBehaviorType
                            == CUEntryBehaviorType.Numeric)
                        {
                            // Maximum is applied before minimum, so the minimum wins if it exceeds
                            // the maximum. Example: maximum 100 turns "250" into "100", written
                            // with decimal.ToString() in the current culture.
                            if (CUEntryBehaviorInfo.MaximumValue.HasValue
                                && decimal.TryParse(text, out var decimalText))
                            {
                                if (decimalText
                                    > CUEntryBehaviorInfo.MaximumValue.Value)
                                {
                                    text = CUEntryBehaviorInfo.MaximumValue.Value.ToString();
                                }
                            }
                            if (CUEntryBehaviorInfo.MinimumValue.HasValue
                                && decimal.TryParse(text, out decimalText))
                            {
                                if (decimalText < CUEntryBehaviorInfo.MinimumValue.Value)
                                {
                                    text = CUEntryBehaviorInfo.MinimumValue.Value.ToString();
                                }
                            }
                            // Otherwise only a trailing "." is dropped, and only when the first
                            // "." is the last character. Example: "12." becomes "12", while a lone
                            // "." is kept because the length must exceed 1.
                            if (CUEntryBehaviorInfo.DecimalPlaces.HasValue
                                && CUEntryBehaviorInfo.DecimalPlaces.Value
                                    > 0)
                            {
                                text = text
                                    .ToDecimal(
                                        CUEntryBehaviorInfo.DecimalPlaces.Value)
                                    .ToStringUsingDecimalPlaces(
                                        CUEntryBehaviorInfo.DecimalPlaces.Value)
                                    ;
                            }
                            else 
                            {
                                if (text.Length > 1
                                    && text.IndexOf(".", StringComparison.Ordinal) == (text.Length - 1))
                                {
                                    text 
                                        = text.Substring(0, text.Length - 1);
                                }
                            }
                        }
                        else if ((CUEntryBehaviorInfo.CUEntryBehaviorType
                            == CUEntryBehaviorType.AlphaNumeric)
                            || (CUEntryBehaviorInfo.CUEntryBehaviorType
                            == CUEntryBehaviorType.ZipCode))
                        {
                            if (CUEntryBehaviorInfo.IsUppercase)
                            {
                                text = text.ToUpper();
                            }
                        }
                        if ((CUEntryBehaviorInfo.CUEntryBehaviorType
                            == CUEntryBehaviorType.Numeric)
                            || (CUEntryBehaviorInfo.CUEntryBehaviorType
                            == CUEntryBehaviorType.AlphaNumeric))
                        {
                            text = _TryPadLeft(text);
                        }
                    }
                    else if (CUEntryBehaviorInfo.CUEntryBehaviorType
                        == CUEntryBehaviorType.Numeric)
                    {
                        // An empty Numeric field takes MinimumValue when one is set, e.g. minimum
                        // 1 gives "1".
                        if (CUEntryBehaviorInfo.MinimumValue.HasValue)
                        {
                            text = CUEntryBehaviorInfo.MinimumValue.Value.ToString();
                        }
                    }
                    // Runs whether or not the trimmed text was empty, and enforces only a maximum.
                    // The "$" is removed for parsing, so "$750.00" with a maximum of 500 becomes
                    // "$500".
                    if (CUEntryBehaviorInfo.CUEntryBehaviorType
                        == CUEntryBehaviorType.Currency)
                    {
                        text = text.FormatCurrency();
                        if (CUEntryBehaviorInfo.MaximumValue.HasValue
                            && decimal.TryParse(
                                text.NullTrim().Replace("$", ""),
                                out var money))
                        {
                            if (money > CUEntryBehaviorInfo.MaximumValue.Value)
                            {
                                text = "$" + CUEntryBehaviorInfo.MaximumValue.Value.ToString();
                            }
                        }
                    }

                    if (!string.Equals(
                        cuEntry.Text,
                        text,
                        StringComparison.CurrentCulture))
                    {
                        cuEntry.Text = text;
                    }
                }
                
                // Runs on every unfocus, even with a null Text, against the value just written
                // back.
                if (CUEntryBehaviorInfo.IsValidFunction != null)
                {
                    cuEntry.IsValid = CUEntryBehaviorInfo
                        .IsValidFunction(cuEntry.Text);
                }
                // Reverses the increase from OnFocused; the two must stay paired or the font size
                // drifts.
                if (CUEntryBehaviorInfo.IsResizeOnFocus)
                {
                    cuEntry.FontSize -=
                        AppStyles.GetDeviceTextSize(RESIZE_OFFSET);
                }
            }
        }
        private readonly LazyDependency<IThreadCoordinator> mThreadCoordinator
            = new LazyDependency<IThreadCoordinator>();
    }
}
