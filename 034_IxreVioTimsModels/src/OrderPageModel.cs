/*
 * Page options for the order screen: edit mode and whether to keep an existing order.
 */
namespace IxreVio.Tims.Models
{
    public class OrderPageModel
    {
        public bool IsEditMode { get; set; }

        public bool KeepExistingOrder { get; set; }
    }
}
