/*
 * Free-text comment tied to an order by order number, sequence and line number. Each new comment
 * gets a fresh Guid Id.
 */
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class OrderComment
    {
        public OrderComment()
        {
            // Newtonsoft calls this constructor and then applies any Id in the JSON, so
            // deserialized comments keep the server's Id and only new comments get a random one.
            Id = Guid.NewGuid();
        }

        public string Comment { get; set; }

        public OrderCommentType CommentType { get; set; }

        public Guid Id { get; set; }

        public decimal LineNumber { get; set; }

        public OrderCommentState OrderCommentState { get; set; }

        public long OrderNumber { get; set; }

        public decimal OrderSequence { get; set; }

        public string OrderTieLine { get; set; }

        public decimal PatientCoverageSequence { get; set; }
    }
}
