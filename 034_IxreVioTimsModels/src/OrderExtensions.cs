/*
 * Extension methods on Order that filter current lines, find lines by supplier, part and location,
 * number new lines, total charges and size kit shipments. Most totals return the
 * OrderAmountSummary value when one is attached and otherwise compute from the lines and order
 * fields. AdjustAssemblyShipQuantity relies on CurrentOrderLines and GetComponentLines, which tie
 * a component to its kit by matching ComponentTieLine to the kit's LineNumber.
 * GetOrderLineDeliveryCharges also reads the shared CurrentCustomer.Instance for a delivery-charge
 * cap, so a current customer must be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
	public static class OrderExtensions
	{
		/// <summary>
		/// Finds the current line whose LineNumber matches tieLine and limits its shipped quantity
		/// to the fewest whole kits any component line can fill, e.g. ordered 5 with components
		/// allowing 3 and 4 gives shipped 3, backordered 2; with no components shipped equals
		/// ordered, and with no match nothing changes.
		/// </summary>
		public static void AdjustAssemblyShipQuantity(this Order order, string tieLine)
		{
			var assembly = order.CurrentOrderLines().Find(line => line.LineNumber.Matches(tieLine));
			if (assembly != null)
			{
				var shipQty = assembly.QuantityOrdered;
				var orderLines = order.GetComponentLines(assembly);
				
				if (orderLines.HasData())
				{
					foreach (var line in orderLines)
					{
						// A null QuantityPerAssembly counts as one per kit; the division is
						// shipped / (perAssembly ?? 1). Example: 7 shipped at 2 per kit gives
						// floor(3.5) = 3 kits.
						var possibleQty = Math.Floor(line.QuantityShipped / (line.QuantityPerAssembly ?? 1));
						// Only ever lowers the starting value, so the kit never ships more than
						// was ordered even when components would allow more.
						if (possibleQty < shipQty)
						{
							shipQty = possibleQty;
						}
					}
				}

				assembly.QuantityShipped = shipQty;
				assembly.QuantityBackordered = assembly.QuantityOrdered - assembly.QuantityShipped;
			}
		}

		/// <summary>
		/// True only when the flag is on and the line is new, has no gas serial data, or has no
		/// serial in the Existing state.
		/// </summary>
		public static bool CanAcmLineBeCustomerOwned(this OrderLine line, bool isCustomerOwnedActivated)
		{
			return (line.OrderLineState == ObjectStateType.New || !line.GasSerialNumbers.HasData() ||
					line.GasSerialNumbers.HasData() &&
					line.GasSerialNumbers.All(serial => serial.StateType != ObjectStateType.Existing)) &&
					isCustomerOwnedActivated;
		}

		/// <summary>
		/// Returns an empty list rather than null when OrderLines is null, and keeps only lines
		/// that are ACM tracked and current.
		/// </summary>
		public static List<OrderLine> CurrentAcmOrderLines(this Order order)
		{
			var result = new List<OrderLine>();

			if (order.OrderLines != null)
			{
				result = order.OrderLines.Where(line => line.IsCylinderAcmTracked && line.IsCurrent()).ToList();
			}

			return result;
		}

		/// <summary>
		/// Always returns a new list, empty when OrderLines is null, so callers may change it
		/// without touching the order.
		/// </summary>
		public static List<OrderLine> CurrentOrderLines(this Order order)
		{
			var result = new List<OrderLine>();

			if (order.OrderLines != null)
			{
				result = order.OrderLines.Where(line => line.IsCurrent()).ToList();
			}

			return result;
		}

		/// <summary>
		/// Locations are compared after FormatLocation on both sides; the == true turns a null
		/// OrderLines into false.
		/// </summary>
		public static bool DoesContainItem(this Order order, string supplier, string part, string location)
		{
			return order.OrderLines?.Any(line =>
					line.IsCurrent() && line.Supplier.Matches(supplier)
					&& line.Part.Matches(part)
					&& string.Equals(DataFormatter.FormatLocation(line.Location), DataFormatter.FormatLocation(location))) == true;
		}

		/// <summary>
		/// Same as the overload above, but the line may be at any location.
		/// </summary>
		public static bool DoesContainItem(this Order order, string supplier, string part)
		{
			return order.OrderLines?.Any(line =>
					line.IsCurrent() && line.Supplier.Matches(supplier)
					&& line.Part.Matches(part)) == true;
		}

		/// <summary>
		/// Collects line comments first, in line order, then order-level comments, keeping only
		/// those not Deleted and whose type passes IsForTia; returns an empty list when there are
		/// none.
		/// </summary>
		public static IEnumerable<OrderComment> GetAllComments(this Order @this)
		{
			Func<OrderComment, bool> validateComment = comment =>
						comment.OrderCommentState != OrderCommentState.Deleted && comment.CommentType.IsForTia();

			var commentsToBeSent = new List<OrderComment>();

			if (@this.OrderLines.HasData())
			{
				foreach (var line in @this.OrderLines.Where(line => line.OrderComments.HasData()))
				{
					commentsToBeSent.AddRange(line.OrderComments.Where(validateComment));
				}
			}

			if (@this.OrderComments.HasData())
			{
				commentsToBeSent.AddRange(@this.OrderComments.Where(validateComment));
			}

			return commentsToBeSent;
		}

		/// <summary>
		/// Non-kit lines get an empty list; for a kit, returns the current Component lines whose
		/// ComponentTieLine matches the kit's LineNumber.
		/// </summary>
		public static List<OrderLine> GetComponentLines(this Order order, OrderLine assemblyLine)
		{
			var result = new List<OrderLine>();
			if (assemblyLine.AssemblyType == AssemblyType.Kit)
			{
				var tieLine = assemblyLine.LineNumber;
				foreach (var line in order.CurrentOrderLines().Where(line => line.AssemblyType == AssemblyType.Component && line.ComponentTieLine.Matches(tieLine)))
				{
					result.Add(line);
				}
			}
			return result;
		}

		/// <summary>
		/// A null DeliveryCharge reads as 0.
		/// </summary>
		public static decimal GetDeliveryCharge(this Order order)
		{
			return order.DeliveryCharge.GetValueOrDefault();
		}

		public static decimal GetFreightCharge(this Order order)
		{
			if (order.OrderAmountSummary != null)
			{
				return order.OrderAmountSummary.FreightCharge;
			}
			return order.Freight;
		}

		/// <summary>
		/// Takes the last component line number in string order and increments it, e.g. A01, A02
		/// gives A03; returns A01 when there are no component lines.
		/// </summary>
		public static string GetNextComponentLineNumber(this Order order)
		{
			var nextLineNumber = "A01";
			var orderLines = (from orderLine in order.OrderLines where orderLine.AssemblyType == AssemblyType.Component orderby orderLine.LineNumber select orderLine).ToArray();
			if (orderLines.Any())
			{
				nextLineNumber = IncrementComponentLineNumber(orderLines.Last().LineNumber.NullTrim());
			}
			return nextLineNumber;
		}

		/// <summary>
		/// Parses the number, adds one and pads to at least three digits, e.g. "041" gives "042"
		/// and "999" gives "1000"; unparseable or null input gives "001".
		/// </summary>
		public static string GetNextLineNumber(string largestOrderLineNumber)
		{
			var nextLineNumber = "001";
			int parsedLineNumber;
			if (Int32.TryParse(largestOrderLineNumber, out parsedLineNumber))
			{
				nextLineNumber = string.Format("{0:D3}", parsedLineNumber + 1);
			}
			return nextLineNumber;
		}

		/// <summary>
		/// Max compares line numbers as strings and yields null when there are no non-component
		/// lines, which the overload above turns into "001".
		/// </summary>
		public static string GetNextLineNumber(this Order order)
		{
			return
				GetNextLineNumber(
						order.OrderLines
							.Where(line => line.AssemblyType != AssemblyType.Component)
							.Max(cmt => cmt.LineNumber));
		}

		/// <summary>
		/// Sums over every line, not only current ones.
		/// </summary>
		public static decimal GetOrderLineCustomerPortions(this Order order)
		{
			return order.OrderLines.Sum(orderLine => orderLine.CustomerPortion);
		}

		public static decimal GetOrderLineDeliveryCharges(this Order order)
		{
			var result = default(decimal);

			if (order.OrderAmountSummary == null)
			{
				foreach (var orderLine in order.OrderLines)
				{
					var quantity = order.MobileOrderMode == MobileOrderMode.Delivery ? orderLine.QuantityOrdered : orderLine.QuantityShipped;
					result += quantity * orderLine.DeliveryCharge;
				}

				decimal? maximumDeliveryCharge = CurrentCustomer.Instance.MaximumDeliveryCharge;
				// A null or non-positive maximum means no cap is applied.
				if (maximumDeliveryCharge.HasValue && maximumDeliveryCharge.Value > 0)
				{
					decimal maxDeliveryChargeLimit = maximumDeliveryCharge.Value - GetDeliveryCharge(order);
					if (result > maxDeliveryChargeLimit)
					{
						result = maxDeliveryChargeLimit >= 0 ? maxDeliveryChargeLimit : 0;
					}
				}
			}
			else
			{
				result = order.OrderAmountSummary.LineDeliveryChargeTotal;
			}
			return result;
		}

		public static decimal GetOrderLineTaxes(this Order order)
		{
			return order.OrderLines.Sum(orderLine => orderLine.TotalTax);
		}

		public static decimal GetOtherCharge(this Order order)
		{
			if (order.OrderAmountSummary != null)
			{
				return order.OrderAmountSummary.OtherCharge;
			}
			return order.Other;
		}

		/// <summary>
		/// Without a summary, the sale amount is the line customer portions with line taxes taken
		/// out.
		/// </summary>
		public static decimal GetSaleAmount(this Order order)
		{
			if (order.OrderAmountSummary != null)
			{
				return order.OrderAmountSummary.SaleAmount;
			}
			return order.GetOrderLineCustomerPortions() - order.GetOrderLineTaxes();
		}

		/// <summary>
		/// The computed path adds total delivery (order plus lines), freight, hazardous and other
		/// charges.
		/// </summary>
		public static decimal GetTotalCharges(this Order order)
		{
			if (order.OrderAmountSummary != null)
			{
				return order.OrderAmountSummary.OtherTotal;
			}
			return order.GetTotalDeliveryCharge() + order.Freight + order.HazzardousCharge + order.Other;
		}

		public static decimal GetTotalCustomerPortion(this Order order)
		{
			if (order.OrderAmountSummary != null)
			{
				return order.OrderAmountSummary.TotalSale;
			}
			return order.TotalCustomerPortion;
		}

		public static decimal GetTotalDeliveryCharge(this Order order)
		{
			if (order.OrderAmountSummary != null)
			{
				return order.OrderAmountSummary.DeliveryCharge;
			}
			return order.GetDeliveryCharge() + order.GetOrderLineDeliveryCharges();
		}

		public static decimal GetTotalTax(this Order order)
		{
			if (order.OrderAmountSummary != null)
			{
				return order.OrderAmountSummary.TaxAmountTotal;
			}
			return order.GetOrderLineTaxes() + order.TotalTax;
		}

        /// <summary>
        /// Trims, strips every leading 'A', parses the rest and pads to at least two digits, e.g.
        /// "A09" gives "A10" and "A99" gives "A100"; input that fails to parse gives "A01".
        /// </summary>
        public static string IncrementComponentLineNumber(string currentHighestComponentLineNumber)
        {
            var result = "A01";

            int parsedLastAssemblyLineNumber;
			if (Int32.TryParse(currentHighestComponentLineNumber.NullTrim().TrimStart('A'), out parsedLastAssemblyLineNumber))
            {
                result = "A" + (parsedLastAssemblyLineNumber + 1).ToString().PadLeft(2, '0');
            }

            return result;
        }

		/// <summary>
		/// Only quotes with an expiration date can expire; a quote expiring today at midnight gives
		/// 0 days and is not yet expired, but it is expired the next day.
		/// </summary>
		public static bool IsExpiredQuote(this Order order)
		{
			var result = false;

			if (order.IsQuote)
			{
				if (order.QuoteExpirationDate.HasValue)
				{
					result = (DateTime.Today - order.QuoteExpirationDate.Value).TotalDays > 0;
				}
			}

			return result;
		}
		
		/// <summary>
		/// Safe on a null order, which returns false.
		/// </summary>
		public static bool IsNewWarehouseTransfer (this Order order)
		{
			return order != null && order.IsWarehouseTransfer && order.OrderState == ObjectStateType.New;
		}

		/// <summary>
		/// Matches text such as "CASE (12)" into Name "CASE" and Count 12; the greedy first group
		/// makes the last parenthesized number win, and a count that will not parse, such as ".",
		/// falls back to 1. Returns null when there is no match.
		/// </summary>
		public static UnitOfMeasure ParsedUnitOfMeasure(this string uomString)
		{
			UnitOfMeasure result = null;
			Regex regexObj = new Regex(@"(.*)\(([\.0-9]+)\)");
			Match matchResults = regexObj.Match(uomString);
			if (matchResults.Success && matchResults.Groups != null && matchResults.Groups.Count >= 2)
			{
				decimal count;
				if (!decimal.TryParse(matchResults.Groups[2].Value, out count))
				{
					count = 1;
				}
				result = new UnitOfMeasure() { Name = matchResults.Groups[1].Value.NullTrim(), Count = count };
			}
			return result;
		}

		/// <summary>
		/// Overwrites TotalCustomerPortion from all lines, current or not, plus order-level
		/// amounts; it ignores OrderAmountSummary and per-line delivery charges.
		/// </summary>
		public static void ResetCustomerPortion(this Order order)
		{
			order.TotalCustomerPortion =
				order.OrderLines.Sum(line => line.CustomerPortion) +
				order.GetDeliveryCharge() +
				order.HazzardousCharge +
				order.TotalTax +
				order.Freight +
				order.Discount +
				order.Other +
				order.DepositAmount;
		}

		public static void SetDefaultValues(this Order order)
		{
			order.InitialOrder = false;
			order.MailOrder = false;
			order.ShipComplete = false;
		}

		/// <summary>
		/// Later checks override earlier ones, so Transfer beats Quote, which beats Delivery; a
		/// quote in delivery mode returns "Quote".
		/// </summary>
		public static string ToSpecificType(this Order order)
		{
			var result = "Order";
			if (order.MobileOrderMode == MobileOrderMode.Delivery)
			{
				result = "Delivery";
			}
			if (order.IsQuote)
			{
				result = "Quote";
			}
			if (order.IsWarehouseTransfer)
			{
				result = "Transfer";
			}
			return result;
		}

		/// <summary>
		/// Returns the first current, ACM-tracked line that is not customer owned and matches
		/// supplier and part, or null.
		/// </summary>
		public static OrderLine TryGetCurrentAcmOrderLine(this Order order, string supplier, string part)
		{
			OrderLine result = null;
			if (order.OrderLines != null)
			{
				result = order.OrderLines.FirstOrDefault(line => line.Supplier.Matches(supplier) &&
					line.Part.Matches(part) &&
					line.IsCylinderAcmTracked &&
					line.IsCurrent() &&
					!line.IsCustomerOwned);
			}
			return result;
		}

		/// <summary>
		/// A line with the right id that is not current is treated as absent.
		/// </summary>
		public static OrderLine TryGetCurrentOrderLineById(this Order order, Guid orderLineId)
		{
			OrderLine result = null;
			if (order.OrderLines != null)
			{
				result = order.OrderLines.FirstOrDefault(line => line.OrderLineId == orderLineId && line.IsCurrent());
			}
			return result;
		}

		/// <summary>
		/// Unlike the other lookups, this does not require IsCurrent, so it may return a line that
		/// is not current.
		/// </summary>
		public static OrderLine TryGetOrderLine(this Order order, string supplier, string part, string location)
		{
			OrderLine result = null;
			if (order.OrderLines != null)
			{
				result = order.OrderLines.FirstOrDefault(line => line.Supplier.Matches(supplier) &&
					line.Part.Matches(part) &&
					string.Equals(DataFormatter.FormatLocation(line.Location), DataFormatter.FormatLocation(location)));
            }
            return result;
        }
	}
}
