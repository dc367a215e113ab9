/*
 * Drives the page for adding or editing one customer note and saving it through the accounts
 * manager. Initialize picks the mode from its argument: a Note means edit, anything else is cast
 * to NoteTemplate and copied into a fresh note. Either path ends in FinishLoadData, which fills
 * the bound categories, title and body. While editing, a successful notes refresh that no longer
 * contains this note shows a dialog and leaves the page. FinishSave sends the note to the server,
 * replaces or adds it in the stored customer record, makes that record the current customer and
 * goes back with a ForceRefreshData marker.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels.Note;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class NoteEntryPageViewModel : BaseNoteEntryPageViewModel
    {
        /// <summary>
        /// The argument must be a Note or a NoteTemplate: any other type fails the cast, and null
        /// reaches the template overload and fails there on its first field read.
        /// </summary>
        public void Initialize(object data)
        {
            // Default title for edit mode; the add path overwrites it with "Add Note".
            PageTitle = "Edit Note";
            Note note = data as Note;

            // Defaults for a new note
            Note = new Note
            {
                NoteId = System.Guid.NewGuid(),
                CustomerId = CurrentCustomer.Instance.CustomerId,
                CreatedBy = note == null ? LocalSettings.UserName : null
            };

            // Edit mode
            if (note != null)
            {
                // The whole Note is replaced by the passed one, so the generated NoteId and
                // customer defaults above are discarded in edit mode.
                _LoadData(note);
            }
            else // Add mode
            {
                // The new note keeps its generated NoteId and current customer ID, and takes its
                // text and flags from the template.
                _LoadData((NoteTemplate)data);
            }
        }

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            // The condition short-circuits, so the existence check and its dialog run only in edit
            // mode after a successful refresh.
            Messenger.Register<NotesRefreshedMessage>(this, (message) =>
            {
                // If we aren't adding a note then ensure that the note still exists.  If not then go back.
                if (!InAddMode && message.IsSuccess && !_DoesNoteStillExists(message.Value))
                {
                    Back(null);
                }
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            Messenger.Unregister<NotesRefreshedMessage>(this);
        }

        /// <summary>
        /// A null list counts as "still exists". An empty list counts as missing, because All is
        /// true on no elements. Example: ids A and B with Note.NoteId C gives false. The dialog is
        /// shown as a side effect whenever false is returned.
        /// </summary>
        private bool _DoesNoteStillExists(List<Note> notes)
        {
            bool exists = true;

            if (notes != null && notes.All(note => note.NoteId != Note.NoteId))
            {
                exists = false;

				DialogManager.Show(new DialogMessage
				{
					Title = "Note Edit",
					Message = "Note no longer exists in TIMS",
					ButtonAcceptText = "OK"
				});
            }

            return exists;
        }

        private void _LoadData(NoteTemplate noteTemplate)
        {
            // Add mode
            InAddMode = true;
            PageTitle = "Add Note";

            Note.Text = noteTemplate.Text;
            Note.Title = noteTemplate.Title;
            Note.TemplateId = noteTemplate.NoteTemplateId;
            // ToList gives the note its own list, so later changes to the note's categories leave
            // the template's collection unchanged.
            Note.Categories = noteTemplate.NoteCategories.ToList();
            Note.PrintOnMobileReceipt = noteTemplate.PrintOnMobileReceipt;
            Note.ShowOnMobileApplication = noteTemplate.ShowOnMobileApplication;

            FinishLoadData();
        }

        private void _LoadData(Note note)
        {
            Note = note;

            FinishLoadData();
        }

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

		protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        /// <summary>
        /// Copies the model into the bound properties before the base class finishes loading; Note
        /// must already be set.
        /// </summary>
        protected override void FinishLoadData()
        {
			NoteCategories = Note.Categories.Select((noteCategory) => new NoteCategoryViewModel(noteCategory)).ToList();
			Title = Note.Title;
			Body = Note.Text;

            base.FinishLoadData();
        }

        /// <summary>
        /// In add mode the stored-customer check is skipped. In edit mode a note missing from
        /// storage shows the dialog and leads to Back(null) without contacting the server.
        /// </summary>
        protected override async Task FinishSave()
        {
            // If add mode then add it, otherwise update
            if (InAddMode || _DoesNoteStillExists(CustomerDataAccess.Select(CurrentCustomer.Instance.CustomerId).Notes))
            {
                bool success = false;

                if (InAddMode)
                {
                    UserDialogs.ShowLoading("Creating note...");

                    Result<List<Note>> result = await AccountsManager.CreateNote(Note);

                    UserDialogs.HideLoading();

                    // When the authorization failure is handled here (true), nothing else runs and
                    // success stays false, so no local save happens.
                    if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
                    {
                        // Success alone is not enough; the server must also return at least one
                        // note, and the first one replaces the local model.
                        if (result.Success && result.Value?.Any() == true)
                        {
                            success = true;
                            Note = result.Value[0];
                        }
                        else
                        {
                            // After a failed create the user is sent back only when the dialog is
                            // accepted, and nothing is written to storage.
                            DialogManager.Show(new DialogMessage
                            {
                                ButtonAcceptText = "OK",
                                Title = "Create Note",
                                Message = $"Creating note failed with the error: {result.Message}",
                                AcceptAction = () =>
                                {
                                    Back(null);
                                }
                            });
                        }
                    }
                }
                else
                {
                    UserDialogs.ShowLoading("Updating note...");

                    Result<List<Note>> result = await AccountsManager.UpdateNote(Note);

                    UserDialogs.HideLoading();

                    // Same handling as the create branch, for the update call.
                    if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
                    {
                        if (result.Success && result.Value?.Any() == true)
                        {
                            success = true;
                            Note = result.Value[0];
                        }
                        else
                        {
                            DialogManager.Show(new DialogMessage
                            {
                                ButtonAcceptText = "OK",
                                Title = "Update Note",
                                Message = $"Updating note failed with the error: {result.Message}",
                                AcceptAction = () =>
                                {
                                    Back(null);
                                }
                            });
                        }
                    }
                }

                if (success)
                {
                    // Force save the note with current customer first since it's returned from the server prior to save
                    Customer customer = CustomerDataAccess.Select(CurrentCustomer.Instance.CustomerId);

                    // Ensure the note returned has the correct customer ID set
                    Note.CustomerId = customer.CustomerId;

                    if (!InAddMode)
                    {
                        // Remove the old note because we are about to add it again
                        Note note = customer.Notes.Find((singleNote) => singleNote.NoteId == Note.NoteId);

                        // Only the first note with a matching ID is removed before the server copy
                        // is added; when none matches, the update is simply added.
                        if (note != null)
                        {
                            customer.Notes.Remove(note);
                        }
                    }
                    else
                    {
                        // Newly created notes are flagged local; the notes list shows a note when
                        // this flag or ShowOnMobileApplication is set.
                        Note.IsLocalToApp = true;
                    }

                    customer.Notes.Add(Note);
                    CustomerDataAccess.Save(customer);

                    // Set our global current customer.
                    CurrentCustomer.Instance = customer;

                    // ForceRefreshData is the marker type that NotePageViewModel.Refresh checks
                    // for to rebuild its list from the current customer.
                    Back(new ForceRefreshData());
                }
            }
            else
            {
                Back(null);
            }
        }

        /// <summary>
        /// Resolved through Value by the AccountsManager, CustomerDataAccess and LocalSettings
        /// properties above.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
    }
}
