/*
 * Totals invoiced order-line history into per-category, per-year sales figures for a summary
 * screen. The constructor sets this year's and last year's year-to-date windows. It seeds Gas,
 * Hardgood, Rental and Total buckets, each holding only the current and previous calendar year,
 * then feeds every line that has an invoice date through _UpsertHistoryLine. Each line adds to its
 * category's full-year totals and, inside the windows, to the YoY totals, and its sale amount also
 * rolls into Total. Lines invoiced in any other year find no bucket and are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class OrderHistorySummaryViewModel : BaseViewModel
    {
        public OrderHistorySummaryViewModel(
            IEnumerable<OrderHistory> orderHistories)
        {
            // These anchor the two year-to-date windows: January 1 to today for this year, and
            // January 1 to the same calendar day for last year. On February 29, AddYears(-1) gives
            // February 28 of last year.
            mFirstDayOfLastYear = new DateTime(DateTime.Now.AddYears(-1).Year, 1, 1);
            mFirstDayOfThisYear = new DateTime(DateTime.Now.Year, 1, 1);
            var dtCurrentDate = DateTime.Now;
            mCurrentDayLastYear = dtCurrentDate.AddYears(-1).Date;
            // The keys mirror every value _ToOrderHistorySummaryType can return, so each lookup by
            // mapped type finds a bucket. Total serves both as the roll-up for all categories and
            // as the home of unmapped item types.
            OrderHistoryYearlyDatas = new Dictionary
                <OrderHistorySummaryType, Dictionary<int, OrderHistoryYearlyData>>
                {
                    {
                        _ToOrderHistorySummaryType(ItemType.Gas), CreateNewYearGroup()
                    },
                    {
                        _ToOrderHistorySummaryType(ItemType.Hardgood), CreateNewYearGroup()
                    },
                    {
                        _ToOrderHistorySummaryType(ItemType.Rental), CreateNewYearGroup()
                    },
                    {
                        OrderHistorySummaryType.Total, CreateNewYearGroup()
                    }
                };

            foreach (var orderHistory in orderHistories)
            {
                // Lines without an invoice date are skipped here and never reach any total.
                foreach (var line in orderHistory.OrderLineHistory.Where(line => line.InvoiceDate.HasValue))
                {
                    _UpsertHistoryLine(_ToOrderHistorySummaryType(orderHistory.ItemType), line, line.InvoiceDate.Value);
                }
            }
        }

        private readonly DateTime mCurrentDayLastYear;
        private readonly DateTime mFirstDayOfLastYear;
        private readonly DateTime mFirstDayOfThisYear;

        public Dictionary<OrderHistorySummaryType, Dictionary<int, OrderHistoryYearlyData>>
            OrderHistoryYearlyDatas { get; set; }

        /// <summary>
        /// Each bucket gets fresh objects for the current and previous calendar year only. Because
        /// _UpsertHistoryLine looks up by invoice year, these two keys decide which lines count at
        /// all.
        /// </summary>
        public Dictionary<int, OrderHistoryYearlyData> CreateNewYearGroup()
        {
            var yearDictionary = new Dictionary<int, OrderHistoryYearlyData>();
            yearDictionary.Add(DateTime.Now.Year, new OrderHistoryYearlyData());
            yearDictionary.Add(DateTime.Now.AddYears(-1).Year, new OrderHistoryYearlyData());

            return yearDictionary;
        }

        /// <summary>
        /// Item types other than Gas, Hardgood and Rental map to Total, so their lines land in the
        /// Total bucket once and skip the separate roll-up step.
        /// </summary>
        private OrderHistorySummaryType _ToOrderHistorySummaryType(ItemType type)
        {
            OrderHistorySummaryType orderHistorySummaryType = OrderHistorySummaryType.Total;

            switch (type)
            {
                case ItemType.Gas:
                    orderHistorySummaryType = OrderHistorySummaryType.Gas;
                    break;
                case ItemType.Hardgood:
                    orderHistorySummaryType = OrderHistorySummaryType.Hardgood;
                    break;
                case ItemType.Rental:
                    orderHistorySummaryType = OrderHistorySummaryType.Rental;
                    break;
                default:
                    orderHistorySummaryType = OrderHistorySummaryType.Total;
                    break;
            }

            return orderHistorySummaryType;
        }

        /// <summary>
        /// Adds a line to its type's year bucket and to the All bucket, as full-year totals and,
        /// when inside the year-to-date windows, as YoY totals. A line whose type already maps to
        /// All is added to that bucket once.
        /// </summary>
        private void _UpsertHistoryLine(OrderHistorySummaryType type, OrderLineHistory orderLineHistory,
            DateTime invoiceDate)
        {
            Dictionary<int, OrderHistoryYearlyData> orderHistoryYearlyDatalDictionary;
            OrderHistoryYearlyData orderHistoryYearlyData;

            // Both lookups must succeed or the line is ignored; for example, an invoice from two
            // years ago has no year key and adds nothing.
            if (OrderHistoryYearlyDatas.TryGetValue(type, out orderHistoryYearlyDatalDictionary) &&
                orderHistoryYearlyDatalDictionary.TryGetValue(invoiceDate.Year, out orderHistoryYearlyData))
            {
                // && binds tighter than ||, so this reads as (inside this year's window) or
                // (inside last year's window). If today is mid-March, an invoice from February of
                // last year counts toward YoY, while one from June of last year counts only toward
                // full-year totals.
                if (invoiceDate >= mFirstDayOfThisYear && invoiceDate <= DateTime.Today ||
                    invoiceDate >= mFirstDayOfLastYear && invoiceDate <= mCurrentDayLastYear)
                {
                    // ExtendedActualPrice is added with null treated as 0. Lines that
                    // IsCreditMemoLine flags go to separate credit fields rather than being netted
                    // against sales.
                    if (orderLineHistory.IsCreditMemoLine())
                    {
                        orderHistoryYearlyData.CreditMemoTotalSaleYoY +=
                            orderLineHistory.ExtendedActualPrice ?? 0;
                    }
                    else
                    {
                        orderHistoryYearlyData.TotalSaleYoY +=
                            orderLineHistory.ExtendedActualPrice ?? 0;
                    }
                    
                    // Cylinder and volume figures are kept only for Gas and are not rolled into
                    // Total. Convert.ToInt32 rounds each line's volume to the nearest integer,
                    // halves to even, before summing, so three lines of 0.4 add 0.
                    if (type == OrderHistorySummaryType.Gas)
                    {
                        orderHistoryYearlyData.CylinderReturnsYoY +=
                            orderLineHistory.CylinderReturns;
                        orderHistoryYearlyData.CylinderShipsYoY +=
                            orderLineHistory.CylinderShips;
                        orderHistoryYearlyData.VolumeYoY += Convert.ToInt32(orderLineHistory.Volume);
                    }

                    Dictionary<int, OrderHistoryYearlyData> orderHistoryAllYearlyDatalDictionary;
                    OrderHistoryYearlyData orderHistoryAllYearlyData;

                    // The type check keeps a Total-mapped line from being counted twice in the
                    // Total bucket.
                    if (type != OrderHistorySummaryType.Total &&
                        OrderHistoryYearlyDatas.TryGetValue(OrderHistorySummaryType.Total,
                            out orderHistoryAllYearlyDatalDictionary) &&
                        orderHistoryAllYearlyDatalDictionary.TryGetValue(invoiceDate.Year,
                            out orderHistoryAllYearlyData))
                    {
                        if (orderLineHistory.IsCreditMemoLine())
                        {
                            orderHistoryAllYearlyData.CreditMemoTotalSaleYoY +=
                                orderLineHistory.ExtendedActualPrice ?? 0;
                        }
                        else
                        {
                            orderHistoryAllYearlyData.TotalSaleYoY +=
                                orderLineHistory.ExtendedActualPrice ?? 0;
                        }
                    }
                }
                
                // Full-year totals are updated for every line whose year has a bucket, whether or
                // not the YoY window matched.
                if (orderLineHistory.IsCreditMemoLine())
                {
                    orderHistoryYearlyData.CreditMemoTotalSale +=
                        orderLineHistory.ExtendedActualPrice ?? 0;
                }
                else
                {
                    orderHistoryYearlyData.TotalSale +=
                        orderLineHistory.ExtendedActualPrice ?? 0;
                }

                Dictionary<int, OrderHistoryYearlyData> allYearlyDataDictionary;
                OrderHistoryYearlyData allYearlyData;

                if (type != OrderHistorySummaryType.Total &&
                    OrderHistoryYearlyDatas.TryGetValue(OrderHistorySummaryType.Total,
                    out allYearlyDataDictionary) &&
                    allYearlyDataDictionary.TryGetValue(invoiceDate.Year,
                    out allYearlyData))
                    {
                        if (orderLineHistory.IsCreditMemoLine())
                        {
                            allYearlyData.CreditMemoTotalSale +=
                                orderLineHistory.ExtendedActualPrice ?? 0;
                        }
                        else
                        {
                            allYearlyData.TotalSale +=
                                orderLineHistory.ExtendedActualPrice ?? 0;
                        }
                    }

                if (type == OrderHistorySummaryType.Gas)
                {
                    orderHistoryYearlyData.CylinderReturns += orderLineHistory.CylinderReturns;
                    orderHistoryYearlyData.CylinderShips += orderLineHistory.CylinderShips;
                    orderHistoryYearlyData.Volume += Convert.ToInt32(orderLineHistory.Volume);
                }
            }
        }
    }
}
