/*
 * Builds a fixed list of three permission rows (camera, location, phone), each carrying its
 * current grant state from the permission coordinator, and lets the user request a selected
 * permission or open the app's settings. The constructor starts the load, and PermissionsList is
 * assigned later by LoadPermissions, which raises the change notification once all three checks
 * are done. Each command runs only when ActionLockCoordinator allows its action URI, which is
 * built from the command's name, and unlocks that URI with a delay after its work. Selecting a row
 * requests that permission, records the answer on the row and clears the selection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Interfaces.Permission;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.ViewModels
{
    public class PermissionsPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        private TimsRelayCommand mLoadPermissionCommand;
        private TimsRelayCommand mSelectedPermissionCommand;
        private TimsRelayCommand mSettingsCommand;

        private readonly LazyDependency<IPermissionCoordinator> mPermissionCoordinator =
            new LazyDependency<IPermissionCoordinator>();

        public PermissionsPageViewModel()
        {
            // Nothing here waits for the load to finish, so PermissionsList stays null until the
            // awaited permission checks inside LoadPermissions complete.
            LoadPermissionCommand.Execute(null);
        }

        public TimsRelayCommand LoadPermissionCommand =>
            mLoadPermissionCommand ?? (mLoadPermissionCommand = new TimsRelayCommand(async () =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mLoadPermissionCommand.Name)))
                {
                    // The unlock below runs only after the awaited load returns.
                    await LoadPermissions();
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mLoadPermissionCommand.Name));
                }
            }));

        public override string PageTitle => "Permissions";
        public PermissionViewModel PermissionSelected { get; set; }
        public List<PermissionViewModel> PermissionsList { get; set; }

        public TimsRelayCommand SelectedPermissionCommand =>
            mSelectedPermissionCommand ?? (mSelectedPermissionCommand = new TimsRelayCommand(async () =>
            {
                if (PermissionSelected != null &&
                    ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectedPermissionCommand.Name)))
                {
                    // Both branches store the returned grant state on the selected row and clear
                    // PermissionSelected, so the next run of this command does nothing until a new
                    // row is selected.
                    var isGranted = await PermissionCoordinator.CheckPermissionAndRequest(PermissionSelected.Permission);

                    if (isGranted)
                    {
                        PermissionSelected.IsGranted = true;
                        PermissionSelected = null;
                    }
                    else
                    {
                        PermissionSelected.IsGranted = false;
                        PermissionSelected = null;
                    }

                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSelectedPermissionCommand.Name));
                }
            }));

        public TimsRelayCommand SettingsCommand => mSettingsCommand ?? (mSettingsCommand = new TimsRelayCommand(async () =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSettingsCommand.Name)))
            {
                PermissionCoordinator.OpenAppSettings();
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSettingsCommand.Name));
            }
        }));
        
        protected IPermissionCoordinator PermissionCoordinator => mPermissionCoordinator.Value;

        /// <summary>
        /// The name and description are fixed labels, but IsGranted comes from an awaited
        /// CheckPermission call, so it shows the grant state at load time.
        /// </summary>
        public async Task<PermissionViewModel> CreatePermission(Permissions permission, string name, string description)
        {
            var permissionViewModel = new PermissionViewModel();
            permissionViewModel.Permission = permission;
            permissionViewModel.Name = name;
            permissionViewModel.Description = description;
            var allowed = await PermissionCoordinator.CheckPermission(permission);
            permissionViewModel.IsGranted = allowed;

            return permissionViewModel;
        }

        public async Task LoadPermissions()
        {
            // The three CreatePermission calls are awaited one after another in list order. The
            // list is assigned only after all three have finished, so a binding sees either the
            // old list or the complete new one.
            PermissionsList = new List<PermissionViewModel>
            {
                await CreatePermission(Permissions.Camera, "Camera",
                    "Application needs camera access to scan barcodes"),
                await CreatePermission(Permissions.Location, "Location",
                    "Application needs location access to capture the geolocation for cylinders"),
                await CreatePermission(Permissions.Phone, "Phone",
                    "Application needs phone access to register the device")
            };
            RaisePropertyChanged(() => PermissionsList);
        }
    }
}
