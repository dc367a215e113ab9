/*
 * The Xamarin linker recognizes this attribute by its name and does not strip the types and
 * members it marks.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace IxreVio.MobileCore.UserInterface.RefitInternalGenerated
{
    [AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    [ExcludeFromCodeCoverage]
    internal sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// AllMembers keeps every member of a marked type.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
