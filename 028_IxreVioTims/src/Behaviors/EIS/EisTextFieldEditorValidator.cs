using Xamarin.Forms;

namespace IxreVio.Tims.Behaviors.EIS
{
    /// <summary>
    /// Keeps a multi-line EIS field within the field's maximum length, as CUEntry's MaxCharacters
    /// does for single-line fields: an edit that makes the text too long is undone. A null, zero or
    /// negative MaxLength allows any length.
    /// </summary>
    public class EisTextFieldEditorValidator : Behavior<Editor>
    {
        public int? MaxLength { get; set; }

        protected override void OnAttachedTo(Editor editor)
        {
            base.OnAttachedTo(editor);
            editor.TextChanged += _OnTextChanged;
        }

        protected override void OnDetachingFrom(Editor editor)
        {
            editor.TextChanged -= _OnTextChanged;
            base.OnDetachingFrom(editor);
        }

        private void _OnTextChanged(object sender, TextChangedEventArgs args)
        {
            if (MaxLength > 0 && (args.NewTextValue?.Length ?? 0) > MaxLength)
            {
                ((Editor)sender).Text = args.OldTextValue;
            }
        }
    }
}
