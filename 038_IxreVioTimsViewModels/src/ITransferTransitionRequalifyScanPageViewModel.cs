/*
 * Extends the scan filter page with back and scan commands, a Bluetooth scanner flag and an
 * ExpandCollapse callback that the host sets. It also adds a method to load a Cylinder.
 */
using System;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface ITransferTransitionRequalifyScanPageViewModel : IScanFilterPageViewModel
	{
		TimsRelayCommand BackCommand { get; }
		bool CanExecuteScanning { get; }
		Action ExpandCollapse { get; set; }
		TimsRelayCommand ScanButtonCommand { get; }
		bool UseBluetoothScanner { get; }

		void LoadCylinder(Cylinder cylinder);
	}
}
