namespace IxreVio.MobileCore.Models.ZebraPrinting
{
	/// <summary>
	/// Description holds the one-letter justification code, L, C, R or J.
	/// </summary>
	public enum ZplTextJustification
	{
		[Attributes.Description("L")]
		Left,
		[Attributes.Description("C")]
		Center,
		[Attributes.Description("R")]
		Right,
		[Attributes.Description("J")]
		Justified
    }
}
