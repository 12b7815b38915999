// Stand-in for Java.Interop (JniPeerMembers, JniType, references, argument values, TypeManager) over the stand-in Java VM.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Android.Runtime;
using Java.Interop.StandIn;

namespace Java.Interop
{
    public partial interface IJavaPeerable
    {
    }

    public partial struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    /// <summary>One JNI argument slot (jvalue): a union read by the method's signature.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    public partial struct JniArgumentValue
    {
        [FieldOffset(0)] internal bool z;
        [FieldOffset(0)] internal sbyte b;
        [FieldOffset(0)] internal char c;
        [FieldOffset(0)] internal short s;
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal long j;
        [FieldOffset(0)] internal float f;
        [FieldOffset(0)] internal double d;
        [FieldOffset(0)] internal IntPtr l;

        public JniArgumentValue(bool value) : this() { z = value; }
        public JniArgumentValue(sbyte value) : this() { b = value; }
        public JniArgumentValue(char value) : this() { c = value; }
        public JniArgumentValue(short value) : this() { s = value; }
        public JniArgumentValue(int value) : this() { i = value; }
        public JniArgumentValue(long value) : this() { j = value; }
        public JniArgumentValue(float value) : this() { f = value; }
        public JniArgumentValue(double value) : this() { d = value; }
        public JniArgumentValue(IntPtr value) : this() { l = value; }
    }

    /// <summary>A Java class as JNI sees it; PeerReference is a global reference to the class object.</summary>
    public sealed partial class JniType
    {
        internal JniType(string name)
        {
            Class = JavaVM.FindClass(name);
            PeerReference = new JniObjectReference(JavaVM.NewRef(Class));
        }

        internal JavaClass Class { get; }

        public JniObjectReference PeerReference { get; }

        public string Name => Class.Name;
    }

    /// <summary>
    /// The members of one bound Java class: calls go to that class's code in the VM. A virtual call from a
    /// managed subclass (self of another type than ManagedPeerType) runs the class's own code nonvirtually, so that
    /// base.X() in an override does not come back to the override.
    /// </summary>
    public partial class JniPeerMembers
    {
        JniType _JniPeerType;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
        }

        public string JniPeerTypeName { get; }

        public JniType JniPeerType => _JniPeerType ?? (_JniPeerType = new JniType(JniPeerTypeName));

        public Type ManagedPeerType { get; }

        public JniInstanceMethods InstanceMethods { get; }

        public JniStaticMethods StaticMethods { get; }

        static void Split(string encodedMember, out string name, out string sig)
        {
            int dot = encodedMember.IndexOf(".(", StringComparison.Ordinal);
            name = encodedMember.Substring(0, dot);
            sig = encodedMember.Substring(dot + 1);
        }

        public sealed unsafe partial class JniInstanceMethods
        {
            readonly JniPeerMembers _Members;

            internal JniInstanceMethods(JniPeerMembers members)
            {
                _Members = members;
            }

            /// <summary>Makes an instance of this Java class (its constructor runs here), even for a managed subclass.</summary>
            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                // declaringType is ignored, so this Java class is always the one created. In
                // Java.Interop the declaring type picks the Java type to instantiate, so a managed
                // subclass gets its own Java class.
                var instance = JavaVM.New(_Members.JniPeerType.Class, constructorSignature, JavaVM.Decode(constructorSignature, parameters));
                return new JniObjectReference(JavaVM.NewRef(instance));
            }

            public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
            {
                // The instance was made in StartCreateInstance, and SetHandle has bound self to it.
            }

            object Invoke(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters, bool nonvirtual)
            {
                Split(encodedMember, out var name, out var sig);
                var target = JavaVM.Deref(((IJavaObject)self).Handle);
                var args = JavaVM.Decode(sig, parameters);
                if (!nonvirtual && self.GetType() == _Members.ManagedPeerType)
                    return JavaVM.Call(target, name, sig, args);
                return JavaVM.CallNonvirtual(_Members.JniPeerType.Class, target, name, sig, args);
            }

            public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke(encodedMember, self, parameters, false);

            public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool)Invoke(encodedMember, self, parameters, false);

            public int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)Invoke(encodedMember, self, parameters, false);

            public long InvokeVirtualInt64Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (long)Invoke(encodedMember, self, parameters, false);

            public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => new JniObjectReference(JavaVM.NewRef(Invoke(encodedMember, self, parameters, false)));

            public void InvokeNonvirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke(encodedMember, self, parameters, true);

            public JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => new JniObjectReference(JavaVM.NewRef(Invoke(encodedMember, self, parameters, true)));
        }

        public sealed unsafe partial class JniStaticMethods
        {
            readonly JniPeerMembers _Members;

            internal JniStaticMethods(JniPeerMembers members)
            {
                _Members = members;
            }

            object Invoke(string encodedMember, JniArgumentValue* parameters)
            {
                Split(encodedMember, out var name, out var sig);
                return JavaVM.CallStatic(_Members.JniPeerType.Class, name, sig, JavaVM.Decode(sig, parameters));
            }

            public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => Invoke(encodedMember, parameters);

            public int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => (int)Invoke(encodedMember, parameters);

            public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => new JniObjectReference(JavaVM.NewRef(Invoke(encodedMember, parameters)));
        }
    }

    /// <summary>Java package to managed type lookups registered by bindings (their __TypeRegistrations).</summary>
    public static partial class TypeManager
    {
        static readonly List<KeyValuePair<string, Converter<string, Type>>> _Packages = new List<KeyValuePair<string, Converter<string, Type>>>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (_Packages)
            {
                for (int i = 0; i < packages.Length; i++)
                    _Packages.Add(new KeyValuePair<string, Converter<string, Type>>(packages[i], lookups[i]));
            }
        }

        /// <summary>Finds "javaType:Managed.Type, Assembly" in a mapping table and gives the managed part.</summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var m in mappings)
            {
                if (m.Length > javaType.Length && m[javaType.Length] == ':' && m.StartsWith(javaType, StringComparison.Ordinal))
                    return m.Substring(javaType.Length + 1);
            }
            return null;
        }

        internal static Type Lookup(string javaType)
        {
            lock (_Packages)
            {
                foreach (var p in _Packages)
                {
                    if (javaType.StartsWith(p.Key + "/", StringComparison.Ordinal))
                    {
                        var t = p.Value(javaType);
                        if (t != null)
                            return t;
                    }
                }
            }
            return null;
        }
    }
}

namespace Java.Interop
{
    /// <summary>Joins a binding's listener implementor to the events of its owner, as the generated events call it.</summary>
    public static partial class EventHelper
    {
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator, Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            var impl = implementor?.Target as TImplementor;
            if (impl == null)
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty, Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            var impl = implementor?.Target as TImplementor;
            if (impl == null)
                return;
            remove(impl);
            if (empty(impl))
            {
                // Mono.Android also disposes the implementor at this point, while this stub only
                // clears the weak reference and leaves the implementor undisposed.
                unsetListener(impl);
                implementor = null;
            }
        }
    }
}
