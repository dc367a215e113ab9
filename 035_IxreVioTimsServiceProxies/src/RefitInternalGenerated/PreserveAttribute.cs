/*
 * Declares an internal, sealed marker attribute with no logic, excluded from code coverage, that
 * can tag types, methods, fields and other members; its two public flags default to false unless
 * set where the attribute is applied.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace IxreVio.Tims.ServiceProxies.RefitInternalGenerated
{
	[ExcludeFromCodeCoverage]
	[AttributeUsage(
		AttributeTargets.Method |
		AttributeTargets.Interface |
		AttributeTargets.Delegate |
		AttributeTargets.Event |
		AttributeTargets.Constructor |
		AttributeTargets.Property |
		AttributeTargets.Struct |
		AttributeTargets.Enum |
		AttributeTargets.Class |
		AttributeTargets.Field
	)]
	sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}
}
