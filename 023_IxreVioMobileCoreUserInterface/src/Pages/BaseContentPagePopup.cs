/*
 * Page base that wraps its content in a RelativeLayout. On top of the content it stacks a dimming
 * BoxView and the popups from PopupViews, all sized to the parent. Subclasses fill PopupViews
 * before assigning PageContent, which is the ContentProperty, so markup content is routed there.
 * Setting PopupPageViewModel gives the view model TogglePopup, which shows or hides a popup
 * together with the overlay, and the back button is absorbed while the overlay is visible.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    /// <summary>
    /// When adding a popup view to this page, you will need to do the following:
    /// Add a private popup view and public popup view model.
    /// Populate your VM instance when initializing the page's DataContext (normally at the bottom of this ctor).
    /// In DataContext_Set add/initialize your private view object (often populated with the then-set ViewModel instance you added above.
    /// </summary>

    [ContentProperty("PageContent")]
    public abstract class BaseContentPagePopup : BaseContentPage
    {
        #region Internal Members
        
        /// <summary>
        /// After PageContent is set, this holds the RelativeLayout, not the view that was assigned.
        /// </summary>
        View                            mPageContent;
        IPopupPageViewModel             mPopupPageViewModel;
        BoxView                         mBoxView;
        /// <summary>
        /// The view actually passed to the PageContent setter.
        /// </summary>
        View                            mPrimaryPageContent;

        #endregion

        #region Construction & Destruction

        protected BaseContentPagePopup()
        {
            // Starts empty. Popups must be added before PageContent is set, because the setter
            // adds only the popups present at that moment.
            PopupViews                  = new Dictionary<PopupType, BasePopup>();
        }        


        #endregion

        #region Public Properties & Events

        //---------------------------------------//
        public View                     PageContent
        {
            get
            {
                return mPageContent;
            }

            set
            {
                if (RelativeLayout is null)
                {
                    // An existing layout is reused, so assigning PageContent again adds views to
                    // that layout instead of replacing the earlier ones.
                    RelativeLayout      = new RelativeLayout();
                }
                mPrimaryPageContent     = value;
                _AddViewToLayout(mPrimaryPageContent);

                // For now, run through any given popups and create boxview & add each.
                if (PopupViews != null && PopupViews.Any())
                {
                    // The overlay and popups are created only when at least one popup exists;
                    // otherwise mBoxView stays null. Views are added in order (content, then the
                    // half-transparent overlay, then the popups), so each later layer draws above
                    // the earlier ones.
                    mBoxView                    = new BoxView()
                                                    {
                                                        HorizontalOptions       = LayoutOptions.FillAndExpand,
                                                        VerticalOptions         = LayoutOptions.FillAndExpand,
                                                        BackgroundColor         = new Color(0, 0, 0, 0.5),
                                                        IsEnabled               = false,
                                                        IsVisible               = false
                                                    };
                    _AddViewToLayout(mBoxView);

                    foreach (KeyValuePair<PopupType, BasePopup> popup in PopupViews)
                    {
                        popup.Value.IsVisible                           = false;
                        popup.Value.HorizontalOptions                   = LayoutOptions.Center;
                        popup.Value.VerticalOptions                     = LayoutOptions.Center;
                        popup.Value.Margin                              = new Thickness(0, 0, 0, 150); // Bring the popup up a bit (not perfectly centered vertically)
                        _AddViewToLayout(popup.Value);
                    }
                }

                mPageContent            = RelativeLayout;
                Content                 = mPageContent;
            }
        }

        //---------------------------------------//
        public virtual IPopupPageViewModel PopupPageViewModel
        {
            get
            {
                return mPopupPageViewModel;
            }

            set
            {
                mPopupPageViewModel                 = value;
                // The value must not be null, since it is dereferenced right away. The view model
                // then gets this page's TogglePopup, so its calls reach the popups.
                mPopupPageViewModel.TogglePopup     = TogglePopup;
            }
        }

        //---------------------------------------//
        public Dictionary<PopupType, BasePopup> PopupViews                  { get; set; }

        //---------------------------------------//
        public RelativeLayout           RelativeLayout                      { get; set; }

        #endregion

        #region Internal Helpers

        void                            _AddViewToLayout(View view)
        {
            // Every layer is given the parent's position and size, so the content, overlay and
            // popups all cover the same area.
            RelativeLayout.Children.Add(view,
                                        Constraint.RelativeToParent((RelativeLayout parent) => { return parent.X; }),
                                        Constraint.RelativeToParent((RelativeLayout parent) => { return parent.Y; }),
                                        Constraint.RelativeToParent((RelativeLayout parent) => { return parent.Width; }),
                                        Constraint.RelativeToParent((RelativeLayout parent) => { return parent.Height; }));
        }

        #endregion

        #region Frameworks / Overrides

        //---------------------------------------//
        protected override bool         OnBackButtonPressed()
        {
            bool        canContinueBack             = true;

            // While the overlay is visible, true is returned so the press is absorbed; otherwise
            // the base page's back logic decides.
            if (mBoxView == null || mBoxView.IsVisible == false)
                canContinueBack         = base.OnBackButtonPressed();

            return canContinueBack;
        }

        //---------------------------------------//
        protected virtual void          TogglePopup(PopupType? popupKey, bool showPopup)
        {
            // A non-null key toggles that popup together with the overlay, and an unknown key does
            // nothing. A null key with showPopup false hides every popup and the overlay, while a
            // null key with showPopup true does nothing.
            if (popupKey != null)
            {
                // This branch uses mBoxView, which exists only if popups were present when
                // PageContent was set.
                if (PopupViews.TryGetValue((PopupType)popupKey, out BasePopup popup))
                {
                    if (!showPopup)
                    {
                        // Fields are unfocused only when the popup is being hidden.
                        popup.UnfocusFields();
                    }

                    // Toggle BoxView first (which is used to darken the background)
                    mBoxView.IsVisible      = showPopup;
                    mBoxView.IsEnabled      = showPopup;

                    // Toggle associated popup display settings
                    popup.IsVisible         = showPopup;
                }
            }
            else if(showPopup == false)
            {
                // All popups are unfocused and hidden, whatever their current state.
                foreach(BasePopup popup in PopupViews.Values)
                {
                    popup.UnfocusFields();
                    popup.IsVisible         = false;
                }

                // Toggle BoxView first (which is used to darken the background)
                mBoxView.IsVisible          = false;
                mBoxView.IsEnabled          = false;
            }            
        }

        #endregion
    }
}
