using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.UserInterface.Converters;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.ViewModels.Contracts;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.MobileCore.UserInterface.Views
{
  /// <summary>
  /// A customized XF grid that is method to be used for ListView items.
  /// It will respond to taps / clicks and perform a Command to respond to those
  /// </summary>
  public class ListViewGrid : Grid
  {
    #region Constants

    /// <summary>
    /// One lock name is shared by every ListViewGrid, so a tap on any row blocks taps on all rows
    /// until the lock is released.
    /// </summary>
    private const string ON_ITEM_TAPPED_LOCK_NAME = "ListViewGrid.ItemSelectedAction";
    #endregion

    #region Private Members

    /// <summary>
    /// The coordinator is resolved only when ThreadCoordinator is first read, so a grid that is
    /// never tapped never resolves it.
    /// </summary>
    private readonly LazyDependency<IThreadCoordinator> mThreadCoordinator = new LazyDependency<IThreadCoordinator>();
    #endregion

    #region Public Members

    /// <summary>
    /// The Can Be Selected property is a boolean that determines 
    /// if the item can react to user selection.  By putting this on the grid 
    /// it allows disabling of the tap handler while retaining the activation of the 
    /// child's tap handlers.   
    /// </summary>
    public static readonly BindableProperty CanBeSelectedProperty = BindableProperty.Create(
        nameof(CanBeSelected),
        typeof(bool),
        typeof(ListViewGrid),
        true,
        BindingMode.TwoWay,
        propertyChanged: _CanBeSelectedChanged);
    public static readonly BindableProperty ExtendedCommandProperty = BindableProperty.Create(
        nameof(ExtendedCommand), 
        typeof(RelayCommand<object>), 
        typeof(ListViewGrid), 
        null, 
        BindingMode.TwoWay,
        propertyChanged: _CommandChanged);

    public bool CanBeSelected
    {
      get { return (bool)GetValue(CanBeSelectedProperty); }
      set { SetValue(CanBeSelectedProperty, value); }
    }
    /// <summary>
    /// Gets or sets the extended command.
    /// </summary>
    /// <value>The Command to Execute when this element is tapped/clicked.</value>
    public RelayCommand<object> ExtendedCommand
    {
      get { return (RelayCommand<object>)GetValue(ExtendedCommandProperty); }
      set { SetValue(ExtendedCommandProperty, value); }
    }
    #endregion

    #region Properties

    protected IThreadCoordinator ThreadCoordinator
    {
      get { return mThreadCoordinator.Value; }
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ListViewGrid"/> class.
    /// </summary>
    public ListViewGrid()
    {
      Padding = new Thickness(3, 0, 0, 0);
      RowSpacing = 2;

      TapGestureRecognizer tapGest = new TapGestureRecognizer();
      tapGest.Tapped += _OnItemTapped;
      GestureRecognizers.Add(tapGest);

      // The path is resolved against the BindingContext, so the row's background follows the
      // item's IsExecutingItemSelectedAction while its command runs.
      this.SetBinding(BackgroundColorProperty, "IsExecutingItemSelectedAction", converter: new ListViewGridBackgroundColorConverter());
    }
    #region Event methods

    /// <summary>
    /// Anytime the ListViewGrid is tapped 
    /// and has a binding context that implements ISelectableViewModel, this method is called.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="eventArgs">E.</param>
    private void _OnItemTapped(object sender, EventArgs eventArgs)
    {
      // With lockOnCall set, this call also takes the lock. Every path inside this branch reaches
      // the unlock below, including when the item cannot be selected.
      if (BindingContext != null && ActionLockCoordinator.CanActionExecute(ListViewGrid.ON_ITEM_TAPPED_LOCK_NAME, lockAction: true))
      {
        // The recognizer is attached to this grid, so the sender is expected to be this instance.
        // Any other sender means nothing is selected.
        ListViewGrid listViewGrid = sender as ListViewGrid;
        object bindingCXT = BindingContext;

        ISelectableViewModel listItem = bindingCXT as ISelectableViewModel;

        if (listItem != null && listViewGrid?.CanBeSelected == true)
        {
          listItem.HandleListItemSelected();

          // A null command counts as not executable, so the selection is handled but no command
          // runs.
          if (ExtendedCommand?.CanExecute(listItem) ?? false)
          {
            // The flag is set before the command is handed off, so the busy background shows until
            // the callback clears it.
            listItem.IsExecutingItemSelectedAction = true;
            // The command runs in a callback passed to the main thread, so this handler and the
            // unlock finish before Execute is called.
            Task.Run(() =>
              {
                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                    {
                      ExtendedCommand.Execute(listItem);
                      // This is cleared only after Execute returns.
                      listItem.IsExecutingItemSelectedAction = false;
                    });
              });
          }
        }

        ActionLockCoordinator.UnlockActionWithDelay(ListViewGrid.ON_ITEM_TAPPED_LOCK_NAME);
      }
    }

    /// <summary>
    /// Changed the property.
    /// </summary>
    /// <param name="bindable">Bindable.</param>
    /// <param name="oldValue">Old value.</param>
    /// <param name="newValue">New value.</param>
    static void _CanBeSelectedChanged(BindableObject bindable, object oldValue, object newValue)
    {
      ListViewGrid lvGrid = bindable as ListViewGrid;
      if (lvGrid != null)
      {
        lvGrid.CanBeSelected = (bool)newValue;
      }
    }

    /// <summary>
    /// Changed the property.
    /// </summary>
    /// <param name="bindable">Bindable.</param>
    /// <param name="oldValue">Old value.</param>
    /// <param name="newValue">New value.</param>
    static void _CommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
      ListViewGrid lvGrid = bindable as ListViewGrid;
      RelayCommand<object> command = newValue as RelayCommand<object>;
      if (lvGrid != null)
      {
        lvGrid.ExtendedCommand = command;
      }
    }
    #endregion
  }
}
