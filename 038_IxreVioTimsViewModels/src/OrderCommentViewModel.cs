/*
 * Wraps one OrderComment for display, exposing its text, its type description and a header, and
 * ordering comments within lists. A tie line of "000" marks an order-level comment. Any other tie
 * line yields a line header that includes SupplierPart, which the creator must set.
 */
using System;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class OrderCommentViewModel : BaseViewModel, IOrderCommentViewModel
    {
        public OrderCommentViewModel(OrderComment orderComment)
        {
            OrderComment = orderComment;
        }

        public string Comment => OrderComment.Comment;
        public OrderCommentType CommentType => OrderComment.CommentType;
        public string CommentTypeToString => OrderComment.CommentType.ToDescription();
        public string Header => OrderComment.OrderTieLine == "000" ? "ORDER": $"LINE {OrderComment.OrderTieLine} - {SupplierPart}";
        public bool IsFirstInGrouping { get; set; }
        public decimal LineNumber => OrderComment.LineNumber;
        public OrderComment OrderComment { get; }
        public string SupplierPart { get; set; }
        /// <summary>
        /// The cast runs only when the base comparison ties, so obj must then be an
        /// OrderCommentViewModel. Remaining ties fall to the tie-line text under current-culture
        /// rules, and finally to the numeric LineNumber.
        /// </summary>
        public override int CompareTo(object obj) {
            int result = base.CompareTo(obj);
            if (result == 0) {
                var orderCommentViewModel = (OrderCommentViewModel) obj;
                result = String.Compare(OrderComment.OrderTieLine, orderCommentViewModel.OrderComment.OrderTieLine,
                    StringComparison.CurrentCulture);
                if (result == 0) {
                    result = LineNumber.CompareTo(orderCommentViewModel.LineNumber);
                }
            }
            return result;
        }
    }
}
