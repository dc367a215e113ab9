/*
 * Comparable list item that tracks selection, multi-select use, and whether its selection handler
 * is running.
 */
using System;

namespace IxreVio.MobileCore.ViewModels.Contracts
{
	public interface ISelectableViewModel : IComparable
	{
		bool IsExecutingItemSelectedAction { get; set; }
		bool IsForMultiSelectList { get; }
		bool IsSelected { get; set; }
		void HandleListItemSelected();
	}
}
