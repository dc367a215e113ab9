/*
 * Declares an internal marker attribute that carries two public boolean flags and has no behaviour
 * of its own. It can be applied to classes, structs, enums, delegates, interfaces and most kinds
 * of member, and it is excluded from code coverage.
 */
namespace IxreVio.Tims.ViewModels.RefitInternalGenerated
{
    using global::System.Diagnostics.CodeAnalysis;
    
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Event | global::System.AttributeTargets.Field | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct)]
    [ExcludeFromCodeCoverage]
#pragma warning disable
    internal sealed class PreserveAttribute : global::System.Attribute
    {
        /// <summary>
        /// These are public fields, so they can be set as named arguments where the attribute is
        /// applied; nothing in this file reads them.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
