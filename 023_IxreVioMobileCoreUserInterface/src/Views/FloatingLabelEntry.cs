/*
 * Stacks a text label above a CUEntry in a two-row grid and keeps the two in step. The control's
 * Text is bound two-way to the entry's text. Every change of Text, the placeholder or the colours,
 * and each focus change of the entry, runs _Update, which decides whether the placeholder sits
 * inside the entry or in the label above it. IsPassword, IsUppercase and LabelStyle skip _Update
 * and go straight to the entry or the label. Focus changes are re-raised as InnerFocus after the
 * update.
 */
using System;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// An entry whose placeholder floats up into a label (row 0) once the entry (row 1) has focus
    /// or text. The label takes FocusColor while the entry has focus and DefaultColor otherwise.
    /// </summary>
    public class FloatingLabelEntry : Grid
    {
        #region Bindable Properties

        /// <summary>
        /// DefaultColor, EntryPlaceHolder, FocusColor and Text all use _Update as their callback,
        /// so changing any one of them recomputes the whole label and entry state.
        /// </summary>
        public static readonly BindableProperty DefaultColorProperty =
            BindableProperty.Create(nameof(DefaultColor), typeof(Color), typeof(FloatingLabelEntry), AppColors.Gray, propertyChanged: _Update);

        public static readonly BindableProperty EntryPlaceHolderProperty =
            BindableProperty.Create(nameof(EntryPlaceHolder), typeof(string), typeof(FloatingLabelEntry), string.Empty, propertyChanged: _Update);

        public static readonly BindableProperty FocusColorProperty =
            BindableProperty.Create(nameof(FocusColor), typeof(Color), typeof(FloatingLabelEntry), AppColors.OrangeTims, propertyChanged: _Update);

        public static readonly BindableProperty IsPasswordProperty =
            BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(FloatingLabelEntry), false,
                propertyChanged: (bindable, oldValue, newValue) => ((FloatingLabelEntry)bindable).Entry.IsPassword = (bool)newValue);

        /// <summary>
        /// Forwarded to the inner CUEntry, whose own IsUppercase passes the flag on to its
        /// behaviour.
        /// </summary>
        public static readonly BindableProperty IsUppercaseProperty =
            BindableProperty.Create(nameof(IsUppercase), typeof(bool), typeof(FloatingLabelEntry), false,
                propertyChanged: (bindable, oldValue, newValue) => ((FloatingLabelEntry)bindable).Entry.IsUppercase = (bool)newValue);

        /// <summary>
        /// This callback runs only when the style changes, so the constructor applies the default
        /// style to the label itself.
        /// </summary>
        public static readonly BindableProperty LabelStyleProperty =
            BindableProperty.Create(nameof(LabelStyle), typeof(Style), typeof(FloatingLabelEntry), AppStyles.Size14TextStyle,
                propertyChanged: (bindable, oldValue, newValue) => ((FloatingLabelEntry)bindable).mLabel.Style = (Style)newValue);

        /// <summary>
        /// Two-way by default, so a binding on Text writes typed text back to its source without
        /// naming a mode.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(FloatingLabelEntry), null, BindingMode.TwoWay, propertyChanged: _Update);

        #endregion

        private readonly Label mLabel;

        public FloatingLabelEntry()
        {
            RowSpacing = 0;
            RowDefinitions = new RowDefinitionCollection { FormsExtension.AutoRow(), FormsExtension.AutoRow() };

            // The label is input-transparent, so it does not catch taps. It takes LabelStyle here
            // because the callback above never fires for the default style.
            mLabel = new Label { Style = LabelStyle, InputTransparent = true };
            Entry = new CUEntry();
            // With this control as the source, typing sets Text here, which runs _Update and
            // floats the placeholder; setting Text from code fills the entry.
            Entry.SetBinding(Xamarin.Forms.Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            Entry.Focused += _OnEntryFocusChanged;
            Entry.Unfocused += _OnEntryFocusChanged;

            this.AddChild(mLabel, 0, 0);
            this.AddChild(Entry, 1, 0);
            // Run once by hand because no property callback fires for default values. With empty
            // Text and no focus, this hides the label and puts the placeholder inside the entry.
            _Update(this, null, null);
        }

        /// <summary>
        /// Raised, with this control as sender, whenever the inner entry gains or loses focus.
        /// </summary>
        public event EventHandler<FocusEventArgs> InnerFocus;

        #region Properties

        public Color DefaultColor
        {
            get => (Color)GetValue(DefaultColorProperty);
            set => SetValue(DefaultColorProperty, value);
        }

        public CUEntry Entry { get; }

        public string EntryPlaceHolder
        {
            get => (string)GetValue(EntryPlaceHolderProperty);
            set => SetValue(EntryPlaceHolderProperty, value);
        }

        public Color FocusColor
        {
            get => (Color)GetValue(FocusColorProperty);
            set => SetValue(FocusColorProperty, value);
        }

        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set => SetValue(IsPasswordProperty, value);
        }

        public bool IsUppercase
        {
            get => (bool)GetValue(IsUppercaseProperty);
            set => SetValue(IsUppercaseProperty, value);
        }

        public Style LabelStyle
        {
            get => (Style)GetValue(LabelStyleProperty);
            set => SetValue(LabelStyleProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        #endregion

        #region Methods

        private void _OnEntryFocusChanged(object sender, FocusEventArgs focusEventArgs)
        {
            // The label is updated before InnerFocus is raised, so handlers already see the new
            // state. The event's sender is this control, not the inner entry.
            _Update(this, null, null);
            InnerFocus?.Invoke(this, focusEventArgs);
        }

        /// <summary>
        /// Floats the placeholder into the label while the entry has focus or text, and colours the
        /// label and the entry.
        /// </summary>
        private static void _Update(BindableObject bindable, object oldValue, object newValue)
        {
            var floatingLabelEntry = (FloatingLabelEntry)bindable;
            var entry = floatingLabelEntry.Entry;
            // Focused with empty Text gives a visible label in FocusColor and no placeholder in
            // the entry. Unfocused with Text "abc" keeps the label visible, in DefaultColor.
            // Unfocused and empty hides the label and shows the placeholder inside the entry.
            var isFloating = entry.IsFocused || !string.IsNullOrEmpty(floatingLabelEntry.Text);

            floatingLabelEntry.mLabel.Text = floatingLabelEntry.EntryPlaceHolder;
            floatingLabelEntry.mLabel.IsVisible = isFloating;
            floatingLabelEntry.mLabel.TextColor = entry.IsFocused ? floatingLabelEntry.FocusColor : floatingLabelEntry.DefaultColor;
            entry.Placeholder = isFloating ? null : floatingLabelEntry.EntryPlaceHolder;
            // The entry's placeholder and text both use DefaultColor whatever the focus; only the
            // label switches to FocusColor.
            entry.PlaceholderColor = floatingLabelEntry.DefaultColor;
            entry.TextColor = floatingLabelEntry.DefaultColor;
        }

        #endregion
    }
}
