namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Whether a quick order search row can be tapped; rows carry it as an int (CanBeTappedState)
    /// for the side bar colour.
    /// </summary>
    public enum HandheldCanByTappedState
    {
        No,
        Yes,
        SuspendedCustomerStopEntry
    }
}
