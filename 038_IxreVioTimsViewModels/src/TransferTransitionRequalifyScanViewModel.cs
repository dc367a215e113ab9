/*
 * Holds the state of each scanned row shared by the transfer, transition and requalify scans,
 * adding mode flags and a Status text derived from State.
 */
using System;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.ViewModels
{
	public class TransferTransitionRequalifyScanViewModel : FillCylinderScanViewModel
	{
		public TransferTransitionRequalifyScanViewModel(Cylinder cylinder) : base(cylinder)
		{
			// Each row gets a fresh Guid as its identity; for example, the transfer page stores it
			// as SavedViewModelId before going to attach tags.
			this.Id = Guid.NewGuid();
		}

		public bool IgnoreLocationValidation { get; set; }

		public bool IsTransfer { get; set; }

		public bool IsTranstiion { get; set; }

		/// <summary>
		/// Error shows the error text, or an empty string if it is null. MatchInProgress falls back
		/// to a default search message. Success picks its text by flag, with IsTransfer taking
		/// precedence over IsTranstiion. Any other state gives an empty string.
		/// </summary>
		public override string Status
		{
			get
			{
				string status = string.Empty;

				switch (State)
				{
					case FillCylinderScanState.Error:
						status = ErrorTypeToString ?? "";
						break;

					case FillCylinderScanState.MatchInProgress:
						status = string.IsNullOrEmpty(MatchInProgressText) ? "Searching for cylinder..." : MatchInProgressText;
						break;

					case FillCylinderScanState.Success:
                        status = IsTransfer ? "Cylinder transferred" : (IsTranstiion ? "Cylinder transitioned" : "Cylinder requalified");
						break;
				}

				return status;
			}
		}
	}
}
