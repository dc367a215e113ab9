/*
 * Downloads configuration sets from a server proxy, adjusts some of them, saves them through
 * data-access objects and keeps several in the static StaticConfiguration properties for the rest
 * of the app. RetrieveConfigurations is the entry point: it uses the current user's authorizations
 * in LocalSettings to pick which downloads run, then runs the shared ones and the first customer
 * download. The cylinder workflow resolvers read StaticConfiguration.Cylinder, so they depend on
 * RetrieveCylinderConfiguration having stored it with state names and transition keys upper-cased.
 * The application, cylinder, location and truck downloads start the proxy call, save a Downloading
 * record, then await the call and save a success or FailedDownloading record.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.PickingTicket;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.IocService;

namespace IxreVio.Tims.Managers
{
    /// <summary>
    /// LocalSettings, which holds the user name, authorizations and customer-load flag read below,
    /// is not declared in this class, so it comes through BaseManager.
    /// </summary>
    public class ConfigurationManager : BaseManager, IConfigurationManager
    {
        # region Dependency Injections
        /// <summary>
        /// Each of these properties forwards to the Value of the matching LazyDependency field
        /// below, so callers go through that wrapper every time they use a dependency.
        /// </summary>
        protected IApplicationDataAccess ApplicationDataAccess 
            => mApplicationDataAccess.Value;

        protected IAccountsManager AccountsManager 
            => mAccountsManager.Value;

        protected IBranchDataAccess BranchDataAccess 
            => mBranchDataAccess.Value;

        protected IConfigurationServiceProxy ConfigurationServiceProxy 
            => mConfigurationServiceProxy.Value;

        protected ILocationDataAccess LocationDataAccess 
            => mLocationDataAccess.Value;

        protected INoteTemplateDataAccess NoteTemplateDataAccess 
            => mNoteTemplateDataAccess.Value;

        protected ISalespersonDataAccess SalespersonDataAccess 
            => mSalespersonDataAccess.Value;

        protected ITaskTemplateDataAccess TaskTemplateDataAccess 
            => mTaskTemplateDataAccess.Value;

        protected ITerritoryDataAccess TerritoryDataAccess 
            => mTerritoryDataAccess.Value;

        protected ITruckDataAccess TruckDataAccess 
            => mTruckDataAccess.Value;

        /// <summary>
        /// One wrapper per dependency, created with the manager and never reassigned; the
        /// properties above are the only readers shown.
        /// </summary>
        readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        readonly LazyDependency<IBranchDataAccess> mBranchDataAccess = new LazyDependency<IBranchDataAccess>();
        readonly LazyDependency<IConfigurationServiceProxy> mConfigurationServiceProxy = new LazyDependency<IConfigurationServiceProxy>();
        readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();
        readonly LazyDependency<INoteTemplateDataAccess> mNoteTemplateDataAccess = new LazyDependency<INoteTemplateDataAccess>();
        readonly LazyDependency<ISalespersonDataAccess> mSalespersonDataAccess = new LazyDependency<ISalespersonDataAccess>();
        readonly LazyDependency<ITaskTemplateDataAccess> mTaskTemplateDataAccess = new LazyDependency<ITaskTemplateDataAccess>();
        readonly LazyDependency<ITerritoryDataAccess> mTerritoryDataAccess = new LazyDependency<ITerritoryDataAccess>();
        readonly LazyDependency<ITruckDataAccess> mTruckDataAccess = new LazyDependency<ITruckDataAccess>();
        #endregion

        /// <summary>
        /// Holding any one of these authorizations counts as cylinder authorization. The list is
        /// static, so it is shared by every instance.
        /// </summary>
        static List<Authorizations> CylinderAuthorizations = new List<Authorizations>
        {
            Authorizations.CylinderMaintenance,
            Authorizations.CylinderInquiry,
            Authorizations.ReceiveFromVendor,
            Authorizations.CylinderRepairAssembly,
            Authorizations.CylinderSalesOrders,
            Authorizations.CylinderShipping,
            Authorizations.CylindersRMA,
            Authorizations.CylindersSalesReceipts,
            Authorizations.CylindersSellLocal
        };

        /// <summary>
        /// Every entry here is also in CylinderAuthorizations, so a truck-authorized user always
        /// passes the cylinder check that guards RetrieveTrucks.
        /// </summary>
        static List<Authorizations> TruckAuthorizations = new List<Authorizations>
        {
            Authorizations.CylinderShipping,
            Authorizations.CylindersRMA,
            Authorizations.CylindersSellLocal
        };

        /// <summary>
        /// Retrieves all of the needed configurations based on the users authorizations.
        /// </summary>
        /// <returns></returns>
        public async Task RetrieveConfigurations ()
        {
            // Each configuration retrieval is awaited in turn, so this method finishes after them
            // and they do not overlap on the stored configuration.
            if (this.IsAuthorizedForCylinderOperations ())
            {
                // The returned Result is not inspected, so a failed cylinder download does not
                // stop the truck or later downloads.
                await this.RetrieveCylinderConfiguration ().ConfigureAwait (false);
                // Trucks are checked only inside the cylinder branch, but because the truck list
                // is a subset of the cylinder list, this nesting excludes no truck-authorized
                // user.
                if (this.IsAuthorizedForTrucks ())
                {
                    await this.RetrieveTrucks ().ConfigureAwait (false);
                }
            }

            // Locations are fetched for cylinder users and also for users who hold only
            // PhysicalInventory.
            if (this.IsAuthorizedForLocations ())
            { 
                await this.RetrieveLocations ().ConfigureAwait (false);
            }

            // Every user gets the order, notes and prospects configurations and the reference lists.
            await this.RetrieveOrderConfiguration ().ConfigureAwait (false);
            // As with the calls around it, the Result is discarded; each of these retrievals
            // stores its own data, or leaves the earlier data, on its own.
            await this.RetrieveNotesConfiguration ().ConfigureAwait (false);
            await this.RetrieveProspectsConfiguration ().ConfigureAwait (false);
            await this.RetrieveBranches ().ConfigureAwait (false);
            await this.RetrieveTerritories ().ConfigureAwait (false);

            // Until customers are loaded (first sign-in, or another user), the salespeople come
            // first, then the user's own customers.
            if (!this.LocalSettings.AreCustomersLoaded && (await this.RetrieveSalespeople ().ConfigureAwait (false)).Success)
            {
                // This runs only when AreCustomersLoaded is false and the salespeople download
                // reports Success. Because && short-circuits, salespeople are not downloaded at
                // all once customers are loaded.
                await this.AccountsManager.ExecuteInitialCustomerDownload ().ConfigureAwait (false);
            }
        }

        /// <summary>
        /// Initializes the user configuration.
        /// </summary>
        public void InitializeUserConfiguration ()
        {
            // The record is keyed by the user name through BuildUserConfigKey, so each user name
            // on the device gets its own UserConfiguration.
            var userConfiguration = this.ApplicationDataAccess.Select<UserConfiguration> (this.ApplicationDataAccess.BuildUserConfigKey (this.LocalSettings.UserName));
            if (userConfiguration == null)
            {
                // On first use for this user name, a record holding only the user name is created
                // and inserted under the same key, so the next call finds it.
                userConfiguration = new UserConfiguration
                {
                    Username = this.LocalSettings.UserName
                };

                this.ApplicationDataAccess.Insert (this.ApplicationDataAccess.BuildUserConfigKey (this.LocalSettings.UserName), userConfiguration);
            }

            // The static property is replaced on every call, so it always reflects the user in
            // LocalSettings at the time of the last call.
            StaticConfiguration.UserConfiguration = userConfiguration;
        }

        /// <summary>
        /// Determines if the user is authorized to perform cylinder operations.
        /// </summary>
        /// <returns></returns>
        public bool IsAuthorizedForCylinderOperations ()
            => this.LocalSettings.Authorizations.Any (authorization => CylinderAuthorizations.Contains (authorization));
        
        /// <summary>
        /// Determines if the current user is authorized to perform location (PID operations).
        /// </summary>
        /// <returns></returns>
        public bool IsAuthorizedForLocations ()
            => this.IsAuthorizedForCylinderOperations () ||
               this.IsAuthorizedForPhysicalInventory ();

        /// <summary>
        /// Determines if the user is authorized to perform physical inventory operations.
        /// </summary>
        /// <returns></returns>
        public bool IsAuthorizedForPhysicalInventory ()
            => this.LocalSettings.Authorizations.Any (authorization => authorization == Authorizations.PhysicalInventory);

        /// <summary>
        /// Determines if the user is authorized for truck operations.
        /// </summary>
        /// <returns></returns>
        public bool IsAuthorizedForTrucks ()
            => this.LocalSettings.Authorizations.Any (authorization => TruckAuthorizations.Contains (authorization));

        /// <summary>
        /// Returns all default workflow states in the system.
        /// </summary>
        /// <returns></returns>
        public List<CylinderWorkflowState> ResolveCylinderDefaultWorkflowStates ()
            => StaticConfiguration.Cylinder.CylinderWorkflowStates
                                  .Where (state => !(state.StatusType == CylinderStatusType.CustomerSite ||
                                                     state.StatusType == CylinderStatusType.Qc ||
                                                     state.StatusType == CylinderStatusType.Bogus))
                                  .ToList ();

        /// <summary>
        /// Returns all workflow states in response to the passed in workflow..
        /// </summary>
        /// <param name="workFlow"></param>
        /// <returns></returns>
        public List<CylinderWorkflowState> ResolveCylinderWorkflowStates (string workFlow)
        {
            // Stays empty when the workflow name is not found, so callers get an empty list rather
            // than null.
            var states = new List<CylinderWorkflowState> ();

            // Workflows match on trimmed description, case-insensitively in the current culture,
            // and the first match wins. StaticConfiguration.Cylinder must already be set or this
            // line throws.
            var cylinderWorkflow = StaticConfiguration.Cylinder.CylinderWorkflows.FirstOrDefault (wf => string.Equals (wf.Description.NullTrim (), workFlow.NullTrim (), System.StringComparison.CurrentCultureIgnoreCase));
            if (cylinderWorkflow != null)
            { 
                // Only the states that are transition sources, the dictionary keys, are collected;
                // a state reachable only as a target is left out. The order follows the
                // dictionary's key enumeration.
                foreach (var uniqueState in cylinderWorkflow.Transitions.Keys.Distinct ())
                {
                    // Keys with no matching definition in CylinderWorkflowStates are skipped. The
                    // result holds the cached definition objects, not copies.
                    var state = StaticConfiguration.Cylinder.CylinderWorkflowStates.FirstOrDefault (state => string.Equals (uniqueState.NullTrim (), state.State.NullTrim (), System.StringComparison.CurrentCultureIgnoreCase));
                    if (state != null)
                    {
                        // This uses the same status filter as
                        // ResolveCylinderDefaultWorkflowStates, so customer site, QC and undefined
                        // states never appear in the result.
                        if (!(state.StatusType == CylinderStatusType.CustomerSite ||
                              state.StatusType == CylinderStatusType.Qc ||
                              state.StatusType == CylinderStatusType.Bogus))
                        {
                            // For example, keys FULL and ONSITE, where ONSITE has StatusType
                            // CustomerSite, yield only the FULL state.
                            states.Add (state);
                        }
                        
                    }
                }
            }

            return states;
        }

        /// <summary>
        /// Returns the current workflow state together with the states it may move to in the passed in workflow.
        /// </summary>
        /// <param name="workFlow"></param>
        /// <param name="currentState"></param>
        /// <returns></returns>
        public Tuple<CylinderWorkflowState, List<CylinderWorkflowState>> ResolveCylinderWorkflowStates (string workFlow, CylinderWorkflowState currentState)
        {
            // Stays null when the current state or the workflow cannot be found, so callers must
            // check for null.
            Tuple<CylinderWorkflowState, List<CylinderWorkflowState>> resolved = null;

            // currentState must not be null, since its State is read here. The match is trimmed
            // and case-insensitive, so a current state of "full " finds the cached "FULL".
            var matchingState = StaticConfiguration.Cylinder.CylinderWorkflowStates.FirstOrDefault (state => string.Equals (currentState.State.NullTrim (), state.State.NullTrim (), System.StringComparison.CurrentCultureIgnoreCase));
            if (matchingState != null)
            {
                var cylinderWorkflow = StaticConfiguration.Cylinder.CylinderWorkflows.FirstOrDefault (wf => string.Equals (wf.Description.NullTrim (), workFlow.NullTrim (), System.StringComparison.CurrentCultureIgnoreCase));
                if (cylinderWorkflow != null)
                {
                    // The current state comes first in the list, ahead of the states it may move
                    // to. Unlike the other overload, no status filter is applied.
                    var states = new List<CylinderWorkflowState> { matchingState };

                    // The transition keys were stored upper-case and the dictionary compares them
                    // with case, so the current state is looked up upper-case too.
                    if (cylinderWorkflow.Transitions.TryGetValue (currentState.State.NullTrim ().ToUpper (), out var transitions))
                    {
                        // The transition list is added as stored, so if it names the current
                        // state, that state appears twice.
                        states.AddRange (transitions);
                    }

                    // Item1 is the cached definition that matched, not the currentState object the
                    // caller passed in.
                    resolved = Tuple.Create (matchingState, states);
                }
            }

            return resolved;
        }

        /// <summary>
        /// Private helper method to resolve shipvia's.
        /// </summary>
        /// <param name="shipViaCode"></param>
        /// <param name="shipViaId"></param>
        /// <returns></returns>
        ShipVia _ResolveShipVia (decimal shipViaCode, Guid? shipViaId)
        {
            // Ship vias are read from local storage on each call; nothing is cached here.
            var shipVias = this.ApplicationDataAccess.SelectShipVias ();
            ShipVia shipVia = null;

            // An id takes priority: when an id is given but nothing matches it, the code is not
            // tried and null is returned.
            if (shipViaId.HasValue)
            {
                shipVia = shipVias.Find (shipVia => shipVia.ShipViaId == shipViaId);
            }
            else if (shipViaCode != decimal.Zero)
            {
                // A code of zero counts as no code, so with no id and code 0 the result is null
                // without a search.
                shipVia = shipVias.Find (shipVia => shipVia.Code == shipViaCode);
            }

            // Null when neither key is given or no stored ship via matches.
            return shipVia;
        }

        /// <summary>
        /// Retrieves the application configuration
        /// </summary>
        /// <returns></returns>
        public async Task<Result<ApplicationConfiguration>> RetrieveApplicationConfiguration ()
        {
            // The proxy call is begun here and awaited further down, so the placeholder save below
            // happens while the request is in flight.
            var retrieveTask = this.ConfigurationServiceProxy.RetrieveApplicationConfiguration ().ConfigureAwait (false);

            // The Downloading placeholder is saved only when no application configuration is
            // cached yet; a refresh over a cached one saves nothing until the result arrives.
            if (StaticConfiguration.Application == null)
            {
                this.ApplicationDataAccess.SaveConfiguration (new ApplicationConfiguration
                {
                    ConfigurationState = ConfigurationState.Downloading
                });
            }

            var retrieveResult = await retrieveTask;
            // When no value comes back, a Failed record carrying the server message is stored and
            // returned in place of the value. The success block below runs only on a value that
            // came back, so this Failed record is never marked Retrieved or cached, even when
            // Success is true.
            if (retrieveResult.Value == null)
            {
                retrieveResult.Value = new ApplicationConfiguration
                {
                    WasLastRetrievalSuccess = false,
                    LastRetrievalErrorMessage = retrieveResult.Message,
                    LastRetrieval = DateTime.Now,
                    ConfigurationState = ConfigurationState.FailedDownloading
                };

                this.ApplicationDataAccess.SaveConfiguration (retrieveResult.Value);
            }
            else if (retrieveResult.Success)
            {
                // The downloaded object is stamped with the outcome before it is saved, so the
                // stored record carries its own retrieval status and time.
                retrieveResult.Value.WasLastRetrievalSuccess = true;
                retrieveResult.Value.LastRetrievalErrorMessage = string.Empty;
                retrieveResult.Value.LastRetrieval = DateTime.Now;
                retrieveResult.Value.ConfigurationState = ConfigurationState.SuccessfullyDownloaded;

                // The AreFieldsExpanded setting is copied into a global in CoreConstants, so it
                // takes effect app-wide only after a successful download.
                CoreConstants.AreFieldsExpanded = retrieveResult.Value.AreFieldsExpanded;

                this.ApplicationDataAccess.SaveConfiguration (retrieveResult.Value);

                // The cache is replaced only here; on failure StaticConfiguration.Application
                // keeps any earlier value.
                StaticConfiguration.Application = retrieveResult.Value;
            }

            // The proxy's own Result is returned, with its Value replaced by the failure record
            // when none came back.
            return retrieveResult;
        }

        /// <summary>
        /// Retrieves branches from the server and saves locally
        /// </summary>
        /// <returns></returns>
        public async Task<Result<List<Branch>>> RetrieveBranches ()
        {
            // Branches are replaced only when Success is true; on failure the stored branches stay
            // as they were.
            var branchResult = await this.ConfigurationServiceProxy.RetrieveBranches ().ConfigureAwait (false);

            if (branchResult.Success)
            {
                // DeleteAll runs before Save, so the stored set ends up holding exactly the
                // downloaded branches rather than a merge with older ones.
                this.BranchDataAccess.DeleteAll ();

                // Only these five fields are copied into new Branch objects for storage.
                var branches = branchResult.Value.Select (branch => new Branch
                {
                    BranchCode = branch.BranchCode,
                    Description = branch.Description,
                    FormAddress = branch.FormAddress,
                    DefaultPickingTicketPrinterNumber = branch.DefaultPickingTicketPrinterNumber,
                    Merchant = branch.Merchant
                })
                .ToList ();

                this.BranchDataAccess.Save (branches);
            }

            // The returned Result carries only Success and the server's list; the proxy's Message
            // is not passed on, and Value is the list as received, not the copies that were saved.
            return new Result<List<Branch
                >>
            {
                Success = branchResult.Success,
                Value = branchResult.Value
            };
        }

        /// <summary>
        /// Retrieves cylinder configuration from the server
        /// </summary>
        /// <returns></returns>
        public async Task<Result<CylinderConfiguration>> RetrieveCylinderConfiguration ()
        {
            // Follows the same begin-call, save-placeholder, await order as
            // RetrieveApplicationConfiguration.
            var retrieveTask = this.ConfigurationServiceProxy.RetrieveCylinderConfiguration ().ConfigureAwait (false);

            if (StaticConfiguration.Cylinder == null)
            {
                this.ApplicationDataAccess.SaveConfiguration (new CylinderConfiguration
                {
                    ConfigurationState = ConfigurationState.Downloading
                });
            }

            var retrieveResult = await retrieveTask;
            // Success alone is not enough here; a successful reply with no value takes the failure
            // branch below.
            if (retrieveResult.Success && retrieveResult.Value != null)
            {
                // The default ship via is looked up among the ship vias already stored locally at
                // this moment, with the id preferred over the code.
                retrieveResult.Value.CylinderConfigurationDefaultShipVia = _ResolveShipVia (retrieveResult.Value.DefaultCylinderShipVia, retrieveResult.Value.DefaultCylinderShipViaId);

                // Names and descriptions are trimmed and upper-cased so that the resolver methods
                // above can compare them reliably.
                if (retrieveResult.Value.CylinderWorkflowStates != null)
                {
                    foreach (var state in retrieveResult.Value.CylinderWorkflowStates)
                    {
                        // ToUpper uses the current culture, the same culture the resolvers'
                        // case-insensitive comparisons use.
                        state.State = state.State.NullTrim ().ToUpper ();
                        state.Description = state.Description.NullTrim ().ToUpper ();
                    }
                }

                if (retrieveResult.Value.CylinderWorkflows != null)
                {
                    foreach (var cylinderWorkflow in retrieveResult.Value.CylinderWorkflows)
                    {
                        if (cylinderWorkflow.Transitions != null)
                        {
                            // The dictionary is rebuilt because its keys must be trimmed and
                            // upper-cased; for example a key of " Full " is stored as "FULL",
                            // which is what the lookup by current state expects.
                            var newDictionary = new Dictionary<string, List<CylinderWorkflowState>> ();
                            foreach (var transition in cylinderWorkflow.Transitions)
                            {
                                // A null target list is kept as a null entry under its key; only
                                // non-null lists are normalized.
                                if (transition.Value != null)
                                {
                                    foreach (var value in transition.Value)
                                    {
                                        value.State = value.State.NullTrim ().ToUpper ();
                                        value.Description = value.Description.NullTrim ().ToUpper ();
                                    }
                                }

                                // Add throws ArgumentException if two server keys become equal
                                // after trimming and upper-casing, for example "Full" and "FULL ".
                                newDictionary.Add (transition.Key.NullTrim ().ToUpper (), transition.Value);
                            }

                            // The stored workflow keeps the rebuilt dictionary in place of the one
                            // the server sent.
                            cylinderWorkflow.Transitions = newDictionary;
                        }
                    }
                }

                retrieveResult.Value.WasLastRetrievalSuccess = true;
                retrieveResult.Value.LastRetrievalErrorMessage = string.Empty;
                retrieveResult.Value.LastRetrieval = DateTime.Now;
                retrieveResult.Value.ConfigurationState = ConfigurationState.SuccessfullyDownloaded;

                // The configuration is saved before it is put in the static cache, so storage and
                // cache hold the same object.
                this.ApplicationDataAccess.SaveConfiguration (retrieveResult.Value);

                StaticConfiguration.Cylinder = retrieveResult.Value;
            }
            else
            {
                // This branch handles both a failed call and a successful call with no value. The
                // cache keeps any earlier cylinder configuration.
                retrieveResult.Value = new CylinderConfiguration
                {
                    WasLastRetrievalSuccess = false,
                    LastRetrievalErrorMessage = retrieveResult.Message,
                    LastRetrieval = DateTime.Now,
                    ConfigurationState = ConfigurationState.FailedDownloading
                };

                this.ApplicationDataAccess.SaveConfiguration (retrieveResult.Value);
            }

            return retrieveResult;
        }

        /// <summary>
        /// Retrieves locations from the server and saves to the local database
        /// </summary>
        /// <returns></returns>
        public async Task<Result<List<Location>>> RetrieveLocations ()
        {
            // The call is begun before the placeholder is saved; unlike the application and
            // cylinder downloads, the Downloading record is saved on every call.
            var retrieveTask = this.ConfigurationServiceProxy.RetrieveLocations ().ConfigureAwait (false);
            var locationsConfiguration = new LocationsConfiguration
            {
                ConfigurationState = ConfigurationState.Downloading
            };
            this.ApplicationDataAccess.SaveConfiguration (locationsConfiguration);

            var retrieveResult = await retrieveTask;
            // A missing value replaces the placeholder with a FailedDownloading record carrying
            // the server message.
            if (retrieveResult.Value == null)
            {
                locationsConfiguration = new LocationsConfiguration
                {
                    WasLastRetrievalSuccess = false,
                    LastRetrievalErrorMessage = retrieveResult.Message,
                    LastRetrieval = DateTime.Now,
                    ConfigurationState = ConfigurationState.FailedDownloading
                };
                this.ApplicationDataAccess.SaveConfiguration (locationsConfiguration);
            }

            // On success with a value, the same placeholder instance is updated and saved again,
            // so the stored state moves from Downloading to SuccessfullyDownloaded.
            if (retrieveResult.Success && retrieveResult.Value != null)
            {
                locationsConfiguration.WasLastRetrievalSuccess = true;
                locationsConfiguration.LastRetrievalErrorMessage = String.Empty;
                locationsConfiguration.LastRetrieval = DateTime.Now;
                locationsConfiguration.ConfigurationState = ConfigurationState.SuccessfullyDownloaded;
                this.ApplicationDataAccess.SaveConfiguration (locationsConfiguration);
            }

            // The stored locations are replaced only when locations came back. On failure, or
            // success with no value, the earlier set stays.
            if (retrieveResult.Success && retrieveResult.Value != null)
            {
                this.LocationDataAccess.DeleteAll ();
                this.LocationDataAccess.Save (retrieveResult.Value);
            }

            // Only Success and Value are returned; the proxy's Message is not copied.
            return new Result<List<Location>>
            {
                Success = retrieveResult.Success,
                Value = retrieveResult.Value
            };
        }

        /// <summary>
        /// Retrieves the notes configuration from the server.
        /// </summary>
        /// <returns></returns>
        public async Task<Result<NotesConfiguration>> RetrieveNotesConfiguration ()
        {
            // Notes have no placeholder record; the stored templates are changed only after a
            // successful reply.
            var retrieveResult = await this.ConfigurationServiceProxy.RetrieveNotesConfiguration ().ConfigureAwait (false);

            if (retrieveResult.Success)
            {
                // Both template tables are cleared together on success, so if the server sends no
                // templates of a kind, that table ends up empty rather than keeping old rows.
                this.NoteTemplateDataAccess.DeleteAll ();
                this.TaskTemplateDataAccess.DeleteAll ();

                if (retrieveResult.Value.NoteTemplates.HasData ())
                {
                    // Each template and its categories are copied into new storage objects.
                    var noteTemplates = retrieveResult.Value.NoteTemplates.Select (response => new NoteTemplate
                    {
                        ShowOnMobileApplication = response.ShowOnMobileApplication,
                        PrintOnMobileReceipt = response.PrintOnMobileReceipt,
                        Title = response.Title,
                        Text = response.Text,
                        NoteTemplateId = response.NoteTemplateId,
                        NoteCategories = response.NoteCategories.Select (noteCategory => new NoteCategory
                        {
                            Code = noteCategory.Code,
                            Description = noteCategory.Description,
                            IsPrintedOnMobileReceipt = noteCategory.IsPrintedOnMobileReceipt,
                            IsShownOnMobileApplication = noteCategory.IsShownOnMobileApplication
                        }).ToList ()
                    }).ToList ();

                    this.NoteTemplateDataAccess.Save (noteTemplates);
                }

                if (retrieveResult.Value.TaskTemplates.HasData ())
                {
                    // Task titles and text are trimmed as they are copied; the other fields pass
                    // through unchanged.
                    var taskTemplates = retrieveResult.Value.TaskTemplates.Select (taskTemplate => new TaskTemplate
                    {
                        FollowUpDaysFromCreation = taskTemplate.FollowUpDaysFromCreation,
                        TaskDefinitionId = taskTemplate.TaskDefinitionId,
                        TaskText = taskTemplate.TaskText.NullTrim (),
                        TaskTitle = taskTemplate.TaskTitle.NullTrim (),
                        TaskType = taskTemplate.TaskType
                    }).ToList ();

                    this.TaskTemplateDataAccess.Save (taskTemplates);
                }
            }

            return retrieveResult;
        }

        /// <summary>
        /// Retrieves the order configuration from the server.
        /// </summary>
        /// <returns></returns>
        public async Task<Result<OrderConfiguration>> RetrieveOrderConfiguration ()
        {
            var retrieveResult = await this.ConfigurationServiceProxy.RetrieveOrderConfiguration ().ConfigureAwait (false);

            if (retrieveResult.Success)
            {
                if (retrieveResult.Value.ShipVias.HasData ())
                {
                    // Ship vias that are not IsDefined are dropped before saving, so both storage
                    // and the static cache hold only the defined ones.
                    retrieveResult.Value.ShipVias = retrieveResult.Value.ShipVias.Where (via => via.IsDefined).ToList ();
                }

                this.ApplicationDataAccess.SaveConfiguration (retrieveResult.Value);

                // Cached only on success; otherwise StaticConfiguration.Order keeps any earlier
                // value.
                StaticConfiguration.Order = retrieveResult.Value;
            }

            return retrieveResult;
        }

        /// <summary>
        /// Retrieves the prospects configuration from the server.
        /// </summary>
        /// <returns></returns>
        public async Task<Result<ProspectsConfiguration>> RetrieveProspectsConfiguration ()
        {
            var retrieveResult = await this.ConfigurationServiceProxy.RetrieveProspectsConfiguration ().ConfigureAwait (false);

            if (retrieveResult.Success)
            {
                // Saved and cached as received, with no changes; a failed call leaves both storage
                // and cache untouched.
                this.ApplicationDataAccess.SaveConfiguration (retrieveResult.Value);

                StaticConfiguration.Prospects = retrieveResult.Value;
            }

            return retrieveResult;
        }

        /// <summary>
        /// Retrieves salespeople from the server and saves them locally.
        /// </summary>
        /// <returns></returns>
        public async Task<Result<List<Salesperson>>> RetrieveSalespeople ()
        {
            var salespeopleResult = await this.ConfigurationServiceProxy.RetrieveSalespeople ().ConfigureAwait (false);

            if (salespeopleResult.Success)
            {
                // The stored salespeople are replaced wholesale on success, as with branches.
                this.SalespersonDataAccess.DeleteAll ();

                // A DefaultBranch and DefaultTerritory are always created. When the response has
                // none, their fields are null and the printer number falls back to 0 through ?? 0.
                var salespeople = salespeopleResult.Value.Select (response => new Salesperson
                {
                    DefaultBranch = new Branch
                    {
                        BranchCode = response.DefaultBranch?.BranchCode,
                        DefaultPickingTicketPrinterNumber = response.DefaultBranch?.DefaultPickingTicketPrinterNumber ?? 0,
                        Description = response.DefaultBranch?.Description,
                        FormAddress = response.DefaultBranch?.FormAddress,
                    },
                    DefaultTerritory = new Territory
                    {
                        Description = response.DefaultTerritory?.Description,
                        TerritoryNumber = response.DefaultTerritory?.TerritoryNumber
                    },
                    Name = response.Name,
                    Number = response.Number,
                    Username = response.Username
                }).ToList ();

                this.SalespersonDataAccess.Save (salespeople);
            }

            // Returns the server's list with Success; RetrieveConfigurations checks this Success
            // to decide on the customer download.
            return new Result<List<Salesperson>>
            {
                Success = salespeopleResult.Success,
                Value = salespeopleResult.Value
            };
        }

        /// <summary>
        /// Retrieves territories from the server and saves locally.
        /// </summary>
        /// <returns></returns>
        public async Task<Result<List<Territory>>> RetrieveTerritories ()
        {
            // Territories are stored as received, with no field mapping.
            var territoriesResult = await this.ConfigurationServiceProxy.RetrieveTerritories ().ConfigureAwait (false);

            if (territoriesResult.Success)
            {
                // As with branches, stored territories are replaced only when Success is true.
                this.TerritoryDataAccess.DeleteAll ();
                this.TerritoryDataAccess.Save (territoriesResult.Value);
            }

            return new Result<List<Territory>>
            {
                Success = territoriesResult.Success,
                Value = territoriesResult.Value
            };
        }

        /// <summary>
        /// Retrieves trucks from the server.
        /// </summary>
        /// <returns></returns>
        public async Task<Result<List<Truck>>> RetrieveTrucks ()
        {
            // Same begin-call, save-placeholder, await order as RetrieveLocations, applied to
            // trucks.
            var retrieveTask = this.ConfigurationServiceProxy.RetrieveTrucks ().ConfigureAwait (false);
            var trucksConfiguration = new TrucksConfiguration
            {
                ConfigurationState = ConfigurationState.Downloading
            };
            this.ApplicationDataAccess.SaveConfiguration (trucksConfiguration);

            var retrieveResult = await retrieveTask;
            // No value, whether from failure or an empty success, stores a FailedDownloading
            // record with the server message.
            if (retrieveResult.Value == null)
            {
                trucksConfiguration = new TrucksConfiguration
                {
                    WasLastRetrievalSuccess = false,
                    LastRetrievalErrorMessage = retrieveResult.Message,
                    LastRetrieval = DateTime.Now,
                    ConfigurationState = ConfigurationState.FailedDownloading
                };
                this.ApplicationDataAccess.SaveConfiguration (trucksConfiguration);
            }

            if (retrieveResult.Success && retrieveResult.Value != null)
            {
                // The placeholder instance is updated and saved again, so its stored state moves
                // to SuccessfullyDownloaded.
                trucksConfiguration.WasLastRetrievalSuccess = true;
                trucksConfiguration.LastRetrievalErrorMessage = String.Empty;
                trucksConfiguration.LastRetrieval = DateTime.Now;
                trucksConfiguration.ConfigurationState = ConfigurationState.SuccessfullyDownloaded;
                this.ApplicationDataAccess.SaveConfiguration (trucksConfiguration);
            }

            // The stored trucks are replaced only when trucks came back. On failure, or success
            // with no value, the earlier set stays.
            if (retrieveResult.Success && retrieveResult.Value != null)
            {
                this.TruckDataAccess.DeleteAll ();
                this.TruckDataAccess.Save (retrieveResult.Value);
            }

            // Message is not carried into the returned Result.
            return new Result<List<Truck>>
            {
                Success = retrieveResult.Success,
                Value = retrieveResult.Value
            };
        }

        /// <summary>
        /// Attempts to resolve the branches default printer.
        /// </summary>
        /// <param name="branch"></param>
        /// <returns></returns>
        public Printer TryResolveDefaultPrinter (Branch branch)
        {
            Printer printer = null;

            // Printers are read from local storage each time; this method does not contact the
            // server.
            var printers = this.ApplicationDataAccess.SelectTimsPrinters ();
            if (printers.HasData ())
            {
                // Matching is by printer number alone, and the first match wins. branch must not
                // be null. A branch whose printer number fell back to 0 matches only a printer
                // numbered 0.
                printer = printers.FirstOrDefault (printer => printer.PrinterNumber == branch.DefaultPickingTicketPrinterNumber);
            }

            // Null when no printers are stored or none has the branch's printer number.
            return printer;
        }
    }
}
