/*
 * Picks the default physical inventory location from the stored location list and saves it to the
 * user configuration. When no default is set yet, the back icon is hidden and the page's default
 * command is locked when it appears. A prompt is shown once the interface is ready, and the lock
 * is then released after a delay. Selecting a location stores its code, persists the configuration
 * under the current user's key and returns the location to the previous page.
 */
using System;
using System.Linq;
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.ViewModels
{

  public class PhysicalInventoryLocationListPageViewModel : BaseLocationListPageViewModel
  {
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Public Methods
    public override void Initialize(Location selectedLocation)
    {
      if (String.IsNullOrEmpty(StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation))
      {
        // Without a saved default there is nowhere sensible to go back to, so the user must pick a
        // location first.
        ShowBackIcon = false;
      }

      // Physical inventory currently only deals with database file types
      mDatabaseLocations = LocationDataAccess.SelectAll().ToArray();

      base.Initialize(selectedLocation);
    }

    public override void OnPageAppearing()
    {
      base.OnPageAppearing();
      if (String.IsNullOrEmpty(StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation))
      {
        // Locked here and unlocked in OnUserInterfaceReadyForInteraction, so this lock lasts only
        // until the page is ready.
        ActionLockCoordinator.LockAction(BuildActionUri(CoreConstants.DEFAULT_TIMS_RELAY_COMMAND_NAME));
      }
    }

    public override void OnUserInterfaceReadyForInteraction()
    {
      if (String.IsNullOrEmpty(StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation))
      {
        DialogManager.Show(new DialogMessage()
        {
         Title = "Physical Inventory Location",
         Message = "Choose your default physical inventory location",
         ButtonAcceptText = "OK"
        });
      }
      // Runs whether or not the prompt was shown.
      ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(CoreConstants.DEFAULT_TIMS_RELAY_COMMAND_NAME));
    }

    #endregion Public Methods
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Protected Properties
    protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;
    protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

    #endregion Protected Properties
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Protected Methods

    protected override void ItemSelectedAction()
    {
      if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
      {
        // The code is written into the configuration before it is persisted, so the saved copy
        // already holds the new location.
        StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation = SelectedViewModel.Location.LocationCode;
        // The configuration is saved under a key built from the signed-in user's name, one entry
        // per user.
        ApplicationDataAccess.Insert(ApplicationDataAccess.BuildUserConfigKey(ViewModelHelper.LocalSettings.UserName), StaticConfiguration.UserConfiguration);
        Back(SelectedViewModel.Location);
      }
    }

    #endregion Protected Methods
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Variables
    readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
    readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();
    #endregion Variables
  }

}
