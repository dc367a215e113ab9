/*
 * Wraps a Note as a task row for display, exposing its title, body text, due date and completion
 * state, plus the customer's code and name when a customer is given. The constructors store the
 * note and its text; the date strings and the truncated body are computed on each read. CompareTo
 * orders rows for sorting.
 */
using System;
using Xamarin.Forms;

using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Validation;

using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public class TaskViewModel : BaseViewModel, ITaskViewModel
	{
		#region Constructors

		public TaskViewModel (Note task)
		{
			_SetTask (task);
		}

		public TaskViewModel (Note task, Customer customer)
		{
			_SetTask (task);

			// The customer must be non-null here; with the one-argument constructor CustomerCode
			// and CustomerName stay null.
			CustomerCode = customer.CustomerCode;
			CustomerName = customer.GetFormattedNameUpper ();
		}

		#endregion
		#region Properties

		public string Body
		{
			get;
			set;
		}

		public string CustomerCode
		{
			get;
			set;
		}

		public string CustomerName
		{
			get;
			set;
		}

		public string DueDate
		{
			// "d" is the current culture's short date pattern.
			get { return Task.DueDate.ToString ("d"); }
		}

		public string FollowUpDate
		{
			get { return string.Format ("FOLLOW UP ON {0}", Task.DueDate.ToString ("d")); }
		}

		public bool IsComplete
		{
			get { return Task.TaskStateType == TaskStateTypes.Complete; }
		}

		public bool IsFirstInGrouping
		{
			get;
			set;
		}

		public Note Task
		{
			get;
			private set;
		}

		public string Title
		{
			get { return Task.Title; }
		}

		public string TruncatedBody
		{
			get
			{
				// Bodies of 100 characters or fewer are returned unchanged; a 150-character body
				// gives its first 100 characters plus "...", 103 in all.
				if (Body.Length <= 100)
					return Body;

				return $"{Body.Substring (0, 100)}...";
			}
		}

		#endregion
		#region Methods

		public override int CompareTo (object obj)
		{
			// The base ordering decides first; only on a tie is obj cast, which throws if it is
			// not a TaskViewModel.
			var returnValue = base.CompareTo (obj);
			if (returnValue == 0)
			{
				var objTask = (TaskViewModel) obj;

				// Compares the formatted short-date text with culture rules, then falls back to
				// customer name.
				returnValue = string.Compare (DueDate, objTask.DueDate, StringComparison.CurrentCulture);
				if (returnValue == 0)
				{
					returnValue = string.Compare (CustomerName, objTask.CustomerName, StringComparison.CurrentCulture);
				}
			}

			return returnValue;
		}

		private void _SetTask (Note task)
		{
			Task = task;
			Body = task.Text.NullTrim ();
		}

		#endregion
	}
}
