/*
 * Lists stored JSON request/response log entries, with two display modes and a switch that enables
 * or disables JSON logging. Initialize must run before JsonLogs is read, because mJsonLogs is only
 * assigned there or when logging is switched off. Initialize reads every JsonLog entity under the
 * JsonLog secondary id and builds one view model per request. It then folds each response into its
 * request's view model, or keeps the response on its own when no request matches. Each entry's
 * InquireAction navigates to the raw data page.
 */
using IxreVio.MobileCore.ViewModels;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class JsonLoggingPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        #region Fields

        private TimsRelayCommand mBreadcrumbModeCommand;
        /// <summary>
        /// Initialize sets this field directly, so loading the page does not run the setter's side
        /// effects on settings, static configuration or the database.
        /// </summary>
        private bool mIsJsonLoggingActivated;
        private List<JsonLogViewModel> mJsonLogs;
        private TimsRelayCommand mLogModeCommand;
        private JsonLogPageModeType mPageModeType;
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();

        #endregion

        #region Properties

        public TimsRelayCommand BreadcrumbModeCommand
        {
            get
            {
                // Both mode commands write the one mode field and raise both mode properties,
                // since each is derived from it; they can always execute.
                return mBreadcrumbModeCommand ?? (mBreadcrumbModeCommand = new TimsRelayCommand(() =>
                {
                    mPageModeType = JsonLogPageModeType.Breadcrumb;
                    RaisePropertyChanged(() => IsLogMode);
                    RaisePropertyChanged(() => IsBreadcrumbMode);
                }, () => true));
            }
        }

        public bool IsBreadcrumbMode => mPageModeType == JsonLogPageModeType.Breadcrumb;

        public bool IsJsonLoggingActivated
        {
            get
            {
                return mIsJsonLoggingActivated;
            }
            set
            {
                Set(ref mIsJsonLoggingActivated, value);
                // The flag is written to local settings and the static configuration on every set,
                // even when the value is unchanged.
                ViewModelHelper.LocalSettings.IsJsonLoggingActivated = value;
                StaticConfigurationCore.IsJsonLoggingEnabled = value;
                // Turning logging off deletes every stored JsonLog record and empties the list.
                // Turning it on does not reload anything; the list fills again only when
                // Initialize runs.
                if (!mIsJsonLoggingActivated)
                {
                    // Clear DB
                    ApplicationDataAccess.DeleteAllBySecondaryId(ApplicationDataAccessKeyType.JsonLog.ToString());

                    mJsonLogs = new List<JsonLogViewModel>();
                    RaisePropertyChanged(() => JsonLogs);
                }
            }
        }

        public bool IsLogMode => mPageModeType == JsonLogPageModeType.Log;

        /// <summary>
        /// Builds a new list sorted ascending by SortedDateTime on each get, so changes to the
        /// returned list never reach mJsonLogs.
        /// </summary>
        public List<JsonLogViewModel> JsonLogs => mJsonLogs.OrderBy(log => log.SortedDateTime).ToList();

        public TimsRelayCommand LogModeCommand
        {
            get
            {
                return mLogModeCommand ?? (mLogModeCommand = new TimsRelayCommand(() =>
                {
                    mPageModeType = JsonLogPageModeType.Log;
                    RaisePropertyChanged(() => IsLogMode);
                    RaisePropertyChanged(() => IsBreadcrumbMode);
                }, () => true));
            }
        }

        public override string PageTitle => "JSON Logging";

        #endregion

        #region Methods

        public void Initialize()
        {
            mIsJsonLoggingActivated = ViewModelHelper.LocalSettings.IsJsonLoggingActivated;
            mJsonLogs = new List<JsonLogViewModel>();
            // Materialized once so the two filtered passes below reuse the same results.
            var entityList = ApplicationDataAccess.SelectBySecondaryId<JsonLog>(ApplicationDataAccessKeyType.JsonLog.ToString()).ToArray();

            // Requests are added first so that responses in the next loop can find their request
            // by Id.
            var requestList = entityList.Where(ent => ent.IsRequest);
            foreach (var entity in requestList)
            {
                var pageModel = new JsonLogViewModel(entity)
                {
                    InquireAction = data => { NavigateForward(DestinationMappings.RawDataPage, data); }
                };
                mJsonLogs.Add(pageModel);
            }

            var responseList = entityList.Where(ent => !ent.IsRequest);
            foreach (var entity in responseList)
            {
                // Matches on AssociatedRequestId. For example, a response pointing at request 7
                // sets Response and the response date on request 7's entry. A response pointing at
                // 9 with no request 9 becomes its own entry.
                var requestJson = mJsonLogs.FirstOrDefault(log => log.Id == entity.AssociatedRequestId);
                if (requestJson != null)
                {
                    // Request exists, combine request/response
                    requestJson.Response = entity.Data;
                    requestJson.SetResponseLogDate(entity.DateTimeLogged);
                }
                else
                {
                    // Request doesn't exist
                    var pageModel = new JsonLogViewModel(entity)
                    {
                        InquireAction = data =>
                        {
                            NavigateForward(DestinationMappings.RawDataPage, data);
                        }
                    };
                    mJsonLogs.Add(pageModel);
                }
            }
        }

        #endregion
        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;
    }
}
