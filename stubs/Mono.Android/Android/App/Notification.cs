// Stand-in for Android.App's notifications: Notification (built by its Builder), channels and the NotificationManager (kept for the phone, not drawn).
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public partial class Notification : Java.Lang.Object
    {
        public string ChannelId { get; private set; }

        public string Title { get; private set; }

        public bool Ongoing { get; private set; }

        public partial class Builder : Java.Lang.Object
        {
            readonly Notification _Notification = new Notification();

            public Builder(Context context, string channelId)
            {
                _Notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                _Notification.Title = title;
                return this;
            }

            /// <summary>
            /// The icon is ignored in this stub; Android stores it on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetOngoing(bool ongoing)
            {
                _Notification.Ongoing = ongoing;
                return this;
            }

            public Notification Build() => _Notification;
        }
    }

    public partial class NotificationChannel : Java.Lang.Object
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
    }

    public enum NotificationImportance
    {
        Unspecified = -1000,
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> _Channels = new Dictionary<string, NotificationChannel>();

        internal NotificationManager()
        {
        }

        public void CreateNotificationChannel(NotificationChannel channel) => _Channels[channel.Id] = channel;

    }
}
