/*
 * Builds a three-column navigation bar. Most children bind by path to the page's BindingContext,
 * and a few bind to the bar's own properties through source: this. The back and menu icons share
 * the first cell. The search bar and title label share the middle cell, with IsSearchBarVisible
 * deciding which is shown. The right-side text and the page's right icon share the last cell. In
 * the shared icon cells, the page's visibility flags decide what appears, and the bar never hides
 * one child because another is visible. AutoSizePlaceholderText is passed straight to the search
 * bar from its change callback.
 */
using System.Windows.Input;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// The navigation bar of the list and scanning pages: the back or menu icon, then a search bar
    /// that edits the page's FilterText and runs its SearchCommand (or the page title while the
    /// search bar is hidden), then an optional tappable text on the right.
    /// </summary>
    public class StandardSearchableNavigationBar : Grid
    {
        #region Bindable Properties

        /// <summary>
        /// The callback writes to mSearchBar and runs only when the value changes. Until then, the
        /// search bar keeps its own setting.
        /// </summary>
        public static readonly BindableProperty AutoSizePlaceholderTextProperty =
            BindableProperty.Create(nameof(AutoSizePlaceholderText), typeof(bool), typeof(StandardSearchableNavigationBar), false,
                propertyChanged: (bindable, oldValue, newValue) => ((StandardSearchableNavigationBar)bindable).mSearchBar.AutoSizePlaceholderText = (bool)newValue);

        /// <summary>
        /// The search bar binds to this flag directly, and the title label binds to it through
        /// InvertedBooleanConverter.
        /// </summary>
        public static readonly BindableProperty IsSearchBarVisibleProperty =
            BindableProperty.Create(nameof(IsSearchBarVisible), typeof(bool), typeof(StandardSearchableNavigationBar), true);

        public static readonly BindableProperty RightSideTextCommandProperty =
            BindableProperty.Create(nameof(RightSideTextCommand), typeof(ICommand), typeof(StandardSearchableNavigationBar));

        public static readonly BindableProperty RightSideTextProperty =
            BindableProperty.Create(nameof(RightSideText), typeof(string), typeof(StandardSearchableNavigationBar));

        /// <summary>
        /// Which search toggle the page offers beside this bar; kept for the page to read.
        /// </summary>
        public static readonly BindableProperty ToggleGridTypeProperty =
            BindableProperty.Create(nameof(ToggleGridType), typeof(ToggleGridType), typeof(StandardSearchableNavigationBar), ToggleGridType.None);

        #endregion

        private readonly NavBarSearchBar mSearchBar;

        public StandardSearchableNavigationBar()
        {
            BackgroundColor = AppColors.NavigationBarColor;
            Padding = new Thickness(0, 5);
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                FormsExtension.AutoColumn(),
                new ColumnDefinition { Width = GridLength.Star },
                FormsExtension.AutoColumn()
            };

            // The back and menu icons sit in the same cell, and the page's ShowBackIcon and
            // ShowMenuIcon flags choose which one appears. If both are true, the icons overlap.
            this.AddChild(_CreateIcon("NavigateBackWhite.svg", "BackCommand", "ShowBackIcon"), 0, 0);
            this.AddChild(_CreateIcon("MenuWhite.svg", "NavBarIconCommand", "ShowMenuIcon"), 0, 0);

            mSearchBar = new NavBarSearchBar { BackgroundColor = AppColors.White };
            // TwoWay, so typing writes FilterText back to the page's view model, and the page can
            // also preset or clear the text.
            mSearchBar.SetBinding(SearchBar.TextProperty, "FilterText", BindingMode.TwoWay);
            mSearchBar.SetBinding(SearchBar.PlaceholderProperty, "SearchBarPlaceholderText");
            mSearchBar.SetBinding(SearchBar.SearchCommandProperty, "SearchCommand");
            // source: this reads the bar's own property rather than the page's BindingContext,
            // which the three bindings above use.
            mSearchBar.SetBinding(IsVisibleProperty, new Binding(nameof(IsSearchBarVisible), source: this));
            this.AddChild(mSearchBar, 0, 1);

            var titleLabel = new Label
            {
                TextColor = AppColors.White,
                Style = AppStyles.Size19TextStyle,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            titleLabel.SetBinding(Label.TextProperty, "PageTitle");
            // Same source as the search bar's visibility, passed through InvertedBooleanConverter,
            // so the page title is tied to the same switch.
            titleLabel.SetBinding(IsVisibleProperty, new Binding(nameof(IsSearchBarVisible), source: this, converter: new Converters.InvertedBooleanConverter()));
            this.AddChild(titleLabel, 0, 1);

            var rightSideLabel = new Label
            {
                TextColor = AppColors.White,
                Style = AppStyles.Size14TextStyle,
                Margin = new Thickness(5),
                VerticalOptions = LayoutOptions.Center
            };
            // The right-side text and its tap command come from the bar's own properties, set
            // wherever the bar is placed, not from the page's view model.
            rightSideLabel.SetBinding(Label.TextProperty, new Binding(nameof(RightSideText), source: this));
            var rightSideTap = new TapGestureRecognizer();
            rightSideTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(RightSideTextCommand), source: this));
            rightSideLabel.GestureRecognizers.Add(rightSideTap);
            this.AddChild(rightSideLabel, 0, 2);

            // The page's own right icon (its image, command and visibility), as on StandardNavigationBarGrid.
            var rightIcon = _CreateIcon(null, "RightNavBarIconCommand", "ShowRightNavBarIcon");
            // Passing null as the file name leaves the image to the page's RightNavBarImageSource
            // binding. Children[0] is the SvgImageAdvanced that _CreateIcon adds.
            rightIcon.Children[0].SetBinding(SvgImageAdvanced.SvgFileNameProperty, "RightNavBarImageSource");
            this.AddChild(rightIcon, 0, 2);
        }

        #region Properties

        public bool AutoSizePlaceholderText
        {
            get => (bool)GetValue(AutoSizePlaceholderTextProperty);
            set => SetValue(AutoSizePlaceholderTextProperty, value);
        }

        public bool IsSearchBarVisible
        {
            get => (bool)GetValue(IsSearchBarVisibleProperty);
            set => SetValue(IsSearchBarVisibleProperty, value);
        }

        public string RightSideText
        {
            get => (string)GetValue(RightSideTextProperty);
            set => SetValue(RightSideTextProperty, value);
        }

        public ICommand RightSideTextCommand
        {
            get => (ICommand)GetValue(RightSideTextCommandProperty);
            set => SetValue(RightSideTextCommandProperty, value);
        }

        public ToggleGridType ToggleGridType
        {
            get => (ToggleGridType)GetValue(ToggleGridTypeProperty);
            set => SetValue(ToggleGridTypeProperty, value);
        }

        #endregion

        /// <summary>
        /// A white icon bound to the page's command and visibility flag, as on StandardNavigationBarGrid.
        /// </summary>
        private static ClickableGrid _CreateIcon(string svgFileName, string commandPath, string isVisiblePath)
        {
            // The padding widens the tap area around the 25-unit icon.
            var icon = new ClickableGrid { Padding = 5 };
            icon.SetBinding(ClickableGrid.CommandProperty, commandPath);
            icon.SetBinding(IsVisibleProperty, isVisiblePath);
            // InputTransparent lets taps on the image pass through to the ClickableGrid, which
            // runs the bound command.
            icon.AddChild(new SvgImageAdvanced
            {
                SvgFileName = svgFileName,
                ImageHeightWidth = AppStyles.DeviceIconSize25,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true
            }, 0, 0);
            return icon;
        }
    }
}
