/*
 * Builds error text that starts with a caller-supplied message, followed by a blank line, a
 * caption, and then each caught exception's message, with blank lines between them.
 */
using System;
using System.Text;

namespace IxreVio.MobileCore.ApiInvoker.Contracts
{
	public static class ApiInvokerHelper
	{
		public static string FormateAggregateExceptionMessage(string webExceptionErrorMessage, AggregateException aggregateException)
		{
			StringBuilder apiExceptionMessageBuilder = new StringBuilder();
			apiExceptionMessageBuilder.Append(webExceptionErrorMessage);
			// AppendLine("\n") writes a newline and then a line terminator, which ends the prefix
			// line and leaves one blank line after it.
			apiExceptionMessageBuilder.AppendLine("\n");
			apiExceptionMessageBuilder.AppendLine("Caught aggregated exceptions:");
			// Flatten unwraps nested aggregates, so an aggregate holding another aggregate of two
			// errors produces two message entries.
			foreach (Exception ex in aggregateException.Flatten().InnerExceptions)
			{
				apiExceptionMessageBuilder.AppendLine("\n");
				apiExceptionMessageBuilder.AppendLine(ex.Message);
			}
			return apiExceptionMessageBuilder.ToString();
		}

		public static string FormateExceptionMessage(string webExceptionErrorMessage, Exception generalException)
		{
			StringBuilder messageBuilder = new StringBuilder();
			messageBuilder.Append(webExceptionErrorMessage);
			messageBuilder.AppendLine("\n");
			messageBuilder.AppendLine("Caught general exception:");
			messageBuilder.AppendLine("\n");
			messageBuilder.AppendLine(generalException.Message);
			return messageBuilder.ToString();
		}
	}
}
