// Stand-in for Android.Views.LayoutInflater: builds views from the app's Resources/layout/NAME.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public partial class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static Dictionary<string, Type> _ViewTypes;

        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var table = Host.AppHost.Table;
            var path = table?.GetLayoutPath(resource);
            if (path == null || !File.Exists(path))
            {
                throw new InflateException("Layout resource #0x" + resource.ToString("x") + " (" + (table?.GetName(resource) ?? "unknown") + ") not found: " + path);
            }
            var element = XDocument.Load(path).Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                InflateChildren(element, root);
                return root;
            }
            var attrs = new Host.XmlAttributeSet(element);
            var view = CreateView(element, attrs);
            ViewGroup.LayoutParams lp = root?.GenerateLayoutParams(attrs);
            if (lp != null && !attachToRoot)
            {
                view.LayoutParameters = lp;
            }
            InflateChildren(element, view as ViewGroup);
            if (root != null && attachToRoot)
            {
                root.AddView(view, lp);
                return root;
            }
            return view;
        }

        void InflateChildren(XElement parentElement, ViewGroup parent)
        {
            foreach (var element in parentElement.Elements())
            {
                string name = element.Name.LocalName;
                // These are skipped, so no focus is requested and no tag set, both of which
                // Android's inflater does.
                if (name == "requestFocus" || name == "tag")
                {
                    continue;
                }
                if (parent == null)
                {
                    throw new InflateException("<" + name + "> inside <" + parentElement.Name.LocalName + ">, which is not a ViewGroup");
                }
                if (name == "include")
                {
                    Include(element, parent);
                    continue;
                }
                var attrs = new Host.XmlAttributeSet(element);
                var view = CreateView(element, attrs);
                var lp = parent.GenerateLayoutParams(attrs);
                InflateChildren(element, view as ViewGroup);
                parent.AddView(view, lp);
            }
        }

        void Include(XElement element, ViewGroup parent)
        {
            var layout = (string)element.Attribute("layout");
            int id = Host.AppHost.Table.GetIdentifier(layout, "layout");
            // Id and visibility carry over only when the include adds exactly one view, and unlike
            // Android the include's layout_* attributes don't replace the included root's layout
            // params.
            int count = parent.ChildCount;
            Inflate(id, parent, true);
            var included = (string)element.Attribute(AndroidNs + "id");
            if (included != null && parent.ChildCount == count + 1)
            {
                parent.GetChildAt(count).Id = Host.AppHost.Table.GetOrAddId(included);
            }
            var visibility = (string)element.Attribute(AndroidNs + "visibility");
            if (visibility != null && parent.ChildCount == count + 1)
            {
                parent.GetChildAt(count).Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            }
        }

        View CreateView(XElement element, IAttributeSet attrs)
        {
            string name = element.Name.LocalName;
            if (name == "view")
            {
                name = (string)element.Attribute("class");
            }
            var type = FindViewType(name) ?? throw new InflateException("Binary XML: Error inflating class " + name);
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            View view;
            try
            {
                // A view lacking a (Context, IAttributeSet) constructor is still built through its
                // (Context) one, where Android fails to inflate it.
                view = ctor != null ? (View)ctor.Invoke(new object[] { Context, attrs }) : (View)Activator.CreateInstance(type, Context);
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException("Binary XML: Error inflating class " + name, e.InnerException);
            }
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.Id = Host.AppHost.Table.GetOrAddId(id);
            }
            return view;
        }

        /// <summary>Simple names are Android.Widget/Android.Views/Android.Webkit classes; dotted names match a .NET class by full name, ignoring case (Java package names included).</summary>
        static Type FindViewType(string name)
        {
            if (_ViewTypes == null)
            {
                var types = new Dictionary<string, Type>();
                // The table is built once, at the first lookup, so view classes in assemblies
                // loaded later are never found.
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Concat(new[] { Host.AppHost.AppAssembly }).Where(a => a != null).Distinct())
                {
                    Type[] all;
                    try
                    {
                        all = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        all = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (var t in all.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.FullName != null))
                    {
                        types[t.FullName.Replace('+', '.').ToLowerInvariant()] = t;
                    }
                }
                _ViewTypes = types;
            }
            string key = name.ToLowerInvariant();
            string[] candidates = key.Contains('.')
                ? new[] { key, key.StartsWith("com.") ? key.Substring(4) : key }
                : new[] { "android.widget." + key, "android.views." + key, "android.webkit." + key };
            foreach (var candidate in candidates)
            {
                if (_ViewTypes.TryGetValue(candidate, out var type))
                {
                    return type;
                }
            }
            return null;
        }
    }

    public partial class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message)
            : base(message)
        {
        }

        public InflateException(string message, Exception inner)
            : base(message + ": " + inner?.Message)
        {
            InnerCause = inner;
        }

        public Exception InnerCause { get; }
    }
}
