/*
 * Decodes a ThumbnailImage's file at a reduced sample size matched to the element's laid-out width
 * and height, not at full resolution. Each size change resets mImageCreated. Once width, height
 * and path are all known, the file is decoded again in two passes: first for bounds only, to read
 * its dimensions, then for pixels at the computed sample size. The PdfIcon.png path is set as the
 * element's Source and is not decoded.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Util;
using IxreVio.MobileCore.UserInterface.Droid.Renderers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ThumbnailImage), typeof(ThumbnailImageRenderer))]
namespace IxreVio.MobileCore.UserInterface.Droid.Renderers
{
	public class ThumbnailImageRenderer : ImageRenderer
	{
		public ThumbnailImageRenderer(Android.Content.Context context) : base(context) {}

		/// <summary>
		/// Returns the largest power of two that keeps both halved dimensions above the request,
		/// and returns 1 when the image is no larger than the request. Take a 4000×3000 image and a
		/// 500×500 request: the halves are 2000 and 1500. A sample size of 1 passes, and 2 gives
		/// 1000 and 750, which also passes. At 4 the height half drops to 375 and the loop stops,
		/// so 4 is returned and a 1000×750 bitmap is decoded.
		/// </summary>
		public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			float height = options.OutHeight;
			float width = options.OutWidth;
			double inSampleSize = 1D;

			if (height > reqHeight || width > reqWidth)
			{
				int halfHeight = (int)(height / 2);
				int halfWidth = (int)(width / 2);

				while ((halfHeight/inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth)
				{
					inSampleSize *= 2;
				}
			}

			return (int) inSampleSize;
		}

		public async Task<Bitmap> LoadScaledDownBitmapForDisplayAsync(Android.Content.Res.Resources res, string path, BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);
			// options must already hold the bounds from a bounds-only decode. Clearing the flag
			// makes this call decode the pixels.
			options.InJustDecodeBounds = false;

			return await BitmapFactory.DecodeFileAsync(path, options);
		}

		async Task<BitmapFactory.Options> _GetBitmapOptionsOfImageAsync(string path)
		{
			BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
			await BitmapFactory.DecodeFileAsync(path, options);

			return options;
		}

		protected override async void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			base.OnElementPropertyChanged(sender, eventArgs);

			if (eventArgs.PropertyName == VisualElement.WidthProperty.PropertyName)
			{
				mWidth = Convert.ToInt32(((ThumbnailImage)sender).Width);
				mImageCreated = false;
			}
			else if (eventArgs.PropertyName == VisualElement.HeightProperty.PropertyName)
			{
				mHeight = Convert.ToInt32(((ThumbnailImage)sender).Height);
				mImageCreated = false;
			}

			if (string.IsNullOrEmpty(mImagePath) == true && string.IsNullOrEmpty(((ThumbnailImage)sender).Path) == false)
			{
				mImagePath = ((ThumbnailImage) sender).Path;
			}

			if (mImageCreated == false
				&& string.IsNullOrEmpty(mImagePath) == false
				&& mHeight != 0
				&& mWidth != 0)
			{
				if (sender is ThumbnailImage imageView)
				{
					if (mImagePath == "PdfIcon.png")
					{
						imageView.Source = mImagePath;
					}
					else
					{
						string path = imageView.Path;
						BitmapFactory.Options options = await _GetBitmapOptionsOfImageAsync(path);
						Bitmap bitmap = await LoadScaledDownBitmapForDisplayAsync(Resources, path, options, mWidth, mHeight);
						Control.SetImageBitmap(bitmap);

						GC.Collect();
					}

					mImageCreated = true;
				}
			}
		}

		bool mImageCreated;
		int mHeight;
		int mWidth;
		string mImagePath;
	}
}
