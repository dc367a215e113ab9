/*
 * Groups the CylinderDetail records of one order or invoice into a single list cell, deriving
 * titles, dates and ship/return text from the first record or from all of them. Callers set
 * IsOpenDetail, IsInvoiceDetail and IsAdjustmentDetail after construction, and these flags decide
 * which title and header appear. CompareTo puts invoice rows ahead of open rows and sorts later
 * invoice dates first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class CylinderDetailViewModel : BaseViewModel, ICylinderDetailViewModel
    {
        public CylinderDetailViewModel(List<CylinderDetail> cylinderDetailResponses)
        {
            CylinderDetailResponses = cylinderDetailResponses;
        }

        /// <summary>
        /// Invoice rows show "Invoice: " plus the invoice number; other rows fall back to
        /// FullOrderNumber, which is empty unless IsOpenDetail is set.
        /// </summary>
        public string CellTitle => IsInvoiceDetail ? "Invoice: " + InvoiceNumber : FullOrderNumber;

        public List<CylinderDetail> CylinderDetailResponses { get; set; }

        public string FullOrderNumber
        {
            get
            {
                if (!CylinderDetailResponses.HasData() || !IsOpenDetail)
                {
                    return string.Empty;
                }

                // Adjustments show a fixed label; otherwise the order and sequence numbers of the
                // first record are formatted, and a null in either nullable makes .Value throw
                // InvalidOperationException.
                return IsAdjustmentDetail
                    ? "Adjustment"
                    : "Order: " +
                      DataFormatter.FormatOrderNumber(CylinderDetailResponses.First().OrderNumber.Value,
                          CylinderDetailResponses.First().SequenceNumber.Value);
            }
        }

        public string GroupHeader => IsOpenDetail ? "OPEN" : "INVOICES";

        /// <summary>
        /// DateTime.MaxValue marks a missing date and gives an empty string.
        /// </summary>
        public string InvoiceDate => (InvoiceDateTime != DateTime.MaxValue) ? (InvoiceDateTime.ToString("d")) : string.Empty;

        public DateTime InvoiceDateTime
        {
            get
            {
                var value = DateTime.MaxValue;

                if (CylinderDetailResponses.HasData())
                {
                    // Only the first record's date is used; a null date or an empty list gives
                    // MaxValue.
                    value = CylinderDetailResponses[0].InvoiceDate ?? DateTime.MaxValue;
                }

                return value;
            }
        }

        /// <summary>
        /// Empty unless the list has records and IsInvoiceDetail is set; the first record's number
        /// is used.
        /// </summary>
        public string InvoiceNumber =>
            (CylinderDetailResponses == null || !CylinderDetailResponses.Any() || !IsInvoiceDetail) ?
            string.Empty : CylinderDetailResponses.First().InvoiceNumber.NullTrim();

        public bool IsAdjustmentDetail { get; set; }

        public bool IsFirstInGrouping { get; set; }

        public bool IsInvoiceDetail { get; set; }

        public bool IsOpenDetail { get; set; }

        public string ShipReturnExtendedInformation
        {
            get
            {
                var extendedInformation = new StringBuilder();

                // A "bal fwd" invoice collapses to one total; for example, quantities 3 and -1
                // give "Quantity: 2".
                if (string.Equals(InvoiceNumber, "bal fwd", StringComparison.CurrentCultureIgnoreCase))
                {
                    extendedInformation.Append($"Quantity: {CylinderDetailResponses.Sum(response => response.Quantity)}");
                }
                else
                {
                    var counter = 0;
                    // Records are sorted by tag ID and written one per line; null tags sort first.
                    foreach (var cylinderDetailResponse in CylinderDetailResponses.OrderBy(detail => detail.TagId))
                    {
                        if (counter > 0)
                        {
                            extendedInformation.AppendLine();
                        }
                        // A tagged record reads "(Ship)" only when its quantity is exactly 1, and
                        // "(Return)" otherwise. An untagged record shows the absolute quantity, so
                        // -3 gives "3 (Return)" and 0 gives "0 (Ship)".
                        extendedInformation.Append(!string.IsNullOrEmpty(cylinderDetailResponse.TagId.NullTrim()) ? 
                            cylinderDetailResponse.TagId.NullTrim() + $" {(cylinderDetailResponse.Quantity == 1 ? "(Ship)" : "(Return)")}" : 
                            $"{Math.Abs(cylinderDetailResponse.Quantity)} {(cylinderDetailResponse.Quantity >= 0 ? "(Ship)" : "(Return)")}");
                        counter++;
                    }
                }

                return extendedInformation.ToString();
            }
        }

        public string ShipReturnTitle
        {
            get
            {
                var title = string.Empty;

                // Stays empty for "bal fwd" invoices, whose text already carries its own
                // "Quantity:" label.
                if (!string.Equals(InvoiceNumber, "bal fwd", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A single tagged record is enough to switch the whole cell to the tag label.
                    title = CylinderDetailResponses.Any(cylinderDetailResponse => !string.IsNullOrEmpty(cylinderDetailResponse.TagId.NullTrim())) 
                        ? "Tag IDs:" 
                        : "Quantity:";
                }

                return title;
            }
        }

        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);
            if (result == 0)
            {
                var cylinderViewModel = (CylinderDetailViewModel) obj;
                // false sorts before true, so invoice rows come ahead of open rows.
                result = IsOpenDetail.CompareTo(cylinderViewModel.IsOpenDetail);
                if (result == 0)
                {
                    // The operands are swapped so that later dates sort first; a MaxValue date,
                    // meaning none, sorts ahead of all dated rows.
                    result = cylinderViewModel.InvoiceDateTime.CompareTo(InvoiceDateTime);
                }
            }

            return result;
        }
    }
}
