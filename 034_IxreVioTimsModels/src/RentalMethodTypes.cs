namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Rental method codes of a current cylinder record (CylinderCurrent.RentalMethod); 0 is not
    /// applicable, NoRent is 99.
    /// </summary>
    public enum RentalMethodTypes
    {
        NotApplicable = 0,
        Monthly = 1,
        MonthlyDemurrage,
        PeakMonthly,
        PeakMonthlyDemurrage,
        SpecialMontlyDemurrage,
        Daily,
        DailyDemurrage,
        PeakDaily,
        NoRent = 99
    }
}
