using System.Diagnostics.CodeAnalysis;

namespace IxreVio.Tims.Droid.RefitInternalGenerated
{
    /// <summary>
    /// The linker recognizes any attribute named PreserveAttribute, so this local type is enough to
    /// keep decorated members from being stripped. AllMembers and Conditional are read by that same
    /// name.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [System.AttributeUsage((System.AttributeTargets)((((((((System.AttributeTargets.Class | System.AttributeTargets.Struct) 
        | System.AttributeTargets.Enum) 
        | System.AttributeTargets.Constructor) 
        | System.AttributeTargets.Method) 
        | System.AttributeTargets.Property) 
        | System.AttributeTargets.Field) 
        | System.AttributeTargets.Event) 
        | System.AttributeTargets.Interface) 
        | System.AttributeTargets.Delegate)]
    sealed class PreserveAttribute : System.Attribute
    {
        // if true preserves all children of the decorated class/method/field/property. Doesn't work on assemblys!
        public bool AllMembers;
        
        // if true signals that the decorated item should be preserved if the assembly is used. Works on Types/Methods/Constructors/Fields/Properties but not Assemblys! Use linker.xml definitions to preserve whole assemblys.
        public bool Conditional;
    }
}
