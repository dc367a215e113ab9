/*
 * Collects finished pen strokes from the platform view and turns them into a PNG on request, with
 * no graphics library. AddStroke stores a copy of each stroke in mStrokes and raises
 * StrokeCompleted. GetSignatureDrawPoints flattens the strokes, and RedoSignature empties them.
 * GetImageBytes fills an RGB buffer with the background and stamps square brushes along each
 * segment. It then hands the buffer to _EncodePng, which writes the signature and the IHDR, IDAT
 * and IEND chunks through _WritePngChunk. Of the bindable properties, only StrokeColor and
 * StrokeWidth affect the image.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.SignaturePad;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// Signature pad. The platform view hands each finished pen stroke to AddStroke; the pad keeps
    /// the strokes, raises StrokeCompleted, and draws them into an image when asked.
    /// </summary>
    public class SignaturePadView : View
    {
        #region Bindable Properties

        public static readonly BindableProperty CaptionTextProperty =
            BindableProperty.Create(nameof(CaptionText), typeof(string), typeof(SignaturePadView), string.Empty);

        public static readonly BindableProperty CaptionTextColorProperty =
            BindableProperty.Create(nameof(CaptionTextColor), typeof(Color), typeof(SignaturePadView), Color.Black);

        public static readonly BindableProperty ClearTextProperty =
            BindableProperty.Create(nameof(ClearText), typeof(string), typeof(SignaturePadView), "CLEAR");

        public static readonly BindableProperty ClearTextColorProperty =
            BindableProperty.Create(nameof(ClearTextColor), typeof(Color), typeof(SignaturePadView), Color.Black);

        public static readonly BindableProperty SignatureLineColorProperty =
            BindableProperty.Create(nameof(SignatureLineColor), typeof(Color), typeof(SignaturePadView), Color.Black);

        public static readonly BindableProperty StrokeColorProperty =
            BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SignaturePadView), Color.Black);

        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(SignaturePadView), 2f);

        #endregion

        /// <summary>
        /// Each inner list is one stroke, copied with ToList in AddStroke, so later changes to the
        /// caller's sequence don't reach it. Strokes stay in drawing order until RedoSignature
        /// clears them.
        /// </summary>
        private readonly List<List<SignatureDrawPoint>> mStrokes = new List<List<SignatureDrawPoint>>();

        /// <summary>
        /// Raised after each stroke the pen finishes.
        /// </summary>
        public event EventHandler StrokeCompleted;

        #region Properties

        public string CaptionText
        {
            get => (string)GetValue(CaptionTextProperty);
            set => SetValue(CaptionTextProperty, value);
        }

        public Color CaptionTextColor
        {
            get => (Color)GetValue(CaptionTextColorProperty);
            set => SetValue(CaptionTextColorProperty, value);
        }

        public string ClearText
        {
            get => (string)GetValue(ClearTextProperty);
            set => SetValue(ClearTextProperty, value);
        }

        public Color ClearTextColor
        {
            get => (Color)GetValue(ClearTextColorProperty);
            set => SetValue(ClearTextColorProperty, value);
        }

        public Color SignatureLineColor
        {
            get => (Color)GetValue(SignatureLineColorProperty);
            set => SetValue(SignatureLineColorProperty, value);
        }

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        public float StrokeWidth
        {
            get => (float)GetValue(StrokeWidthProperty);
            set => SetValue(StrokeWidthProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called by the platform view when the pen lifts, with the stroke's points in pad units.
        /// </summary>
        public void AddStroke(IEnumerable<SignatureDrawPoint> points)
        {
            // ToList reads the points once, right here. A null sequence throws
            // ArgumentNullException before anything is stored or any event is raised.
            mStrokes.Add(points.ToList());
            StrokeCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The points of every stroke, in the order drawn.
        /// </summary>
        public List<SignatureDrawPoint> GetSignatureDrawPoints()
        {
            // Stroke boundaries are lost: the last point of one stroke sits next to the first
            // point of the next, so a caller can't tell where the pen lifted.
            return mStrokes.SelectMany(stroke => stroke).ToList();
        }

        /// <summary>
        /// The strokes drawn in StrokeColor on the pad's background, at the pad's size (the
        /// requested size before layout), as PNG. Only PNG can be encoded here.
        /// </summary>
        public byte[] GetImageBytes(ImageFormatType imageFormatType = ImageFormatType.Png)
        {
            if (imageFormatType != ImageFormatType.Png)
            {
                throw new NotSupportedException("The signature pad encodes PNG images only.");
            }

            // Uses the laid-out size when there is one, else the requested size. Both can be -1
            // before layout, so Max(1, …) gives an image of at least 1×1. For example, a Width of
            // 300.7 gives 300 columns.
            var width = (int)Math.Max(1, Width > 0 ? Width : WidthRequest);
            var height = (int)Math.Max(1, Height > 0 ? Height : HeightRequest);
            // Color.Default isn't a real colour, so it is swapped for white before its channels
            // are scaled to bytes.
            var background = BackgroundColor == Color.Default ? Color.White : BackgroundColor;
            // Three bytes per pixel (R, G, B), row after row with no padding. Pixel (x, y) starts
            // at index (y * width + x) * 3.
            var pixels = new byte[width * height * 3];
            for (var index = 0; index < pixels.Length; index += 3)
            {
                _SetPixel(pixels, index, background);
            }

            // Half the side of the square brush. The 0.5 floor keeps a zero or negative
            // StrokeWidth drawing a thin line. With StrokeWidth 2 and y = 10.0, the brush covers
            // rows 9 to 11.
            var halfWidth = Math.Max(0.5f, StrokeWidth / 2);
            foreach (var stroke in mStrokes)
            {
                for (var index = 0; index < stroke.Count; index++)
                {
                    // At index 0, from and to are the same point, so a one-point stroke (a tap)
                    // still stamps one brush square.
                    var from = stroke[Math.Max(0, index - 1)];
                    var to = stroke[index];
                    // Samples every half pixel along the longer axis, so neighbouring squares
                    // overlap and leave no gaps. For example, (0,0) to (3,1) gives Ceiling(6) + 1
                    // = 7 steps, which is 8 samples. A zero-length segment gives 1 step, which
                    // keeps the division below from dividing by zero.
                    var steps = (int)Math.Ceiling(Math.Max(Math.Abs(to.XPos - from.XPos), Math.Abs(to.YPos - from.YPos)) * 2) + 1;
                    for (var step = 0; step <= steps; step++)
                    {
                        var x = from.XPos + (to.XPos - from.XPos) * step / steps;
                        var y = from.YPos + (to.YPos - from.YPos) * step / steps;
                        // The square is clipped to the image. A point far outside the pad leaves
                        // an empty loop range and writes nothing.
                        for (var pixelY = (int)Math.Max(0, y - halfWidth); pixelY <= Math.Min(height - 1, y + halfWidth); pixelY++)
                        {
                            for (var pixelX = (int)Math.Max(0, x - halfWidth); pixelX <= Math.Min(width - 1, x + halfWidth); pixelX++)
                            {
                                _SetPixel(pixels, (pixelY * width + pixelX) * 3, StrokeColor);
                            }
                        }
                    }
                }
            }

            return _EncodePng(pixels, width, height);
        }

        /// <summary>
        /// Wipes every stroke, so the pad is blank again.
        /// </summary>
        public void RedoSignature()
        {
            // Only the strokes are cleared. No event fires, so StrokeCompleted listeners aren't
            // told the pad is blank.
            mStrokes.Clear();
        }

        /// <summary>
        /// An 8-bit RGB PNG: signature, header, the rows (each after a 0 "no filter" byte) deflated
        /// in one data chunk, and the end chunk.
        /// </summary>
        private static byte[] _EncodePng(byte[] pixels, int width, int height)
        {
            using (var png = new MemoryStream())
            {
                // The fixed eight-byte signature that opens every PNG file.
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);

                var header = new byte[13];
                BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(0), width);
                BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
                // Bit depth 8 and colour type 2 (truecolour RGB). Bytes 10 to 12 stay 0, which
                // means deflate compression, adaptive filtering and no interlace.
                header[8] = 8;
                header[9] = 2;
                _WritePngChunk(png, "IHDR", header);

                using (var data = new MemoryStream())
                {
                    // leaveOpen is true so that data outlives the zlib stream. The using must end
                    // before data.ToArray, because disposing the stream writes the final
                    // compressed block.
                    using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
                    {
                        for (var row = 0; row < height; row++)
                        {
                            zlib.WriteByte(0);
                            // Row r starts at byte r * width * 3. For example, with width 300, row
                            // 2 starts at byte 1800.
                            zlib.Write(pixels, row * width * 3, width * 3);
                        }
                    }
                    _WritePngChunk(png, "IDAT", data.ToArray());
                }

                _WritePngChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void _SetPixel(byte[] pixels, int index, Color color)
        {
            // Colour channels are doubles from 0 to 1. Scaling by 255 and casting truncates, so
            // 0.5 becomes 127. Alpha is dropped.
            pixels[index] = (byte)(color.R * 255);
            pixels[index + 1] = (byte)(color.G * 255);
            pixels[index + 2] = (byte)(color.B * 255);
        }

        /// <summary>
        /// Length, type, data, then the CRC-32 of type and data.
        /// </summary>
        private static void _WritePngChunk(Stream png, string type, byte[] data)
        {
            // The CRC covers the type and the data, but not the length field written before them.
            var typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var buffer = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(buffer, data.Length);
            png.Write(buffer, 0, 4);
            png.Write(typeAndData, 0, typeAndData.Length);

            // Reflected CRC-32 with polynomial 0xEDB88320, as PNG uses. It starts at all ones, is
            // worked out bit by bit without a lookup table, and is inverted at the end.
            var crc = 0xFFFFFFFFu;
            foreach (var value in typeAndData)
            {
                crc ^= value;
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(buffer, ~crc);
            png.Write(buffer, 0, 4);
        }

        #endregion
    }
}
