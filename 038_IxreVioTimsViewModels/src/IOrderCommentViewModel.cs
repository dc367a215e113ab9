/*
 * Declares a selectable row for one OrderComment, with its text, type, header and a decimal line
 * number.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface IOrderCommentViewModel : ISelectableViewModel
	{
		string Comment { get; }
		OrderCommentType CommentType { get; }
		string CommentTypeToString { get; }
		string Header { get; }
		/// <summary>
		/// This is the only writable member, so grouping is decided by the host list rather than by
		/// the row.
		/// </summary>
		bool IsFirstInGrouping { get; set; }
		decimal LineNumber { get; }
		OrderComment OrderComment { get; }
	}
}
