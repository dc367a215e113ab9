// Stands in for Android.App.Service, the [Service] attribute, notifications (Notification, NotificationChannel,
// NotificationManager) and AndroidX.Core.App.NotificationCompat. A started service runs in this process; its
// notification is kept, not shown.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public abstract class Service : Context
	{
		// Stand-in: the notification given to StartForeground.
		public Notification ForegroundNotification { get; private set; }

		public abstract IBinder OnBind(Intent intent);

		public virtual void OnCreate()
		{
		}

		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			return StartCommandResult.Sticky;
		}

		public virtual void OnDestroy()
		{
		}

		/// <summary>
		/// Only keeps the notification, while Android also posts it and makes the service a
		/// foreground one.
		/// </summary>
		public void StartForeground(int id, Notification notification)
		{
			ForegroundNotification = notification;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	public enum StartCommandResult
	{
		NotSticky = 2,
		Sticky = 1
	}

	[Flags]
	public enum StartCommandFlags
	{
		Redelivery = 1,
		Retry = 2
	}

	public enum NotificationImportance
	{
		Default = 3
	}

	public enum NotificationVisibility
	{
		Private = 0
	}

	public class Notification : Java.Lang.Object
	{
		public string ChannelId { get; set; }
		public string ContentTitle { get; set; }
		public string ContentText { get; set; }
		public int SmallIcon { get; set; }
		public bool Ongoing { get; set; }
	}

	public class NotificationChannel : Java.Lang.Object
	{
		public NotificationChannel(string id, string name, NotificationImportance importance)
		{
			Id = id;
			Name = name;
			Importance = importance;
		}

		public string Id { get; }
		public string Name { get; }
		public NotificationImportance Importance { get; }
		public NotificationVisibility LockscreenVisibility { get; set; }
	}

	public class NotificationManager : Java.Lang.Object
	{
		readonly Dictionary<string, NotificationChannel> mChannels = new Dictionary<string, NotificationChannel>();

		internal static NotificationManager Default { get; } = new NotificationManager();

		/// <summary>
		/// Android updates the name of a channel whose id exists already, while this stub leaves it
		/// as it was.
		/// </summary>
		public void CreateNotificationChannel(NotificationChannel channel)
		{
			// An id that exists already keeps its channel.
			mChannels.TryAdd(channel.Id, channel);
		}
	}
}

namespace AndroidX.Core.App
{
	using Android.App;

	public static class NotificationCompat
	{
		public class Builder : Java.Lang.Object
		{
			readonly Notification mNotification;

			public Builder(Context context, string channelId)
			{
				mNotification = new Notification { ChannelId = channelId };
			}

			public Builder SetContentTitle(string title)
			{
				mNotification.ContentTitle = title;
				return this;
			}

			public Builder SetContentText(string text)
			{
				mNotification.ContentText = text;
				return this;
			}

			public Builder SetSmallIcon(int icon)
			{
				mNotification.SmallIcon = icon;
				return this;
			}

			public Builder SetOngoing(bool ongoing)
			{
				mNotification.Ongoing = ongoing;
				return this;
			}

			/// <summary>
			/// Returns the one notification this builder fills in, not a new one on each call as on
			/// Android.
			/// </summary>
			public Notification Build()
			{
				return mNotification;
			}
		}
	}
}
