/*
 * Forces the text of a NavBarSearchBar to uppercase on every change by rewriting it from the
 * TextChanged handler. Null new text is ignored.
 */
using IxreVio.MobileCore.UserInterface.Views;
using System;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Behaviors
{
    public class UppercaseNavBarSearchBarBehavior 
        : Behavior<NavBarSearchBar>
    {
        static void _OnTextChanged(
            object sender,
            TextChangedEventArgs textChangedEventArgs)
        {
            if (sender is NavBarSearchBar entry
                && textChangedEventArgs.NewTextValue != null)
            {
                var value = textChangedEventArgs.NewTextValue.ToUpper();
                // Writing Text raises TextChanged again; the second pass finds the text already
                // uppercase and stops here.
                if (!string.Equals(entry.Text, value))
                {
                    entry.Text = value;
                }
            }
        }
        protected override void OnAttachedTo(NavBarSearchBar entry)
        {
            entry.TextChanged += _OnTextChanged;
            base.OnAttachedTo(entry);
        }
        protected override void OnDetachingFrom(NavBarSearchBar entry)
        {
            entry.TextChanged -= _OnTextChanged;
            base.OnDetachingFrom(entry);
        }
    }
}
