/*
 * Builds the receive-from-vendor popup form in code and lets callers move keyboard focus among its
 * fields. The constructor loads the XAML, rebuilds the grid with volume, lot number, lot
 * expiration and shelf life rows plus a button row, and only then collects the entry controls,
 * because the rebuild clears the grid's children first. FocusField and UnfocusFields act on the
 * stored entries.
 */
using System.Linq;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
	public partial class ReceiveFromVendorPopup : BasePopup
	{
		public ReceiveFromVendorPopup()
		{
			InitializeComponent();

			_BuildPageContent();

			// The exact type comparison means controls derived from CUEntry are not collected, so
			// UnfocusFields skips them.
			Entries = ReceiveFromVendorPopupGrid.Children
				.Where(child => child.GetType() == typeof(CUEntry))
				.ToArray();
		}

		public View[] Entries { get; set; }

		/// <summary>
		/// Names are checked in this order, and the first match wins; a name matching none of the
		/// three leaves focus unchanged.
		/// </summary>
		public override void FocusField(string fieldName)
		{
			if (fieldName.Matches("volume"))
			{
				mVolumeEntry.Focus();
				return;
			}

			if (fieldName.Matches("lot number"))
			{
				mLotEntry.Focus();
				return;
			}

			if (fieldName.Matches("shelf life date"))
			{
				mShelfLifeEntry.Focus();
			}
		}

		public override void UnfocusFields()
		{
			foreach (var field in Entries)
			{
				field.Unfocus();
			}
		}

		private void _BuildPageContent()
		{
			// The button grid is held before Clear so it can be placed again in the last row.
			var buttons = ButtonGrid;
			// Lot numbers are editable only when no Bluetooth scanner is in use.
			var editLots = !LocalSettings.UseBluetoothScanner;

			ReceiveFromVendorPopupGrid.Children.Clear();
			ReceiveFromVendorPopupGrid.RowDefinitions = new RowDefinitionCollection();
			ReceiveFromVendorPopupGrid.ColumnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
				FormsExtension.AutoColumn(),
				FormsExtension.AutoColumn()
			};

			var addVolumeResult = CylinderUserInterfaceFactory.AddVolume(ReceiveFromVendorPopupGrid,
				"IsVolumeRequired");
			var volumeLabel = addVolumeResult.Item2;
			volumeLabel.IsVisible = false;
			var volumeEntry = addVolumeResult.Item1;
			mVolumeEntry = volumeEntry;

			var lotNumberEntry = CylinderUserInterfaceFactory.AddLotNumber(ReceiveFromVendorPopupGrid, editLots);

			mLotEntry = lotNumberEntry;

			CylinderUserInterfaceFactory.AddLotExpirationDate(ReceiveFromVendorPopupGrid, "IsLotExpirationDateRequired");
			var shelfLifeEntry = CylinderUserInterfaceFactory.AddShelfLifeDate(ReceiveFromVendorPopupGrid,
				"IsShelfLifeRequired");

			mShelfLifeEntry = shelfLifeEntry;

			ReceiveFromVendorPopupGrid.RowDefinitions.Add(FormsExtension.AutoRow());
			// The buttons span all three columns: one star-width and two auto-width.
			ReceiveFromVendorPopupGrid.AddChild(buttons, ReceiveFromVendorPopupGrid.RowDefinitions.Count - 1, 0, 1, 3);
		}

		protected ILocalSettings LocalSettings => mLocalSettings.Value;
		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
		private View mLotEntry;
		private View mShelfLifeEntry;
		private View mVolumeEntry;
	}
}
