// Stands in for the Android.Widget views the code makes or finds (text views, buttons, a switch, images, layouts,
// a number picker, a search view) and ArrayAdapter. They keep their state for a host to read; nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1
	}

	public class TextView : View
	{
		public TextView(Context context) : base(context)
		{
		}

		/// <summary>
		/// Starts as null, while Android's text starts empty.
		/// </summary>
		public string Text { get; set; }

		public string Hint { get; set; }

		public Color TextColor { get; private set; } = Color.Black;

		public void SetTextColor(Color color)
		{
			TextColor = color;
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context)
		{
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
		}
	}

	public class Switch : Button
	{
		public Switch(Context context) : base(context)
		{
		}

		public string TextOn { get; set; }

		public string TextOff { get; set; }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public Bitmap Bitmap { get; private set; }

		/// <summary>
		/// Ignores the scale type, while Android keeps it for drawing.
		/// </summary>
		public void SetScaleType(ScaleType scaleType)
		{
		}

		public void SetImageBitmap(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public enum ScaleType
		{
			FitXy,
			FitCenter
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}

		public Orientation Orientation { get; set; }

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height)
			{
			}
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context)
		{
		}
	}

	public class NumberPicker : LinearLayout
	{
		int mValue;
		string[] mDisplayedValues;

		public NumberPicker(Context context) : base(context)
		{
		}

		/// <summary>
		/// Setting a bound here leaves Value where it is, while Android moves Value into the new
		/// range.
		/// </summary>
		public int MinValue { get; set; }

		public int MaxValue { get; set; }

		public bool WrapSelectorWheel { get; set; } = true;

		// Kept within MinValue..MaxValue, as on Android.
		public int Value
		{
			get => mValue;
			set => mValue = Math.Max(MinValue, Math.Min(MaxValue, value));
		}

		public void SetDisplayedValues(string[] displayedValues)
		{
			mDisplayedValues = displayedValues;
		}

		public string[] GetDisplayedValues()
		{
			return mDisplayedValues;
		}
	}

	public class SearchView : LinearLayout
	{
		public SearchView(Context context) : base(context)
		{
			AddView(new ImageView(context) { Id = context.Resources.GetIdentifier("android:id/search_mag_icon", null, null) });
		}

		public bool Iconified { get; set; } = true;

		public bool IconifiedByDefault { get; private set; } = true;

		public void SetIconifiedByDefault(bool iconified)
		{
			IconifiedByDefault = iconified;
		}
	}

	public interface IListAdapter
	{
		int Count { get; }

		object GetItem(int position);
	}

	public class ArrayAdapter<T> : Java.Lang.Object, IListAdapter
	{
		readonly IList<T> mObjects;

		/// <summary>
		/// The context and layout id are ignored, and only the items are kept.
		/// </summary>
		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			mObjects = objects;
		}

		public int Count => mObjects.Count;

		public object GetItem(int position)
		{
			return mObjects[position];
		}
	}
}
