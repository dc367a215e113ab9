/*
 * Names a field and gives its type as an int code.
 */
namespace IxreVio.MobileCore.Models.Messages
{
    public class FocusMessage
    {
        #region Properties
        public string FieldName { get; set; }
        public int FieldType { get; set; }
        #endregion Properties
    }
}
