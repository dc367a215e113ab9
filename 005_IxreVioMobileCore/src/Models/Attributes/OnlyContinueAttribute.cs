/*
 * Declares an attribute with no members, so it carries information only by being present on a
 * target.
 */
using System;

namespace IxreVio.MobileCore.Models.Attributes
{
	public class OnlyContinueAttribute : Attribute
	{
	}
}
