/*
 * Serves as a base for master (menu) pages. It keeps the signed-in user name read from local
 * settings, a presented flag for binding, and a settings command guarded by the action lock
 * coordinator. UnlockActions releases every action lock registered under this page's name.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Settings.Contracts;
using GalaSoft.MvvmLight;

namespace IxreVio.Tims.ViewModels
{
    public abstract class BaseMasterPageViewModel : BasePageViewModel
    {
        private readonly LazyDependency<ILocalSettings> mLocalSettings =
            new LazyDependency<ILocalSettings>();

        private bool mIsPresented;

        private TimsRelayCommand mSettingsCommand;

        public BaseMasterPageViewModel()
        {
            // Local settings are resolved lazily on first use, here in the constructor. Username
            // is copied once and does not follow later changes to the setting.
            Username = LocalSettings.UserName;
        }

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        public bool IsPresented
        {
            get { return mIsPresented; }
            // Set raises a property change only when the value actually changes.
            set { Set(ref mIsPresented, value); }
        }

        public TimsRelayCommand SettingsCommand
        {
            get
            {
                // The command is built on first access and then cached. The lambda can safely read
                // mSettingsCommand.Name because it runs only on execution, after the field has
                // been assigned.
                return mSettingsCommand ?? (
                    mSettingsCommand = new TimsRelayCommand(() =>
                    {
                        // The lock is keyed by a URI built from the command name. If the
                        // coordinator refuses, the tap does nothing.
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSettingsCommand.Name)))
                        {
                            ShowMenu();
                            NavigateForward(DestinationMappings.SettingsPage);
                        }
                    }));
            }
        }

        public string Username { get; set; }

        public void UnlockActions()
        {
            var pageName = GetName().NullTrim();

            // If the name is null or empty after NullTrim, no unlock is attempted.
            if (!string.IsNullOrEmpty(pageName))
            {
                ActionLockCoordinator.UnlockAllActions(pageName);
            }
        }
    }
}
