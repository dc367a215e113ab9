using System;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Converters;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Binding = Xamarin.Forms.Binding;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// This is a common view meant to be used for any Tracking Information type as it doesn't implement any specific functionality
    /// </summary>
    public abstract class TrackingInfoEditView : Grid
    {
        /// <summary>
        /// Fixed at construction; it only decides whether warning-state labels are drawn red when
        /// Initialize runs.
        /// </summary>
        private readonly bool mIsInfoBeingDelivered;

        /// <summary>
        /// This grid view supports different types of Tracking Information
        /// </summary>
        /// <param name="viewModel">The view model</param>
        protected TrackingInfoEditView(ITrackingInfoViewModel viewModel) : this(viewModel, false)
        {
        }

        /// <summary>
        ///     This grid view supports different types of Tracking Information
        /// </summary>
        /// <param name="viewModel">The view model</param>
        /// <param name="isInfoBeingDelivered">Is this tracking info in TimsScan_Delivered table</param>
        protected TrackingInfoEditView(ITrackingInfoViewModel viewModel, bool isInfoBeingDelivered)
        {
            // Nothing is built here. The owner must call Initialize afterwards, so overrides run
            // only after subclass constructors have finished. ViewModel must be non-null by then.
            ViewModel = viewModel;
            mIsInfoBeingDelivered = isInfoBeingDelivered;
        }

        /// <summary>
        /// The view model that binds the UI to the data
        /// </summary>
        public ITrackingInfoViewModel ViewModel { get; set; }

        /// <summary>
        /// This method initializes the Grid View's properties
        /// </summary>
        public void Initialize()
        {
            // Order matters: InitializeGridLayout sets the columns and the ColumnCount that
            // CreateDisplayOnlyElements uses for its span, so it must run first.
            InitializeGridLayout();
            CreatePrimaryIdentifierEntry();
            CreateSecondaryIdentifierEntry();
            CreateQuantityEntry();
            CreateDisplayOnlyElements();

            // set the binding context last so everything is populated correctly
            BindingContext = ViewModel;
        }

        /// <summary>
        /// The controls placed on the screen must be placed within a column of the grid.  This property is used to
        /// how many columns are going to be used
        /// </summary>
        protected int ColumnCount { get; set; }

        /// <summary>
        /// The entry that where the identifier will be entered
        /// </summary>
        protected CUEntry PrimaryIdentifierEntry { get; set; }

        /// <summary>
        /// Quantity entry where the quantity will be entered
        /// </summary>
        protected CUEntry QuantityEntry { get; set; }

        /// <summary>
        /// This entry is used for the secondary identifier in cases where it is required
        /// </summary>
        protected CUEntry SecondaryIdentifierEntry { get; set; }

        /// <summary>
        /// Used to color the control according to the validity state of the item
        /// </summary>
        /// <param name="validityFunction">This function will determine if the control should reflect the state.  Could reflect
        /// just warnings or errors or both, depending on the function
        /// </param>
        /// <returns>A binding to the validity state of the item that's called into the function</returns>
        protected static Binding BuildValidityStateBinding(Func<TrackingInfoValidityState, bool> validityFunction)
        {
            // The predicate is passed as the converter parameter. The path resolves against the
            // BindingContext set at the end of Initialize.
            return new Binding(path: nameof(ITrackingInfoViewModel.ValidityState), mode: BindingMode.OneWay,
                converter: new TrackingInfoValidityToBooleanConverter(), converterParameter: validityFunction);
        }

        /// <summary>
        /// A control to be placed in the grid which will allow the user to delete this Tracking Information
        /// </summary>
        /// <returns>A button control bound to the view model's delete command</returns>
        protected virtual View CreateDeleteButtonOrWarningImage()
        {
            var button = new Button
            {
                WidthRequest = AppStyles.DeviceIconSize35,
                HeightRequest = AppStyles.DeviceIconSize35,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                Text = "X",
                TextColor = AppColors.Red,
                FontSize = AppStyles.DeviceTextSize15
            };
            // CanBeDeleted is read once here. An undeletable row keeps an invisible button with no
            // command, so its layout matches deletable rows.
            if (ViewModel.CanBeDeleted)
                button.SetBinding(Button.CommandProperty, "DeleteCommand");
            else
                button.Opacity = 0;

            // Overrides may return null; the caller then skips adding it.
            return button;
        }

        /// <summary>
        /// The display only items are primarily made up of the display strings, which show location description
        /// and pallet information.  In the case of the delete button, we also want to display that on the row
        /// a column is created for the button which can be the full width of the cell.  Because of this requirement,
        /// the primary identifier and optionally the secondary identifier as well as the quantities must be in
        /// different cells (columns) within the grid view.
        /// </summary>
        protected virtual void CreateDisplayOnlyElements()
        {
            // default to second row for display string (first is used for delete button)
            var displayRow = 1;

            // this will hold the elements located in column 1 (primary display, secondary display, and delete button or warning image)
            var displayStackLayout = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition() {Width = GridLength.Auto},
                        new ColumnDefinition() {Width = GridLength.Auto}
                    },

                RowSpacing = 2
            };

            // turn it off if both the primary and secondary identifiers are valid.  This will allow the item to be
            // marked visible if an invalid pallet is entered.  That is the only time that we want to show these
            // elements
            displayStackLayout.SetBinding(VisualElement.IsVisibleProperty,
                BuildValidityStateBinding(state =>
                    state == TrackingInfoValidityState.WarningWithPrimaryIdentifier ||
                    state == TrackingInfoValidityState.WarningWithAllIdentifiers));

            var primaryDisplayLabel = new Label { Style = AppStyles.Size16TextStyle, VerticalOptions = LayoutOptions.Center };
            // DisplayString follows the view model, but the red colour below is decided once at
            // build time.
            primaryDisplayLabel.SetBinding(Label.TextProperty, nameof(ITrackingInfoViewModel.DisplayString),
                BindingMode.OneWay);
            if (ViewModel.InWarningState && mIsInfoBeingDelivered)
            {
                primaryDisplayLabel.TextColor = AppColors.Red;
            }

            // SecondaryDisplayString is read once and not bound, so a value set later is not
            // shown. The new row goes on this outer grid, not on displayStackLayout.
            if (!string.IsNullOrEmpty(ViewModel.SecondaryDisplayString))
            {
                // move the display string and button because we're going to add a secondary display string
                displayRow = 2;

                // create and add a row for the secondary display string
                RowDefinitions.Add(new RowDefinition() {Height = GridLength.Auto});
                var secondaryDisplayLabel = new Label {Style = AppStyles.Size14TextStyle, VerticalOptions = LayoutOptions.Center};
                secondaryDisplayLabel.Text = ViewModel.SecondaryDisplayString;
                secondaryDisplayLabel.Opacity = 0.8;
                secondaryDisplayLabel.LineBreakMode = LineBreakMode.TailTruncation;

                if (ViewModel.InWarningState && mIsInfoBeingDelivered)
                {
                    secondaryDisplayLabel.TextColor = AppColors.Red;
                }
                displayStackLayout.AddChild(secondaryDisplayLabel, 1, 1, 1, 1);
            }

            var deleteButtonOrWarningImage = CreateDeleteButtonOrWarningImage();
            // displayRow (1, or 2 with a secondary string) is passed as a span so the control can
            // cover every label row.
            if (deleteButtonOrWarningImage != null) displayStackLayout.AddChild(deleteButtonOrWarningImage,0, 0, displayRow,  1);

            // With the default three columns, the display block spans 2 columns when quantities
            // are editable, leaving the last for quantity; otherwise it spans all 3.
            displayStackLayout.AddChild(primaryDisplayLabel, 0, 1, 1, 1);
            // if the quantity is allowed to be edited, then the display elements will be in the first column and the
            // quantity will be in the 2nd
            this.AddChild(displayStackLayout, 0, 0, 1, ViewModel.CanEditQuantities ? ColumnCount-1 : ColumnCount);
        }

        /// <summary>
        /// This control will be used to scan or manually enter the primary identifier.  It's initialized in
        /// the first row and first column
        /// </summary>
        protected virtual void CreatePrimaryIdentifierEntry()
        {
            // Placeholder text and colour are read once; required entries show a red placeholder.
            PrimaryIdentifierEntry = new CUEntry
            {
                Placeholder = ViewModel.ToPlaceholderString(),
                VerticalOptions = LayoutOptions.End,
                PlaceholderColor =  ViewModel.IsRequired()  ? AppColors.Red : AppColors.GrayLight,
                IsUppercase = true
            };
            // Two-way, so scanned or typed text is written back to PrimaryIdentifier.
            PrimaryIdentifierEntry.SetBinding(Entry.TextProperty, nameof(ViewModel.PrimaryIdentifier),
                BindingMode.TwoWay);
            // turn off if neither the primary or secondary identifiers are valid.  This will allow the item to be
            // marked visible if an invalid pallet is entered.  That is the only time that we want to show these
            // elements
            PrimaryIdentifierEntry.SetBinding(IsVisibleProperty,
                BuildValidityStateBinding(state =>
                    state == TrackingInfoValidityState.IsValid || state == TrackingInfoValidityState.WarningWithSecondaryIdentifier));
            // Background colour tracks ValidityState through the converter.
            PrimaryIdentifierEntry.SetBinding(BackgroundColorProperty, nameof(ITrackingInfoViewModel.ValidityState), BindingMode.OneWay, new TrackingInfoValidityToColorConverter());

            // Verification runs when focus leaves the entry, not on each keystroke.
            PrimaryIdentifierEntry.Unfocused += PrimaryIdentifierEntryComplete;
            this.AddChild(PrimaryIdentifierEntry, 0, 0, 1, 1);
        }

        /// <summary>
        /// This control will be used to scan or manually enter the quantity.  It's initialized to the first row and
        /// the last column within the grid
        /// </summary>
        protected virtual void CreateQuantityEntry()
        {
            
        }


        /// <summary>
        /// This control will be used to scan or manually enter the secondary identifier.  It will only be used in certain cases
        /// when required, such as the sscc and secondary pallet numbers
        /// </summary>
        protected virtual void CreateSecondaryIdentifierEntry()
        {
            
        }

        /// <summary>
        /// This method initializes the column and row settings while also setting a default column count
        /// </summary>
        protected virtual void InitializeGridLayout()
        {
            // No spacing, because the fixed 4-unit column acts as the gap. The star columns split
            // the rest 3:1, so 404 wide gives 300 and 100.
            ColumnSpacing = 0;
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(4) });

            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            // Must equal the number of columns added. Overrides that add or drop columns must
            // update it, since the display span is derived from it.
            ColumnCount = 3;
        }

        /// <summary>
        /// Static and driven only by the sender. The view model comes from the entry's
        /// BindingContext, so the handler works for every subclass.
        /// </summary>
        protected  static void PrimaryIdentifierEntryComplete(object sender, EventArgs args)
        {
            var entry = sender as CUEntry;
            // Verify runs only when the text is non-empty after NullTrim; a sender that is not a
            // CUEntry does nothing.
            if (!string.IsNullOrEmpty(entry?.Text.NullTrim()))
            {
                var viewModel = entry.BindingContext as ITrackingInfoViewModel;
                // A binding context that is not an ITrackingInfoViewModel is ignored.
                viewModel?.Verify();
            }
        }
    }
}
