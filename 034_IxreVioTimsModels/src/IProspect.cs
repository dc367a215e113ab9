/*
 * Describes an account that can be a prospect, with identity, sales pipeline history, sales
 * figures and follow-up scheduling. Nullable members such as NextCallDate, SalesPersonId and the
 * sales amounts stay null when unset, while CustomerId is a non-nullable Guid.
 */
using System;
using Newtonsoft.Json;

namespace IxreVio.Tims.Models
{
    public interface IProspect
    {
        CategoryColorType CategoryColor { get; set; }
        decimal? CurrentSalesProgress { get; set; }
        string CustomerCode { get; set; }
        Guid CustomerId { get; set; }
        string FirstName { get; set; }
        bool IsProspect { get; set; }
        string LastName { get; set; }
        DateTime? NextCallDate { get; set; }
        PriorityType Priority { get; set; }
        Guid? SalesPersonId { get; set; }
        SalesPipelineAccountHistory[] SalesPipelineAccountHistory { get; set; }
        decimal? SalesProjection { get; set; }
        decimal? TotalSales { get; set; }
        string WorkflowState { get; set; }
    }
}
