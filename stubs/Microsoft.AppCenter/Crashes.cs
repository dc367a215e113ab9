// Stand-in for the Microsoft.AppCenter.Crashes package: instead of sending reports to the App Center
// service, unhandled exceptions and tracked errors are appended to crashes.log in the device's data
// folder, and the crash that ended the previous session is read back from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Crashes
{
	public static class Crashes
	{
		#region Member Variables
		private const string RECORD = "=== ";
		private static readonly object mLock = new object();
		private static DateTimeOffset mAppStartTime;
		private static ErrorReport mLastSessionCrashReport;
		#endregion

		#region Public Methods
		public static Task<ErrorReport> GetLastSessionCrashReportAsync() => Task.FromResult(mLastSessionCrashReport);

		public static void TrackError(Exception exception, IDictionary<string, string> properties = null,
			params ErrorAttachmentLog[] attachments)
		{
			var body = (properties ?? new Dictionary<string, string>()).Select(p => $"{p.Key}: {p.Value}")
				.Concat((attachments ?? new ErrorAttachmentLog[0]).Where(a => a != null).Select(a => $"[{a.FileName}]\n{a.Text}"))
				.Append(exception?.ToString());
			_Append("error", string.Join("\n", body));
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Runs when the app first touches App Center: reads the previous session's crash (the log's
		/// last record, if it is one), marks this session's start and records unhandled exceptions.
		/// </summary>
		[ModuleInitializer]
		internal static void _Start()
		{
			mAppStartTime = DateTimeOffset.Now;
			mLastSessionCrashReport = _ReadLastCrash();
			_Append("start", null);
			AppDomain.CurrentDomain.UnhandledException += (sender, args) => _Append("crash", args.ExceptionObject?.ToString());
		}

		private static string _LogPath() => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "crashes.log");

		private static void _Append(string kind, string body)
		{
			lock (mLock)
			{
				File.AppendAllText(_LogPath(), $"{RECORD}{kind} {DateTimeOffset.Now:o} id={Guid.NewGuid()} start={mAppStartTime:o} user={AppCenter.UserId}\n"
					+ (body == null ? string.Empty : body + "\n"));
			}
		}

		private static ErrorReport _ReadLastCrash()
		{
			if (!File.Exists(_LogPath()))
			{
				return null;
			}
			var lines = File.ReadAllLines(_LogPath());
			var last = Array.FindLastIndex(lines, line => line.StartsWith(RECORD));
			var fields = last < 0 ? null : lines[last].Substring(RECORD.Length).Split(' ');
			if (fields == null || fields.Length < 4 || fields[0] != "crash")
			{
				return null;
			}
			return new ErrorReport(DateTimeOffset.Parse(fields[1]), DateTimeOffset.Parse(fields[3].Substring("start=".Length)),
				fields[2].Substring("id=".Length), string.Join("\n", lines.Skip(last + 1)));
		}
		#endregion
	}

	public class ErrorReport
	{
		internal ErrorReport(DateTimeOffset appErrorTime, DateTimeOffset appStartTime, string id, string stackTrace)
		{
			AppErrorTime = appErrorTime;
			AppStartTime = appStartTime;
			Id = id;
			StackTrace = stackTrace;
		}

		public DateTimeOffset AppErrorTime { get; }
		public DateTimeOffset AppStartTime { get; }
		public string Id { get; }
		public string StackTrace { get; }
	}

	public class ErrorAttachmentLog
	{
		internal string Text { get; private set; }
		internal string FileName { get; private set; }

		public static ErrorAttachmentLog AttachmentWithText(string text, string fileName)
			=> new ErrorAttachmentLog { Text = text, FileName = fileName };
	}
}
