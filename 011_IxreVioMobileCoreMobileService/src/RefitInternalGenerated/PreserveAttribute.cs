/*
 * Declares an internal attribute that only carries two boolean flags and has no logic, with
 * compiler warnings suppressed around it.
 */
#pragma warning disable
namespace IxreVio.MobileCore.MobileService.RefitInternalGenerated
{
    using global::System;
    using global::System.Net.Http;

    /// <summary>
    /// This excludes the attribute from code coverage; it may be applied to the listed kinds but
    /// not to assemblies, parameters or return values.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
	[global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate)]
	internal sealed class PreserveAttribute : global::System.Attribute
    {
        //
        // Fields
        //
        public bool AllMembers;

		public bool Conditional;
    }
}
#pragma warning restore
