/*
 * Shows any object, or any list of objects, as a browsable list of property rows built by
 * reflection. Nested objects and lists can be opened, and simple values can be edited. Initialize
 * picks the mode. A single object fills rows from its runtime properties via Load. An
 * IEnumerable<object> becomes one summary row per item via LoadList, which also sets up the
 * dynamic filter drawer from the first item that has scalar properties. Every row's RawDataModel
 * is kept in mModels, so ItemSelectedAction can find a row's raw value by Id and navigate either
 * to a nested RawDataPage or to RawDataEditPage. Refresh writes a returned value into mRawClass by
 * the selected row's property name and updates that row's text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Attributes;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using Newtonsoft.Json;

namespace IxreVio.Tims.ViewModels
{
    public class RawDataPageViewModel : BaseListPageHelperViewModel<RawDataViewModel, ViewModelHelper>
    {
        private TimsRelayCommand mClearFilterTextCommand;
        private TimsRelayCommand mEmailCommand;
        protected object mRawClass;
        /// <summary>
        /// Runtime properties of mRawClass, read once in Initialize and walked by Load.
        /// </summary>
        protected PropertyInfo[] mProperties;
        private bool mCanChangeData;
        private bool mFilterDrawerLoaded = false;
        private List<object> mRawList;
        private List<RawDataModel> mModels;
        /// <summary>
        /// Snapshot of the unfiltered list rows. The dynamic filter builds its rows from this
        /// snapshot and restores it when no filters are chosen.
        /// </summary>
        private List<RawDataViewModel> mSavedListItems;

        public bool CanFilter { get; set; }

        public TimsRelayCommand ClearFilterTextCommand => mClearFilterTextCommand ?? (mClearFilterTextCommand =
                                                              new TimsRelayCommand(() =>
                                                              {
                                                                  if (ActionLockCoordinator.CanActionExecute(
                                                                      BuildActionUri(
                                                                          mClearFilterTextCommand.Name)))
                                                                  {
                                                                      FilterText = string.Empty;
                                                                      // Uses UnlockAction rather than
                                                                      // UnlockActionWithDelay, which the other commands
                                                                      // here use.
                                                                      ActionLockCoordinator.UnlockAction(
                                                                          BuildActionUri(
                                                                              mClearFilterTextCommand.Name));
                                                                  }
                                                              }));

        public TimsRelayCommand EmailCommand =>
            mEmailCommand ?? (mEmailCommand = new TimsRelayCommand(async () =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mEmailCommand.Name)))
                {
                    var sb = new StringBuilder();
                    // Emails the visible rows first, then the whole object as indented JSON;
                    // mRawClass is only set for a single object; in list mode the list is serialized.
                    foreach (var rawData in ListItems) sb.AppendLine($"{rawData.Title}: {rawData.Value}");
                    sb.AppendLine(string.Empty);
                    sb.AppendLine(string.Empty);
                    sb.AppendLine(JsonConvert.SerializeObject(mRawClass ?? mRawList, (mRawClass ?? mRawList)?.GetType(), Formatting.Indented, null));
                    ViewModelHelper.AttemptEmail(sb.ToString(), $"TIMS Raw Data for {PageTitle}");
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mEmailCommand.Name));
                }
            }));

        public FilterDrawerViewModel FilterDrawerViewModel { get; set; }

        public bool IsDeveloperMode => ViewModelHelper.LocalSettings.IsDeveloperMode;
        public override string SearchBarPlaceholderText => "Filter data";

        public void Initialize(object data, bool canChangeData)
        {
            // Splits the type name before each capital letter except the first. For example,
            // CylinderRecord becomes "Cylinder Record", and ABCItem becomes "A B C Item" because
            // consecutive capitals are split too.
            string[] words = Regex.Split(data.GetType().Name, "(?<!^)(?=[A-Z])");
            var sb = new StringBuilder();
            foreach (var word in words)
            {
                sb.Append(word);
                sb.Append(" ");
            }

            PageTitle = sb.ToString().Trim();
            mCanChangeData = canChangeData;
            mModels = new List<RawDataModel>();

            // Any IEnumerable<object> takes this branch, including arrays and lists of reference
            // types. A List<int> does not match, because generic variance does not cover value
            // types, so it is shown as a single object.
            if (data is IEnumerable<object> dataList)
            {
                mRawList = dataList.ToList();
                // In list mode the title becomes the first item's type name plus "s", for example
                // Cylinder becomes Cylinders. An empty list keeps the split name of the collection
                // type.
                if (mRawList.Any())
                    PageTitle = $"{mRawList.First().GetType().Name}s";
                LoadList();
            }
            else
            {
                mRawClass = data;
                mProperties = data.GetType().GetRuntimeProperties().ToArray();
                Load();
            }

            FinalizeListItems();
        }

        public virtual void Load()
        {
            // Any exception while reading properties ends the loop without a message, and the rows
            // added so far are kept.
            try
            {
                foreach (var info in mProperties)
                {
                    // _ExtractPropertyData also appends the model to mModels, which is where
                    // ItemSelectedAction later finds it by Id.
                    var model = _ExtractPropertyData(info, mRawClass);

                    var viewModel = new RawDataViewModel(model)
                    {
                        Id = model.Id,
                        CanBeFurtherEvaluated = model.CanBeFurtherEvaluated,
                        CanBeChanged = model.CanBeChanged
                    };
                    ListItems.Add(viewModel);
                }
            }
            catch (Exception)
            {
            }
        }

        public virtual void LoadList()
        {
            try
            {
                foreach (var rawItem in mRawList)
                {
                    // The same Guid becomes the Id of both the summary model and its row, which is
                    // how ItemSelectedAction maps a tapped row back to this item.
                    var id = Guid.NewGuid();
                    var sb = new StringBuilder();
                    var title = rawItem.GetType().Name;
                    var propertyValueXref = new Dictionary<string, string>();

                    foreach (var property in rawItem.GetType().GetRuntimeProperties().ToArray())
                    {
                        var model = _ExtractPropertyData(property, rawItem);
                        sb.AppendLine($"{model.Title} : {model.Value}");

                        // Only properties that cannot be opened further go into the
                        // cross-reference that the dynamic filter reads, keyed by property name.
                        if (!model.CanBeFurtherEvaluated) propertyValueXref.Add(model.Title, model.Value);
                    }

                    // The filter types come from the first item that has scalar properties; later
                    // items lacking those property names show an empty value for them.
                    if (!mFilterDrawerLoaded && propertyValueXref.HasData())
                    {
                        CanFilter = true;
                        mFilterDrawerLoaded = true;

                        FilterDrawerViewModel.IsDynamicFilter = true;
                        // Adds one Dynamic filter type for each scalar property name of this first
                        // item.
                        FilterDrawerViewModel.AddFilterTypes(propertyValueXref.Select(keyValue =>
                            new ListPageFilterTypeModel
                            {
                                DynamicDescription = keyValue.Key, ListPageFilterType = ListPageFilterType.Dynamic
                            }).ToArray());
                        // With filters chosen, each saved item becomes a row that lists only those
                        // properties. For example, filters [Serial, Status] give the lines "Serial
                        // : 123" and "Status : Full", and a property an item lacks shows an empty
                        // value. With no filters, the saved rows are restored unchanged.
                        FilterDrawerViewModel.ApplyDynamicFilter = filters =>
                        {
                            ListItems.Clear();
                            ShowHideDrawer(FilterDrawerIndex);

                            if (filters.Any())
                                foreach (var rawData in mSavedListItems)
                                {
                                    var childItem = new StringBuilder();

                                    foreach (var filter in filters)
                                        childItem.AppendLine($"{filter} : {(rawData.Model.PropertyValueXref.TryGetValue(filter, out var filterValue) ? filterValue : string.Empty)}");

                                    // The filtered row takes the saved row's Id, so selecting it
                                    // still finds the original item in mModels. The new model's
                                    // own Guid is not used for lookup.
                                    ListItems.Add(new RawDataViewModel(new RawDataModel
                                    {
                                        Id = Guid.NewGuid(), RawData = string.Empty, Title = rawData.Title,
                                        Value = childItem.ToString()
                                    }) {Id = rawData.Id, CanBeFurtherEvaluated = true});
                                }
                            else
                                ListItems.AddRange(mSavedListItems);

                            FinalizeListItems();
                        };
                    }

                    var item = new RawDataModel
                    {
                        CanBeFurtherEvaluated = true,
                        Id = id,
                        PropertyValueXref = propertyValueXref,
                        RawData = rawItem,
                        Title = title,
                        Value = sb.ToString()
                    };
                    ListItems.Add(new RawDataViewModel(item) {Id = id, CanBeFurtherEvaluated = true});
                    // The snapshot is retaken after each item, so it holds every row built so far
                    // even if a later item throws.
                    mSavedListItems = ListItems.ToList();
                    mModels.Add(item);
                }
            }
            catch (Exception)
            {
            }
        }

        public override void Refresh(object data)
        {
            // Expects the RawDataModel that the edit page saved for the currently selected row.
            // That row's Title is the property name, so GetRuntimeProperty finds the property to
            // write on mRawClass.
            base.Refresh(data);

            if (data is RawDataModel rawData)
            {
                if (rawData.Type == typeof(bool))
                {
                    var val = (bool) rawData.RawData;
                    mRawClass.GetType().GetRuntimeProperty(SelectedViewModel.Title).SetValue(mRawClass, val);
                    SelectedViewModel.Value = $"{(val ? "True" : "False")}".Trim();
                }
                else if (rawData.Type == typeof(string))
                {
                    var val = (string) rawData.RawData;
                    mRawClass.GetType().GetRuntimeProperty(SelectedViewModel.Title).SetValue(mRawClass, val);
                    SelectedViewModel.Value = val;
                }
                else if (rawData.Type == typeof(int))
                {
                    // Edited integers arrive as text, so Convert.ToInt32 parses them: "42" becomes
                    // 42, while non-numeric text throws FormatException.
                    var val = Convert.ToInt32(rawData.RawData);
                    mRawClass.GetType().GetRuntimeProperty(SelectedViewModel.Title).SetValue(mRawClass, val);
                    SelectedViewModel.Value = val.ToString();
                }
                else if (rawData.Type == typeof(decimal) || rawData.Type == typeof(decimal?))
                {
                    var text = rawData.RawData?.ToString();
                    // Empty or whitespace text for a decimal? property stores null and shows NULL.
                    // Otherwise Convert.ToDecimal parses the text, so "2.50" becomes 2.50.
                    decimal? val = rawData.Type == typeof(decimal?) && string.IsNullOrWhiteSpace(text)
                        ? (decimal?) null
                        : Convert.ToDecimal(rawData.RawData);
                    mRawClass.GetType().GetRuntimeProperty(SelectedViewModel.Title).SetValue(mRawClass, val);
                    SelectedViewModel.Value = val.HasValue ? val.ToString() : "NULL";
                }
                else
                {
                    mRawClass.GetType().GetRuntimeProperty(SelectedViewModel.Title)
                        .SetValue(mRawClass, rawData.RawData);
                    // Enum values are set as returned by the edit page.
                    SelectedViewModel.Value = rawData.RawData.ToString();
                }
            }

            // The selection is cleared whether or not data was a RawDataModel.
            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;
        }

        /// <summary>
        /// Classifies a property by its declared type to pick the display text, the raw value kept
        /// for editing or opening, and whether the row is editable or can be opened. Branch order
        /// matters: string, arrays and lists are reference types, so they must be tested before the
        /// IsClass branch. Each result is also appended to mModels.
        /// </summary>
        private RawDataModel _ExtractPropertyData(PropertyInfo propertyInfo, object obj)
        {
            var title = propertyInfo.Name;
            var value = string.Empty;
            var isSelectable = false;
            var canBeFurtherEvaluated = false;
            object rawData = null;

            if (propertyInfo.PropertyType == typeof(bool))
            {
                rawData = propertyInfo.GetValue(obj);
                value = $"{((bool) propertyInfo.GetValue(obj) ? "True" : "False")}".Trim();
                isSelectable = true;
            }
            else if (propertyInfo.PropertyType == typeof(string))
            {
                rawData = propertyInfo.GetValue(obj);
                value = $"{propertyInfo.GetValue(obj) ?? string.Empty}".Trim();
                isSelectable = true;
            }
            else if (propertyInfo.PropertyType == typeof(int))
            {
                rawData = propertyInfo.GetValue(obj);
                value = $"{(int) propertyInfo.GetValue(obj)}".Trim();
                isSelectable = true;
            }
            else if (propertyInfo.PropertyType == typeof(decimal?))
            {
                rawData = propertyInfo.GetValue(obj);
                var val = (decimal?) propertyInfo.GetValue(obj);
                value = val.HasValue ? $"{val}".Trim() : "NULL";
                isSelectable = true;
            }
            else if (propertyInfo.PropertyType == typeof(decimal))
            {
                rawData = propertyInfo.GetValue(obj);
                value = $"{(decimal) propertyInfo.GetValue(obj)} ".Trim();
                isSelectable = true;
            }
            else if (propertyInfo.PropertyType == typeof(object))
            {
                // Properties typed as object are shown as text only, with no raw data, so they can
                // be neither edited nor opened.
                value = $"{propertyInfo.GetValue(obj)}".Trim();
            }
            else if (propertyInfo.PropertyType.IsArray || propertyInfo.PropertyType == typeof(List<object>) ||
                     propertyInfo.PropertyType.FullName.Contains("System.Collections.Generic.List"))
            {
                rawData = propertyInfo.GetValue(obj) as System.Collections.IList;
                canBeFurtherEvaluated = true;
                value = "Tap to see values";
            }
            else if (propertyInfo.PropertyType.IsEnum)
            {
                rawData = propertyInfo.GetValue(obj);
                // A null description becomes an empty display value.
                value = ((Enum) propertyInfo.GetValue(obj)).ToDescription()?.Trim() ?? string.Empty;
                isSelectable = true;
            }
            else if (propertyInfo.PropertyType.IsClass)
            {
                // Any other reference type can be opened as a nested page. A null value is
                // reported only when the row is selected.
                rawData = propertyInfo.GetValue(obj);
                canBeFurtherEvaluated = true;
                value = "Tap to see values";
            }
            else
            {
                // Remaining value types, such as long, DateTime or bool?, match no earlier
                // exact-type test, so they are shown as text and can be neither edited nor opened.
                value = $"{propertyInfo.GetValue(obj)}".Trim();
            }

            // CanBeChanged requires both an editable type and the page-level permission passed to
            // Initialize.
            var item = new RawDataModel
            {
                CanBeFurtherEvaluated = canBeFurtherEvaluated,
                CanBeChanged = isSelectable && mCanChangeData,
                Description = TryGetDescription(propertyInfo),
                Value = value,
                Id = Guid.NewGuid(),
                RawData = rawData,
                Title = title,
                Type = propertyInfo.PropertyType
            };
            mModels.Add(item);

            return item;
        }

        protected override int FilterDrawerIndex => 0;

        protected override List<RawDataViewModel> GetFilteredListItems()
        {
            // FilterText is trimmed through NullTrim and then handed to each row's own Filter
            // test.
            return ListItems.Where(rawData => rawData.Filter(FilterText.NullTrim())).ToList();
        }

        protected override void ItemSelectedAction()
        {
            if (SelectedViewModel.IsSelectable)
            {
                // Rows that can be opened go to a nested RawDataPage, and other rows go to the
                // edit page. The lookup by Id uses First, so it throws if no model matches.
                if (SelectedViewModel.CanBeFurtherEvaluated)
                {
                    var rawData = mModels.First(model => model.Id == SelectedViewModel.Id).RawData;

                    if (rawData != null)
                        NavigateForward(DestinationMappings.RawDataPage, new Tuple<object, bool>(rawData,
                            mCanChangeData));
                    else
                    {
                        DialogManager.Show(new DialogMessage {Title = "Null Data", Message = "Data is null", ButtonAcceptText = "OK"});
                        SelectedViewModel = null;
                    }
                }
                else
                {
                    // Passes the row's own RawDataModel, whose Type decides which editor the edit
                    // page shows.
                    NavigateForward(DestinationMappings.RawDataEditPage, SelectedViewModel.Model);
                }
            }
        }

        /// <summary>
        /// Returns the Description text of the first DescriptionAttribute found on the property, or
        /// an empty string when there is none.
        /// </summary>
        protected string TryGetDescription(PropertyInfo propertyInfo)
        {
            var description = string.Empty;
            var attrs = propertyInfo.GetCustomAttributes(false);

            if (attrs.Any())
            {
                var attribute = attrs.FirstOrDefault(att => att is DescriptionAttribute);

                if (attribute != null) description = ((DescriptionAttribute) attribute).Description;
            }

            return description;
        }
    }
}
