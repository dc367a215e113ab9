using System;

namespace IxreVio.Tims.RefitInternalGenerated
{
    /// <summary>
    /// Marker matched by name during linking so generated Refit client members are not stripped; it
    /// carries no behavior, hence excluded from coverage. AllowMultiple is false, so one per
    /// target.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage(
System.AttributeTargets.Constructor| 
System.AttributeTargets.Event| 
System.AttributeTargets.Method| 
System.AttributeTargets.Property| 
System.AttributeTargets.Field| 
System.AttributeTargets.Class| 
System.AttributeTargets.Interface| 
System.AttributeTargets.Struct| 
System.AttributeTargets.Delegate| 
System.AttributeTargets.Enum
, AllowMultiple=false)]
    internal sealed class PreserveAttribute : System.Attribute
    {
        //
        // Summary:
        //     Determines if all members of a class should be preserved
        public bool AllMembers;
        //
        // Summary:
        //     Determines if this member should be preserved if its enclosing type
        //     is preserved
        public bool Conditional;
    }
}
