/*
 * Declares a marker attribute allowed on nearly every kind of member, with the missing-XML-comment
 * warning turned off around it. The Xamarin linker keeps code marked with an attribute named
 * Preserve.
 */
#pragma warning disable 1591

namespace IxreVio.MobileCore.App.RefitInternalGenerated
{
    using global::System;
    using global::System.Diagnostics.CodeAnalysis;

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Constructor | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Struct)]
    [ExcludeFromCodeCoverage]
    internal sealed class PreserveAttribute : System.Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}

#pragma warning restore 1591
