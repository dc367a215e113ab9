/*
 * Removes focus from a view when the page containing it disappears. On each focus, the behavior
 * walks up the view's parents to the nearest Page and subscribes to its Disappearing event, which
 * unfocuses the stored view. One instance serves one view, since the view and the page are kept in
 * fields.
 */
using System;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Behaviors
{
    public class UnfocusOnPageDisappearing : Behavior<View>
    {
        Page mPage;
        View mView;

        void _OnPageDisappearing(
            object sender, 
            EventArgs eventArgs)
        {
            mView.Unfocus();
        }
        void _OnViewFocused(
            object sender,
            EventArgs eventArgs)
        {
            // The page is looked up at focus time, not on attach, so the view only needs to be
            // inside a page once it gains focus; mPage keeps the last page found.
            Element parentElement = mView.Parent;
            while (parentElement != null && !(parentElement is Page))
            {
                parentElement = parentElement.Parent;
            }
            mPage = parentElement as Page;
            if (mPage != null)
            {
                mPage.Disappearing += _OnPageDisappearing;
            }
        }
        protected override void OnAttachedTo(View view)
        {
            base.OnAttachedTo(view);
            mView = view;
            view.Focused += _OnViewFocused;
        }
        protected override void OnDetachingFrom(View view)
        {
            if (mPage != null)
            {
                mPage.Disappearing -= _OnPageDisappearing;
            }
            view.Focused -= _OnViewFocused;
            base.OnDetachingFrom(view);
        }
    }
}
