// Stands in for NGraphics as the SVG image renderer uses it: SvgReader reads an SVG document and its size (width and
// height, else the view box), and the Android platform makes an image canvas of the graphic's size times the scale.
// With no screen to show pixels, drawing onto the canvas leaves its bitmap blank.
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Android.Graphics;
using NGraphics.Custom.Interfaces;
using NGraphics.Custom.Models;
using NGraphics.Custom.Parsers;

namespace NGraphics.Custom.Models
{
	public struct Size
	{
		public Size(double width, double height)
		{
			Width = width;
			Height = height;
		}

		public double Width;
		public double Height;
	}

	public class Graphic
	{
		public Graphic(Size size, XElement root)
		{
			Size = size;
			Root = root;
		}

		public Size Size { get; }

		// The SVG document's root element.
		public XElement Root { get; }

		public void Draw(ICanvas canvas)
		{
		}
	}
}

namespace NGraphics.Custom.Interfaces
{
	public interface ICanvas
	{
	}

	public interface IImage
	{
	}

	public interface IImageCanvas : ICanvas
	{
		IImage GetImage();
	}
}

namespace NGraphics.Custom.Parsers
{
	public class ValuesParser
	{
		// A length such as "24", "24px" or "12.5pt": the number, units dropped.
		public double ReadNumber(string raw)
		{
			string number = (raw ?? string.Empty).Trim().TrimEnd('%', 'p', 'x', 't', 'e', 'm', 'c', 'i', 'n');
			return double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : 0;
		}
	}

	public class StylesParser
	{
		public StylesParser(ValuesParser valuesParser)
		{
		}
	}

	public class SvgReader
	{
		public SvgReader(TextReader reader, StylesParser stylesParser, ValuesParser valuesParser)
		{
			XElement root = XDocument.Load(reader).Root;
			string[] viewBox = ((string)root.Attribute("viewBox") ?? string.Empty).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			double width = valuesParser.ReadNumber((string)root.Attribute("width"));
			double height = valuesParser.ReadNumber((string)root.Attribute("height"));
			if (viewBox.Length == 4)
			{
				width = width > 0 ? width : valuesParser.ReadNumber(viewBox[2]);
				height = height > 0 ? height : valuesParser.ReadNumber(viewBox[3]);
			}
			Graphic = new Graphic(new Size(width, height), root);
		}

		public Graphic Graphic { get; }
	}
}

namespace NGraphics.Android.Custom
{
	public class AndroidPlatform
	{
		public IImageCanvas CreateImageCanvas(Size size, double scale = 1.0, bool transparency = true)
		{
			int width = Math.Max(1, (int)Math.Ceiling(size.Width * scale));
			int height = Math.Max(1, (int)Math.Ceiling(size.Height * scale));
			return new BitmapCanvas(Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888));
		}
	}

	public class BitmapCanvas : IImageCanvas
	{
		readonly Bitmap mBitmap;

		public BitmapCanvas(Bitmap bitmap)
		{
			mBitmap = bitmap;
		}

		public IImage GetImage()
		{
			return new BitmapImage(mBitmap);
		}
	}

	public class BitmapImage : IImage
	{
		public BitmapImage(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; }
	}
}
