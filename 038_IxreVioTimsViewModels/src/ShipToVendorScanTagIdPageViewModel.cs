/*
 * Drives a scan screen that ships cylinders to a vendor. Each scanned tag ID or manufacturer
 * serial number becomes a row view model. The row is checked for format, looked up through the
 * cylinder manager on a background task, and checked against ship-to-vendor rules. If it passes,
 * it is shipped using the vendor, truck and workflow state from the model given to Initialize. All
 * rows live in one backing list guarded by a lock, and every change goes through
 * _UpsertScanViewModel, which replaces a row by Id and raises list and count notifications on the
 * main thread. Tapping an error row opens a dialog that discards it, retries it or navigates to a
 * picker or tag-attach page, and the cylinder coming back through Refresh re-enters the same
 * lookup path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Validation.Cylinder;
using IxreVio.MobileCore.Interfaces.Sound;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public class ShipToVendorScanTagIdPageViewModel : BaseScanningViewModel
	{
		#region [public properties]

		/// <summary>
		/// Shares mTagId with TagId, but only this setter raises a change notification, so clearing
		/// the search bar through it updates the view while the TagId setter writes the field
		/// silently.
		/// </summary>
		public string FilterText
		{
			get { return mTagId; }
			set { Set<string>(ref mTagId, value); }
		}

		private TimsRelayCommand<object> mListItemTappedCommand;
		public TimsRelayCommand<object> ListItemTappedCommand
		{
			get
			{
				// Built once on first access; the lambda reads mListItemTappedCommand.Name, which
				// is assigned by the time the command can run. Taps are gated by the action lock,
				// only rows whose CanBeResolved is true open the resolve dialog, and the lock is
				// released with a delay after either outcome.
				return mListItemTappedCommand ?? (mListItemTappedCommand = new TimsRelayCommand<object>(
					       vm =>
					       {
						       if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mListItemTappedCommand.Name)))
						       {
							       var viewModel = (ShipToVendorScanViewModel) vm;
							       if (viewModel.CanBeResolved)
							       {
								       _ResolveScan(viewModel);
							       }

							       ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mListItemTappedCommand.Name));
						       }
					       }));
			}
		}

		/// <summary>
		/// Id of the row sent to the attach-tags page; when that page returns a cylinder,
		/// _LoadCylinder uses it to find that row and redo its lookup.
		/// </summary>
		public Guid? SavedViewModelId { get; set; }

		public string ScanCount => $"Scanned: {mScanCount}";

		public IList<ShipToVendorScanViewModel> ScanViewModels
		{
			get
			{
				lock (mScannedLinesLock)
				{
					// Filters and sorts a copy taken under the lock, so the view can enumerate the
					// result while background lookups keep changing the backing list. Sorting by
					// Index descending puts the newest scan on top wherever upsert placed the row;
					// with ShowAllScans false and ShowErrorScans true only error rows appear.
					return mScanViewModels.Where(scan => ShowAllScans || (ShowErrorScans && scan.State == FillCylinderScanState.Error)).OrderByDescending(scan => scan.Index).ToList();
				}
			}
		}

		public string SearchBarPlaceholderText => CoreConstants.CylinderSearchBarPlaceholderTexts[mSearchMode];

		public override TimsRelayCommand<object> SearchCommand
		{
			get { return mSearchCommand ?? (mSearchCommand = new TimsRelayCommand<object>(_PerformSearch)); }
		}

		public CylinderSearchModeType SearchMode
		{
			get { return mSearchMode; }
			set
			{
				// The placeholder and mode text are derived from the mode, so they are raised here
				// for the bound views to refresh.
				Set(() => SearchMode, ref mSearchMode, value);
				RaisePropertyChanged(() => SearchBarPlaceholderText);
				RaisePropertyChanged(() => SearchModeText);
			}
		}
		public string SearchModeText => "Mode: " + SearchMode.ToDescription();
		public string ShippedCount => $"Shipped: {mShippedCount}";

		public string TagId
		{
			get { return mTagId; }
			set { mTagId = value; }
		}

		private TimsRelayCommand<object> mToggleSearchModeCommand;
		public TimsRelayCommand<object> ToggleSearchModeCommand
		{
			get
			{
				return mToggleSearchModeCommand ?? (mToggleSearchModeCommand = new TimsRelayCommand<object>(
					       newMode =>
					       {
						       if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mToggleSearchModeCommand.Name)))
						       {
							       // The command parameter is expected to carry a
							       // CylinderSearchModeType value; unlike the list tap, the lock
							       // is released at once.
							       SearchMode = (CylinderSearchModeType) newMode;
							       ActionLockCoordinator.UnlockAction(BuildActionUri(mToggleSearchModeCommand.Name));
						       }
					       }));
			}
		}
		#endregion

		#region [public method]
		public override void BuildFilteredList()
		{
			// Only raises a notification; the filtering happens when the bound view re-reads
			// ScanViewModels.
			ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => ScanViewModels));
		}

		public override void ChangeCylinderSearchMode(CylinderSearchModeType newSearchMode)
		{
			SearchMode = newSearchMode;
		}

		/// <summary>
		/// Must run before any scan: it creates the backing list and stores the model whose vendor,
		/// truck, workflow state and send date _ShipToVendor and _ValidTransition read.
		/// mScanIndexCount restarts at 0, so the first scan gets Index 1.
		/// </summary>
		public void Initialize(ShipToVendorModel shipToVendorModel)
		{
			ShowMenuIcon = true;
			ConfirmOnBack = true;
			ShowAllScans = true;
			PageTitle = "To Vendor | Scan";

			mScanViewModels = new List<ShipToVendorScanViewModel>();
			mShipToVendorModel = shipToVendorModel;
			mScanIndexCount = 0;
			TrySetGeoCoordinates();
		}

		public override void Refresh(object data)
		{
			base.Refresh(data);

			// Only a Cylinder payload is acted on; it arrives when the multiple-cylinder list page
			// or the attach-tags page navigates back here.
			var cylinder = data as Cylinder;
			if (cylinder != null)
			{
				_LoadCylinder(cylinder);
			}
		}

		#endregion

		#region [private method]

		/// <summary>
		/// Static, so every instance of this view model shares this one lock object; every lookup
		/// in and change to the contents of mScanViewModels in this class happens inside it.
		/// </summary>
		private static readonly object mScannedLinesLock = new object();

		/// <summary>
		/// Common end of every lookup path, including retries that pass an already known cylinder
		/// as a successful result. A found cylinder is validated and, if it passes, the row shows
		/// "Shipping to vendor..." while _ShipToVendor ships and stores it. A failed search becomes
		/// a not-on-file error or a service-call error carrying the search message.
		/// </summary>
		private async Task _HandleSearchCylindersResult(Result<Cylinder> searchResult, ShipToVendorScanViewModel viewModel, bool isMfgSearch)
		{
			// When TryHandleAuthorizationFailure reports that it dealt with the error code, the
			// row is left as it is and nothing else runs.
			if (TryHandleAuthorizationFailure(searchResult.ErrorCode, NavigateForward))
			{
				return;
			}

			if (searchResult.Success && searchResult.Value != null)
			{
				viewModel.ResetCylinder(searchResult.Value);
				viewModel.FormattedSupplierPart = DataFormatter.FormatSupplierPart(viewModel.Cylinder.Supplier, viewModel.Cylinder.Part);

				_ValidateCylinder(viewModel);

				if (viewModel.State != FillCylinderScanState.Error)
				{
					viewModel.MatchInProgressText = "Shipping to vendor...";
					viewModel.State = FillCylinderScanState.MatchInProgress;
					_UpsertScanViewModel(viewModel);

					await _ShipToVendor(viewModel);
				}
			}
			else
			{
				if (searchResult.ValidationFailureType == ValidationFailureType.NotOnFile)
				{
					// isMfgSearch picks which not-on-file error the row shows, since the scanned
					// value was either a serial number or a tag ID.
					viewModel.ErrorType = isMfgSearch ? FillCylinderScanErrorType.MfgNotOnFile : FillCylinderScanErrorType.TagIDNotOnFile;
					viewModel.State = FillCylinderScanState.Error;
					await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
				}
				else
				{
					viewModel.ErrorType = FillCylinderScanErrorType.ServiceCallError;
					viewModel.WebServiceErrorMessage = searchResult.Message;
					viewModel.State = FillCylinderScanState.Error;
					await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
				}
			}

			// Rows that reach shipping are stored inside _ShipToVendor, so only error rows need
			// storing here; this covers validation errors as well as failed searches.
			if (viewModel.State == FillCylinderScanState.Error)
			{
				_UpsertScanViewModel(viewModel);
			}
		}

		private void _LoadCylinder(Cylinder cylinder)
		{
			// Set when the user accepted the multiple-cylinders dialog: the cylinder picked on the
			// list page is treated as a successful search for the saved row, which is then cleared
			// so a later Refresh does not apply another cylinder to it.
			if (mSavedViewModel != null)
			{
				mSavedViewModel.State = FillCylinderScanState.MatchInProgress;
				_HandleSearchCylindersResult(new Result<Cylinder> { Success = true, Value = cylinder }, mSavedViewModel, false);
				mSavedViewModel = null;
			}
			else if (SavedViewModelId.HasValue)
			{
				// Attach-tag return path. The old row is removed before the lookup is rerun,
				// otherwise the duplicate check in _PerformLookupByTagId would find the row's own
				// barcode. Only the barcode is carried over and the cylinder is fetched again by
				// tag ID; reusing scan.Index keeps the new row at the same place in the sorted
				// list.
				lock (mScannedLinesLock)
				{
					var scan = mScanViewModels.FirstOrDefault(x => x.Id == SavedViewModelId);
					if (scan != null)
					{
						cylinder.Barcode = scan.Barcode;
						mScanViewModels.Remove(scan);

						ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => ScanViewModels));
						_PerformLookupByTagId(cylinder.Barcode, scan.Index);
					}
				}
			}
		}

		/// <summary>
		/// The row is stored as in progress before the search starts so it shows at once. When
		/// _SearchCylindersByManufacturer returns Success false it has already put the row in its
		/// final error state, so the result handler runs only on success.
		/// </summary>
		private void _PerformLookupByMfg(string mfgSerialNumber, int scanIndex)
		{
			var viewModel = new ShipToVendorScanViewModel(new Cylinder { Barcode = mfgSerialNumber })
			{
				ListItemTappedCommand = ListItemTappedCommand,
				Index = scanIndex,
				State = FillCylinderScanState.MatchInProgress
			};

			_UpsertScanViewModel(viewModel);

			Task.Run(async () =>
				{
					var searchResult = await _SearchCylindersByManufacturer(viewModel);
					if (searchResult.Success)
					{
						await _HandleSearchCylindersResult(searchResult, viewModel, true);
					}
				});
		}

		/// <summary>
		/// A repeated tag is stored as a new error row without any lookup; the compare ignores
		/// case, so "ab12" and "AB12" count as the same tag.
		/// </summary>
		private void _PerformLookupByTagId(string tagId, int scanIndex)
		{
			// The duplicate check runs against the full backing list, not the filtered
			// ScanViewModels list, so a repeat is flagged whichever rows are currently shown.
			bool isDuplicate;
			lock (mScannedLinesLock)
			{
				isDuplicate = mScanViewModels.Any(viewModels => string.Equals(viewModels.Barcode, tagId, StringComparison.CurrentCultureIgnoreCase));
			}

			if (isDuplicate)
			{
				_UpsertScanViewModel(new ShipToVendorScanViewModel(new Cylinder { Barcode = tagId })
				{
					ListItemTappedCommand = ListItemTappedCommand,
					State = FillCylinderScanState.Error,
					ErrorType = FillCylinderScanErrorType.Duplicate,
					Index = scanIndex,
				});

				Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3", null);

				return;
			}

			// Otherwise the row is shown as in progress and the search, validation and shipping
			// continue on a thread-pool task, so the scan handler returns immediately.
			var viewModel = new ShipToVendorScanViewModel(new Cylinder { Barcode = tagId })
			{
				ListItemTappedCommand = ListItemTappedCommand,
				Index = scanIndex,
				State = FillCylinderScanState.MatchInProgress
			};

			_UpsertScanViewModel(viewModel);

			Task.Run(async () =>
				{
					var searchResult = await _SearchCylindersByTagId(viewModel);
					await _HandleSearchCylindersResult(searchResult, viewModel, false);
				});
		}

		/// <summary>
		/// Shows the dialog that fits the row's error type. discardAction removes the row by Id and
		/// lowers the scan count; fillCylinderAction reruns the result handler with the row's own
		/// cylinder as if it had just been found, so validation and shipping happen again.
		/// </summary>
		private void _ResolveScan(ShipToVendorScanViewModel ShipToVendorScanViewModel)
		{
			Func<Task> fillCylinderAction = async () =>
				{
					ShipToVendorScanViewModel.State = FillCylinderScanState.MatchInProgress;
					await _HandleSearchCylindersResult(new Result<Cylinder> { Success = true, Value = ShipToVendorScanViewModel.Cylinder }, ShipToVendorScanViewModel, false);
				};

			Action discardAction = () =>
				{
					lock (mScannedLinesLock)
					{
						var scan = mScanViewModels.FirstOrDefault(vm => vm.Id == ShipToVendorScanViewModel.Id);
						if (scan != null)
						{
							mScanViewModels.Remove(scan);
							mScanCount--;

							ThreadCoordinator.BeginInvokeOnMainThread(() =>
								{
									RaisePropertyChanged(() => ScanViewModels);
									RaisePropertyChanged(() => ScanCount);
								});
						}
					}
				};

			switch (ShipToVendorScanViewModel.ErrorType)
			{
				case FillCylinderScanErrorType.ServiceCallError:
					DialogManager.Show(new DialogQuestion
						{
							ButtonAcceptText = "OK",
							ButtonDeclineText = "DISCARD",
							Message = ShipToVendorScanViewModel.WebServiceErrorMessage,
							Title = "Web Service Error",
							DeclineAction = () =>
								{
									discardAction();
								}
						});
					break;
				case FillCylinderScanErrorType.AtCustomerSite:
					DialogManager.Show(new DialogQuestion
						{
							ButtonAcceptText = "YES",
							ButtonDeclineText = "NO",
							ButtonNeutralText = "DISCARD",
							Message = "Cylinder status is customer site.  Perform adjustment? ",
							Title = "Adjust Status",
							NeutralAction = () =>
								{
									discardAction();
								},
							AcceptAction = async () =>
								{
									// Moving the status to EmptyInventory lets the CustomerSite
									// rule in _ValidateCylinder pass on the retry.
									ShipToVendorScanViewModel.Cylinder.CylinderStatus = CylinderStatusType.EmptyInventory;
									await fillCylinderAction();
								}
						});
					break;
				case FillCylinderScanErrorType.MultipleCylinders:
					DialogManager.Show(new DialogQuestion
					{
						ButtonAcceptText = "YES",
						ButtonDeclineText = "NO",
						ButtonNeutralText = "DISCARD",
						Message = TextLibrary.MultipleCylindersTitleMessage.Item2,
						Title = TextLibrary.MultipleCylindersTitleMessage.Item1,
						NeutralAction = () =>
						{
							discardAction();
						},
						AcceptAction = async () =>
						{
							// The row is remembered so that the cylinder picked on the list page,
							// which comes back through Refresh, is applied to it by _LoadCylinder.
							mSavedViewModel = ShipToVendorScanViewModel;

							var cylinders = ShipToVendorScanViewModel.Cylinders.ToList();
							NavigateForward(DestinationMappings.CylinderListPage, cylinders);
						}
					});
					break;

				case FillCylinderScanErrorType.TagIDNotOnFile:

					// Users allowed to attach tags get an action sheet; everyone else can only
					// discard the scan.
					if (ViewModelHelper.IsAuthorizedForAttachTags)
					{
						var actionSheetItems = TextLibrary.GetAttachTagActionSheetItems(true);
						DialogManager.Show(new DialogActionSheet
							{
								Title = "Cylinder Actions",
								Prompts = actionSheetItems.Values.ToList(),
								SelectedActionString = selectedAction =>
									{
										// The chosen prompt is matched back to its key by trimmed,
										// case-insensitive text; a selection matching none of keys
										// 1 to 4 does nothing.
										var action = actionSheetItems.FirstOrDefault(item => item.Value.StringsNullTrimMatchIgnoreCase(selectedAction.NullTrim()));
										switch (action.Key)
										{
											case 1:
											case 2:
											case 3:
												// Keys 1 to 3 all format the barcode and mark the
												// cylinder as matched before opening the attach-tags
												// page, differing only in the sub-mode stored in
												// local settings; the row's Id is saved so the
												// cylinder returned from that page is applied to it.
												ShipToVendorScanViewModel.Cylinder.Barcode =
													ShipToVendorScanViewModel.Cylinder.Barcode.ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);
												ShipToVendorScanViewModel.Cylinder.CylinderState = CylinderState.MatchedToIncomingCylinderFile;

												switch (action.Key)
												{
													case 1:
														ViewModelHelper.LocalSettings.ApplicationSubModeType = ApplicationSubModeType.AttachTagToExistingCylinder;
														break;
													case 2:
														ViewModelHelper.LocalSettings.ApplicationSubModeType = ApplicationSubModeType.AttachTagToReceivedExternalCylinder;
														break;
													case 3:
														ViewModelHelper.LocalSettings.ApplicationSubModeType = ApplicationSubModeType.TempCreateNewCylinder;
														break;
												}

												SavedViewModelId = ShipToVendorScanViewModel.Id;
												NavigateForward(DestinationMappings.AttachTagsDetailPage, ShipToVendorScanViewModel.Cylinder);
												break;
											case 4:
												discardAction();
												break;
										}
									}
							});
					}
					else
					{
						DialogManager.Show(new DialogQuestion
							{
								IsYesNoAlert = true,
								Message = "Would you like to discard this scan?",
								Title = "Discard Scan",
								AcceptAction = discardAction
							});
					}
					break;
				default:
					DialogManager.Show(new DialogQuestion
						{
							IsYesNoAlert = true,
							Message = "Would you like to discard this scan?",
							Title = "Discard Scan",
							AcceptAction = discardAction
						});
					break;
			}
		}

		/// <summary>
		/// Manufacturer lookups build their own Result. Exactly one match is accepted unless
		/// another row already has that barcode, while several matches become a MultipleCylinders
		/// error holding the candidates for the list page. In those error cases this method stores
		/// the row itself and returns Success false.
		/// </summary>
		private async Task<Result<Cylinder>> _SearchCylindersByManufacturer(ShipToVendorScanViewModel viewModel)
		{
			var result = new Result<Cylinder>();
			var searchResult = await CylinderManager.SearchCylindersByManufacturer(string.Empty, viewModel.Barcode);
			if (searchResult.Success && searchResult.Value.HasData())
			{
				result.Success = true;

				foreach (var cylinder in searchResult.Value)
				{
					cylinder.FillCylinderDefaultVolume = cylinder.CylinderVolume;
				}

				if (searchResult.Value.Count == 1)
				{
					ShipToVendorScanViewModel matchingScan;
					lock (mScannedLinesLock)
					{
						matchingScan = mScanViewModels.FirstOrDefault(singleViewModel => singleViewModel.Barcode.Matches(searchResult.Value[0].Barcode) && singleViewModel.Id != viewModel.Id);
					}
					if (matchingScan != null)
					{
						viewModel.ResetCylinder(searchResult.Value[0]);
						result.Success = false;
						viewModel.ErrorType = FillCylinderScanErrorType.Duplicate;
						// The text tells whether the other row with this barcode was already
						// shipped or only scanned.
						viewModel.ErrorTypeToString = matchingScan.State == FillCylinderScanState.Success ? TextLibrary.BuildCylinderAlreadyText("shipped") : "MFG serial number already scanned";
						viewModel.State = FillCylinderScanState.Error;
						await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
						_UpsertScanViewModel(viewModel);
					}
					else
					{
						result.Value = searchResult.Value[0];
					}
				}
				else
				{
					result.Success = false;
					viewModel.ErrorType = FillCylinderScanErrorType.MultipleCylinders;
					viewModel.State = FillCylinderScanState.Error;
					viewModel.Cylinders = searchResult.Value.ToArray();
					await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
					_UpsertScanViewModel(viewModel);
				}
			}
			else
			{
				// No match or a failed call: a serial number already used by another row is a
				// duplicate. Otherwise Success true with a null Value is returned along with the
				// search's failure details, so _HandleSearchCylindersResult takes its failure
				// branch; a search that reported NotOnFile ends as MfgNotOnFile.
				ShipToVendorScanViewModel matchingScan;
				lock (mScannedLinesLock)
				{
					matchingScan = mScanViewModels.FirstOrDefault(singleViewModel => singleViewModel.Barcode.Matches(viewModel.Barcode) && singleViewModel.Id != viewModel.Id);
				}
				if (matchingScan != null)
				{
					result.Success = false;
					viewModel.ErrorType = FillCylinderScanErrorType.Duplicate;
					viewModel.ErrorTypeToString = "MFG serial number already scanned";
					viewModel.State = FillCylinderScanState.Error;
					await Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3");
					_UpsertScanViewModel(viewModel);
				}
				else
				{
					result.Success = true;
					result.ErrorCode = searchResult.ErrorCode;
					result.Message = searchResult.Message;
					result.ValidationFailureType = searchResult.ValidationFailureType;
				}
			}

			return result;
		}

		/// <summary>
		/// The tag search result is passed through unchanged except that the cylinder volume is
		/// copied into the default fill volume.
		/// </summary>
		private async Task<Result<Cylinder>> _SearchCylindersByTagId(ShipToVendorScanViewModel viewModel)
		{
			var result = await CylinderManager.SearchCylindersByTagId(viewModel.Barcode);

			if (result.Success && result.Value != null)
			{
				result.Value.FillCylinderDefaultVolume = result.Value.CylinderVolume;
			}

			return result;
		}

		/// <summary>
		/// Copies the shipment data from the Initialize model onto the cylinder, one unit per scan,
		/// then calls the manager with the model's send date. Success marks the row shipped and
		/// raises ShippedCount; failure marks it as an error and shows the manager's message in a
		/// dialog. The row is stored in both cases.
		/// </summary>
		private async Task<Result<Guid>> _ShipToVendor(ShipToVendorScanViewModel viewModel)
		{
			viewModel.Cylinder.Vendor = mShipToVendorModel.Vendor;
			viewModel.Cylinder.VendorId = mShipToVendorModel.Vendor.VendorId;
			viewModel.Cylinder.VendorNumber = mShipToVendorModel.Vendor.VendorNumber;
			viewModel.Cylinder.TruckNumber = mShipToVendorModel.Truck.TruckNumber;
			viewModel.Cylinder.WorkflowState = mShipToVendorModel.CylinderWorkflowState;
			viewModel.Cylinder.Quantity = 1;

			var shipCylinderResult = await CylinderManager.ShipToVendor(viewModel.Cylinder, mShipToVendorModel.DateSentToVendor);
			if (shipCylinderResult.Success)
			{
				viewModel.State = FillCylinderScanState.Success;
				mShippedCount++;

				ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => ShippedCount));
			}
			else
			{
				viewModel.State = FillCylinderScanState.Error;

				DialogManager.Show(new DialogMessage
					{
						ButtonAcceptText = "OK",
						Message = $"Ship to vendor error: {shipCylinderResult.Message}",
						Title = "Error Shipping To Vendor",
					});
			}

			_UpsertScanViewModel(viewModel);

			return shipCylinderResult;
		}

		/// <summary>
		/// The single place rows enter the list. A row with the same Id is removed and the new
		/// instance appended, so a retry replaces its old row instead of adding another; list
		/// position does not matter because ScanViewModels sorts by Index. Notifications go to the
		/// main thread because callers often run on background tasks.
		/// </summary>
		private void _UpsertScanViewModel(ShipToVendorScanViewModel viewModel)
		{
			lock (mScannedLinesLock)
			{
				var existingScan = mScanViewModels.FirstOrDefault(vm => vm.Id == viewModel.Id);
				if (existingScan != null)
				{
					mScanViewModels.Remove(existingScan);
					mScanViewModels.Add(viewModel);
				}
				else
				{
					mScanViewModels.Add(viewModel);
				}
			}

			ThreadCoordinator.BeginInvokeOnMainThread(() =>
				{
					RaisePropertyChanged(() => ScanViewModels);
					RaisePropertyChanged(() => ScanCount);
				});
		}

		/// <summary>
		/// Checks run in order and the first match sets the error, so a frozen cylinder with no
		/// supplier reports NoItemAssociated, not StatusFrozen. Frozen, Lost, Retired and
		/// OutOfScope set isStopLightRed, and for those the error text has "fill not allowed"
		/// replaced with "ship to vendor not allowed".
		/// </summary>
		private void _ValidateCylinder(ShipToVendorScanViewModel viewModel)
		{
			var isStopLightRed = false;

			if (string.IsNullOrEmpty(viewModel.Cylinder.Supplier.NullTrim()) || string.IsNullOrEmpty(viewModel.Cylinder.Part.NullTrim()))
			{
				viewModel.ErrorType = FillCylinderScanErrorType.NoItemAssociated;
				viewModel.State = FillCylinderScanState.Error;
			}
			else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Frozen)
			{
				isStopLightRed = true;
				viewModel.ErrorType = FillCylinderScanErrorType.StatusFrozen;
				viewModel.State = FillCylinderScanState.Error;
			}
			else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Lost)
			{
				isStopLightRed = true;
				viewModel.ErrorType = FillCylinderScanErrorType.StatusLost;
				viewModel.State = FillCylinderScanState.Error;
			}
			else if (viewModel.WorkflowState.StatusType == CylinderStatusType.Retired)
			{
				isStopLightRed = true;
				viewModel.ErrorType = FillCylinderScanErrorType.StatusRetired;
				viewModel.State = FillCylinderScanState.Error;
			}
			else if (viewModel.WorkflowState.StatusType == CylinderStatusType.OutOfScope)
			{
				isStopLightRed = true;
				viewModel.ErrorType = FillCylinderScanErrorType.StatusOutOfScope;
				viewModel.State = FillCylinderScanState.Error;
			}
			else if (!_ValidTransition(viewModel.Cylinder.Workflow, viewModel.WorkflowState))
			{
				viewModel.ErrorType = FillCylinderScanErrorType.InvalidWorkflowStateTransition;
				viewModel.State = FillCylinderScanState.Error;
			}
			else if (viewModel.Cylinder.CylinderStatus == CylinderStatusType.CustomerSite)
			{
				viewModel.ErrorType = FillCylinderScanErrorType.AtCustomerSite;
				viewModel.State = FillCylinderScanState.Error;
			}
			else if (viewModel.Cylinder.OwnershipType != CylinderOwnershipTypes.Loaner
			         && StaticConfiguration.Cylinder.DoValidateRetestDatesInShipToVendor
			         && (!viewModel.Cylinder.RetestDate.HasValue
			             || viewModel.Cylinder.RetestDate <= DateTime.Today))
			{
				viewModel.ErrorType = FillCylinderScanErrorType.NeedsToBeRetested;
				viewModel.State = FillCylinderScanState.Error;
			}

			if (viewModel.State == FillCylinderScanState.Error)
			{
				if (isStopLightRed)
				{
					viewModel.ErrorTypeToString = viewModel.ErrorTypeToString.Replace("fill not allowed", "ship to vendor not allowed");
				}

				Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3", null);
			}
		}

		/// <summary>
		/// Takes the second item of the tuple the configuration resolves for this workflow and
		/// current state, and passes only if one of its states matches the ship-to-vendor target
		/// state by trimmed, case-insensitive name. A null lookup yields an empty list and
		/// therefore false.
		/// </summary>
		private bool _ValidTransition(string workflow, CylinderWorkflowState workflowState)
		{
			var states = ConfigurationManager.ResolveCylinderWorkflowStates(workflow, workflowState)
			                                 ?.Item2 ?? new List<CylinderWorkflowState>();

			return states != null && states.Any(state => state.State.StringsNullTrimMatchIgnoreCase(mShipToVendorModel.CylinderWorkflowState.State));
		}

		#endregion

		#region [protected properties]

		protected IConfigurationManager ConfigurationManager => mConfigurationManager.Value;
		protected override string ConfirmBackMessage => "Are you sure you are done shipping to vendor?";
		protected override string ConfirmBackTitle => "Confirm Done";
		protected ICylinderManager CylinderManager => mCylinderManager.Value;
		protected ISound Sound => mSound.Value;

		#endregion

		#region [private data members]

		private readonly LazyDependency<IConfigurationManager> mConfigurationManager = new LazyDependency<IConfigurationManager>();
		private readonly LazyDependency<ICylinderManager> mCylinderManager = new LazyDependency<ICylinderManager>();
		private readonly LazyDependency<ISound> mSound = new LazyDependency<ISound>();

		/// <summary>
		/// Shown as the scanned total: raised on every search, including rejected ones, and lowered
		/// on each discard.
		/// </summary>
		private int mScanCount;
		private List<ShipToVendorScanViewModel> mScanViewModels;
		private CylinderSearchModeType mSearchMode;
		private int mShippedCount;
		private string mTagId;
		/// <summary>
		/// Only ever grows, so every scan gets a distinct Index and the newest sorts first even
		/// after discards.
		/// </summary>
		private int mScanIndexCount;
		private ShipToVendorModel mShipToVendorModel;
		/// <summary>
		/// Row waiting for a pick from the multiple-cylinder list page; cleared once _LoadCylinder
		/// applies the pick.
		/// </summary>
		private ShipToVendorScanViewModel mSavedViewModel;

		private TimsRelayCommand<object> mSearchCommand;
		/// <summary>
		/// Handles scanner input, where the parameter is a Barcode, and typed input, where a null
		/// parameter leaves the FilterText value in mTagId. Tag IDs are put into the configured
		/// format first, and both counters rise before validation, so rejected scans are counted
		/// and indexed too.
		/// </summary>
		private void _PerformSearch(object barcode)
		{
			if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSearchCommand.Name), false))
			{
				if (barcode != null)
				{
					mTagId = ((Barcode) barcode).PrimaryBarcode;
				}

				if (mSearchMode == CylinderSearchModeType.TagId)
				{
					mTagId = mTagId.ApplyTagIdFormat(StaticConfiguration.Cylinder.TagFormatType);
				}

				mScanCount++;
				mScanIndexCount++;

				ThreadCoordinator.BeginInvokeOnMainThread(() => RaisePropertyChanged(() => ScanCount));

				var sanitizedBarcode = mTagId;

				// With a Bluetooth scanner the search bar is cleared and refocused so the next
				// scan lands in an empty field; the value was already copied to sanitizedBarcode.
				if (ViewModelHelper.LocalSettings.UseBluetoothScanner)
				{
					FilterText = string.Empty;
					SendMessageOnUiThread(new FocusMessage { FieldName = "SearchBar" });
				}

				// Tag mode validates against the configured tag format, while manufacturer mode
				// checks only the serial number length; a null violation means the value is
				// accepted.
				var validationViolation = mSearchMode == CylinderSearchModeType.TagId
					                          ? MobileCore.Core.Validation.Cylinder.CylinderValidationEngine.ValidateTagIdToSearch(sanitizedBarcode, StaticConfiguration.Cylinder.TagFormatType)
					                          : CylinderStagingValidator.IsMfgSerialNumberValidLength(sanitizedBarcode);

				if (validationViolation == null)
				{
					if (mSearchMode == CylinderSearchModeType.TagId)
					{
						_PerformLookupByTagId(sanitizedBarcode, mScanIndexCount);
					}
					else
					{
						_PerformLookupByMfg(sanitizedBarcode, mScanIndexCount);
					}
				}
				else
				{
					// Cuts the message right after the word "digits": for "must be 8 digits long"
					// it keeps "must be 8 digits". The test is greater than 0, so a message that
					// starts with that word is left whole.
					var indexOfDigits = validationViolation.ViolationMessage.IndexOf("digits", StringComparison.Ordinal);
					if (indexOfDigits > 0)
					{
						validationViolation.ViolationMessage = validationViolation.ViolationMessage.Substring(0, indexOfDigits + 6);
					}

					_UpsertScanViewModel(new ShipToVendorScanViewModel(new Cylinder { Barcode = sanitizedBarcode })
						{
							ListItemTappedCommand = ListItemTappedCommand,
							State = FillCylinderScanState.Error,
							ErrorType = FillCylinderScanErrorType.FormatError,
							ErrorTypeToString = validationViolation.ViolationMessage,
							Index = mScanIndexCount
						});

					Sound.PlaySoundAsync("AnnoyingAlarmClock.mp3", null);
				}
			}
		}

		#endregion
	}
}
