/*
 * Extension methods for a card transaction: an age check against today's date and its proportional
 * share of a total tax amount.
 */
using System;

namespace IxreVio.MobileCore.Models
{
    public static class CreditCardTransactionExtensions
	{
		public static bool IsExpired(this CreditCardTransaction transaction)
		{
			var days = DateTime.Today - transaction.CreationDate;
			return days.TotalDays >= 7;
		}

		public static void SetTaxAmount(this CreditCardTransaction transaction, decimal totalCustomerPortion, decimal totalTaxAmount)
		{
			// Example: applied 25 of a 100 customer portion with 8 total tax gives ratio 0.25 and
			// TaxAmount 2.00. A zero portion throws DivideByZeroException.
			var ratio = transaction.AppliedAmount / totalCustomerPortion;
			transaction.TaxAmount = Math.Round(totalTaxAmount * ratio, 2);
		}
	}
}
