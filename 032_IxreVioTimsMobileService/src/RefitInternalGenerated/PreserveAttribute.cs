/*
 * Declares a marker attribute named Preserve, with no logic of its own, so it can tag types and
 * members in the generated client code within this assembly.
 */
using System;

#region This is an official part of Refit. So if you want to remove it, you will have to publish Refit.Source and refer to it.

namespace IxreVio.Tims.MobileService.RefitInternalGenerated
{
    /// <summary>
    /// The type is internal, excluded from coverage, and cannot be placed on assemblies, parameters
    /// or return values.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage (global::System.AttributeTargets.Class |
                                     global::System.AttributeTargets.Struct |
                                     global::System.AttributeTargets.Enum |
                                     global::System.AttributeTargets.Constructor |
                                     global::System.AttributeTargets.Method |
                                     global::System.AttributeTargets.Property |
                                     global::System.AttributeTargets.Field |
                                     global::System.AttributeTargets.Event |
                                     global::System.AttributeTargets.Interface |
                                     global::System.AttributeTargets.Delegate)]
    sealed class PreserveAttribute : global::System.Attribute
    {
        /// <summary>
        /// Public fields default to false when the attribute is applied without named arguments.
        /// </summary>
        public bool AllMembers;

        /// <summary>
        /// Also false unless set as a named argument on the attribute.
        /// </summary>
        public bool Conditional;
    }
}


#endregion
