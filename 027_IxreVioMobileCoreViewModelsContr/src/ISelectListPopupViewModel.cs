using System;
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.ViewModels.Contracts
{
	public interface ISelectListPopupViewModel
	{
		/// <summary>
		/// Gets set from the select list popup when its item selection is applied.
		/// </summary>
		Action<string[]> ApplySelectedItems { get; set; }

		/// <summary>
		/// Toggles whether the select list popup needs to focus on the new list item entry (the Entry control).
		/// </summary>
		Action FocusOnNewItemEntry { get; set; }

		/// <summary>
		/// Toggles whether the select list popup needs to refresh its validity state.
		/// </summary>
		Action ResetNewItemEntryValidity { get; set; }

		/// <summary>
		/// Required once the ViewModel has been constructed.  Can be called anytime to refresh the UI to match the current table's values.
		/// </summary>
		void Initialize(string[] items);

		/// <summary>
		/// Required once the ViewModel has been constructed.  Can be called anytime to refresh the UI to match the current table's values.
		/// </summary>
		void Initialize(SelectListPopupItemInfo[] itemInfos);

		/// <summary>
		/// Toggles the select list popup in the View to open.  Will focus on the new item entry (Entry control).
		/// </summary>
		void ShowPopup();
	}
}
