namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Active status of a card on file (CreditCardAutoPay.ActiveStatus).
    /// </summary>
    public enum CreditCardActiveStatusType
    {
        Active = 1
    }
}
