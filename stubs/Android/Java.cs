// Stands in for Java.Lang.Object (the base of the Android types, disposable) and Java.IO.FileDescriptor.
using System;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}

namespace Java.IO
{
	public class FileDescriptor : Java.Lang.Object
	{
		public FileDescriptor(string path)
		{
			Path = path;
		}

		// Stand-in: the file the descriptor is open on.
		public string Path { get; }
	}
}
