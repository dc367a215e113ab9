using System;

namespace IxreVio.MobileCore.Models.Attributes
{
	/// <summary>
	/// The display text of an enum member, read back by EnumExtensions.ToDescription.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class DescriptionAttribute : Attribute
	{
		public DescriptionAttribute(string description)
		{
			Description = description;
		}

		public string Description { get; }
	}
}
