namespace IxreVio.Tims.Models
{
    public enum MobileOrderMode
    {
        Order,
        Delivery,
        QuickOrder
    }
}
