namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Container class for retrieving a list of <see cref="CustomerAutoPay"/> objects
    /// </summary>
    public class CustomerAutoPayResponse
    {
        /// <summary>
        /// Represents AutoPays
        /// </summary>
        public CustomerAutoPay[] AutoPays { get; set; }
    }
}
