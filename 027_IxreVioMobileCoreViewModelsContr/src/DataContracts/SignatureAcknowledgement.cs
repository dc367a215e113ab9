namespace IxreVio.MobileCore.ViewModels.Contracts.DataContracts
{
	/// <summary>
	/// Holds the terms text alongside the checked state, which starts out false until set.
	/// </summary>
	public class SignatureAcknowledgement
	{
		/// <summary>
		/// The terms to be acknowledged.
		/// </summary>
		public string AcknowledgementTerms { get; set; }
  
		/// <summary>
		/// Whether the terms have been acknowledged (in other words, checked off).
		/// </summary>
		public bool IsAcknowledged { get; set; }
	}
}
