// Stands in for Android.Views (View, ViewGroup, ViewStates, DescendantFocusability). A view keeps its state; nothing
// is drawn. A host taps a view with CallOnClick.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	public enum DescendantFocusability
	{
		BeforeDescendants,
		AfterDescendants,
		BlockDescendants
	}

	public class View : Java.Lang.Object
	{
		public View(Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public Resources Resources => Context.Resources;

		public int Id { get; set; }

		public ViewStates Visibility { get; set; }

		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public bool Clickable { get; set; }

		public bool HorizontalScrollBarEnabled { get; set; } = true;

		public bool VerticalScrollBarEnabled { get; set; } = true;

		public Drawable Background { get; private set; }

		public Color? BackgroundColor { get; private set; }

		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }

		public event EventHandler Click;

		public bool CallOnClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
			return Click != null;
		}

		public void SetBackground(Drawable background)
		{
			Background = background;
		}

		/// <summary>
		/// Kept apart from Background, which stays as it was, while Android replaces the background
		/// with a color drawable.
		/// </summary>
		public void SetBackgroundColor(Color color)
		{
			BackgroundColor = color;
		}

		public void SetPadding(int left, int top, int right, int bottom)
		{
			PaddingLeft = left;
			PaddingTop = top;
			PaddingRight = right;
			PaddingBottom = bottom;
		}

		public virtual View FindViewById(int id)
		{
			return Id == id ? this : null;
		}

		public T FindViewById<T>(int id) where T : View
		{
			return FindViewById(id) as T;
		}
	}

	public class ViewGroup : View
	{
		readonly List<View> mChildren = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public DescendantFocusability DescendantFocusability { get; set; }

		public int ChildCount => mChildren.Count;

		public View GetChildAt(int index)
		{
			return mChildren[index];
		}

		/// <summary>
		/// There is no parent check here, so a view can be added twice, while Android throws for a
		/// child that already has a parent.
		/// </summary>
		public void AddView(View child)
		{
			mChildren.Add(child);
		}

		public void RemoveView(View view)
		{
			mChildren.Remove(view);
		}

		public override View FindViewById(int id)
		{
			View found = base.FindViewById(id);
			for (int i = 0; found == null && i < mChildren.Count; i++)
				found = mChildren[i].FindViewById(id);
			return found;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width;
			public int Height;
		}
	}
}
