/*
 * Builds a grid of on/off switches, one per note category view model, each beside a label showing
 * the category's Code. Assigning NoteCategories runs _NoteCategoriesChanged, which calls
 * AddCategories to rebuild the children. Each switch's IsToggled is bound to its category's
 * IsTiedToNote, and every toggle invokes the shared ToggledNoteCategoryAction callback.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.ViewModels.Note;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class NoteCategorySwitchView : Grid
    {
        /// <summary>
        /// The change callback rebuilds the grid when a value is assigned; the default null adds no
        /// categories.
        /// </summary>
        public static readonly BindableProperty NoteCategoriesProperty = BindableProperty.Create("NoteCategories", 
        typeof(IEnumerable<NoteCategoryViewModel>), typeof(NoteCategorySwitchView), null, BindingMode.OneTime, null, _NoteCategoriesChanged);

        /// <summary>
        /// Takes no arguments, so a handler cannot tell which category changed and must read
        /// IsTiedToNote from the view models.
        /// </summary>
        public static readonly BindableProperty ToggledNoteCategoryActionProperty = BindableProperty.Create("ToggledNoteCategoryAction", 
        typeof(Action), typeof(NoteCategorySwitchView), null, BindingMode.OneTime);

        public NoteCategorySwitchView()
        {
            this.RowSpacing = 0;
            this.ColumnSpacing = 0;
        }

        public IEnumerable<NoteCategoryViewModel> NoteCategories
        {
            get => (IEnumerable<NoteCategoryViewModel>)GetValue(NoteCategoriesProperty);
            set => SetValue(NoteCategoriesProperty, value);
        }

        public Action ToggledNoteCategoryAction
        {
            get => (Action)GetValue(ToggledNoteCategoryActionProperty);
            set => SetValue(ToggledNoteCategoryActionProperty, value);
        }

        public void AddCategories(IEnumerable<NoteCategoryViewModel> categoryViewModels)
        {
            // Clearing first makes repeated calls replace the earlier switches instead of
            // appending to them.
            this.Children.Clear();
            this.RowDefinitions = new RowDefinitionCollection();
            var counter = 0;
            foreach (var categoryViewModel in categoryViewModels)
            {
                var label = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = categoryViewModel.Code
                };
                label.Style = AppStyles.Size17TextStyle;

                var hSwitch = new YesNoSwitch
                {
                    BindingContext = categoryViewModel,
                    VerticalOptions = LayoutOptions.Center
                };
                hSwitch.SetBinding(Switch.IsToggledProperty, "IsTiedToNote");
                // The property is read when the toggle happens, so a later-assigned action still
                // applies to existing switches; a null action is skipped.
                hSwitch.Toggled += (sender, args) =>
                {
                    this.ToggledNoteCategoryAction?.Invoke();
                };
                // counter gives each category its own index, so three categories are placed at 0,
                // 1 and 2.
                this.AddChild(new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = {hSwitch, label}
                }, counter, 0);

                counter += 1;
            }
        }

        static void _NoteCategoriesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null or a value of another type leaves the current children unchanged.
            if (!(newValue is IEnumerable<NoteCategoryViewModel> categoryViewModels))
            {
                return;
            }
            if (bindable is NoteCategorySwitchView noteCategorySwitchView)
            {
                noteCategorySwitchView.AddCategories(categoryViewModels);
            }
            
        }
    }
}
