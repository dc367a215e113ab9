/*
 * Presents one logged JSON request or response in a diagnostics list. The constructor fills either
 * the request side or the response side from the JsonLog, with full, short-date and long-time
 * renderings of the logged time; SetResponseLogDate fills the response times on its own.
 * EmailCommand passes the chosen body to ViewModelHelper for emailing. InquireCommand deserializes
 * the body into the type registered for the URL and passes the object to InquireAction.
 */
using System;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using Acr.UserDialogs;

namespace IxreVio.Tims.ViewModels
{
    public class JsonLogViewModel : BaseViewModel
    {
        #region Fields

        private TimsRelayCommand<object> mEmailCommand;

        private TimsRelayCommand<object> mInquireCommand;

        // ReSharper disable once InconsistentNaming
        private const string REQUEST = "0";

        /// <summary>
        /// Each log entry creates its own helper in the constructor, and it is used only for
        /// emailing.
        /// </summary>
        private ViewModelHelper mViewModelHelper;

        private readonly LazyDependency<IUserDialogs> mUserDialogs = new LazyDependency<IUserDialogs>();

        #endregion

        #region Properties

        protected IUserDialogs UserDialogs => mUserDialogs.Value;

        #endregion

        #region Constructors/Destructors

        public JsonLogViewModel(JsonLog jsonLog)
        {
            Url = jsonLog.Uri;

            // Only one side is populated per entry, so for a request entry the Response properties
            // stay null unless set later.
            if (jsonLog.IsRequest)
            {
                Request = jsonLog.Data;
                RequestLogDate = jsonLog.DateTimeLogged.ToString();
                RequestDate = jsonLog.DateTimeLogged.ToString("d");
                RequestTime = jsonLog.DateTimeLogged.ToLongTimeString();
            }
            else
            {
                Response = jsonLog.Data;
                SetResponseLogDate(jsonLog.DateTimeLogged);
            }

            Id = jsonLog.Id;

            mViewModelHelper = new ViewModelHelper();
        }

        #endregion

        #region Properties

        public TimsRelayCommand<object> EmailCommand =>
            mEmailCommand ?? (mEmailCommand = new TimsRelayCommand<object>(async requestResponse =>
            {
                if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mEmailCommand.Name), true))
                    return;

                // ReSharper disable once ConvertIfStatementToSwitchStatement
                if ((string)requestResponse == REQUEST)
                {
                    mViewModelHelper.AttemptEmail(Request, $"TIMS Request JSON for {Url}");
                }
                else
                {
                    mViewModelHelper.AttemptEmail(Response, $"TIMS Response JSON for {Url}");
                }

                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mEmailCommand.Name));
            }));

        public Guid Id { get; set; }

        public Action<object> InquireAction { get; set; }

        public TimsRelayCommand<object> InquireCommand => mInquireCommand ?? (mInquireCommand = new TimsRelayCommand<object>(
            async requestResponse =>
            {
                if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mInquireCommand.Name), true))
                    return;

                // URLs without a registered type pair are skipped, and only the lock is released.
                // Item1 is the request type and Item2 the response type, chosen by the same
                // parameter rule as EmailCommand.
                if (EndpointUri.UriToRequestResponseType.TryGetValue(Url, out var requestAndResponseTypes))
                {
                    if ((string) requestResponse == REQUEST)
                    {
                        // InquireAction must be assigned before this runs, as it is called without
                        // a null check.
                        InquireAction(JsonConvert.DeserializeObject(Request, requestAndResponseTypes.Item1));
                    }
                    else
                    {
                        InquireAction(JsonConvert.DeserializeObject(Response, requestAndResponseTypes.Item2));
                    }
                }

                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mInquireCommand.Name));
            }));

        public string Request { get; set; }

        public string RequestDate { get; set; }

        public string RequestLogDate { get; set; }

        public string RequestTime { get; set; }

        public string Response { get; set; }

        public string ResponseDate { get; set; }

        public string ResponseLogDate { get; set; }

        public string ResponseTime { get; set; }

        /// <summary>
        /// Request entries use their request log date and response-only entries the response one,
        /// because an empty RequestLogDate falls back.
        /// </summary>
        public string SortedDateTime => string.IsNullOrEmpty(RequestLogDate) ? ResponseLogDate : RequestLogDate;

        public string Url { get; set; }
        #endregion

        /// <summary>
        /// Uses the same three formats as the request side of the constructor, so both halves
        /// display alike.
        /// </summary>
        public void SetResponseLogDate(DateTime dateTime)
        {
            ResponseLogDate = dateTime.ToString();
            ResponseDate = dateTime.ToString("d");
            ResponseTime = dateTime.ToLongTimeString();
        }
    }
}
