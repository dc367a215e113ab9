/*
 * Builds the detail list for one cylinder record by splitting its CylinderDetails into invoiced
 * and open entries, grouping each kind and wrapping every group in a CylinderDetailViewModel.
 * Initialize must run first; it sets the title and header view model and then loads the list.
 * GetFilteredListItems matches text against invoice numbers, order keys or tag IDs.
 * PostFinalizationProcessing sorts invoiced groups before open ones and flags the first item of
 * each section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class CylinderDetailPageViewModel : BaseListPageViewModel<CylinderDetailViewModel>
	{
        #region Properties

        public CylinderCurrentViewModel CylinderCurrentResponseViewModel { get; set; }
        public bool IsAcmCustomer
        {
            get
            {
                return CurrentCustomer.Instance.CylinderTrackingMethod == CylinderTrackingMethod.AdvancedCylinderTracking;
            }
        }
        public override string SearchBarPlaceholderText { get { return "Filter details"; } }

        #endregion

        #region Functions

        /// <summary>
        /// Grouping key for open details. Without a nonzero order number the key is the invoice
        /// date as a short date string ("d", current culture), or empty if there is no date, so
        /// undated entries share one group. Otherwise it is the formatted order number, with a null
        /// sequence number treated as 0.
        /// </summary>
        public string _DetailFullOrderNumber(CylinderDetail detail)
        {
            if (!detail.OrderNumber.HasValue || detail.OrderNumber.Value == 0)
            {
                if (!detail.InvoiceDate.HasValue)
                    return string.Empty;
                return detail.InvoiceDate.Value.ToString("d");
            }
            return DataFormatter.FormatOrderNumber(detail.OrderNumber.Value, detail.SequenceNumber.GetValueOrDefault());
        }
        public void Initialize(CylinderCurrent cylinderCurrent)
        {
            PageTitle = "Cylinder Detail";

            CylinderCurrentResponseViewModel = new CylinderCurrentViewModel(cylinderCurrent);
            _LoadData(cylinderCurrent);
        }

        #endregion

        private void _LoadData(CylinderCurrent cylinderCurrent)
        {
            ListItems.Clear();

            // These two filters are complements, so each detail lands in exactly one list. An
            // invoice number that is blank or "0" after NullTrim counts as open.
            var invoiceDetails = cylinderCurrent.CylinderDetails.Where(detail => !string.IsNullOrWhiteSpace(detail.InvoiceNumber) && detail.InvoiceNumber.NullTrim() != "0").ToList();
            var openDetails = cylinderCurrent.CylinderDetails.Where(detail => string.IsNullOrWhiteSpace(detail.InvoiceNumber) || detail.InvoiceNumber.NullTrim() == "0").ToList();

            // Groups are keyed by the trimmed invoice number and ordered as strings, not numbers,
            // so an invoice "9" sorts ahead of "10".
            var invoiceGroup = invoiceDetails.GroupBy(detail => detail.InvoiceNumber.NullTrim())
                .ToDictionary(element => element.Key, element => element.ToList())
                .OrderByDescending(pair => pair.Key);

            foreach (var pair in invoiceGroup)
            {
                ListItems.Add(new CylinderDetailViewModel(pair.Value) { IsInvoiceDetail = true });
            }

            var openGroup = openDetails.GroupBy(_DetailFullOrderNumber)
                .ToDictionary(element => element.Key, element => element.ToList())
                .OrderByDescending(pair => pair.Key);

            foreach (var pair in openGroup)
            {
                // A group is marked as an adjustment when its first detail has no order number or
                // a zero one. Such groups are the ones _DetailFullOrderNumber keyed by date.
                ListItems.Add(new CylinderDetailViewModel(pair.Value) { IsOpenDetail = true, IsAdjustmentDetail = pair.Value.First().OrderNumber == null || pair.Value.First().OrderNumber == 0 });
            }

            FinalizeListItems();
        }

        protected override List<CylinderDetailViewModel> GetFilteredListItems()
        {
            // An item is matched by its own kind of number: invoice number for invoiced groups,
            // FullOrderNumber for open groups. Either kind also matches when any response's TagId
            // contains the text, compared case-insensitively in the current culture.
            return ListItems.Where(detail => (detail.IsInvoiceDetail && (detail.InvoiceNumber.NullTrim().Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) || detail.CylinderDetailResponses.Any(response => response.TagId.NullTrim().Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))))
                             || (detail.IsOpenDetail && (detail.FullOrderNumber.NullTrim().Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) || detail.CylinderDetailResponses.Any(response => response.TagId.NullTrim().Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)))))
                .ToList();
        }

        protected override void PostFinalizationProcessing()
        {
            var invoiceFirstInGrouping = false;
            var openFirstInGrouping = false;

            // OrderBy on the bool puts false first, so invoiced groups come before open ones, each
            // with the newest InvoiceDateTime first. The two flags record whether a section's
            // first item has been seen, so only that item gets IsFirstInGrouping set to true.
            foreach (var item in FinalizedListItems.OrderBy(detail => detail.IsOpenDetail).ThenByDescending(detail => detail.InvoiceDateTime).ToList())
            {
                if (item.IsInvoiceDetail)
                {
                    if (!invoiceFirstInGrouping)
                    {
                        invoiceFirstInGrouping = true;
                        item.IsFirstInGrouping = true;
                    }
                    else
                    {
                        invoiceFirstInGrouping = true;
                        item.IsFirstInGrouping = false;
                    }
                }
                if (item.IsOpenDetail)
                {
                    if (!openFirstInGrouping)
                    {
                        openFirstInGrouping = true;
                        item.IsFirstInGrouping = true;
                    }
                    else
                    {
                        item.IsFirstInGrouping = false;
                    }
                }
            }

            // The base processing runs only after every item's IsFirstInGrouping has been set.
            base.PostFinalizationProcessing();
        }
    }
}
