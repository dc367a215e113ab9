/*
 * Carries the list-level data for a prospect or customer, and implements IProspect. It holds the
 * customer code and id, first and last name, the IsProspect flag, category colour and priority,
 * next call date, and sales progress, projection and totals. It also holds the assigned
 * salesperson, the workflow instance and state, and the pipeline history entries.
 */
using System;

using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class Prospect : IProspect
    {
        public CategoryColorType CategoryColor { get; set; }

        public decimal? CurrentSalesProgress { get; set; }

        public string CustomerCode { get; set; }

        public Guid CustomerId { get; set; }

        public string FirstName { get; set; }

        public bool IsProspect { get; set; }

        public string LastName { get; set; }

        public DateTime? NextCallDate { get; set; }

        public PriorityType Priority { get; set; }

        public Guid? SalesPersonId { get; set; }

        public SalesPipelineAccountHistory[] SalesPipelineAccountHistory { get; set; }

        public decimal? SalesProjection { get; set; }

        public decimal? TotalSales { get; set; }

        public Guid? WorkflowInstanceId { get; set; }

        public string WorkflowState { get; set; }

        public Guid? WorkflowStateId { get; set; }
    }
}
