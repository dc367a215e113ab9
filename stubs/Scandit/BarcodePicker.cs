// Stands in for the Scandit barcode picker for Xamarin.Android (ScanditBarcodePicker.Android): there is no camera, so a
// host feeds codes with BarcodePicker.Feed. The newest picker that is scanning, has a listener and an enabled
// symbology for the code gets it, and only while ScanditLicense.AppKey holds a key; otherwise nothing is recognized.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using ScanditBarcodePicker.Android.Recognition;

namespace ScanditBarcodePicker.Android
{
	public static class ScanditLicense
	{
		public static string AppKey { get; set; }
	}

	public interface IOnScanListener
	{
		void DidScan(IScanSession session);
	}

	public class ScanSettings
	{
		readonly Dictionary<int, SymbologySettings> mSymbologies = new Dictionary<int, SymbologySettings>();

		public static ScanSettings Create()
		{
			return new ScanSettings();
		}

		public string DeviceName { get; set; }

		public bool RestrictedAreaScanningEnabled { get; set; }

		public float ScanningHotSpotHeight { get; set; }

		public void SetSymbologyEnabled(int symbology, bool enabled)
		{
			GetSymbologySettings(symbology).Enabled = enabled;
		}

		public SymbologySettings GetSymbologySettings(int symbology)
		{
			if (!mSymbologies.TryGetValue(symbology, out SymbologySettings settings))
				mSymbologies[symbology] = settings = new SymbologySettings();
			return settings;
		}

		// The whole camera image is the code here, so scanning areas and the hot spot change nothing.
		public void SetActiveScanningArea(int orientation, RectF area)
		{
		}

		public void SetScanningHotSpot(float x, float y)
		{
		}
	}

	public class SymbologySettings
	{
		public bool Enabled { get; set; }

		public short[] ActiveSymbolCounts { get; private set; }

		/// <summary>
		/// The counts are kept, but Feed does not check them, whereas Scandit recognizes only codes
		/// whose length is among the active symbol counts.
		/// </summary>
		public void SetActiveSymbolCounts(short[] counts)
		{
			ActiveSymbolCounts = counts;
		}
	}

	public class ScanOverlay : global::Android.Views.View
	{
		public ScanOverlay(Context context) : base(context)
		{
		}

		/// <summary>
		/// The overlay's setters have empty bodies here, so nothing changes on screen, whereas in
		/// Scandit's picker they set the viewfinder's style and size.
		/// </summary>
		public void SetGuiStyle(int guiStyle)
		{
		}

		public void SetViewfinderDimension(float width, float height, float landscapeWidth, float landscapeHeight)
		{
		}
	}

	public class BarcodePicker : global::Android.Widget.RelativeLayout
	{
		static readonly List<BarcodePicker> sPickers = new List<BarcodePicker>();
		readonly ScanSettings mSettings;
		IOnScanListener mListener;
		bool mScanning;

		public BarcodePicker(Context context, ScanSettings settings) : base(context)
		{
			mSettings = settings;
			OverlayView = new ScanOverlay(context);
			AddView(OverlayView);
			lock (sPickers)
				sPickers.Add(this);
		}

		public ScanOverlay OverlayView { get; }

		public void SetOnScanListener(IOnScanListener listener)
		{
			mListener = listener;
		}

		public void StartScanning()
		{
			StartScanning(false);
		}

		public void StartScanning(bool startInPausedState)
		{
			mScanning = !startInPausedState;
		}

		public void PauseScanning()
		{
			mScanning = false;
		}

		// Stand-in: a code in front of the camera. Returns whether a picker recognized it.
		public static bool Feed(string data, int symbology = Barcode.SymbologyCode128)
		{
			if (string.IsNullOrEmpty(ScanditLicense.AppKey))
				return false;
			BarcodePicker picker;
			lock (sPickers)
				picker = sPickers.FindLast(p => p.mScanning && p.mListener != null && p.mSettings.GetSymbologySettings(symbology).Enabled);
			if (picker == null)
				return false;
			picker.mListener.DidScan(new ScanSession(picker, new Barcode(data, symbology)));
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			lock (sPickers)
				sPickers.Remove(this);
			base.Dispose(disposing);
		}
	}
}

namespace ScanditBarcodePicker.Android.Recognition
{
	public interface IScanSession
	{
		IList<Barcode> NewlyRecognizedCodes { get; }

		void PauseScanning();
	}

	public class ScanSession : IScanSession
	{
		readonly BarcodePicker mPicker;

		public ScanSession(BarcodePicker picker, Barcode code)
		{
			mPicker = picker;
			NewlyRecognizedCodes = new List<Barcode> { code };
		}

		public IList<Barcode> NewlyRecognizedCodes { get; }

		public void PauseScanning()
		{
			mPicker.PauseScanning();
		}
	}

	public class Barcode
	{
		public const int SymbologyAztec = 1;
		public const int SymbologyCodabar = 2;
		public const int SymbologyCode39 = 3;
		public const int SymbologyCode93 = 4;
		public const int SymbologyCode128 = 5;
		public const int SymbologyEan13 = 6;
		public const int SymbologyGs1Databar = 7;
		public const int SymbologyInterleaved2Of5 = 8;
		public const int SymbologyPdf417 = 9;
		public const int SymbologyEan8 = 10;
		public const int SymbologyUpce = 11;

		static readonly string[] sNames = { "unknown", "aztec", "codabar", "code39", "code93", "code128", "ean13", "databar", "itf", "pdf417", "ean8", "upce" };

		public Barcode(string data, int symbology)
		{
			Data = data;
			Symbology = symbology;
		}

		public string Data { get; }

		public int Symbology { get; }

		public string SymbologyName => Symbology > 0 && Symbology < sNames.Length ? sNames[Symbology] : sNames[0];
	}
}
