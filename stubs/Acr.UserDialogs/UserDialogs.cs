// Stand-in for the Acr.UserDialogs package: the only dialog the app asks it for is the loading box
// (ShowLoading/HideLoading/Loading), which is kept on DialogBoard for the device stand-in to print.
using System;

namespace Acr.UserDialogs
{
	public interface IUserDialogs
	{
		void ShowLoading(string title);
		void HideLoading();
		IDisposable Loading(string title);
	}

	public class UserDialogs : IUserDialogs
	{
		public static IUserDialogs Instance { get; } = new UserDialogs();

		public void ShowLoading(string title) => DialogBoard._SetLoading(title ?? string.Empty);

		public void HideLoading() => DialogBoard._SetLoading(null);

		/// <summary>Shows the loading box until the returned object is disposed.</summary>
		public IDisposable Loading(string title)
		{
			ShowLoading(title);
			return new LoadingBox();
		}

		private sealed class LoadingBox : IDisposable
		{
			public void Dispose() => DialogBoard._SetLoading(null);
		}
	}

	/// <summary>What the dialogs show now: the loading box's text, or null while none is up.</summary>
	public static class DialogBoard
	{
		public static string LoadingText { get; private set; }

		/// <summary>Raised (on the caller's thread) whenever the board changes.</summary>
		public static event EventHandler Changed;

		internal static void _SetLoading(string text)
		{
			LoadingText = text;
			Changed?.Invoke(null, EventArgs.Empty);
		}
	}
}
