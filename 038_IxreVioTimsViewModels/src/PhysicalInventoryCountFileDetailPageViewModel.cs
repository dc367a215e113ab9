/*
 * Backs a page for one physical inventory count file: it loads the count header by its count id,
 * follows the background download of the file's detail records and decides when counting may
 * begin. Initialize loads the header from local data access, marks the page as refreshing and
 * starts a detail download unless the inventory manager already lists that id. Download results
 * arrive through LoadDataFunction, which RegisterMessages hands to the refresh data service proxy.
 * LoadDataFunction stores the latest refresh message, reloads the header and ends the refresh on a
 * failure or a full download. SaveCommand confirms with the user and calls Begin, which reads that
 * stored message, re-fetches the header to reject posted files, stores the tour settings and
 * navigates to the entry page.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.CrashTracker;
using IxreVio.MobileCore.Interfaces.RefreshData;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// One instance serves one count file: Initialize sets mCountId and PhysicalInventoryViewModel,
    /// and most members dereference PhysicalInventoryViewModel, so Initialize must run before
    /// bindings read the count texts or any command executes.
    /// </summary>
    public class PhysicalInventoryCountFileDetailPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        // Private fields
        #region private fields

        private readonly LazyDependency<ICrashTracker> mCrashTracker =
            new LazyDependency<ICrashTracker>();

        /// <summary>
        /// Each of these dependencies is read only through the matching protected helper property
        /// near the end of the class, which returns its Value.
        /// </summary>
        private readonly LazyDependency<IInventoryManager> mInventoryManager =
            new LazyDependency<IInventoryManager>();

        private readonly LazyDependency<IPhysicalInventoryHardgoodDataAccess>
            mPhysicalInventoryHardgoodDataAccess =
                new LazyDependency<IPhysicalInventoryHardgoodDataAccess>();

        private readonly LazyDependency<
            IPhysicalInventoryHardgoodDetailDataAccess>
            mPhysicalInventoryHardgoodDetailDataAccess =
                new LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess>();

        private readonly LazyDependency<IReferenceDataManager> mReferenceDataManager =
            new LazyDependency<IReferenceDataManager>();

        private readonly LazyDependency<IRefreshDataServiceProxy> mRefreshDataServiceProxy =
            new LazyDependency<IRefreshDataServiceProxy>();

        /// <summary>
        /// Commands are built on first read of their property and cached here; their lambdas read
        /// the field's Name, which is assigned by the time a command executes.
        /// </summary>
        private TimsRelayCommand mInventoryInquiryCommand;
        /// <summary>
        /// Bound to the page; Begin copies it onto the header and uses it to pick the no-hardgood
        /// check and the guided tour record handling.
        /// </summary>
        private bool mIsGuidedTour;
        /// <summary>
        /// IsNewTour and IsResumeTour are set as a pair by NewTourCommand and ResumeTourCommand,
        /// and Refresh defaults to a new tour when neither is set.
        /// </summary>
        private bool mIsNewTour;
        private bool mIsRefreshing;
        private bool mIsResumeTour;
        private TimsRelayCommand mNewTourCommand;
        private TimsRelayCommand mRefreshCommand;
        private TimsRelayCommand mResumeTourCommand;
        private TimsRelayCommand mSaveCommand;

        /// <summary>
        /// Set when the user asks to be told about the end of a download, either by ALERT ME in
        /// Begin or by REFRESH in the failure dialog; LoadDataFunction clears it and shows the
        /// downloaded alert when the refresh ends.
        /// </summary>
        private bool mIsWaitingForDataRefresh = false;
        /// <summary>
        /// Last refresh result seen; Begin reads its IsSuccess, IsAuthorizationFailure and Message,
        /// and LoadDataFunction replaces it on each refresh message.
        /// </summary>
        private PhysicalInventoryHardgoodRefreshMessage
            mPhysicalInventoryHardgoodRefreshMessage;

        /// <summary>
        /// Kept apart from the header so LoadDataFunction can reload the header by id even after
        /// PhysicalInventoryViewModel's header object has been replaced.
        /// </summary>
        private string mCountId;

        /// <summary>
        /// Loading overlay text, shown while Begin waits for the header fetch and while the failure
        /// dialog's REFRESH waits for the detail download.
        /// </summary>
        private const string REFRESHING_COUNT_FILE = "Refreshing count file...";

        #endregion

        // Public properties
        #region public properties

        public bool CanResumeGuidedTour => false;

        /// <summary>
        /// Gets the count of items counted for this count session.
        /// </summary>
        public string CountedItems =>
            $"Counted: {PhysicalInventoryViewModel.PhysicalInventoryHardgood.CountedQuantity}";

        /// <summary>
        /// Copied onto the header in Begin just before navigating to the entry page.
        /// </summary>
        public bool DoPromptForBinLocations { get; set; }

        public bool DoPromptForRecounts { get; set; }

        /// <summary>
        /// Gets the count of items downloaded from the server.
        /// </summary>
        public string DownloadedItems =>
            $"Downloaded: {PhysicalInventoryViewModel.PhysicalInventoryHardgood.CountOfDetailsDownloaded}";

        /// <summary>
        /// Opens the detail list page for the current header; the lock check and navigation run
        /// only when no download is in progress.
        /// </summary>
        public TimsRelayCommand InventoryInquiryCommand =>
            mInventoryInquiryCommand ?? (mInventoryInquiryCommand = new TimsRelayCommand(() =>
            {
                // While IsRefreshing is true the command returns at once, so the list is only
                // opened after the detail download has ended.
                if (IsRefreshing == false)
                {
                    if (ActionLockCoordinator.CanActionExecute(
                        BuildActionUri(mInventoryInquiryCommand.Name)))
                    {
                        NavigateForward(
                            DestinationMappings.PhysicalInventoryHardgoodDetailListPage,
                            PhysicalInventoryViewModel.PhysicalInventoryHardgood);
                    }
                }
            }));

        public bool IsGuidedTour
        {
            get => mIsGuidedTour;
            set => Set(ref mIsGuidedTour, value);
        }

        public bool IsNewTour
        {
            get => mIsNewTour;
            set => Set(ref mIsNewTour, value);
        }

        /// <summary>
        /// Becomes true in Initialize and RefreshCommand; only the main-thread callback in
        /// LoadDataFunction sets it back to false.
        /// </summary>
        public bool IsRefreshing
        {
            get => mIsRefreshing;
            set => Set(ref mIsRefreshing, value);
        }

        public bool IsResumeTour
        {
            get => mIsResumeTour;
            set => Set(ref mIsResumeTour, value);
        }

        /// <summary>
        /// Only flags change here, so the lock is released right after being taken.
        /// </summary>
        public TimsRelayCommand NewTourCommand =>
            mNewTourCommand ?? (mNewTourCommand = new TimsRelayCommand(() =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mNewTourCommand.Name)))
                {
                    IsNewTour = true;
                    IsResumeTour = false;

                    ActionLockCoordinator.UnlockAction(
                        this.BuildActionUri(mNewTourCommand.Name));
                }
            }));

        /// <summary>
        /// The header inside this wrapper is replaced by a fresh local read in Refresh,
        /// LoadDataFunction and Begin, so bindings should be raised again after each replacement.
        /// </summary>
        public PhysicalInventoryViewModel PhysicalInventoryViewModel { get; set; }

        /// <summary>
        /// Starts another detail download without awaiting it; its outcome is observed only through
        /// LoadDataFunction, which also ends the refresh state.
        /// </summary>
        public TimsRelayCommand RefreshCommand =>
            mRefreshCommand ?? (mRefreshCommand = new TimsRelayCommand(async () =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mRefreshCommand.Name)))
                {
                    InventoryManager.RetrievePhysicalInventoryHardgoodDetails(
                            ModelCopier.Copy(
                                PhysicalInventoryViewModel.PhysicalInventoryHardgood))
                        .ConfigureAwait(false);

                    // Set after the download call, so a Begin that runs now asks the user to wait
                    // instead of counting on stale details.
                    IsRefreshing = true;

                    // The lock is released here, not when the download ends; repeat presses while
                    // downloading are held off only by the lock check.
                    ActionLockCoordinator.UnlockActionWithDelay(
                        BuildActionUri(mRefreshCommand.Name));
                }
            }));

        /// <summary>
        /// Mirror of NewTourCommand: selects resume mode and releases the lock at once.
        /// </summary>
        public TimsRelayCommand ResumeTourCommand =>
            mResumeTourCommand ?? (mResumeTourCommand = new TimsRelayCommand(() =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mResumeTourCommand.Name)))
                {
                    IsResumeTour = true;
                    IsNewTour = false;

                    ActionLockCoordinator.UnlockAction(
                        this.BuildActionUri(mResumeTourCommand.Name));
                }
            }));

        /// <summary>
        /// Takes the save lock and asks for confirmation; accepting runs Begin with the lock still
        /// held, and declining releases it.
        /// </summary>
        public TimsRelayCommand SaveCommand =>
            mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(() =>
            {
                if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(mSaveCommand.Name)))
                {
                    // When cost is flagged as not updated the user gets a warning instead of the
                    // plain confirmation; both paths lead to Begin.
                    if (PhysicalInventoryViewModel.CostNotUpdated)
                    {
                        DialogManager.Show(new DialogQuestion
                        {
                            Title = "Quantity and Cost",
                            Message = "The quantity and cost are not updated.  Would you like to continue?",
                            ButtonDeclineText = "CANCEL",
                            ButtonAcceptText = "CONTINUE",
                            AcceptAction = async () => await Begin(),
                            DeclineAction = () =>
                            {
                                ActionLockCoordinator.UnlockAction(
                                    BuildActionUri(mSaveCommand.Name));
                            }
                        });
                    }
                    else
                    {
                        DialogManager.Show(new DialogQuestion
                        {
                            Title = "Begin Counting",
                            Message = "Are you sure you want to begin counting?",
                            ButtonDeclineText = "CANCEL",
                            ButtonAcceptText = "BEGIN",
                            AcceptAction = async () => await Begin(),
                            DeclineAction = () =>
                            {
                                ActionLockCoordinator.UnlockAction(
                                    BuildActionUri(mSaveCommand.Name));
                            }
                        });
                    }
                }
            }));

        /// <summary>
        /// Gets the count of items for download for this count session.
        /// </summary>
        public string TotalItems =>
            $"Total: {PhysicalInventoryViewModel.PhysicalInventoryHardgood.TotalCount.GetValueOrDefault()}";

        #endregion

        // Contructors
        #region constructors

        public PhysicalInventoryCountFileDetailPageViewModel()
        {
        }

        #endregion

        // Public methods
        #region public methods

        public async Task Begin()
        {
            // Runs with the save lock held. While a download is in progress it only offers to
            // alert the user later and returns, with the lock kept if they accept.
            if(IsRefreshing)
            {
                DialogManager.Show(new DialogQuestion
                {
                    Title = "Items Downloading",
                    Message =
                            "The count file items are still downloading.  Would you like to be alerted when they have finished?",
                    ButtonAcceptText = "ALERT ME",
                    ButtonDeclineText = "NO",
                    AcceptAction = () =>
                    {
                        // Checked again because the download may have ended while the dialog was
                        // open; in that case LoadDataFunction has already run, so the alert is
                        // shown now instead of waiting for it.
                        if(IsRefreshing)
                        {
                            mIsWaitingForDataRefresh = true;
                        }
                        else
                        {
                            _AlertUserThatItemsHaveDownloaded();
                        }
                    },
                    DeclineAction = () =>
                    {
                        ActionLockCoordinator.UnlockAction(
                             BuildActionUri(mSaveCommand.Name));
                    }
                });
                return;
            }

            // The stored message's IsAuthorizationFailure picks the error code passed on; the
            // counting logic below runs only when TryHandleAuthorizationFailure returns false.
            if (TryHandleAuthorizationFailure(mPhysicalInventoryHardgoodRefreshMessage.IsAuthorizationFailure ? ErrorCode.AuthorizationFailure : ErrorCode.Unknown, NavigateForward) == false)
            {
                // Gathers two failure cases, an unsuccessful stored refresh message and a failed
                // header fetch, into the one Refresh Failure dialog below.
                var doFail = false;

                if (mPhysicalInventoryHardgoodRefreshMessage.IsSuccess)
                {
                    // A guided tour needs at least one hardgood detail row for this count id. All
                    // returns true on an empty sequence, so a file with no detail rows also gets
                    // this dialog.
                    if (IsGuidedTour && PhysicalInventoryHardgoodDetailDataAccess
                            .SelectByIndex(PhysicalInventoryViewModel
                                .PhysicalInventoryHardgood
                                .CountId)
                            .All(item => item.ItemType != ItemType.Hardgood))
                    {
                        DialogManager.Show(new DialogMessage
                        {
                            Title = "No Hardgood Items",
                            Message =
                                    "The count file has no hardgood items and cannot be counted",
                            ButtonAcceptText = "OK",
                            AcceptAction = () => { Back(); }
                        });
                    }
                    else
                    {
                        // Reloads the header from the local store so the settings and PostDate
                        // written below apply to its latest stored values.
                        PhysicalInventoryViewModel.PhysicalInventoryHardgood =
                            PhysicalInventoryHardgoodDataAccess.Select(
                                PhysicalInventoryViewModel.PhysicalInventoryHardgood
                                    .CountId);

                        // Fetches the header for the same CountId with DoObtainLock and
                        // ExcludePostedCounts both false; only the result's Success flag and
                        // PostDate are read below.
                        var retrieveTask =
                            InventoryManager
                                .RetrievePhysicalInventoryHardgood(
                                    new PhysicalInventoryHardgood
                                    {
                                        CountId = PhysicalInventoryViewModel
                                            .PhysicalInventoryHardgood.CountId,
                                        DoObtainLock = false,
                                        ExcludePostedCounts = false
                                    });

                        // The fetch has already started; the overlay covers only the await and is
                        // hidden before the result is examined.
                        UserDialogs.ShowLoading(REFRESHING_COUNT_FILE);

                        var mightBePhysicalInventoryHardgoodResult =
                            await retrieveTask;

                        UserDialogs.HideLoading();

                        if (mightBePhysicalInventoryHardgoodResult.Success)
                        {
                            var physicalInventoryHardgood =
                                mightBePhysicalInventoryHardgoodResult.Value;

                            // A PostDate that is set and is not DateTime.MinValue means posted:
                            // the local header takes that date, is saved and the user is sent
                            // back; a MinValue date counts as not posted.
                            if (physicalInventoryHardgood.PostDate != null &&
                                physicalInventoryHardgood.PostDate.Value != DateTime.MinValue)
                            {
                                PhysicalInventoryViewModel.PhysicalInventoryHardgood.PostDate =
                                    physicalInventoryHardgood.PostDate;
                                PhysicalInventoryHardgoodDataAccess.Save(
                                    PhysicalInventoryViewModel.PhysicalInventoryHardgood);

                                // Already posted
                                DialogManager.Show(new DialogMessage
                                {
                                    Title = "Already Posted",
                                    Message =
                                            "The count file has already been posted and cannot be counted",
                                    ButtonAcceptText = "OK",
                                    AcceptAction = () => { Back(); }
                                });
                            }
                            else
                            {
                                // Is safe to start
                                PhysicalInventoryViewModel.PhysicalInventoryHardgood.IsGuidedTour =
                                    IsGuidedTour;
                                // These three settings are written to the in-memory header; they
                                // reach local storage only if the branch below saves it.
                                PhysicalInventoryViewModel.PhysicalInventoryHardgood
                                        .DoPromptForBinLocations =
                                    DoPromptForBinLocations;
                                PhysicalInventoryViewModel.PhysicalInventoryHardgood
                                        .DoPromptForRecounts =
                                    DoPromptForRecounts;

                                // Not guided: the last guided record is always cleared and the
                                // header saved. Guided new tour: cleared and saved only when a
                                // record exists. Guided resume, for example IsNewTour false, keeps
                                // the record and saves nothing here.
                                if (IsGuidedTour == false ||
                                    (IsGuidedTour && IsNewTour &&
                                     PhysicalInventoryViewModel.PhysicalInventoryHardgood
                                         .LastGuidedTourDetailRecord != null))
                                {
                                    PhysicalInventoryViewModel.PhysicalInventoryHardgood
                                            .LastGuidedTourDetailRecord =
                                        null;
                                    PhysicalInventoryHardgoodDataAccess.Save(
                                        PhysicalInventoryViewModel.PhysicalInventoryHardgood);
                                }

                                // The entry page receives the in-memory header with the settings
                                // above, whether or not it was saved.
                                NavigateForward(
                                    DestinationMappings.PhysicalInventoryEntryPage,
                                    PhysicalInventoryViewModel.PhysicalInventoryHardgood);
                            }
                        }
                        else
                        {
                            // Cannot retrieve
                            doFail = true;
                        }
                    }
                }
                else
                {
                    // Cannot retrieve
                    doFail = true;
                }

                // The dialog shows the stored message text, which LoadDataFunction may have
                // replaced with an error id line.
                if (doFail)
                {
                    // Cannot retrieve
                    DialogManager.Show(new DialogQuestion
                    {
                        Title = "Refresh Failure",
                        Message =
                                $"The count file could not be refreshed: {mPhysicalInventoryHardgoodRefreshMessage.Message}",
                        ButtonAcceptText = "REFRESH",
                        AcceptAction = async () =>
                        {
                            // Set before the download starts, so when LoadDataFunction ends the
                            // refresh it shows the downloaded alert.
                            mIsWaitingForDataRefresh = true;
                            var t = InventoryManager.RetrievePhysicalInventoryHardgoodDetails(
                                    ModelCopier.Copy(
                                        PhysicalInventoryViewModel
                                            .PhysicalInventoryHardgood))
                                .ConfigureAwait(false);
                            // The download was started on the line above; the overlay stays up
                            // until that task completes.
                            UserDialogs.ShowLoading(REFRESHING_COUNT_FILE);

                            await t;
                            UserDialogs.HideLoading();
                            // The save lock is freed once the download task ends; any offer to
                            // begin then comes from the downloaded alert.
                            ActionLockCoordinator.UnlockAction(
                                 this.BuildActionUri(mSaveCommand.Name));
                        },
                        ButtonDeclineText = "CANCEL",
                        DeclineAction = () =>
                        {
                            ActionLockCoordinator.UnlockAction(
                                 BuildActionUri(mSaveCommand.Name));
                        }
                    });
                }
            }
        }

        /// <summary>
        /// This is async void, so callers cannot await it and any exception escapes to the
        /// synchronization context. IsRefreshing stays true until LoadDataFunction sees a failure
        /// or a fully downloaded file.
        /// </summary>
        public async void Initialize(string countId)
        {
            // Until LoadDataFunction stores a real result, this failure message makes Begin treat
            // the file as not yet refreshed.
            mPhysicalInventoryHardgoodRefreshMessage =
                new PhysicalInventoryHardgoodRefreshMessage {IsSuccess = false, Message = "Count file details have not been downloaded"};
            mCountId = countId;
            PageTitle = "Count File Detail";
            var physicalInventoryHardgood =
                PhysicalInventoryHardgoodDataAccess.Select(countId);

            PhysicalInventoryViewModel =
                new PhysicalInventoryViewModel(physicalInventoryHardgood);

            // Set even when the download is skipped below; only LoadDataFunction sets it back to
            // false.
            IsRefreshing = true;

            // A download is started only for an id not already in CountIdsDownloading.
            if (InventoryManager.CountIdsDownloading.Contains(countId) == false)
            {
                await InventoryManager
                    .RetrievePhysicalInventoryHardgoodDetails(
                        ModelCopier.Copy(physicalInventoryHardgood)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reloads the header by its current CountId and raises the three count texts, since they
        /// read through the replaced header.
        /// </summary>
        public override void Refresh(object data)
        {
            PhysicalInventoryViewModel.PhysicalInventoryHardgood =
                    PhysicalInventoryHardgoodDataAccess.Select(PhysicalInventoryViewModel
                        .PhysicalInventoryHardgood.CountId);
            RaisePropertyChanged(() => CountedItems);
            RaisePropertyChanged(() => TotalItems);
            RaisePropertyChanged(() => DownloadedItems);

            // On the first visit both flags are false, so a new tour is chosen; after the user
            // picks resume, later refreshes keep it.
            if (IsNewTour == false && IsResumeTour == false)
            {
                IsNewTour = true;
            }
            base.Refresh(data);
        }

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            // Result messages reach this page only between RegisterMessages and
            // UnregisterMessages, which clears the function again.
            RefreshDataServiceProxy.SetLoadDataFunction(LoadDataFunction);
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();
            RefreshDataServiceProxy.ClearLoadDataFunction();
        }

        #endregion

        // Helper properties
        #region helper properties

        protected ICrashTracker CrashTracker => mCrashTracker.Value;
        /// <summary>
        /// CrashTracker above is used only for refresh failures whose text contains a stack trace.
        /// </summary>
        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        /// <summary>
        /// The getter builds a new delegate on each read. It returns true for any
        /// PhysicalInventoryHardgoodRefreshMessage and false for other data, whatever the message's
        /// outcome.
        /// </summary>
        protected Func<object, bool> LoadDataFunction
        {
            get
            {
                return data =>
                {
                    var flag = false;
                    if (data is PhysicalInventoryHardgoodRefreshMessage message)
                    {
                        // Stored before any checks, so Begin always sees the latest outcome,
                        // including the rewritten text below.
                        mPhysicalInventoryHardgoodRefreshMessage = message;

                        if (message.IsSuccess)
                        {
                            // On success the header is reloaded by mCountId, so the downloaded,
                            // counted and total texts show the newly stored counts.
                            PhysicalInventoryViewModel.PhysicalInventoryHardgood =
                                PhysicalInventoryHardgoodDataAccess.Select(mCountId);

                            RaisePropertyChanged(() => CountedItems);
                            RaisePropertyChanged(() => TotalItems);
                            RaisePropertyChanged(() => DownloadedItems);
                        }
                        else
                        {
                            // A failure text holding a stack trace is sent to the crash tracker
                            // with an error id, and the stored text becomes a short line with that
                            // id; as the stored message and message are the same object,
                            // message.Message changes too.
                            if (message.Message?.Contains("stack trace") ?? false)
                            {
                                // The id is the current tick count as a decimal string, so the
                                // crash log entry and the text the user sees carry the same
                                // number.
                                var errorId = DateTime.Now.Ticks.ToString();

                                CrashTracker.TrackError(
                                    new PhysicalInventoryException(),
                                    "Physical Inventory Details Refresh",
                                    $"Error id: {errorId} {message.Message}");

                                mPhysicalInventoryHardgoodRefreshMessage.Message =
                                    $"Contact Contoso about error id: {errorId}";
                            }
                        }

                        // A failure ends the refresh; a success ends it only once the header now
                        // held shows the file fully downloaded.
                        if (message.IsSuccess == false || _IsPhysicalInventoryFullyDownloaded(
                            PhysicalInventoryViewModel.PhysicalInventoryHardgood))
                        {
                            // Refresh state and dialogs change on the main thread. The waiting
                            // flag is cleared before the alert is queued, so a later completion
                            // does not alert a second time.
                            ThreadCoordinator.BeginInvokeOnMainThread(async () =>
                            {
                                IsRefreshing = false;

                                if (mIsWaitingForDataRefresh)
                                {
                                    mIsWaitingForDataRefresh = false;
                                    ThreadCoordinator.BeginInvokeOnMainThread(async () =>
                                    {
                                        _AlertUserThatItemsHaveDownloaded();
                                    });
                                }
                            });
                        }
                        // Reports the message as handled whether the refresh succeeded, failed or
                        // is still incomplete.
                        flag = true;
                    }
                    return flag;
                };
            }
        }

        protected IPhysicalInventoryHardgoodDataAccess PhysicalInventoryHardgoodDataAccess =>
            mPhysicalInventoryHardgoodDataAccess.Value;

        protected IPhysicalInventoryHardgoodDetailDataAccess
            PhysicalInventoryHardgoodDetailDataAccess =>
            mPhysicalInventoryHardgoodDetailDataAccess.Value;

        protected IReferenceDataManager ReferenceDataManager => mReferenceDataManager.Value;

        protected IRefreshDataServiceProxy RefreshDataServiceProxy =>
            mRefreshDataServiceProxy.Value;

        #endregion

        // Helper methods
        #region helper methods

        private void _AlertUserThatItemsHaveDownloaded()
        {
            // Offers to start counting once the download has ended; BEGIN calls Begin, which
            // checks the refresh state again, and NO releases the save lock.
            DialogManager
                .Show(new DialogQuestion
                {
                    Title = "Items Downloaded",
                    Message =
                            "The count file items have downloaded.  Would you like to begin counting?",
                    ButtonAcceptText = "BEGIN",
                    ButtonDeclineText = "NO",
                    AcceptAction = async () =>
                    {
                        await Begin().ConfigureAwait(false);
                    },
                    DeclineAction = () =>
                    {
                        ActionLockCoordinator.UnlockAction(
                             BuildActionUri(mSaveCommand.Name));
                    }
                });
        }

        /// <summary>
        /// Both fields must be set and no pages may remain: PagesLeftToDownload 0 with
        /// LastDetailsRefresh set gives true, while 2, or null, or a null LastDetailsRefresh gives
        /// false.
        /// </summary>
        private bool _IsPhysicalInventoryFullyDownloaded(
            PhysicalInventoryHardgood physicalInventoryHardgood)
        {
            return physicalInventoryHardgood.LastDetailsRefresh != null &&
                   physicalInventoryHardgood.PagesLeftToDownload != null &&
                   physicalInventoryHardgood.PagesLeftToDownload <= 0;
        }

        #endregion
    }
}
