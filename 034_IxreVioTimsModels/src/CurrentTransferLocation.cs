namespace IxreVio.Tims.Models
{
	/// <summary>
	/// Holds the current location that is either source or destination for a trasfer.
	/// </summary>
	public static class CurrentTransferLocation
	{
		/// <summary>
		/// Only the setter takes the lock; reads are unsynchronised.
		/// </summary>
		private static Location mInstance;

		private static readonly object mPadlock = new object();

		public static Location Instance
		{
			get
			{
				return mInstance;
			}
			set
			{
				lock (mPadlock)
				{
					mInstance = value;
				}
			}
		}
	}
}
