/*
 * Declares an internal sealed attribute that can be placed on types, constructors, methods,
 * properties, fields, events and delegates, is excluded from code coverage, and has two boolean
 * fields that default to false.
 */
namespace IxreVio.MobileCore.Registration.RefitInternalGenerated {
    using System;

    [AttributeUsage (AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Delegate)]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
