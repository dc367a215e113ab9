/*
 * Declares a selectable row for a task backed by a Note model, with customer, dates, completion,
 * title and body text as read-only values.
 */
using System.Threading.Tasks;
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Managers.Contracts;
using Xamarin.Forms;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface ITaskViewModel : ISelectableViewModel
	{
		string Body { get; }
		string CustomerCode { get; }
		string CustomerName { get; }
		string DueDate { get; }
		string FollowUpDate { get; }
		bool IsComplete { get; }
		/// <summary>
		/// This is the only writable member, so grouping is set by the host list.
		/// </summary>
		bool IsFirstInGrouping { get; set; }
		Note Task { get; }
		string Title { get; }
		string TruncatedBody { get; }
	}
}
