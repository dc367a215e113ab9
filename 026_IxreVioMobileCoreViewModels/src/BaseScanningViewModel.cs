/*
 * Base for pages that scan barcodes. A toggle command turns the scanner on and off and keeps the
 * button image in step. A non-null Barcode assigned to the view model is forwarded to the
 * subclass's SearchCommand. The scanner type is restored from local settings at construction. It
 * is changed through an action sheet that persists the choice, and ChangeScannerTypeCommand locks
 * the search action's URI along with its own while it deactivates the scanner and opens the sheet.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.ViewModels
{
	public abstract class BaseScanningViewModel<TViewModelHelper> : BasePageHelperViewModel<TViewModelHelper> where TViewModelHelper : class
	{
		private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

		private Barcode mBarcode;
		private TimsRelayCommand mChangeScannerTypeCommand;
		private bool mIsScannerActivated;
		private TimsRelayCommand mScanButtonCommand;
		private string mScanButtonSvgImageFileName;
		private BarcodeScannerType mScannerType;

		protected BaseScanningViewModel()
		{
			// Runs first so the button starts as ButtonOff.svg, since IsScannerActivated is false
			// on a new instance.
			_SetScanButtonSvgImageFileName();

			// Initialize the Scanner Type that was previously selected
			mScannerType = (BarcodeScannerType)LocalSettings.BarcodeScannerType;

			ScanButtonCommand.RaiseCanExecuteChanged();
		}

		public abstract TimsRelayCommand<object> SearchCommand { get; }

		public Barcode Barcode
		{
			get => mBarcode;

			set
			{
				// Null assignments are ignored and keep the previous barcode; every non-null value
				// triggers a search, even when it equals the current one, and no property change
				// is raised.
				if (value != null)
				{
					mBarcode = value;
					SearchCommand.Execute(mBarcode);
				}
			}
		}

		/// <summary>
		/// False on an emulator and whenever the Bluetooth scanner setting is on; subclasses can
		/// tighten it further through CanScan.
		/// </summary>
		public virtual bool CanExecuteScanning => CanScan() && !LocalSettings.UseBluetoothScanner;

		public TimsRelayCommand ChangeScannerTypeCommand => mChangeScannerTypeCommand ?? (mChangeScannerTypeCommand = new TimsRelayCommand(() =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeScannerTypeCommand.Name), true))
					{
						ActionLockCoordinator.LockAction(BuildActionUri(SearchCommand.Name));

						IsScannerActivated = false;

						DialogManager.Show(new DialogActionSheet
						{
							Title = "Scanner Type",
							Prompts = new List<string>
							{
								BarcodeScannerType.Laser.ToDescription(),
								BarcodeScannerType.Industrial1D.ToDescription(),
								BarcodeScannerType.Retail1D.ToDescription()
							},
							SelectedAction = selectedAction =>
							{
								// The value from the action sheet is cast straight to
								// BarcodeScannerType and stored unchanged in settings, so it has
								// to line up with the enum's numeric values.
								ScannerType = (BarcodeScannerType)selectedAction;

								LocalSettings.BarcodeScannerType = selectedAction;

								// ScannerTypeString has no backing field and is computed from
								// ScannerType, so it needs its own change notification.
								RaisePropertyChanged(() => ScannerTypeString);
							}
						});

						// Both locks are released once Show returns, independently of the
						// selection callback above.
						ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mChangeScannerTypeCommand.Name));
						ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(SearchCommand.Name));
					}
				}));

		public virtual bool IsScannerActivated
		{
			get => mIsScannerActivated;

			set
			{
				Set(ref mIsScannerActivated, value);

				// Keep Svg's in sync
				_SetScanButtonSvgImageFileName();
			}
		}

		public TimsRelayCommand ScanButtonCommand => mScanButtonCommand ?? (mScanButtonCommand = new TimsRelayCommand(() =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanButtonCommand.Name), true))
					{
						// Goes through the property setter, so the SVG file name switches along
						// with the state.
						IsScannerActivated = !IsScannerActivated;

						ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mScanButtonCommand.Name));
					}
				}, nameof(ScanButtonCommand)));

		public string ScanButtonSvgImageFileName
		{
			get => mScanButtonSvgImageFileName;

			set => Set(ref mScanButtonSvgImageFileName, value);
		}

		public virtual BarcodeScannerType ScannerType
		{
			get => mScannerType;

			set => Set(ref mScannerType, value);
		}

		public string ScannerTypeString
		{
			get
			{
				var scannerTypeAsString = string.Empty;

				switch (ScannerType)
				{
					case BarcodeScannerType.Industrial1D:
						scannerTypeAsString = BarcodeScannerType.Industrial1D.ToDescription();
						break;
					case BarcodeScannerType.Laser:
						scannerTypeAsString = BarcodeScannerType.Laser.ToDescription();
						break;
					case BarcodeScannerType.Retail1D:
						scannerTypeAsString = BarcodeScannerType.Retail1D.ToDescription();
						break;
				}

				// Empty for any ScannerType other than the three listed values.
				return scannerTypeAsString;
			}
		}

		public virtual bool CanScan()
		{
			return !IsEmulator();
		}

		public bool IsEmulator()
		{
			return DeviceInfo.IsEmulator;
		}

		protected IDeviceInfo DeviceInfo => mDeviceInfo.Value;

		protected ILocalSettings LocalSettings => mLocalSettings.Value;

		private void _SetScanButtonSvgImageFileName()
		{
			ScanButtonSvgImageFileName = IsScannerActivated ? "ButtonOn.svg" : "ButtonOff.svg";
		}
	}
}
