/*
 * Attribute that can be placed on classes, structs, interfaces, enums, delegates, constructors,
 * methods, properties, fields and events. It has no logic of its own and is left out of code
 * coverage.
 */
namespace IxreVio.MobileCore.ViewModels.RefitInternalGenerated 
{
    using System; 
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
    [AttributeUsage (AttributeTargets.Class |
        AttributeTargets.Constructor |
        AttributeTargets.Delegate |
        AttributeTargets.Enum |
        AttributeTargets.Event |
        AttributeTargets.Field |
        AttributeTargets.Interface |
        AttributeTargets.Method |
        AttributeTargets.Property |
        AttributeTargets.Struct)]
    sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// These flags are plain public fields, so a usage can set them as named arguments.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
