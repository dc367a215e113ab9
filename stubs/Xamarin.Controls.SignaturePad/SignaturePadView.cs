// Stands in for Xamarin.Controls.SignaturePadView, the Android signature pad: there is no touch screen, so strokes come
// from LoadPoints (a host's pen); the clear label wipes them. The image is a blank bitmap as large as the strokes
// (trimmed) or of one pixel, as nothing here draws pixels.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Xamarin.Controls
{
	public class SignaturePadView : RelativeLayout
	{
		readonly List<PointF> mPoints = new List<PointF>();

		public SignaturePadView(Context context) : base(context)
		{
			Caption = new TextView(context);
			SignaturePrompt = new TextView(context);
			ClearLabel = new TextView(context) { Clickable = true };
			ClearLabel.Click += (sender, args) => Clear();
			AddView(Caption);
			AddView(SignaturePrompt);
			AddView(ClearLabel);
		}

		public TextView Caption { get; }

		public TextView SignaturePrompt { get; }

		public TextView ClearLabel { get; }

		public Color SignatureLineColor { get; set; }

		public Color StrokeColor { get; set; }

		public float StrokeWidth { get; set; }

		public bool IsBlank => mPoints.Count == 0;

		public PointF[] Points => mPoints.ToArray();

		public void LoadPoints(PointF[] points)
		{
			mPoints.Clear();
			mPoints.AddRange(points);
		}

		public void Clear()
		{
			mPoints.Clear();
		}

		public Bitmap GetImage(bool trimmed, bool transparent)
		{
			int width = 1, height = 1;
			if (trimmed && mPoints.Count > 0)
			{
				width = (int)Math.Ceiling(mPoints.Max(p => p.X) - mPoints.Min(p => p.X) + StrokeWidth);
				height = (int)Math.Ceiling(mPoints.Max(p => p.Y) - mPoints.Min(p => p.Y) + StrokeWidth);
			}
			return Bitmap.CreateBitmap(Math.Max(1, width), Math.Max(1, height), Bitmap.Config.Argb8888);
		}
	}
}
