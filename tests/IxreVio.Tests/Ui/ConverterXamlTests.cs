/*
 * Checks that the home menu's bindings through App.xaml's converters follow its state, by reading
 * the built controls rather than calling the converters. The test builds the master-detail page as
 * the app's resolver does and flattens its detail into one list. It then picks out the captions,
 * icons, filter entry and modes list it needs from that list. It asserts their colors and
 * visibility before and after typing a filter and switching to the favorites group.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims;
using IxreVio.Tims.Views;
using Xamarin.Forms;
using Xunit;

namespace IxreVio.Tests.Ui
{
	/// <summary>Converters of App.xaml's resources (028 converters:, 023 coreConverters:) through the XAML that binds them.</summary>
	[Collection(HeadlessFormsCollection.Name)]
	public class ConverterXamlTests
	{
		private readonly HeadlessForms mForms;

		public ConverterXamlTests(HeadlessForms forms) { mForms = forms; }

		/// <summary>The home menu: its group tabs' captions (BooleanToGrayBlueTextColorConverter) and icons (InvertedBooleanConverter)
		/// follow the chosen group; the list of matching modes shows while a filter is typed (StringToVisibilityConverter).</summary>
		[Fact]
		public void TheHomeMenuFollowsTheChosenGroupAndTheTypedFilter()
		{
			// Same setup order as JobPageTests: registered settings, then the App, then the
			// signed-in user and customer.
			AppStartTests.Register();
			new App();
			JobPageTests.SignedInWithACustomer();
			var page = (FlyoutPage)IocServiceProvider.Current.GetInstance<IDestinationResolver>().ResolveDestination(DestinationMappings.MasterDetailPage, null).ToPage();
			var menu = _All(page.Detail).ToList();
			Label home = _Caption(menu, "HOME"), favorites = _Caption(menu, "FAVORITES");
			VisualElement homeGray = _Icon(menu, "HomeGray.svg"), homeBlue = _Icon(menu, "HomeBlue.svg"), starGray = _Icon(menu, "StarGray.svg");
			var modes = menu.OfType<ApplicationModesList>().Single();

			Assert.Equal(AppColors.BlueTims, home.TextColor);
			Assert.Equal(AppColors.Gray, favorites.TextColor);
			Assert.False(homeGray.IsVisible);
			Assert.True(homeBlue.IsVisible);
			Assert.True(starGray.IsVisible);
			Assert.False(modes.IsVisible);

			// Setting Text alone shows the modes list, with no queued work to run first.
			menu.OfType<RoundedEntry>().Single().Text = "fill";
			Assert.True(modes.IsVisible);

			// A caption's parent is its tab, whose command switches the chosen group.
			var favoritesTab = (ClickableGrid)favorites.Parent;
			favoritesTab.ExtendedCommand.Execute(favoritesTab.CommandParameter);
			// Runs whatever the command sent to the main thread before the new colors and icons
			// are checked.
			mForms.RunPending();

			Assert.Equal(AppColors.Gray, home.TextColor);
			Assert.Equal(AppColors.BlueTims, favorites.TextColor);
			Assert.True(homeGray.IsVisible);
			Assert.False(homeBlue.IsVisible);
			Assert.False(starGray.IsVisible);
			Assert.False(modes.IsVisible);
		}

		private static Label _Caption(List<Element> elements, string text) => elements.OfType<Label>().Single(label => label.Text == text);

		private static VisualElement _Icon(List<Element> elements, string file) => elements.OfType<SvgImageAdvanced>().Single(image => image.SvgFileName == file);

		/// <summary>
		/// Flattens the tree depth-first, parent first: a grid holding one label yields the grid,
		/// then the label.
		/// </summary>
		private static IEnumerable<Element> _All(Element element) =>
			new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(_All));
	}
}
