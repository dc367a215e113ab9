// Stands in for Android.Graphics (Color, RectF, PointF, Bitmap, BitmapFactory) and Android.Graphics.Drawables.
// There is no screen: a bitmap has a size and no pixels, and a drawable keeps what it was set to.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int r, int g, int b, int a)
		{
			R = (byte)r;
			G = (byte)g;
			B = (byte)b;
			A = (byte)a;
		}

		public byte R { get; }
		public byte G { get; }
		public byte B { get; }
		public byte A { get; }

		public static Color Black => new Color(0, 0, 0, 255);
	}

	public class RectF : Java.Lang.Object
	{
		public RectF(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public float Left;
		public float Top;
		public float Right;
		public float Bottom;
	}

	public class PointF : Java.Lang.Object
	{
		public PointF(float x, float y)
		{
			X = x;
			Y = y;
		}

		public float X;
		public float Y;
	}

	public class Bitmap : Java.Lang.Object
	{
		Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }

		public int Height { get; }

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap(width, height);
		}

		// Stand-in: no image encoder here; nothing is written and the call fails, as Android's does when it
		// cannot compress.
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			return false;
		}

		public enum CompressFormat
		{
			Jpeg,
			Png
		}

		public enum Config
		{
			Argb8888
		}
	}

	public static class BitmapFactory
	{
		// Stand-in: no image decoder here; a file that exists decodes to a bitmap of one pixel.
		public static Task<Bitmap> DecodeFileAsync(string pathName, Options opts)
		{
			if (!File.Exists(pathName) || opts?.InJustDecodeBounds == true)
				return Task.FromResult<Bitmap>(null);
			return Task.FromResult(Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888));
		}

		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds;
			public int InSampleSize;
			public int OutHeight;
			public int OutWidth;
		}
	}
}

namespace Android.Graphics.Drawables
{
	public enum ShapeType
	{
		Rectangle = 0,
		Oval = 1
	}

	public class Drawable : Java.Lang.Object
	{
	}

	public class GradientDrawable : Drawable
	{
		public ShapeType Shape { get; private set; }
		public Color Color { get; private set; }
		public int StrokeWidth { get; private set; }
		public Color StrokeColor { get; private set; }
		public float CornerRadius { get; private set; }

		public void SetShape(ShapeType shape)
		{
			Shape = shape;
		}

		public void SetColor(Color color)
		{
			Color = color;
		}

		public void SetStroke(int width, Color color)
		{
			StrokeWidth = width;
			StrokeColor = color;
		}

		public void SetCornerRadius(float radius)
		{
			CornerRadius = radius;
		}
	}
}
