// Stand-in for Android.Content.ComponentName: names an activity or service class.
using System;

namespace Android.Content
{
    public partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        /// <summary>
        /// A null context gives a null package here, while Android throws.
        /// </summary>
        public ComponentName(Context context, Type type)
            : this(context?.PackageName, type.FullName)
        {
            Type = type;
        }

        public string PackageName { get; }

        public string ClassName { get; }

        internal Type Type { get; }

    }
}
