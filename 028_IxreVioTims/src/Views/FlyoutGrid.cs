/*
 * Swaps which mode's views the grid shows when ApplicationMode changes. The handler waits one
 * second on a background task and then works on the main thread. There it resolves the old and new
 * values through MenuUserInterface.ResolveModeType and acts only when the two differ. It hides the
 * old type's sub-mode views and puts that type's view back into the grid. It then shows the new
 * type's sub-mode views and moves that type's view into CurrentMode. The three dictionaries must
 * be filled beforehand by other code.
 */
using IxreVio.Tims.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;

namespace IxreVio.Tims.Views
{
	public class FlyoutGrid : Grid
    {
		public static readonly BindableProperty ApplicationModeProperty
			= BindableProperty.Create(nameof(ApplicationMode),
				typeof(ApplicationModeType), typeof(FlyoutGrid),
				ApplicationModeType.None,
				propertyChanged: _OnApplicationModeChanged);

		public ApplicationModeType ApplicationMode
        {
            get { return (ApplicationModeType)GetValue(ApplicationModeProperty); }
            set { SetValue(ApplicationModeProperty, value); }
        }

		public ContentView CurrentMode { get; set; }

		/// <summary>
		/// Views made visible while their type is active. Every key in ModeTypeViews needs an entry
		/// here, or the indexer throws KeyNotFoundException.
		/// </summary>
		public Dictionary<ApplicationModeType, List<View>> SubModeViews = new Dictionary<ApplicationModeType, List<View>>();
		/// <summary>
		/// Item2 is the type's view, and Item1 is the position passed to AddChild when that view
		/// returns to the grid.
		/// </summary>
		public Dictionary<ApplicationModeType, System.Tuple<int, View>> ModeTypeViews = new Dictionary<ApplicationModeType, System.Tuple<int, View>>();
		/// <summary>
		/// A view that is shown while its type is inactive and hidden while it is active.
		/// </summary>
		public Dictionary<ApplicationModeType, View> ModeGroupTypeViewsWithSingleModeType = new Dictionary<ApplicationModeType, View>();

		private static void _OnApplicationModeChanged(BindableObject flyoutGrid,
			object oldApplicationMode, object newApplicationMode)
		{
			// The task is not awaited, so the setter returns before the grid changes.
			_OnApplicationModeChangedAsync(flyoutGrid, oldApplicationMode, newApplicationMode);
		}

		private static async Task _OnApplicationModeChangedAsync(BindableObject flyoutGrid,
			object oldApplicationMode, object newApplicationMode)
		{
			await Task.Run(async () => {
				// Each change schedules its own delayed update, using the old and new values
				// captured at the time of that change.
				await Task.Delay(1000);
				
				var theGrid = (FlyoutGrid) flyoutGrid;
				theGrid.ThreadCoordinator.BeginInvokeOnMainThread(() => {						
					if(theGrid.CurrentMode == null)
					{
						theGrid.CurrentMode = new ContentView();
					}

					var oldApplicationModeType = MenuUserInterface.ResolveModeType((ApplicationModeType) oldApplicationMode);
					var newApplicationModeType = MenuUserInterface.ResolveModeType((ApplicationModeType) newApplicationMode);
					// If two modes resolve to the same type, the grid is left as it is.
					if(newApplicationModeType != oldApplicationModeType)
               {
						theGrid.AddChild(theGrid.CurrentMode, 2);						

						// Remove old
						if(theGrid.ModeTypeViews.ContainsKey(oldApplicationModeType))
						{
							foreach(var oldView in theGrid.SubModeViews[oldApplicationModeType])
                     {
								oldView.IsVisible = false;
                     }

							if(theGrid.ModeGroupTypeViewsWithSingleModeType.ContainsKey(oldApplicationModeType))
							{
								theGrid.ModeGroupTypeViewsWithSingleModeType[oldApplicationModeType].IsVisible = true;
							}

							// Moves the old type's view out of CurrentMode and back to its own
							// slot.
							theGrid.AddChild(theGrid.ModeTypeViews[oldApplicationModeType].Item2, theGrid.ModeTypeViews[oldApplicationModeType].Item1, 0);
						}						

						// Add new
						if(theGrid.ModeTypeViews.ContainsKey(newApplicationModeType))
						{
							if(theGrid.ModeGroupTypeViewsWithSingleModeType.ContainsKey(newApplicationModeType))
							{
								theGrid.ModeGroupTypeViewsWithSingleModeType[newApplicationModeType].IsVisible = false;
							}

							foreach(var newView in theGrid.SubModeViews[newApplicationModeType])
                     {
								newView.IsVisible = true;
                     }

							theGrid.CurrentMode.Content = theGrid.ModeTypeViews[newApplicationModeType].Item2;
						}
               }
				});				
			});
		}

		/// <summary>
		/// Resolved on first use through LazyDependency.
		/// </summary>
		protected IThreadCoordinator ThreadCoordinator { get { return mThreadCoordinator.Value; } }
		readonly LazyDependency<IThreadCoordinator> mThreadCoordinator = new LazyDependency<IThreadCoordinator>();
	}
}
