// Stand-in for the Java class com.taldalin.ctrl.notification.NotificationController: phone events to the watch, the watch's notification events to the listener.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Java.Interop.StandIn;
using Taldalin.Wearable;

namespace Taldalin.Ctrl.Notification
{
    /// <summary>
    /// Sends under the tag "notification": post (a notification), delete, sms, call, missedcallread, lowbattery,
    /// actionresult. Hears from the watch: deleted, action, blocklist, clearall, each passed to the static listener.
    /// Beans are read through virtual Java calls, so a managed subclass's overrides are what goes out.
    /// </summary>
    [JavaClass("com/taldalin/ctrl/notification/NotificationController")]
    public sealed class NotificationController : Controller
    {
        const string S = "Ljava/lang/String;";
        static NotificationController _Instance;
        static object _Listener;
        static int _LastMessageId;

        NotificationController() : base("notification")
        {
        }

        public static NotificationController getInstance(Context context) => LazyInitializer.EnsureInitialized(ref _Instance, () => new NotificationController());

        public static object getListener() => _Listener;

        public static void setListener(object listener) => _Listener = listener;

        public static int genMessageId() => Interlocked.Increment(ref _LastMessageId);

        public void sendNotfications(NotificationData data)
        {
            if (data == null)
                return;
            int id = (int)JavaVM.Call(data, "getMsgId", "()I");
            if (id == 0)
            {
                id = genMessageId();
                JavaVM.Call(data, "setMsgId", "(I)V", id);
            }
            var actions = new List<string>();
            foreach (var a in (JavaVM.Call(data, "getActionsList", "()Ljava/util/ArrayList;") as List<object>) ?? new List<object>())
            {
                actions.Add((string)JavaVM.Call(a, "getActionId", "()" + S));
                actions.Add((string)JavaVM.Call(a, "getActionTitle", "()" + S));
            }
            Send("post", id.ToString(),
                (string)JavaVM.Call(data, "getAppID", "()" + S),
                (string)JavaVM.Call(data, "getPackageName", "()" + S),
                (string)JavaVM.Call(data, "getGroupKey", "()" + S),
                (string)JavaVM.Call(data, "getTag", "()" + S),
                (string)JavaVM.Call(data, "getTickerText", "()" + S),
                ((long)JavaVM.Call(data, "getWhen", "()J")).ToString(),
                Dogp.List((string[])JavaVM.Call(data, "getTextList", "()[" + S)),
                Dogp.List(actions));
        }

        /// <summary>The quick form: the texts are textList, else the title and content.</summary>
        public void sendNotfications(string packageName, object title, object content, long when, string[] textList)
        {
            var texts = textList != null && textList.Length > 0 ? textList : new[] { title?.ToString(), content?.ToString() }.Where(t => t != null).ToArray();
            Send("post", genMessageId().ToString(), packageName, packageName, null, null, content?.ToString() ?? title?.ToString(), when.ToString(), Dogp.List(texts), Dogp.List(new string[0]));
        }

        public void sendDelNotfications(int msgId) => Send("delete", msgId.ToString());

        public void sendSmsMessage(string sender, string body) => Send("sms", sender, body);

        public void sendCallMessage(string number, string name, string text, int kind) => Send("call", number, name, text, kind.ToString());

        public void sendReadMissedCallData() => Send("missedcallread");

        public void sendLowBatteryMessage(string a, string b, string c, string d) => Send("lowbattery", a, b, c, d);

        public void sendActionOperateResult(int msgId, bool ok) => Send("actionresult", msgId.ToString(), ok ? "1" : "0");

        internal override void OnReceive(string[] fields)
        {
            var listener = _Listener;
            if (listener == null)
                return;
            switch (fields[0])
            {
                case "deleted":
                    JavaVM.Call(listener, "notifyNotificationDeleted", "(" + S + ")V", fields[1]);
                    break;
                case "action":
                    JavaVM.Call(listener, "notifyNotificationActionOperate", "(" + S + S + ")V", fields[1], fields[2]);
                    break;
                case "blocklist":
                    JavaVM.Call(listener, "notifyBlockListChanged", "(" + S + ")V", fields[1]);
                    break;
                case "clearall":
                    JavaVM.Call(listener, "clearAllNotificationData", "()V");
                    break;
            }
        }
    }
}
