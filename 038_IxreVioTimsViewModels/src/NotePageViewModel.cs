/*
 * Shows the current customer's notes as a filterable, refreshable list and routes to note entry or
 * template selection. Items are built from a NotesRefreshedMessage's list, or from the customer's
 * stored notes when the message has none, keeping notes marked for mobile or created locally. A
 * per-customer flag guards against overlapping refreshes. A ForceRefreshData marker received on
 * return from the entry page rebuilds the list and is forwarded when this page goes back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.PhoneDialer;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Note;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class NotePageViewModel : BaseRefreshListPageViewModel<NoteViewModel, NotesRefreshedMessage>
    {
        /// <summary>
        /// Built once on first access; the lambda reads mAddNoteCommand.Name only when it runs, and
        /// the field is assigned by then.
        /// </summary>
        public TimsRelayCommand AddNoteCommand => mAddNoteCommand ?? (mAddNoteCommand = new TimsRelayCommand(() =>
        {
            // Lock down this action from executing until done
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mAddNoteCommand.Name)))
            {
                NavigateForward(DestinationMappings.NoteTemplatePage);
            }
        }));

        /// <summary>
        /// Setting the count also updates IsLongNote: 12 or more lines is long (12 gives true, 11
        /// gives false).
        /// </summary>
        public int BodyLineCount
        {
            get => mBodyLineCount;
            set
            {
                Set(nameof(BodyLineCount), ref mBodyLineCount, value);

                IsLongNote = value > 11;
            }
        }

        public bool IsLongNote
        {
            get => mIsLongNote;
            set => Set(nameof(IsLongNote), ref mIsLongNote, value);
        }

        public TimsRelayCommand<object> MakePhoneCallCommand => mMakePhoneCallCommand ?? (mMakePhoneCallCommand = new TimsRelayCommand<object>((phoneNumber) =>
        {
            // Lock down this action from executing until done
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mMakePhoneCallCommand.Name)))
            {
                PhoneDialer.MakePhoneCall((string)phoneNumber);
                // The lock is released right after dialing, so the command can run again once
                // MakePhoneCall returns.
                ActionLockCoordinator.UnlockAction(BuildActionUri(mMakePhoneCallCommand.Name));
            }
        }));

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeNotes]);

        public override string SearchBarPlaceholderText => "Filter notes";

        public void Initialize()
        {
            PageTitle = "Notes";
            ExecuteTapToRefresh = true;
            // The refreshing state is read from the per-customer notes flag set in RefreshData.
            CheckRefreshingProperty = () => CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeNotes];
            // Fills the list from the message's Value, or from the customer's stored notes when
            // Value is null.
            _LoadRefreshedData(new NotesRefreshedMessage());
        }

        public override void LoadRefreshedData(NotesRefreshedMessage message)
        {
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);
            }
            else if (message.IsSuccess)
            {
                _LoadRefreshedData(message);
            }
            else
            {
                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = message.Message,
                    Title = "Notes Refresh Failure"
                });
            }

            // Runs on every outcome so the refresh text and state update even after a failure.
            RaiseRefreshProperties();
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);

            if (data is ForceRefreshData)
            {
                // Remembered so that Back passes the marker on to the page before this one.
                mForceRefreshData = true;

                _LoadRefreshedData(new NotesRefreshedMessage());
                RaiseRefreshProperties();
            }
        }

        public override async Task RefreshData()
        {
            // If a notes refresh is already running for this customer, the request is ignored. The
            // flag is set before awaiting so a second call made meanwhile also skips.
            if (!CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeNotes])
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeNotes] = true;

                // This will fire a message when done refreshing
                await AccountsManager.RetrieveNotes(CurrentCustomer.Instance).ConfigureAwait(false);
            }
        }

        private void _LoadRefreshedData(NotesRefreshedMessage refreshedMessage)
        {
            ListItems.Clear();

            // Notes hidden from mobile still appear when IsLocalToApp is set, which the entry page
            // sets on notes it creates.
            foreach (Note note in (refreshedMessage.Value ?? CurrentCustomer.Instance.Notes).Where((note) => note.ShowOnMobileApplication || note.IsLocalToApp))
            {
                ListItems.Add(new NoteViewModel(note)
                {
                    ListItemTappedCommand = ListItemTappedCommand,
                    PhoneNumberViewModels = note.Text.ParsePhoneNumbers()
						.Select((phoneNumber) => new PhoneNumberViewModel(phoneNumber)
						{
							MakePhoneCallCommand = MakePhoneCallCommand
						}).ToArray()
                });
            }

            FinalizeListItems();
        }

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        protected IPhoneDialer PhoneDialer => mPhoneDialer.Value;

        protected override void Back(object data = null)
        {
            if (mForceRefreshData)
            {
                data = new ForceRefreshData();
            }

            base.Back(data);
        }

        protected override List<NoteViewModel> GetFilteredListItems()
        {
            // Case-insensitive substring match on title or body under the current culture; an
            // empty FilterText matches every item.
            return ListItems.Where((note) => note.Title.Contains(FilterText, System.StringComparison.CurrentCultureIgnoreCase) || note.Body.Contains(FilterText, System.StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            // If we are refreshing then don't allow selection (this is mimicking the off-line functionality in TIMS)
            // Also, lock down this action from executing until done
            if (!IsRefreshing && ActionLockCoordinator.CanActionExecute(BuildActionUri()))
            {
                // Passing the Note makes NoteEntryPageViewModel.Initialize take its edit path.
                NavigateForward(DestinationMappings.NoteEntryPage, SelectedViewModel.Note);
            }

            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;
        }

        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IPhoneDialer> mPhoneDialer = new LazyDependency<IPhoneDialer>();
        private TimsRelayCommand mAddNoteCommand;
        private int mBodyLineCount;
        private bool mIsLongNote;
        private TimsRelayCommand<object> mMakePhoneCallCommand;
        private bool mForceRefreshData;
    }
}
