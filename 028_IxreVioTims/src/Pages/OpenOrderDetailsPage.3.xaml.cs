/*
 * Reacts to a tap in the order-line notes list by matching the tapped row to an order line in the
 * page view model. The match goes first by Id, then by Key. It clears the list selection and sets
 * the view model's PageDirty when the row's Notes differ from the stored line's. Each failed step
 * writes a debug message and does nothing else.
 */
using System;
using System.Linq;
using IxreVio.MobileCore.UserInterface.Controls;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenOrderDetailsPage : BaseContentPage
    {
        #region ViewCell Change Handling

        protected void OnNotes_ItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            System.Diagnostics.Debug.Write($"OnNotes_ItemSelected");
            // A null SelectedItem also arrives when the selection is cleared below, so this check
            // makes that second event do nothing.
            if(args != null && args.SelectedItem != null)
            {
                var vm = BindingContext as OpenOrderDetailsPageViewModel;
                if(vm != null && vm.OrderViewModel!=null)
                {
                    var myItemList = vm.OrderViewModel.OrderLineViewModels;

                    var myItem= args.SelectedItem as IOrderLineViewModel;
                    if(myItem != null)
                    {
                        // Only the first line with a matching Id is used; any later duplicate is
                        // ignored.
                        var item = myItemList.FirstOrDefault(x => x.Id == myItem.Id);
                        if (item != null)
                        {
                            // The Id alone is not trusted; a differing Key is only logged.
                            if (myItem.Key == item.Key)
                            {
                                // This is necessary, otherwise the forms framework doesn't change the selection back to the original item.
                                var lv = sender as ListView;
                                if (lv != null)
                                {
                                    // listIndex feeds the debug message only.
                                    var listIndex = myItemList.IndexOf(item);
                                    lv.SelectedItem = null;
                                    System.Diagnostics.Debug.Write($"selected index = {listIndex }");
                                }

                                // For example, a stored "" against a row's "Call first" sets
                                // PageDirty; equal notes leave it unchanged.
                                if (item.Notes != myItem.Notes)
                                {
                                    System.Diagnostics.Debug.Write($"Notes changed from {item.Notes} to {myItem.Notes}");
                                    vm.PageDirty = true;
                                }
                            }
                            else
                            {
                                System.Diagnostics.Debug.Write($"Mismatch key ({item.Key} != {myItem.Key})");
                            }
                        }
                        else
                        {
                            System.Diagnostics.Debug.Write($"Unable to find in myItemList '{myItem.Key}'");
                        }
                    }
                    else
                    {
                        System.Diagnostics.Debug.Write($"Unable to extract order line from selected item.");
                    }
                }
            }

        }
        #endregion ViewCell Change Handling
    }
}
