/*
 * Builds the bin location list from the first tuple item and preselects the entry matching the
 * second item. The list is filtered through each view model's Filter method, and choosing an entry
 * passes its BinLocation to Back once the action lock allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
	public class BinLocationListPageViewModel : BaseListPageHelperViewModel<BinLocationViewModel, ViewModelHelper>
	{
		public override string SearchBarPlaceholderText => "Filter bin locations";

		public void Initialize(Tuple<List<string>, string> binLocationsTuple)
		{
			PageTitle = "Bin Locations";

			foreach (var binLocation in binLocationsTuple.Item1)
			{
				ListItems.Add(new BinLocationViewModel(binLocation));
			}
			
			if (!string.IsNullOrEmpty(binLocationsTuple.Item2))
			{
				// List.Find returns null when no entry matches, so SetSelectedViewModel can
				// receive null here.
				SetSelectedViewModel(ListItems.Find(viewModel => viewModel.BinLocation.Matches(binLocationsTuple.Item2)));
			}

			FinalizeListItems();
		}

		protected override List<BinLocationViewModel> GetFilteredListItems()
		{
			return ListItems.Where(truck => truck.Filter(FilterText)).ToList();
		}

		protected override void ItemSelectedAction()
		{
			if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
			{
				Back(SelectedViewModel.BinLocation);
			}
		}
	}
}
