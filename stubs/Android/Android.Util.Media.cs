// Stands in for Android.Util (DisplayMetrics, TypedValue) and Android.Media (MediaPlayer, AudioManager). There is no
// speaker: a prepared player plays its file in no time, then reports completion.
using System;
using Java.IO;

namespace Android.Util
{
	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density;
	}

	public static class TypedValue
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			return unit == ComplexUnitType.Px ? value : value * metrics.Density;
		}
	}
}

namespace Android.Media
{
	public enum Stream
	{
		Music = 3
	}

	[Flags]
	public enum VolumeNotificationFlags
	{
		ShowUi = 1,
		PlaySound = 4
	}

	public class AudioManager : Java.Lang.Object
	{
		public int GetStreamMaxVolume(Stream streamType)
		{
			return 15;
		}

		// No speaker, so no volume to keep.
		public void SetStreamVolume(Stream streamType, int index, VolumeNotificationFlags flags)
		{
		}
	}

	public class MediaPlayer : Java.Lang.Object
	{
		FileDescriptor mSource;

		public event EventHandler Prepared;

		public event EventHandler Completion;

		public void SetDataSource(FileDescriptor fd, long offset, long length)
		{
			mSource = fd;
		}

		public void Prepare()
		{
			if (mSource == null || !System.IO.File.Exists(mSource.Path))
				throw new InvalidOperationException("No data source");
			Prepared?.Invoke(this, EventArgs.Empty);
		}

		public void Start()
		{
			Completion?.Invoke(this, EventArgs.Empty);
		}

		public void Release()
		{
			mSource = null;
		}
	}
}
