using IxreVio.Tims.Models;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
	/// <summary>
	/// Shows the group of modes for the chosen mode type, and swaps its whole content whenever that
	/// type changes.
	/// </summary>
	public class ApplicationModesMenu : ContentView
    {
		public static readonly BindableProperty MobileModeTypeProperty
			= BindableProperty.Create(nameof(MobileModeType),
				typeof(ApplicationModeGroupType), typeof(ApplicationModesMenu),
				propertyChanged: _OnMobileModeTypeChanged);

		public ApplicationModeGroupType MobileModeType
        {
            get { return (ApplicationModeGroupType)GetValue(MobileModeTypeProperty); }
            set { SetValue(MobileModeTypeProperty, value); }
        }

		/// <summary>
		/// None gets an empty grid, and Favorites gets a freshly built page. Every other type reuses
		/// a shared grid from the lookup, so that type must have an entry there.
		/// </summary>
		private static void _OnMobileModeTypeChanged(BindableObject applicationModesMenu,
			object oldMobileModeType, object newMobileModeType)
		{
			var theMenu = applicationModesMenu as ApplicationModesMenu;

			var newApplicationModeGroupType = (ApplicationModeGroupType) newMobileModeType;

			if (newApplicationModeGroupType == ApplicationModeGroupType.None)
				theMenu.Content = new Grid();

			else if (newApplicationModeGroupType == ApplicationModeGroupType.Favorites)
				theMenu.Content = MenuBuilder.BuildDynamicGroupPage(newApplicationModeGroupType);

			else
				theMenu.Content = MenuUserInterface.ApplicationModeGroupTypeGrids[newApplicationModeGroupType];
		}
	}
}
