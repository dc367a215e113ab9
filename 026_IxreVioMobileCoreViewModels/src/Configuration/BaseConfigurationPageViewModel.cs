/*
 * Builds a filterable list of configuration rows by reflecting over the properties of the
 * protected Configuration model, and lets the user change some values in place. The constructor
 * caches the property list, fills ListItems through LoadConfigurationData, then calls
 * FinalizeListItems. LoadConfigurationData adds one row per property and a JSON LOGGING toggle
 * row. While JSON logging is on, it also adds one row per stored entry whose Id starts with "/v".
 * ItemSelectedAction takes an action lock and routes a tapped row by what it carries: a change
 * action, a "/v" log to email, an enum type to pick from an action sheet, or a bool to flip after
 * a question. Changes are written back through the abstract SetConfiguration, after which the rows
 * are cleared and rebuilt.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels.Helpers;
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxreVio.MobileCore.ViewModels.Configuration
{
    public abstract class BaseConfigurationPageViewModel<TConfiguration, TViewModelHelper> : BaseListPageHelperViewModel<ConfigurationItemViewModel, TViewModelHelper> where TViewModelHelper : class
    {
        #region Attributes
        /// <summary>
        /// Title of the synthetic toggle row; PostFinalizationProcessing finds that row by this
        /// exact title, so both uses depend on the same text.
        /// </summary>
        private const string JSON_LOGGING = "JSON LOGGING";
        /// <summary>
        /// Resolved only on first use of ApplicationDataAccess, which happens only when logging is
        /// on during a load or when logging is switched off.
        /// </summary>
        private readonly LazyDependency<Interfaces.Sqlite.IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<Interfaces.Sqlite.IApplicationDataAccess>();

        /// <summary>
        /// Save off the fields so we can do equality checks later, particularly with the change value action logic
        /// </summary>
        protected readonly PropertyInfo[] mProperties;

        /// <summary>
        /// Essentially the configuration model provisioned in this run as we just replace the whole thing for saving
        /// </summary>
        protected TConfiguration Configuration;
        #endregion

        #region Constructor
        /// <summary>
        /// Default Constructor
        /// </summary>
        protected BaseConfigurationPageViewModel()
        {
            PageTitle = "Configuration";
            // The properties are read once and reused by loading, by the editability pass and by
            // both edit paths, which look properties up by row title.
            mProperties = typeof(TConfiguration).GetRuntimeProperties().ToArray();

            // Because this runs in the base constructor, an override of LoadConfigurationData runs
            // before any derived constructor body.
            LoadConfigurationData();
            FinalizeListItems();
        }
        #endregion

        /// <summary>
        /// Determines whether the Json logging flag is flipped on the static class
        /// </summary>
        public string IsJsonLoggingEnabled => StaticConfigurationCore.IsJsonLoggingEnabled ? "True" : "False";

        /// <summary>
        /// Text populated in the search bar field
        /// </summary>
        public override string SearchBarPlaceholderText => "Filter configuration";

        #region Methods
        /// <summary>
        /// Persists the changed configuration model
        /// </summary>
        /// <param name="configuration"></param>
        protected abstract void SetConfiguration(TConfiguration configuration);

        /// <summary>
        /// Loads the configuration model and transfers into the working ListItems collection
        /// </summary>
        public virtual void LoadConfigurationData()
        {
            // Each row's Title is the property name and its Description is the value followed by
            // any description attribute text, trimmed. For example, a true bool with description
            // "Use test server" gives "True Use test server", and with no attribute it gives just
            // "True".
            foreach (PropertyInfo propertyInfo in mProperties)
            {
                if (propertyInfo.PropertyType == typeof(bool))
                {
                    ListItems.Add(new ConfigurationItemViewModel(propertyInfo.Name, $"{((bool)propertyInfo.GetValue(Configuration) ? "True" : "False")} {TryGetDescription(propertyInfo)}".Trim()));
                }
                else if (propertyInfo.PropertyType == typeof(string))
                {
                    ListItems.Add(new ConfigurationItemViewModel(propertyInfo.Name, $"{propertyInfo.GetValue(Configuration)} {TryGetDescription(propertyInfo)}".Trim()));
                }
                else if (propertyInfo.PropertyType == typeof(int))
                {
                    ListItems.Add(new ConfigurationItemViewModel(propertyInfo.Name, $"{((int)propertyInfo.GetValue(Configuration))} {TryGetDescription(propertyInfo)}".Trim()));
                }
                else if (propertyInfo.PropertyType == typeof(decimal))
                {
                    ListItems.Add(new ConfigurationItemViewModel(propertyInfo.Name, $"{((decimal)propertyInfo.GetValue(Configuration))} {TryGetDescription(propertyInfo)}".Trim()));
                }
                else if (propertyInfo.PropertyType == typeof(object))
                {
                    ListItems.Add(new ConfigurationItemViewModel(propertyInfo.Name, $"{propertyInfo.GetValue(Configuration)} {TryGetDescription(propertyInfo)}".Trim()));
                }
                else if (propertyInfo.PropertyType == typeof(object[]))
                {
                }
                else if (propertyInfo.PropertyType.IsEnum)
                {
                    // Enum rows show the value's ToDescription text and keep the enum type in
                    // BackingType. BackingType later marks the row editable and makes selecting it
                    // open an action sheet.
                    ListItems.Add(new ConfigurationItemViewModel(propertyInfo.Name, $"{((Enum)propertyInfo.GetValue(Configuration)).ToDescription()} {TryGetDescription(propertyInfo)}".Trim())
                    {
                        BackingType = propertyInfo.PropertyType
                    });
                }
                else
                {
                    // Any other type shows its interpolated text form, while object[] properties
                    // fall into the empty branch above and get no row.
                    ListItems.Add(new ConfigurationItemViewModel(propertyInfo.Name, $"{propertyInfo.GetValue(Configuration)} {TryGetDescription(propertyInfo)}".Trim()));
                }
            }

            // Special insert case that will evaluate local data storage for recording logs
            ListItems.Add(new ConfigurationItemViewModel(JSON_LOGGING, IsJsonLoggingEnabled, _ChangeJsonDebugLogging));
            // Stored log rows are only listed while logging is on. Turning logging on later does
            // not add them until the list is loaded again.
            if (StaticConfigurationCore.IsJsonLoggingEnabled)
            {
                foreach (Models.Sqlite.ApplicationDataEntity applicationDataModel in ApplicationDataAccess.SelectAllEntities())
                {
                    if (applicationDataModel.Id.StartsWith("/v"))
                    {
                        // The Description shows at most the first 50 characters, while Message
                        // keeps the whole text. A 120-character model shows 50 characters; a
                        // 30-character model shows all 30.
                        int scopedLength = applicationDataModel.Model.Length < 50 ? applicationDataModel.Model.Length : 50;
                        ListItems.Add(new ConfigurationItemViewModel(applicationDataModel.Id, applicationDataModel.Model.Substring(0, scopedLength), applicationDataModel.Model));
                    }
                }
            }

            // This final check is pretty hacky but basically just tries to allow bool values be editable
            foreach (PropertyInfo propertyInfo in mProperties)
            {
                // A second pass over the finished list, so each property is matched to its row by
                // title with StringsNullTrimMatchIgnoreCase, and the first match wins.
                ConfigurationItemViewModel configurationItemViewModel = ListItems.Find(configurationItemViewModel => { return propertyInfo.Name.StringsNullTrimMatchIgnoreCase(configurationItemViewModel.Title); });

                // Only bool rows, enum rows (BackingType set) and rows with a change action become
                // editable; string, int and decimal rows stay read-only.
                if (configurationItemViewModel != null && (propertyInfo.PropertyType == typeof(bool) || configurationItemViewModel.BackingType != null || configurationItemViewModel.ChangeValueAction != null))
                {
                    configurationItemViewModel.IsEditableValue = true;
                }
            }
        }

        /// <summary>
        /// Assumes MessagePropertyValue is set and will try to trigger email pop up
        /// </summary>
        private void _AttemptEmail()
        {
            // An empty string means success, and any non-blank text here is shown to the user
            // after the loading indicator is hidden.
            string exceptionString = string.Empty;
            UserDialogs.ShowLoading("Loading email app..."); // Albeit there are other sources of delay, this request indicates when you're going to external app

            IEmailTask emailTask = CrossMessaging.Current.EmailMessenger;
            if (emailTask.CanSendEmail)
            {
                try
                {
                    // Sends with no recipient or subject. At ArrowRotation 90 the row is collapsed
                    // and Message holds the full log; once expanded, ShowHideDetailsCommand has
                    // swapped the full text into Description. Either way the body is the full
                    // text.
                    emailTask.SendEmail(null,
                        null,
                        SelectedViewModel.ArrowRotation == 90 ? SelectedViewModel.Message : SelectedViewModel.Description);
                }
                catch (Exception ex)
                {
                    exceptionString = ex.ToString();
                }
            }
            else
            {
                exceptionString = "Unable to send email";
            }
            // Hidden on every path before any error dialog, so the indicator never stays over the
            // dialog.
            UserDialogs.HideLoading();

            if (!string.IsNullOrWhiteSpace(exceptionString))
            {
                DialogManager.Show(new DialogMessage()
                {
                    Title = "Email",
                    Message = exceptionString,
                    ButtonAcceptText = "OK",
                });
            }
        }

        /// <summary>
        /// This flips the value on the static configuration class and then updates teh UI accordingly
        /// </summary>
        private void _ChangeJsonDebugLogging()
        {
            // Runs as the JSON LOGGING row's ChangeValueAction, so SelectedViewModel is that row
            // and its Description is updated directly.
            StaticConfigurationCore.IsJsonLoggingEnabled = !StaticConfigurationCore.IsJsonLoggingEnabled;
            if (StaticConfigurationCore.IsJsonLoggingEnabled)
            {
                SelectedViewModel.Description = "TRUE";
            }
            else
            {
                SelectedViewModel.Description = "FALSE";

                // Switching off deletes the stored logs and drops their "/v" rows by assigning a
                // new filtered list, leaving the other rows as they are.
                ApplicationDataAccess.Delete(Models.Sqlite.ApplicationDataAccessKeyType.JsonLogging);
                ListItems = ListItems.Where(item => !item.Title.StartsWith("/v")).ToList();
            }
            SelectedViewModel.IsSelected = false;

            // Refreshes the displayed list after the description change or the row removal.
            FinalizeListItems();
        }

        /// <summary>
        /// This is a convenience property that is lazily loaded
        /// </summary>
        protected Interfaces.Sqlite.IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;

        /// <summary>
        /// Gets the list of items that are appropriate for the current condition set
        /// </summary>
        /// <returns></returns>
        protected override List<ConfigurationItemViewModel> GetFilteredListItems()
        {
            // Matches FilterText case-insensitively against Title or the current Description, so
            // an expanded log row is searched by its full text. An empty FilterText matches every
            // row.
            return ListItems.Where(itm => itm.Title.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) || itm.Description.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        /// <summary>
        /// Provides command specific logic at time of user call.
        /// </summary>
        protected override void ItemSelectedAction()
        {
            // If the lock is not granted, the tap is ignored. Each branch below calls UnlockAction
            // with the same key once its work or dialog ends.
            if (Core.ActionLockCoordinator.CanActionExecute(BuildActionUri("DefaultTimsRelayCommandName"), true))
            {
                // Process Action if not null
                if (SelectedViewModel.ChangeValueAction != null)
                {
                    // The change action runs synchronously, so the row is deselected and the lock
                    // released only after it returns.
                    SelectedViewModel.ChangeValueAction();
                    SelectedViewModel.IsSelected = false;
                    Core.ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"));
                }
                // This is a convention-base scenario to attempt email calls
                else if (SelectedViewModel.Title.StartsWith("/v"))
                {
                    // "/v" rows come only from stored log entries, so selecting one emails its
                    // full text.
                    _AttemptEmail();
                    SelectedViewModel.IsSelected = false;
                    Core.ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"));

                    FinalizeListItems();
                }
                // This is a convention-based enum attempt
                else if (SelectedViewModel.BackingType != null)
                {
                    // The action sheet reports the chosen index, so each enum value is recorded
                    // under its position. For an enum A, B, C the prompts are "A", "B", "C", and
                    // picking index 1 stores B. Prompts use ToString, not the ToDescription text
                    // the row shows.
                    Dictionary<int, object> promptTypeMappings = new Dictionary<int, object>();
                    List<string> prompts = new List<string>();
                    int currentIndexer = 0;
                    foreach (object eval in Enum.GetValues(SelectedViewModel.BackingType))
                    {
                        prompts.Add(eval.ToString());
                        promptTypeMappings.Add(currentIndexer, eval);
                        currentIndexer += 1;
                    }

                    DialogManager.Show(new DialogActionSheet()
                    {
                        Title = $"Change {SelectedViewModel.Title}",
                        Prompts = prompts,
                        SelectedAction = selectedAction =>
                        {
                            // The rebuild touches the bound list, so it is moved onto the main
                            // thread.
                            ThreadCoordinator.BeginInvokeOnMainThread(() =>
                            {
                                // Enum rows are always property rows, so the exact-name match
                                // finds the property whose value is being changed.
                                PropertyInfo propertyInfo = mProperties.First(prop => prop.Name == SelectedViewModel.Title);
                                // The value is set through the model's runtime type, so a derived
                                // configuration type is handled.
                                Configuration.GetType().GetRuntimeProperty(propertyInfo.Name).SetValue(Configuration, promptTypeMappings[selectedAction]);
                                SetConfiguration(Configuration);
                                SelectedViewModel.IsSelected = false;
                                SelectedViewModel = null;

                                // LoadConfigurationData only appends, so the list is cleared first
                                // to avoid duplicate rows.
                                ListItems.Clear();
                                LoadConfigurationData();
                                FinalizeListItems();
                                Core.ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"));
                            });
                        },
                        CancelledAction = () =>
                        {
                            // Cancelling leaves the configuration untouched and only deselects the
                            // row and releases the lock.
                            SelectedViewModel.IsSelected = false;
                            Core.ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"));
                        },
                    });
                }
                else
                {
                    // Only a bool property whose name matches the title gets a question; any other
                    // row falls through to the unlock below.
                    bool prompted = false;
                    foreach (PropertyInfo propertyInfo in mProperties)
                    {
                        // It's a bit of edge case per the "special handling" exception of this conventional?
                        // The most common configuration that changes is going to be a boolean switch to turn off test mode...again conventional? yikes....
                        if (propertyInfo.Name.StringsNullTrimMatchIgnoreCase(SelectedViewModel.Title) && propertyInfo.PropertyType == typeof(bool))
                        {
                            DialogManager.Show(new DialogQuestion()
                            {
                                Title = "Change Value Locally",
                                Message = "Change configuration value locally?",
                                AcceptAction = () =>
                                {
                                    // The value is read again when the user accepts, so the stored
                                    // value is negated rather than the one shown when the dialog
                                    // opened.
                                    bool current = (bool)Configuration.GetType().GetRuntimeProperty(propertyInfo.Name).GetValue(Configuration);

                                    Configuration.GetType().GetRuntimeProperty(propertyInfo.Name).SetValue(Configuration, !current);

                                    SetConfiguration(Configuration);

                                    SelectedViewModel.IsSelected = false;
                                    SelectedViewModel = null;

                                    // The list is cleared and reloaded so the flipped value and
                                    // editability flags are rebuilt from the saved model.
                                    ListItems.Clear();
                                    LoadConfigurationData();
                                    FinalizeListItems();
                                    Core.ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"));
                                },
                                DeclineAction = () =>
                                {
                                    SelectedViewModel.IsSelected = false;
                                    SelectedViewModel = null;
                                    Core.ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"));
                                },
                                ButtonAcceptText = "CHANGE",
                                ButtonDeclineText = "NO",
                            });

                            prompted = true;
                            break;
                        }
                    }

                    // Rows with nothing to edit just deselect and release the lock.
                    if (!prompted)
                    {
                        SelectedViewModel.IsSelected = false;
                        Core.ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"));
                    }
                }
            }
        }

        /// <summary>
        /// After view model interactions, typically these will live within ItemSelectedAction, this method is used as a single point of processing for this virtual method
        /// </summary>
        protected override void PostFinalizationProcessing()
        {
            // The base LoadConfigurationData always adds this row, and the "/v" filter keeps it,
            // so First finds it. If no row matched, First would throw.
            ListItems.First(item => item.Title == JSON_LOGGING).IsEditableValue = true;

            base.PostFinalizationProcessing();
        }

        /// <summary>
        /// Attempts to retrieve custom attributes on the fields of the objects
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <returns></returns>
        protected string TryGetDescription(PropertyInfo propertyInfo)
        {
            // Returns an empty string when no attribute is found, which the Trim in
            // LoadConfigurationData turns into a value with no trailing space.
            string returnValue = string.Empty;
            // False excludes inherited attributes; only the project's own
            // Models.Attributes.DescriptionAttribute is recognised below.
            object[] attributes = propertyInfo.GetCustomAttributes(false);

            if (attributes.Any())
            {
                object objectAtttribute = attributes.FirstOrDefault(att => att is Models.Attributes.DescriptionAttribute);

                if (objectAtttribute != null)
                {
                    returnValue = ((Models.Attributes.DescriptionAttribute)objectAtttribute).Description;
                }
            }

            return returnValue;
        }
        #endregion
    }
}
