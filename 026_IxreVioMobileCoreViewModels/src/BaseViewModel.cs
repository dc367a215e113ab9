/*
 * Shared base for view models. It supplies lazily resolved dialog, messenger and thread services,
 * builds per-type action URIs for the action lock, and implements list selection. Whether a type
 * acts as a multi-select list is kept in one static list of type names, which is shared by every
 * instance of every subclass; SetIsForMultiSelectList edits that list and IsForMultiSelectList
 * reads it.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;
using GalaSoft.MvvmLight;

namespace IxreVio.MobileCore.ViewModels
{
	public abstract class BaseViewModel : ViewModelBase, ISelectableViewModel, IComparable
	{
		public bool IsExecutingItemSelectedAction
		{
			get => mIsExecutingItemSelectedAction;

			set => Set(ref mIsExecutingItemSelectedAction, value);
		}

		/// <summary>
		/// Matches on GetType().Name only, so two classes with the same simple name in different
		/// namespaces share one setting.
		/// </summary>
		public bool IsForMultiSelectList => mIsForMultiSelectListDefinitions.Contains(GetType().Name);

		public bool IsSelected
		{
			get => mIsSelected;

			set => Set(ref mIsSelected, value);
		}

		protected BaseViewModel()
		{
		}

		// Create the list that will hold the information on whether or not any given viewmodel should be a multi-select list
		private static readonly List<string> mIsForMultiSelectListDefinitions = new List<string>();

		private readonly LazyDependency<IDialogManager> mDialogManager = new LazyDependency<IDialogManager>();
		private readonly LazyDependency<IMessengerService> mMessengerService = new LazyDependency<IMessengerService>();
		private readonly LazyDependency<IThreadCoordinator> mThreadCoordinator = new LazyDependency<IThreadCoordinator>();
		private bool mIsExecutingItemSelectedAction;
		private bool mIsSelected;

		protected IDialogManager DialogManager => mDialogManager.Value;

		protected IMessengerService MessengerService => mMessengerService.Value;

		protected IThreadCoordinator ThreadCoordinator => mThreadCoordinator.Value;

		public string BuildActionUri(string actionName)
		{
			// E.g. "CylinderInquiryPageViewModel/ViewCylinderLocationMessage"; overriding GetName
			// changes every URI this instance builds.
			return GetName() + "/" + actionName;
		}

		public virtual int CompareTo(object obj)
		{
			// Compares the other item's flag against this one, which reverses the usual order so
			// selected items sort first: for a selected this and an unselected other,
			// false.CompareTo(true) gives -1.
			return ((ISelectableViewModel)obj).IsSelected.CompareTo(IsSelected);
		}

		public virtual string GetName()
		{
			return GetType().Name;
		}

		public virtual void HandleListItemSelected()
		{
			if (IsForMultiSelectList)
			{
				IsSelected = !IsSelected;
			}
			else
			{
				// This method only ever sets single-select items; it never clears them.
				IsSelected = true;
			}
		}

		protected void SetIsForMultiSelectList(bool isForMultiSelectList)
		{
			var viewModel = GetType().Name;
			var viewModelCurrentDefinition = mIsForMultiSelectListDefinitions.Contains(viewModel);

			if (isForMultiSelectList && !viewModelCurrentDefinition)
			{
				mIsForMultiSelectListDefinitions.Add(viewModel);
			}
			else if (!isForMultiSelectList && viewModelCurrentDefinition)
			{
				mIsForMultiSelectListDefinitions.Remove(viewModel);
			}
		}
	}
}
