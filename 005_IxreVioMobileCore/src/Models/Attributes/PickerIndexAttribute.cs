/*
 * Attribute that stores one integer picker index. The value is passed to the constructor and is
 * read-only afterward, and AllowMultiple is false.
 */
using System;

namespace IxreVio.MobileCore.Models.Attributes
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class PickerIndexAttribute : System.Attribute
	{
		public PickerIndexAttribute(int pickerIndex)
		{
			PickerIndex = pickerIndex;
		}

		public int PickerIndex { get; }
	}
}
