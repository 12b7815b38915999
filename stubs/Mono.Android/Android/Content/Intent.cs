// Stand-in for Android.Content.Intent: which activity or service to start, with extras and flags.
using System;
using Android.OS;

namespace Android.Content
{
    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        Bundle _Extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Type = o.Type;
            Flags = o.Flags;
            Component = o.Component;
            if (o._Extras != null)
            {
                _Extras = new Bundle(o._Extras);
            }
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public ComponentName Component { get; set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        Intent Put(string name, object value)
        {
            Bag._Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtra(string name, Intent value) => Put(name, value);

        Bundle Bag => _Extras ?? (_Extras = new Bundle());

        object Get(string name) => _Extras != null && _Extras._Values.TryGetValue(name, out var v) ? v : null;

        public string GetStringExtra(string name) => Get(name) as string;

        public bool GetBooleanExtra(string name, bool defaultValue) => Get(name) is bool v ? v : defaultValue;

        public static Intent CreateChooser(Intent target, string title)
        {
            // Unlike Android, which copies the target's URI-grant flags to the chooser, the
            // chooser here starts with no flags.
            return new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        }

    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        NoUserAction = 0x40000,
        NoAnimation = 0x10000,
        ClearTask = 0x8000,
        TaskOnHome = 0x4000,
        RetainInRecents = 0x2000,
        NewDocument = 0x80000,
        ClearWhenTaskReset = 0x80000,
        ReorderToFront = 0x20000,
        PreviousIsTop = 0x1000000,
        ExcludeFromRecents = 0x800000,
        BroughtToFront = 0x400000,
        ResetTaskIfNeeded = 0x200000,
        LaunchedFromHistory = 0x100000,
        MultipleTask = 0x8000000,
        ClearTop = 0x4000000,
        ForwardResult = 0x2000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
        NoHistory = 0x40000000
    }
}
