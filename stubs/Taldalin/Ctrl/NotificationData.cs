// Stand-in for the Java beans com.taldalin.ctrl.notification.NotificationData and NotificationActions (Serializable; plain fields).
using System.Collections.Generic;
using Java.Interop.StandIn;

namespace Taldalin.Ctrl.Notification
{
    [JavaClass("com/taldalin/ctrl/notification/NotificationData", "java/io/Serializable")]
    public class NotificationData
    {
        List<object> actionsList;
        string appID, groupKey, packageName, tag, tickerText;
        int msgId;
        long when;
        string[] textList;

        public List<object> getActionsList() => actionsList;
        public void setActionsList(List<object> value) => actionsList = value;
        public string getAppID() => appID;
        public void setAppID(string value) => appID = value;
        public string getGroupKey() => groupKey;
        public void setGroupKey(string value) => groupKey = value;
        public int getMsgId() => msgId;
        public void setMsgId(int value) => msgId = value;
        public string getPackageName() => packageName;
        public void setPackageName(string value) => packageName = value;
        public string getTag() => tag;
        public void setTag(string value) => tag = value;
        public string getTickerText() => tickerText;
        public void setTickerText(string value) => tickerText = value;
        public long getWhen() => when;
        public void setWhen(long value) => when = value;
        public string[] getTextList() => textList;
        public void setTextList(string[] value) => textList = value;
    }

    [JavaClass("com/taldalin/ctrl/notification/NotificationActions", "java/io/Serializable")]
    public class NotificationActions
    {
        string actionId, actionTitle;
        object actionIntent;

        public string getActionId() => actionId;
        public void setActionId(string value) => actionId = value;
        public string getActionTitle() => actionTitle;
        public void setActionTitle(string value) => actionTitle = value;
        public object getActionIntent() => actionIntent;
        public void setActionIntent(object value) => actionIntent = value;
    }
}
