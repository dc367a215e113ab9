/*
 * Page view model that also holds a callback for toggling popups.
 */
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.ViewModels.Contracts
{
	public interface IPopupPageViewModel : IPageViewModel
	{
		Action<PopupType?, bool> TogglePopup { get; set; }
	}
}
