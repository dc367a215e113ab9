namespace IxreVio.MobileCore.Models.ZebraPrinting
{
	/// <summary>
	/// Numbering starts at 1, so One is 1 and Three is 3; zero has no name.
	/// </summary>
	public enum ZplWeight
	{
		One = 1,
		Two,
		Three
    }
}
