namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// One broken validation rule: which rule (ViolationId) and the text shown for it. A null
    /// violation means the value passed.
    /// </summary>
    public class ValidationViolation
    {
        public ValidationViolationIdCatalog ViolationId { get; set; }

        public string ViolationMessage { get; set; }
    }
}
