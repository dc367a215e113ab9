/*
 * Contract a page's view model offers its view: hooks for appearing, disappearing and readiness
 * for interaction, back-navigation checks, message registration and removal, refresh with data,
 * and navigation through an action supplied by SetNavigationAction.
 */
using System;
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.ViewModels.Contracts
{
	public interface IPageViewModel
	{
		Action ShowMenu { get; set; } 
		bool CanBackCommandExecute();
		void ClearIsInitialPageAppearance();
		void ConfirmBackNavigation();
		Guid GetViewModelKey();
		void Navigate(NavigationRequest navigationRequest);
		void OnAuthorizationMessage();
		void OnPageAppearing();
		void OnPageDisappearing();
		void OnUserInterfaceReadyForInteraction();
		void Refresh(object data);
		void RegisterMessages();
		void SetNavigationAction(Action<NavigationRequest> navigationAction);
		void UnregisterMessages();
	}
}
