/*
 * Builds a scrollable cylinder tagging form, binds it to a view model initialized from the
 * constructor argument, and moves keyboard focus between its entry fields. The constructor creates
 * the view model before building the grid, because the build reads the view model's mode flags,
 * and places the result in AttachTagsDetailGrid. While building, each focusable entry is stored in
 * mFocusableViews under its CylinderFieldType. Incoming FocusMessages and OnAppearing later look
 * views up there, so a field focuses only if its conditional branch ran during the build. Back
 * presses are handed to the view model's BackCommand.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.IocService;
using Xamarin.Forms;
using Tuple = System.Tuple;
using IxreVio.MobileCore.UserInterface.Converters;

namespace IxreVio.Tims.Pages
{
    public partial class AttachTagsDetailPage : BaseDetailPage
    {
        private readonly AttachTagsDetailPageViewModel mViewModel;
        /// <summary>
        /// Filled only by _BuildPageContent, so it must exist before that call. Dictionary.Add
        /// throws on a duplicate key, so each field type is registered once. Keys such as TagId or
        /// ManufacturersSerialNumberVerify exist only when their build condition held, and the
        /// indexer throws KeyNotFoundException for an absent key.
        /// </summary>
        Dictionary<CylinderFieldType, View> mFocusableViews;
        
		public AttachTagsDetailPage(object data) : base()
		{
		    InitializeComponent();
		    mFocusableViews = new Dictionary<CylinderFieldType, View>();
            mViewModel = new AttachTagsDetailPageViewModel();
            // The cast throws InvalidCastException if data is not a Cylinder.
            mViewModel.Initialize((Cylinder) data);
            AttachTagsDetailGrid.AddChild(_BuildPageContent(), 2, 0);
            BindingContext = mViewModel;
        }

        /// <summary>
        /// The page counts as a detail page only when the view model is not in non-attach-tag mode.
        /// </summary>
        public override bool IsDetailPage => !mViewModel.IsNonAttachTagMode;

        public override IPageViewModel ViewModel => mViewModel;

        public override void RegisterMessages()
        {
            base.RegisterMessages();
            // The message's FieldType is cast to CylinderFieldType and used as a dictionary key. A
            // type whose view was not built, for example TagId outside banding, throws instead of
            // being ignored.
            Messenger.Register<FocusMessage>(this, message => { mFocusableViews[(CylinderFieldType)message.FieldType].Focus(); });
        }
        
        public override void UnregisterMessages()
        {
            base.UnregisterMessages();
            // Pairs with RegisterMessages so the page stops receiving focus requests.
            Messenger.Unregister<FocusMessage>(this);
        }
        
        private ScrollView _BuildPageContent()
        {
            var stackLayout = new ScrollView();

            var grid = CylinderUserInterfaceFactory.BuildStandardPageGrid();
            bool isUsingCamera = mViewModel.IsUsingCameraAsScanner;
            // In banding state the tag id entry and its error label take two new rows at the top
            // of the form. The camera scan image shares the entry's row in column 2.
            if (mViewModel.TaggingState == CylinderState.Banding)
            {
                grid.RowDefinitions.Add(FormsExtension.AutoRow());
                var tagNumAndErrorLabel = CylinderUserInterfaceFactory.BuildEntryAndErrorLabel(CylinderFieldType.TagId);
                // Each AddChild uses Count - 1, the row just added. If the standard grid starts
                // with 3 rows, the entry lands in row 3 and its error label in row 4.
                grid.AddChild(tagNumAndErrorLabel.Item1, grid.RowDefinitions.Count - 1, 0, 1, 3);
                mFocusableViews.Add(CylinderFieldType.TagId, tagNumAndErrorLabel.Item1);
                if (isUsingCamera)
                {
                    grid.AddChild(CylinderUserInterfaceFactory.BuildScanImage(CylinderFieldType.TagId), grid.RowDefinitions.Count - 1, 2);
                }
                grid.RowDefinitions.Add(FormsExtension.AutoRow());
                grid.AddChild(tagNumAndErrorLabel.Item2, grid.RowDefinitions.Count - 1, 0, 1, 3);
            }
            
            var serialNumberAndErrorLabel = CylinderUserInterfaceFactory.BuildEntryAndErrorLabel(CylinderFieldType.ManufacturersSerialNumber);
            grid.RowDefinitions.Add(FormsExtension.AutoRow());
            grid.AddChild(serialNumberAndErrorLabel.Item1, grid.RowDefinitions.Count - 1, 0, 1, 3);
            grid.RowDefinitions.Add(FormsExtension.AutoRow());
            grid.AddChild(serialNumberAndErrorLabel.Item2, grid.RowDefinitions.Count - 1, 0, 1, 3);
            mFocusableViews.Add(CylinderFieldType.ManufacturersSerialNumber, serialNumberAndErrorLabel.Item1);
            
            var manufacturerNumberAndErrorLabel = CylinderUserInterfaceFactory.BuildEntryAndErrorLabel(CylinderFieldType.ManufacturersCode);
            mFocusableViews.Add(CylinderFieldType.ManufacturersCode, manufacturerNumberAndErrorLabel.Item1);

            // The manufacturer code entry and the optional confirm-serial entry share one row.
            // Their visibility is bound to SerialNumberNeedsVerification, with one binding
            // inverted, so only one of the two shows at a time.
            CUEntryMaterial confirmSerialNumberEntry = null;
            if (StaticConfiguration.Cylinder.DoEnterSerialNumberTwice)
            {
                var confirmSerialNumberAndErrorLabel = CylinderUserInterfaceFactory.BuildEntryAndErrorLabel(CylinderFieldType.ManufacturersSerialNumberVerify);
                confirmSerialNumberEntry = confirmSerialNumberAndErrorLabel.Item1;
                confirmSerialNumberAndErrorLabel.Item1.SetBinding(IsVisibleProperty, new Binding(nameof(AttachTagsDetailPageViewModel.SerialNumberNeedsVerification)));
                manufacturerNumberAndErrorLabel.Item1.SetBinding(IsVisibleProperty, new Binding(nameof(AttachTagsDetailPageViewModel.SerialNumberNeedsVerification), converter: new InvertedBooleanConverter()));
                mFocusableViews.Add(CylinderFieldType.ManufacturersSerialNumberVerify, confirmSerialNumberAndErrorLabel.Item1);
            }

            grid.RowDefinitions.Add(FormsExtension.AutoRow());
            grid.AddChild(manufacturerNumberAndErrorLabel.Item1, grid.RowDefinitions.Count - 1, 0, 1, 3);
            // Repeats the flag test from the earlier block, which is the only place
            // confirmSerialNumberEntry is assigned a non-null value.
            if(StaticConfiguration.Cylinder.DoEnterSerialNumberTwice) grid.AddChild(confirmSerialNumberEntry, grid.RowDefinitions.Count - 1, 0, 1, 3);

            // The scan image goes in column 2 of the row holding the manufacturer code entry,
            // before that entry's error-label row is added.
            if (isUsingCamera)
            {
                grid.AddChild(CylinderUserInterfaceFactory.BuildScanImage(CylinderFieldType.ManufacturersCode), grid.RowDefinitions.Count - 1, 2);
            }

            grid.RowDefinitions.Add(FormsExtension.AutoRow());
            grid.AddChild(manufacturerNumberAndErrorLabel.Item2, grid.RowDefinitions.Count - 1, 0, 1, 3);

            // AddItemAndLocation appends its rows to the grid, and the view it returns is
            // registered for focus under SupplierPart.
            var workflowStateReason = CylinderUserInterfaceFactory.AddItemAndLocation(grid, mViewModel.AllowLocationEntry, isUsingCamera);
            mFocusableViews.Add(CylinderFieldType.SupplierPart, workflowStateReason);

            CylinderUserInterfaceFactory.AddWorkflowState(grid);

            // Customer mode adds a customer entry with a search image in column 2, followed by its
            // error label on the next row.
            if (mViewModel.IsCustomerMode)
            {
                var customerNumberAndErrorLabel = CylinderUserInterfaceFactory.BuildEntryAndErrorLabel(CylinderFieldType.Customer);
                grid.RowDefinitions.Add(FormsExtension.AutoRow());
                grid.AddChild(customerNumberAndErrorLabel.Item1, grid.RowDefinitions.Count - 1, 0, 1, 3);
                grid.AddChild(CylinderUserInterfaceFactory.BuildSearchImage(CylinderFieldType.Customer), grid.RowDefinitions.Count - 1, 2);
                grid.RowDefinitions.Add(FormsExtension.AutoRow());
                grid.AddChild(customerNumberAndErrorLabel.Item2, grid.RowDefinitions.Count - 1, 0, 1, 3);
            }

            if (mViewModel.IsVendorMode)
            {
                CylinderUserInterfaceFactory.AddVendor(grid);
            }

            // The lot number and expiration date views are registered for focus. Their visibility
            // or requirement is bound through the view model property names passed in.
            mFocusableViews.Add(CylinderFieldType.LotNumber, CylinderUserInterfaceFactory.AddLotNumber(grid, isUsingCamera, nameof(AttachTagsDetailPageViewModel.IsLotNumberVisible)));
            mFocusableViews.Add(CylinderFieldType.LotNumberExpirationDate, CylinderUserInterfaceFactory.AddLotExpirationDate(grid, nameof(AttachTagsDetailPageViewModel.IsLotExpirationDateRequired)));
            CylinderUserInterfaceFactory.AddShelfLifeDate(grid, nameof(AttachTagsDetailPageViewModel.IsShelfLifeRequired));
            CylinderUserInterfaceFactory.AddManufacturersDate(grid);
            CylinderUserInterfaceFactory.AddRetestDate(grid);
            CylinderUserInterfaceFactory.AddDotNumber(grid);
            CylinderUserInterfaceFactory.AddVolume(grid, nameof(AttachTagsDetailPageViewModel.IsVolumeRequired));

            if(mViewModel.IsDistributorMode) CylinderUserInterfaceFactory.AddExchange(grid);
                // Runs in every mode. Only the AddExchange call above depends on distributor mode.
                CylinderUserInterfaceFactory.AddPlusAndStar(grid);

            stackLayout.Content = grid;
            return stackLayout;
        }

        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        
        protected override void OnAppearing()
        {
            base.OnAppearing();


            // On each appearance focus goes to the first unverified field. In banding that is the
            // tag id entry, and nothing is focused once it is verified.
            if (mViewModel.CylinderViewModel.CylinderTaggingState == CylinderState.Banding)
            {
                if (!mViewModel.IsTagIdVerified)
                    mFocusableViews[CylinderFieldType.TagId].Focus();
            }
            else
            {
                if (!mViewModel.IsMfgVerified)
                {
                    // Focus goes to the manufacturer code entry when the configuration skips that
                    // field and the code is not required, or when FocusSerialNumber is set.
                    // Otherwise it goes to the serial number entry.
                    if ((StaticConfiguration.Cylinder.DoSkipRfAttachMfgCodeField
                         && !mViewModel.IsManufacturerCodeRequired) || mViewModel.FocusSerialNumber)
                    {
                        mFocusableViews[CylinderFieldType.ManufacturersCode].Focus();
                    }
                    else
                    {
                        mFocusableViews[CylinderFieldType.ManufacturersSerialNumber].Focus();
                    }
                }
            }

        }
        
        protected override bool OnBackButtonPressed()
        {
            // Returning true tells Xamarin.Forms the press was handled, so the platform's default
            // back navigation does not also run.
            mViewModel.BackCommand.Execute(null);
            return true;
        }
    }
}
