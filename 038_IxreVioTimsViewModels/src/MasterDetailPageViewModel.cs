/*
 * Keeps the state of the master page: the current application mode and the sub-mode, a label for
 * the application salesperson, and four search flags passed on to a QuickOrderPageViewModel. The
 * salesperson list is read again from ISalespersonDataAccess at construction, on RegisterMessages,
 * on each UpdateSalespersonMessage, and through the callback handed to the salesperson page, and
 * each read raises Salesperson. ChangeModeCommand writes the chosen sub-mode into LocalSettings
 * and then broadcasts a ChangeModeMessage. The search flags act only when QuickOrderPageViewModel
 * has been assigned, and RaiseSearchOptionProperties must be called for bound views to pick up
 * changes made there.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.Tims.ViewModels
{
    public class MasterDetailPageViewModel : BaseMasterPageViewModel
    {
        #region Private Fields
        /// <summary>
        /// Resolved on first use, through SalespersonDataAccess, so the constructor's call to
        /// _UpdateSalespersons is the point where the dependency is first needed.
        /// </summary>
        private readonly LazyDependency<ISalespersonDataAccess> mSalespersonDataAccess = new LazyDependency<ISalespersonDataAccess>();
        private ApplicationModeType mAppMode;
        private TimsRelayCommand<object> mChangeModeCommand;
        private TimsRelayCommand mChangeSalespersonCommand;
        private TimsRelayCommand mHomeCommand;
        private int mUsernameTapCount = 0;
        /// <summary>
        /// Tap count at which IsConfigurationVisible becomes true; it stays true for any count
        /// above this.
        /// </summary>
        private const int USERNAME_TAP_THRESHOLD = 5;

        /// <summary>
        /// Null until _UpdateSalespersons has run; the Salesperson getter treats null the same as a
        /// list with no application salesperson.
        /// </summary>
        private List<Salesperson> mSalespersons;

        #endregion Private Fields

        #region Public Constructors

        public MasterDetailPageViewModel()
            : base()
        {
            // Loads the salesperson list before Salesperson is first read; while none is marked as
            // the application salesperson, Salesperson reads "No salesperson".
            _UpdateSalespersons();

            // Read once here, so later changes to StaticConfiguration are not reflected unless the
            // property is set again.
            IsAcmConfigured = StaticConfiguration.Application.IsAcmConfigured;

            // Also serves as the can-execute predicate of ChangeSalespersonCommand.
            CanChangeSalesperson = StaticConfiguration.Application.CanSearchAllCustomers;
        }

        #endregion Public Constructors

        #region Protected Properties

        protected ISalespersonDataAccess SalespersonDataAccess => mSalespersonDataAccess.Value;

        #endregion Protected Properties

        #region Public Properties

        /// <summary>
        /// Has no field of its own and raises no change by itself, so ChangeModeCommand raises it
        /// after writing LocalSettings.
        /// </summary>
        public ApplicationSubModeType ApplicationSubMode => LocalSettings.ApplicationSubModeType;

        public ApplicationModeType AppMode
        {
            get { return mAppMode; }
            set
            {
                // DisplayQuickOrderSearch and DisplayMenuOptions are computed from AppMode and
                // have no setters, so their changes are raised here; without this, bound views
                // would keep stale values after a mode switch.
                Set(nameof(AppMode), ref mAppMode, value, false);
                RaisePropertyChanged(() => AppMode);
                RaisePropertyChanged(() => DisplayQuickOrderSearch);
                RaisePropertyChanged(() => DisplayMenuOptions);
            }
        }

        public bool CanChangeSalesperson { get; set; }

        public Action<ApplicationModeType> ChangeModeAction { get; set; }

        public TimsRelayCommand<object> ChangeModeCommand
        {
            get
            {
                // Created once and cached. The parameter must be a ChangeModeModel, or the cast
                // inside throws. The work is queued on the main thread, and the lock is released
                // with a delay right after queuing, not after the queued work runs.
                return mChangeModeCommand
                    ?? (mChangeModeCommand = new TimsRelayCommand<object>(model =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeModeCommand.Name)))
                        {
                            ThreadCoordinator.BeginInvokeOnMainThread(() =>
                            {
                                var changeModeModel = (ChangeModeModel)model;

                                LocalSettings.ApplicationSubModeType = changeModeModel.ApplicationSubModeType;

                                RaisePropertyChanged(() => ApplicationSubMode);

                                // ResetDetailPage is set so that receivers of the message know the
                                // detail page should be reset along with the mode change.
                                Messenger.Send(new ChangeModeMessage
                                {
                                    Mode = changeModeModel.ApplicationModeType,
                                    ResetDetailPage = true,
                                });
                            });

                            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mChangeModeCommand.Name));
                        }
                    }));
            }
        }

        public TimsRelayCommand ChangeSalespersonCommand
        {
            get
            {
                return mChangeSalespersonCommand
                    ?? (mChangeSalespersonCommand = new TimsRelayCommand(() =>
                    {
                        // The salesperson page reloads the shown salesperson after a successful change.
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeSalespersonCommand.Name)))
                        {
                            ShowMenu();
                            // _UpdateSalespersons is passed as the navigation parameter, cast to
                            // Action, so the destination page can call it back.
                            NavigateForward(DestinationMappings.SalespersonPage, (Action)_UpdateSalespersons);
                        }
                    }, () => CanChangeSalesperson));
            }
        }

        /// <summary>
        /// True if something other than the default (home) mode is active
        /// </summary>
        public bool DisplayMenuOptions => AppMode != ApplicationModeType.Menu;

        /// <summary>
        /// True if the quick order search mode is active and something other than the default (home) mode is active
        /// </summary>
        public bool DisplayQuickOrderSearch => AppMode == ApplicationModeType.QuickOrder && DisplayMenuOptions;

        public TimsRelayCommand HomeCommand
        {
            get
            {
                return mHomeCommand
                        ?? (mHomeCommand = new TimsRelayCommand(() =>
                        {
                            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mHomeCommand.Name)))
                            {
                                NavigateForwardAndMakeRoot(DestinationMappings.MasterDetailPage);
                            }
                        }));
            }
        }

        public bool IsAcmConfigured { get; set; }

        public bool IsConfigurationVisible => mUsernameTapCount >= USERNAME_TAP_THRESHOLD;

        public QuickOrderPageViewModel QuickOrderPageViewModel { get; set; }

        /// <summary>
        /// One flagged salesperson with Number 12 and Name "North" gives "12 | North"; none, or a
        /// null list, gives "No salesperson"; two flagged gives "Multiple salespersons". Single
        /// cannot throw here because the count was checked to be exactly 1.
        /// </summary>
        public virtual string Salesperson
        {
            get
            {
                string result;

                if (mSalespersons == null || !mSalespersons.Any(salesperson => salesperson.ApplicationSalesperson))
                {
                    result = "No salesperson";
                }
                else if (mSalespersons?.Count(salesperson => salesperson.ApplicationSalesperson) == 1)
                {
                    var appSalesperson = mSalespersons.Single(salesperson => salesperson.ApplicationSalesperson);
                    result = $"{appSalesperson.Number} | {appSalesperson.Name}";
                }
                else
                {
                    result = "Multiple salespersons";
                }

                return result;
            }
        }

        /// <summary>
        /// When QuickOrderPageViewModel is null, this getter returns false and the setter drops the
        /// value; the same holds for the three search flags below.
        /// </summary>
        public bool SearchByCustomerCode
        {
            get => QuickOrderPageViewModel?.SearchByCustomerCode ?? false;
            set
            {
                if (QuickOrderPageViewModel != null)
                {
                    QuickOrderPageViewModel.SearchByCustomerCode = value;
                }
            }
        }

        public bool SearchByCustomerCodeAndName
        {
            get => QuickOrderPageViewModel?.SearchByCustomerCodeAndName ?? false;
            set
            {
                if (QuickOrderPageViewModel != null)
                {
                    QuickOrderPageViewModel.SearchByCustomerCodeAndName = value;
                }
            }
        }

        public bool SearchByOrderNumber
        {
            get => QuickOrderPageViewModel?.SearchByOrderNumber ?? false;
            set
            {
                if (QuickOrderPageViewModel != null)
                {
                    QuickOrderPageViewModel.SearchByOrderNumber = value;
                }
            }
        }

        public bool SearchByTagID
        {
            get => QuickOrderPageViewModel?.SearchByTagID ?? false;
            set
            {
                if (QuickOrderPageViewModel != null)
                {
                    QuickOrderPageViewModel.SearchByTagID = value;
                }
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The search flags only forward to QuickOrderPageViewModel and raise nothing themselves,
        /// so views see changes made there only after this call.
        /// </summary>
        public void RaiseSearchOptionProperties()
        {
            RaisePropertyChanged(() => SearchByCustomerCode);
            RaisePropertyChanged(() => SearchByCustomerCodeAndName);
            RaisePropertyChanged(() => SearchByOrderNumber);
            RaisePropertyChanged(() => SearchByTagID);
        }

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            // Paired with the Unregister in UnregisterMessages; a registration left in place would
            // keep this instance reacting to salesperson updates.
            Messenger.Register<UpdateSalespersonMessage>(this, message =>
            {
                _UpdateSalespersons();
            });
            // A change announced while no page was registered (the first sign-in's download) is read here.
            _UpdateSalespersons();
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            Messenger.Unregister<UpdateSalespersonMessage>(this);
        }

        #endregion Public Methods

        #region Private Methods

        private void _UpdateSalespersons()
        {
            // Replaces the whole cached list on each call rather than merging, so the label always
            // reflects the latest query.
            mSalespersons = SalespersonDataAccess.SelectAll();
            RaisePropertyChanged(() => Salesperson);
        }

        #endregion Private Methods
    }
}
