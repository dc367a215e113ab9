// See: https://github.com/reactiveui/refit#linker

// ReSharper disable once CheckNamespace
namespace IxreVio.MobileCore.ApiInvoker.RefitInternalGenerated
{
	using System;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Lets the platform linker keep code it would otherwise strip. The linker matches the
	/// attribute by its name, so the class needs no behaviour.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
	[ExcludeFromCodeCoverage]
	internal sealed class PreserveAttribute : Attribute
	{
		/// <summary>
		/// When set, asks the linker to keep every member of the marked type.
		/// </summary>
		public bool AllMembers;
		/// <summary>
		/// When set, keeps the marked member only if its containing type is kept.
		/// </summary>
		public bool Conditional;
	}
}
