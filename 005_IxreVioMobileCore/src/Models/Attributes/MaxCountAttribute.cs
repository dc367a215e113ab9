/*
 * Attribute that stores one integer maximum count. The value is set in the constructor and is
 * read-only afterward, and only one may be applied per target.
 */
using System;

namespace IxreVio.MobileCore.Models.Attributes
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class MaxCountAttribute : Attribute
	{
		public MaxCountAttribute(int maxCount)
		{
			MaxCount = maxCount;
		}

		public int MaxCount { get; }
	}
}
