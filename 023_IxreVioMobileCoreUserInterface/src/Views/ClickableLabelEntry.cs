/*
 * Adds a tappable text label to a floating-label entry, in the second column and first row of the
 * grid it inherits. Five bindable properties hold the label's command, visibility, style, colour
 * and text. Each property has a static change callback that copies the new value onto the one
 * private label. The constructor seeds the label with the values the properties hold at that
 * moment. The callbacks then carry every later change, whether it comes from a setter or a
 * binding.
 */
using System.Windows.Input;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.ViewModels;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class ClickableLabelEntry : FloatingLabelEntry
    {
        /// <summary>
        /// Defaults to null, so the label starts with no command; the callback casts each new value
        /// to TimsRelayCommand and hands it to the label's Command.
        /// </summary>
        public static readonly BindableProperty ClickableLabelCommandProperty = BindableProperty.Create(propertyName: nameof(ClickableLabelCommand), returnType: typeof(TimsRelayCommand), declaringType: typeof(ClickableLabelEntry), default(ICommand), propertyChanged: _LabelCommandChanged);

        public static readonly BindableProperty ClickableLabelIsVisibleProperty = BindableProperty.Create(propertyName: nameof(ClickableLabelIsVisible), returnType: typeof(bool), declaringType: typeof(ClickableLabelEntry), true, propertyChanged: _LabelIsVisibleChanged);

        /// <summary>
        /// The default is the shared AppStyles.Size16TextStyle instance, so every entry that never
        /// sets this property gives its label that same Style object.
        /// </summary>
        public static readonly BindableProperty ClickableLabelStyleProperty = BindableProperty.Create(propertyName: nameof(ClickableLabelStyle), returnType: typeof(Style), declaringType: typeof(ClickableLabelEntry), AppStyles.Size16TextStyle, propertyChanged: _LabelStyleChanged);

        public static readonly BindableProperty ClickableLabelTextColorProperty = BindableProperty.Create(propertyName: nameof(ClickableLabelTextColor), returnType: typeof(Color), declaringType: typeof(ClickableLabelEntry), AppColors.OrangeTims, propertyChanged: _LabelColorChanged);

        /// <summary>
        /// Defaults to the empty string; callbacks run only when a value changes, so setting an
        /// empty string on a new entry leaves the label showing the placeholder text assigned in
        /// the constructor.
        /// </summary>
        public static readonly BindableProperty ClickableLabelTextProperty = BindableProperty.Create(propertyName: nameof(ClickableLabelText), returnType: typeof(string), declaringType: typeof(ClickableLabelEntry), string.Empty, propertyChanged: _LabelTextChanged);

        /// <summary>
        /// Created once in the constructor and never replaced; each change callback writes straight
        /// into it without a null check.
        /// </summary>
        private readonly ClickableLabelSimple mClickableLabel;

        public ClickableLabelEntry()
        {
            // Seeds the label from the current property values, because defaults that never change
            // raise no callback; the text comes from the base class's EntryPlaceHolder rather than
            // from ClickableLabelText.
            mClickableLabel = new ClickableLabelSimple
            {
                Text = EntryPlaceHolder,
                TextColor = ClickableLabelTextColor,
                IsVisible = ClickableLabelIsVisible,
                Style = ClickableLabelStyle,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 5, 0),
                Command = ClickableLabelCommand,
                AutomationId = "ClickableLabelEntryClickableLabelSimple"
            };

            // add clickable label to second column first row in grid
            this.AddChild(mClickableLabel, 1, 0, 1, 1);
        }

        public TimsRelayCommand ClickableLabelCommand
        {
            get => (TimsRelayCommand) GetValue(ClickableLabelCommandProperty);
            set => SetValue(ClickableLabelCommandProperty, value);
        }

        public bool ClickableLabelIsVisible
        {
            get => (bool) GetValue(ClickableLabelIsVisibleProperty);
            set => SetValue(ClickableLabelIsVisibleProperty, value);
        }

        public Style ClickableLabelStyle
        {
            get => (Style) GetValue(ClickableLabelStyleProperty);
            set => SetValue(ClickableLabelStyleProperty, value);
        }

        public string ClickableLabelText
        {
            get => GetValue(ClickableLabelTextProperty).ToString();
            set => SetValue(ClickableLabelTextProperty, value);
        }

        public Color ClickableLabelTextColor
        {
            get => (Color) GetValue(ClickableLabelTextColorProperty);
            set => SetValue(ClickableLabelTextColorProperty, value);
        }

        /// <summary>
        /// Each callback below first checks that the target is a ClickableLabelEntry, then casts
        /// the new value and assigns it to the matching member of the private label.
        /// </summary>
        private static void _LabelColorChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableLabelEntry entry)
                entry.mClickableLabel.TextColor = (Color) newvalue;
        }

        private static void _LabelCommandChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableLabelEntry entry)
                entry.mClickableLabel.Command = (TimsRelayCommand) newvalue;
        }

        private static void _LabelIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableLabelEntry entry)
                entry.mClickableLabel.IsVisible = (bool) newvalue;
        }

        private static void _LabelStyleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableLabelEntry entry)
                entry.mClickableLabel.Style = (Style) newvalue;
        }

        /// <summary>
        /// Null-conditional ToString lets a null text clear the label instead of throwing.
        /// </summary>
        private static void _LabelTextChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableLabelEntry entry)
                entry.mClickableLabel.Text = newvalue?.ToString();
        }
    }
}
