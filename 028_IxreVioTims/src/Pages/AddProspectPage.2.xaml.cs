/*
 * Part of the AddProspectPage class, a page deriving from BaseContentPage, with two jobs: loading
 * the page's XAML markup at run time and exposing many small static accessors over
 * AddProspectPageViewModel. __InitComponentRuntime loads the markup into the page first and only
 * then looks up the SalesProjectionEntry view by name. Each accessor takes the view model
 * explicitly and keeps no state of its own. Getters return a (value, success) pair, setters write
 * one property back, and each Source method returns the view model it was handed. These shapes
 * match the getter, setter and handler-part delegates of Xamarin.Forms typed bindings.
 */
namespace IxreVio.Tims.Pages {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;


    public partial class AddProspectPage : global::IxreVio.MobileCore.UserInterface.Pages.BaseContentPage {
        
        /// <summary>
        /// Must run before SalesProjectionEntry is read, because the field stays unassigned until
        /// the lookup at its end has run.
        /// </summary>
        private void __InitComponentRuntime() {
            // Builds the page's visual tree from the XAML associated with AddProspectPage and
            // registers the named elements in the page's name scope.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(AddProspectPage));
            // The lookup has to come after LoadFromXaml, since names are registered only while the
            // markup loads; reversing the two lines would find nothing.
            SalesProjectionEntry = this.FindByName<global::IxreVio.MobileCore.UserInterface.Views.CUEntry>("SalesProjectionEntry");
        }
        
        /// <summary>
        /// Returns (Name, true) when a view model is given; the second item is what separates a
        /// real null Name from a missing view model.
        /// </summary>
        private static (string, bool) GetName(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            // An as-cast to the type the parameter already has yields the same reference, or null,
            // so the check below on d covers @as as well.
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.Name, true);
            }
            // default for (string, bool) is (null, false), so a null view model gives a false
            // success flag rather than an exception.
            return default;
        }
        
        /// <summary>
        /// Writes the edited text back into the view model's Name; with a null view model nothing
        /// is written and no error is raised.
        /// </summary>
        private static void SetName(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, string e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.Name = e;
                // The early return only ends the method; a null view model reaches the same end
                // without any assignment.
                return;
            }
        }
        
        /// <summary>
        /// Hands back the view model itself, so the object watched for Name changes is the view
        /// model, not a nested object.
        /// </summary>
        private static object GetNameSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Reads IsNameValid with no setter to match, so this flag only flows from the view model
        /// out to the page.
        /// </summary>
        private static (bool, bool) GetIsNameValid(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.IsNameValid, true);
            }
            // Here default is (false, false), so the first item alone cannot tell a missing view
            // model from an invalid name; only the second item can.
            return default;
        }
        
        /// <summary>
        /// Same view model returned, so IsNameValid changes are expected on the object that owns
        /// Name.
        /// </summary>
        private static object GetIsNameValidSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Priority is read-only here, with no SetPriority beside it; the page shows the value but
        /// never writes it back through these accessors.
        /// </summary>
        private static (string, bool) GetPriority(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.Priority, true);
            }
            return default;
        }
        
        /// <summary>
        /// Returns the given view model unchanged; a null argument simply comes back as null.
        /// </summary>
        private static object GetPrioritySource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Yields the view model's PriorityCommand object, a TimsRelayCommand, paired with true; a
        /// null view model gives (null, false).
        /// </summary>
        private static (global::IxreVio.MobileCore.ViewModels.TimsRelayCommand, bool) GetPriorityCommand(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.PriorityCommand, true);
            }
            return default;
        }
        
        /// <summary>
        /// The command's owner is again the view model itself, so replacing PriorityCommand on it
        /// is what a watcher of this source would see.
        /// </summary>
        private static object GetPriorityCommandSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Getter for the first address line; the pair is (AddressLine1, true), or (null, false)
        /// when no view model is given.
        /// </summary>
        private static (string, bool) GetAddressLine1(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.AddressLine1, true);
            }
            return default;
        }
        
        /// <summary>
        /// Two-way partner of GetAddressLine1: the text entered is stored straight into
        /// AddressLine1 with no trimming or checks at this level.
        /// </summary>
        private static void SetAddressLine1(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, string e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.AddressLine1 = e;
                return;
            }
        }
        
        /// <summary>
        /// Source for AddressLine1 is the view model passed in, matching the getter and setter
        /// above.
        /// </summary>
        private static object GetAddressLine1Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Second address line follows the same rule as the first: a success flag of true whenever
        /// d is not null, even if the line itself is null or empty.
        /// </summary>
        private static (string, bool) GetAddressLine2(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.AddressLine2, true);
            }
            return default;
        }
        
        /// <summary>
        /// Stores e into AddressLine2 as given; an empty string or null is written as is.
        /// </summary>
        private static void SetAddressLine2(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, string e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.AddressLine2 = e;
                return;
            }
        }
        
        /// <summary>
        /// Returns d, so AddressLine2 changes are watched on the view model.
        /// </summary>
        private static object GetAddressLine2Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Reads AddressCity; as with the other text getters, a null city with a true flag means
        /// the view model exists but holds no city.
        /// </summary>
        private static (string, bool) GetAddressCity(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.AddressCity, true);
            }
            return default;
        }
        
        /// <summary>
        /// Writes the city text back; skipped silently when the view model is null.
        /// </summary>
        private static void SetAddressCity(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, string e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.AddressCity = e;
                return;
            }
        }
        
        /// <summary>
        /// The view model is the only source object for AddressCity.
        /// </summary>
        private static object GetAddressCitySource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Exposes SelectStateCommand; like every command getter here it has no setter, so the page
        /// cannot replace the command.
        /// </summary>
        private static (global::IxreVio.MobileCore.ViewModels.TimsRelayCommand, bool) GetSelectStateCommand(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectStateCommand, true);
            }
            return default;
        }
        
        /// <summary>
        /// Returns the view model that owns SelectStateCommand.
        /// </summary>
        private static object GetSelectStateCommandSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// The first of three getters that all read SelectedStateDescription; the numbered versions
        /// return identical results for the same view model.
        /// </summary>
        private static (string, bool) GetSelectedStateDescription1(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedStateDescription, true);
            }
            return default;
        }
        
        /// <summary>
        /// Source for the first state-description reader; the view model again.
        /// </summary>
        private static object GetSelectedStateDescription1Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Same read as GetSelectedStateDescription1; having separate methods lets each use of the
        /// value be changed without touching the others.
        /// </summary>
        private static (string, bool) GetSelectedStateDescription2(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedStateDescription, true);
            }
            return default;
        }
        
        /// <summary>
        /// Returns d, identical to the other two state-description sources.
        /// </summary>
        private static object GetSelectedStateDescription2Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Third reader of SelectedStateDescription; for a null view model it too returns (null,
        /// false).
        /// </summary>
        private static (string, bool) GetSelectedStateDescription3(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedStateDescription, true);
            }
            return default;
        }
        
        /// <summary>
        /// The view model is the source for this third reader as well.
        /// </summary>
        private static object GetSelectedStateDescription3Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Reads AddressZip paired with true; no formatting or validation happens in this accessor.
        /// </summary>
        private static (string, bool) GetAddressZip(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.AddressZip, true);
            }
            return default;
        }
        
        /// <summary>
        /// Stores the zip text as entered; any check on its form is left to the view model's own
        /// logic.
        /// </summary>
        private static void SetAddressZip(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, string e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.AddressZip = e;
                return;
            }
        }
        
        /// <summary>
        /// Source for AddressZip is the view model.
        /// </summary>
        private static object GetAddressZipSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Returns IsZipValid; for a null view model the pair is (false, false).
        /// </summary>
        private static (bool, bool) GetIsZipValid(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.IsZipValid, true);
            }
            return default;
        }
        
        /// <summary>
        /// Unlike IsNameValid, IsZipValid can also be written from the page side, so this flag
        /// travels in both directions.
        /// </summary>
        private static void SetIsZipValid(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, bool e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.IsZipValid = e;
                return;
            }
        }
        
        /// <summary>
        /// IsZipValid is watched on the view model passed in.
        /// </summary>
        private static object GetIsZipValidSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Reads PhoneNumber as a string; a true flag with a null string means the view model
        /// exists but has no phone number.
        /// </summary>
        private static (string, bool) GetPhoneNumber(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.PhoneNumber, true);
            }
            return default;
        }
        
        /// <summary>
        /// Writes the phone text back; a null view model turns the call into a no-op.
        /// </summary>
        private static void SetPhoneNumber(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, string e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.PhoneNumber = e;
                return;
            }
        }
        
        /// <summary>
        /// Returns the view model as the owner of PhoneNumber.
        /// </summary>
        private static object GetPhoneNumberSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Reads IsPhoneValid; like the zip flag it has a setter, so it can be set from either
        /// side.
        /// </summary>
        private static (bool, bool) GetIsPhoneValid(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.IsPhoneValid, true);
            }
            return default;
        }
        
        /// <summary>
        /// Stores e into IsPhoneValid; for example, passing false marks the phone as invalid on the
        /// view model.
        /// </summary>
        private static void SetIsPhoneValid(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, bool e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.IsPhoneValid = e;
                return;
            }
        }
        
        /// <summary>
        /// The source for IsPhoneValid is the view model.
        /// </summary>
        private static object GetIsPhoneValidSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Reads ContactName; same (value, true) or (null, false) pattern as Name.
        /// </summary>
        private static (string, bool) GetContactName(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.ContactName, true);
            }
            return default;
        }
        
        /// <summary>
        /// Writes the contact name text into the view model unchanged.
        /// </summary>
        private static void SetContactName(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, string e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.ContactName = e;
                return;
            }
        }
        
        /// <summary>
        /// Source for ContactName is the view model.
        /// </summary>
        private static object GetContactNameSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// IsContactNameValid has only this getter, so like IsNameValid it flows only from view
        /// model to page.
        /// </summary>
        private static (bool, bool) GetIsContactNameValid(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.IsContactNameValid, true);
            }
            return default;
        }
        
        /// <summary>
        /// Returns d for IsContactNameValid.
        /// </summary>
        private static object GetIsContactNameValidSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Reads ContactPhoneNumber, kept as a property separate from PhoneNumber.
        /// </summary>
        private static (string, bool) GetContactPhoneNumber(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.ContactPhoneNumber, true);
            }
            return default;
        }
        
        /// <summary>
        /// Writes ContactPhoneNumber; it does not touch PhoneNumber or either phone validity flag.
        /// </summary>
        private static void SetContactPhoneNumber(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, string e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.ContactPhoneNumber = e;
                return;
            }
        }
        
        /// <summary>
        /// Source for ContactPhoneNumber is the view model.
        /// </summary>
        private static object GetContactPhoneNumberSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Reads IsContactPhoneValid; (false, false) when no view model is supplied.
        /// </summary>
        private static (bool, bool) GetIsContactPhoneValid(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.IsContactPhoneValid, true);
            }
            return default;
        }
        
        /// <summary>
        /// Two-way like IsPhoneValid: writing e here sets IsContactPhoneValid directly.
        /// </summary>
        private static void SetIsContactPhoneValid(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d, bool e) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                @as.IsContactPhoneValid = e;
                return;
            }
        }
        
        /// <summary>
        /// Returns the view model for IsContactPhoneValid.
        /// </summary>
        private static object GetIsContactPhoneValidSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Exposes SelectSalespersonCommand paired with true, or (null, false) for a null view
        /// model.
        /// </summary>
        private static (global::IxreVio.MobileCore.ViewModels.TimsRelayCommand, bool) GetSelectSalespersonCommand(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectSalespersonCommand, true);
            }
            return default;
        }
        
        /// <summary>
        /// The view model owns SelectSalespersonCommand and is returned as its source.
        /// </summary>
        private static object GetSelectSalespersonCommandSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// First of three identical readers of SelectedSalespersonDescription.
        /// </summary>
        private static (string, bool) GetSelectedSalespersonDescription1(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedSalespersonDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedSalespersonDescription1Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Second reader of SelectedSalespersonDescription; the same view model always yields the
        /// same pair as the first.
        /// </summary>
        private static (string, bool) GetSelectedSalespersonDescription2(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedSalespersonDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedSalespersonDescription2Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Third reader of SelectedSalespersonDescription.
        /// </summary>
        private static (string, bool) GetSelectedSalespersonDescription3(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedSalespersonDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedSalespersonDescription3Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Exposes SelectBranchCommand; read-only like the other commands.
        /// </summary>
        private static (global::IxreVio.MobileCore.ViewModels.TimsRelayCommand, bool) GetSelectBranchCommand(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectBranchCommand, true);
            }
            return default;
        }
        
        private static object GetSelectBranchCommandSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// First of three readers of SelectedBranchDescription.
        /// </summary>
        private static (string, bool) GetSelectedBranchDescription1(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedBranchDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedBranchDescription1Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Second branch-description reader, same result as the first.
        /// </summary>
        private static (string, bool) GetSelectedBranchDescription2(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedBranchDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedBranchDescription2Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Third branch-description reader.
        /// </summary>
        private static (string, bool) GetSelectedBranchDescription3(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedBranchDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedBranchDescription3Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Exposes SelectTerritoryCommand from the view model.
        /// </summary>
        private static (global::IxreVio.MobileCore.ViewModels.TimsRelayCommand, bool) GetSelectTerritoryCommand(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectTerritoryCommand, true);
            }
            return default;
        }
        
        private static object GetSelectTerritoryCommandSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// First of three readers of SelectedTerritoryDescription.
        /// </summary>
        private static (string, bool) GetSelectedTerritoryDescription1(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedTerritoryDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedTerritoryDescription1Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Second territory-description reader.
        /// </summary>
        private static (string, bool) GetSelectedTerritoryDescription2(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedTerritoryDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedTerritoryDescription2Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Third territory-description reader.
        /// </summary>
        private static (string, bool) GetSelectedTerritoryDescription3(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedTerritoryDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedTerritoryDescription3Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Exposes SelectTaxCodeCommand; a null view model gives (null, false).
        /// </summary>
        private static (global::IxreVio.MobileCore.ViewModels.TimsRelayCommand, bool) GetSelectTaxCodeCommand(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectTaxCodeCommand, true);
            }
            return default;
        }
        
        private static object GetSelectTaxCodeCommandSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// First of three readers of SelectedTaxCodeDescription.
        /// </summary>
        private static (string, bool) GetSelectedTaxCodeDescription1(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedTaxCodeDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedTaxCodeDescription1Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Second tax-code-description reader.
        /// </summary>
        private static (string, bool) GetSelectedTaxCodeDescription2(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedTaxCodeDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedTaxCodeDescription2Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Third tax-code-description reader.
        /// </summary>
        private static (string, bool) GetSelectedTaxCodeDescription3(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedTaxCodeDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedTaxCodeDescription3Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Exposes SelectWorkFlowDefinitionStateCommand from the view model.
        /// </summary>
        private static (global::IxreVio.MobileCore.ViewModels.TimsRelayCommand, bool) GetSelectWorkFlowDefinitionStateCommand(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectWorkFlowDefinitionStateCommand, true);
            }
            return default;
        }
        
        private static object GetSelectWorkFlowDefinitionStateCommandSource(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// First of three readers of SelectedWorkFlowDefinitionStateDescription.
        /// </summary>
        private static (string, bool) GetSelectedWorkFlowDefinitionStateDescription1(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedWorkFlowDefinitionStateDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedWorkFlowDefinitionStateDescription1Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Second workflow-state-description reader.
        /// </summary>
        private static (string, bool) GetSelectedWorkFlowDefinitionStateDescription2(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedWorkFlowDefinitionStateDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedWorkFlowDefinitionStateDescription2Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Third workflow-state-description reader.
        /// </summary>
        private static (string, bool) GetSelectedWorkFlowDefinitionStateDescription3(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SelectedWorkFlowDefinitionStateDescription, true);
            }
            return default;
        }
        
        private static object GetSelectedWorkFlowDefinitionStateDescription3Source(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            return d;
        }
        
        /// <summary>
        /// Reads SalesProjection as a string with no setter beside it, so edits in the
        /// SalesProjectionEntry view are not written back through these accessors.
        /// </summary>
        private static (string, bool) GetSalesProjection(global::IxreVio.Tims.ViewModels.AddProspectPageViewModel d) {
            var @as = (d as global::IxreVio.Tims.ViewModels.AddProspectPageViewModel);
            if ((d != null)) {
                return (@as.SalesProjection, true);
            }
            // Returns (null, false) when no view model is given, as the other string getters do.
            return default;
        }
    }
}
