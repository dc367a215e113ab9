/*
 * Declares a selectable row holding a settable EiScreenDefinition plus read-only title and
 * description strings.
 */
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.ViewModels.Validation;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface IEisViewModel : ISelectableViewModel
	{
		string Description { get; }
		/// <summary>
		/// Settable, so the row can be given a different screen definition after creation.
		/// </summary>
		EiScreenDefinition ScreenDefinition { get; set; }
		string Title { get; }
	}
}
