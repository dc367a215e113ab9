using System;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.Models.Enums
{
	/// <summary>
	/// Class provides an item that can be bound in a Xamarin.iOS or .Android view picker (e.g. UIPickerViewModel), where it can provide
	/// description text to the view picker and a corresponding integer value that is allocated to it (both add to the picker and the enum value)
	/// </summary>
	public class EnumPickerInfo<TEnum>
		where TEnum : Enum
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EnumPickerInfo`1"/> class.
		/// </summary>
		public EnumPickerInfo() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="EnumPickerInfo`1"/> class.
		/// </summary>
		/// <param name="enumValue">Enum value.</param>
		/// <param name="pickerIndex">The index that should be associated with this value, if using a view picker (e.g. UIPickerViewModel) and
		/// index should used for the picker to select the item.</param>
		public EnumPickerInfo(TEnum enumValue, int pickerIndex)
		{
			EnumValue = enumValue;
			// Convert.ToInt32 throws OverflowException for an enum whose underlying value does not
			// fit in int.
			EnumIntValue = Convert.ToInt32(enumValue);
			// ToDescription is evaluated at construction time, so later changes to EnumValue do
			// not refresh Description or EnumIntValue.
			Description = enumValue.ToDescription();
			PickerIndex = pickerIndex;
		}

		/// <summary>
		/// Gets or sets the description of the enum property.
		/// </summary>
		/// <value>The description.</value>
		/// <remarks>If trying to bind this to a Picker the Description becomes the text that appears for the picker row.</remarks>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the enum as int.
		/// </summary>
		/// <value>The enum as int.</value>
		public int EnumIntValue { get; set; }

		/// <summary>
		/// Gets or sets the value that matches to this enum - based on the description.
		/// </summary>
		/// <value>The value.</value>
		public TEnum EnumValue { get; set; }

		/// <summary>
		/// Gets or sets the picker index that is to be bound to enum value, if using views that have a picker (e.g. UIPickerViewModel).
		/// </summary>
		/// <value>The picker index.</value>
		public int PickerIndex { get; set; }
	}
}
