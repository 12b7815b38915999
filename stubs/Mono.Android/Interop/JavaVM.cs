// Stand-in for the Java VM behind JNI: references, Java classes, managed peers and method dispatch, in one process.
// A "Java object" here is any object the VM holds: a C# string (java.lang.String), a boxed bool (java.lang.Boolean),
// a string[] (String[]), List<object> (java.util.ArrayList), HashSet<object>, SortedSet<object> (TreeSet), an instance
// of a class marked [JavaClass] (the Java side of a Java library, e.g. stubs/Taldalin), a JavaAcw (the Java half made
// for a managed class through JNIEnv.StartCreateInstance) or a Java.Lang.Object that has no Java half of its own
// (platform stand-ins, managed listeners): such an object is its own Java side.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Runtime;

namespace Java.Interop.StandIn
{
    /// <summary>
    /// Marks a C# class as the code of a Java class (name in JNI form, e.g. "com/example/Foo"); its methods carry
    /// the Java method names. The superclass is the nearest C# base class with this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(string name, params string[] interfaces)
        {
            Name = name;
            Interfaces = interfaces ?? new string[0];
        }

        public string Name { get; }

        public string[] Interfaces { get; }
    }

    /// <summary>
    /// A Java class: its JNI name, superclass, interface names, and the C# type holding its code (null when the
    /// class is only known by name, or is made from a managed type).
    /// </summary>
    public sealed partial class JavaClass
    {
        internal JavaClass(string name, JavaClass super, IEnumerable<string> interfaces, Type code)
        {
            Name = name;
            Super = super;
            Interfaces = new HashSet<string>(interfaces ?? Enumerable.Empty<string>());
            Code = code;
        }

        public string Name { get; }

        public JavaClass Super { get; }

        public HashSet<string> Interfaces { get; }

        public Type Code { get; }

        public bool IsAssignableTo(JavaClass other)
        {
            // Only the superclass chain and the interface names each class lists for itself are
            // walked, and they are compared by name. An interface that a listed interface extends
            // does not count here, unlike Java, where assignability follows superinterfaces too.
            for (var c = this; c != null; c = c.Super)
            {
                if (c.Name == other.Name || c.Interfaces.Contains(other.Name))
                    return true;
            }
            return false;
        }

        public override string ToString() => Name;
    }

    /// <summary>
    /// The Java half of a managed object made through JNIEnv.StartCreateInstance (an Android callable wrapper);
    /// its class comes from the managed peer bound to it.
    /// </summary>
    public sealed class JavaAcw
    {
        internal JavaAcw(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; }
    }

    sealed class JavaMethodId
    {
        public string Name;
        public string Signature;
    }

    public static partial class JavaVM
    {
        static readonly object _Lock = new object();
        static long _LastHandle;
        static readonly Dictionary<IntPtr, object> _Refs = new Dictionary<IntPtr, object>();
        static readonly ConditionalWeakTable<object, Java.Lang.Object> _Peers = new ConditionalWeakTable<object, Java.Lang.Object>();
        static readonly Dictionary<string, JavaClass> _Classes = new Dictionary<string, JavaClass>();
        static readonly Dictionary<Type, JavaClass> _ManagedClasses = new Dictionary<Type, JavaClass>();
        static readonly Dictionary<string, List<Type>> _ManagedTypes = new Dictionary<string, List<Type>>();
        static readonly HashSet<Assembly> _Scanned = new HashSet<Assembly>();
        static readonly Dictionary<string, object> _Dispatch = new Dictionary<string, object>();

        static JavaVM()
        {
            var obj = Define("java/lang/Object", null);
            Define("java/lang/Class", obj);
            Define("java/lang/String", obj, "java/lang/CharSequence", "java/io/Serializable");
            Define("java/lang/Boolean", obj, "java/io/Serializable");
            Define("[Ljava/lang/String;", obj);
            Define("java/util/ArrayList", obj, "java/util/List", "java/util/Collection");
            Define("java/util/HashSet", obj, "java/util/Set", "java/util/Collection");
            Define("java/util/TreeSet", obj, "java/util/SortedSet", "java/util/Set", "java/util/Collection");
            AppDomain.CurrentDomain.AssemblyLoad += (s, e) => { lock (_Lock) _Dirty = true; };
        }

        static bool _Dirty = true;

        static JavaClass Define(string name, JavaClass super, params string[] interfaces)
        {
            var c = new JavaClass(name, super, interfaces, null);
            _Classes[name] = c;
            return c;
        }

        // ---- references ----

        internal static IntPtr NextHandle() => new IntPtr(Interlocked.Increment(ref _LastHandle));

        /// <summary>A new reference to a Java object (null gives IntPtr.Zero); it lives until DeleteRef.</summary>
        public static IntPtr NewRef(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            // Each handle made here stays valid until DeleteRef is called for it. JNI local
            // references are different: the VM frees them when the native method returns.
            var h = NextHandle();
            lock (_Lock)
                _Refs[h] = value;
            return h;
        }

        /// <summary>Enters a managed object's own handle, weakly: the object is its own Java side.</summary>
        internal static void Publish(IntPtr handle, Java.Lang.Object self)
        {
            lock (_Lock)
            {
                _Refs[handle] = new WeakReference(self);
                // Now and then, drop the entries of collected objects.
                if (++_Published % 4096 == 0)
                {
                    foreach (var dead in _Refs.Where(r => r.Value is WeakReference w && !w.IsAlive).Select(r => r.Key).ToList())
                        _Refs.Remove(dead);
                }
            }
        }

        static int _Published;

        public static object Deref(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            object v;
            lock (_Lock)
            {
                // An unknown or deleted handle throws an InvalidOperationException here. Android's
                // JNI under CheckJNI aborts the process on such a reference instead.
                if (!_Refs.TryGetValue(handle, out v))
                    throw new InvalidOperationException($"JNI ERROR: 0x{handle.ToInt64():x} is not a valid JNI reference (deleted or never made)");
            }
            if (v is WeakReference w)
                return w.Target ?? throw new InvalidOperationException($"JNI ERROR: 0x{handle.ToInt64():x} refers to a collected object");
            return v;
        }

        public static void DeleteRef(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return;
            lock (_Lock)
                _Refs.Remove(handle);
        }

        internal static int RefCount
        {
            get { lock (_Lock) return _Refs.Count; }
        }

        // ---- peers ----

        /// <summary>The managed peer of a Java object: itself for a Java.Lang.Object, else the bound wrapper or null.</summary>
        public static Java.Lang.Object PeerOf(object javaObject)
        {
            if (javaObject == null)
                return null;
            if (javaObject is Java.Lang.Object o)
                return o;
            lock (_Lock)
                return _Peers.TryGetValue(javaObject, out var p) ? p : null;
        }

        internal static void Bind(object javaObject, Java.Lang.Object peer)
        {
            if (javaObject == null || javaObject is Java.Lang.Object)
                return;
            lock (_Lock)
            {
                if (!_Peers.TryGetValue(javaObject, out _))
                    _Peers.Add(javaObject, peer);
            }
        }

        internal static void Unbind(object javaObject, Java.Lang.Object peer)
        {
            if (javaObject == null || javaObject is Java.Lang.Object)
                return;
            lock (_Lock)
            {
                if (_Peers.TryGetValue(javaObject, out var p) && p == peer)
                    _Peers.Remove(javaObject);
            }
        }

        public static object ToJava(IJavaObject value) => value == null ? null : Deref(value.Handle);

        public static T ToManaged<T>(object javaObject) where T : class
        {
            if (javaObject == null)
                return null;
            return (T)GetObject(NewRef(javaObject), JniHandleOwnership.TransferLocalRef, typeof(T));
        }

        /// <summary>
        /// Java.Lang.Object.GetObject: the peer of the object behind the handle, else a new wrapper of the most
        /// derived managed type bound to its Java class (for an interface with no such type, its invoker).
        /// </summary>
        public static object GetObject(IntPtr handle, JniHandleOwnership transfer, Type wanted)
        {
            if (handle == IntPtr.Zero)
                return null;
            var javaObject = Deref(handle);
            var peer = PeerOf(javaObject);
            if (peer != null && wanted.IsInstanceOfType(peer))
            {
                if (transfer != JniHandleOwnership.DoNotTransfer)
                    DeleteRef(handle);
                return peer;
            }
            var type = ManagedTypeFor(ClassOf(javaObject), wanted);
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            if (ctor == null)
                throw new NotSupportedException($"Unable to activate instance of type {type} from native handle 0x{handle.ToInt64():x}: no (IntPtr, JniHandleOwnership) constructor");
            return Invoke(ctor, null, new object[] { handle, transfer });
        }

        static Type ManagedTypeFor(JavaClass javaClass, Type wanted)
        {
            for (var c = javaClass; c != null; c = c.Super)
            {
                foreach (var t in ManagedTypes(c.Name))
                {
                    if (!t.IsInterface && !t.IsAbstract && wanted.IsAssignableFrom(t))
                        return t;
                }
                var mapped = TypeManager.Lookup(c.Name);
                if (mapped != null && !mapped.IsInterface && wanted.IsAssignableFrom(mapped))
                    return mapped;
            }
            if (wanted.IsInterface)
            {
                var reg = OwnRegister(wanted);
                var invoker = reg == null || string.IsNullOrEmpty(reg.Connector) ? null : FindType(reg.Connector, wanted.Assembly);
                if (invoker == null)
                    throw new InvalidCastException($"Unable to convert instance of type '{javaClass}' to type '{wanted}': invoker type '{reg?.Connector}' not found");
                return invoker;
            }
            if (!wanted.IsAbstract)
                return wanted;
            throw new InvalidCastException($"Unable to convert instance of type '{javaClass}' to type '{wanted}'");
        }

        // ---- classes ----

        public static JavaClass FindClass(string name)
        {
            // FindClass never fails in this stub. Any name it cannot resolve gets a class with no
            // code, whose superclass is java/lang/Object, so a misspelled name only fails later,
            // in New or a call. Real JNI FindClass throws NoClassDefFoundError for a class it
            // cannot find.
            lock (_Lock)
            {
                var c = TryFindClass(name);
                if (c != null)
                    return c;
                // A name with no code here (an interface, a class known only by name) gets a bare class.
                return Define(name, _Classes["java/lang/Object"]);
            }
        }

        static JavaClass TryFindClass(string name)
        {
            if (_Classes.TryGetValue(name, out var c))
                return c;
            Scan();
            return _Classes.TryGetValue(name, out c) ? c : null;
        }

        public static JavaClass ClassOf(object javaObject)
        {
            switch (javaObject)
            {
                case null:
                    return null;
                case JavaClass _:
                    return FindClass("java/lang/Class");
                case string _:
                    return FindClass("java/lang/String");
                case bool _:
                    return FindClass("java/lang/Boolean");
                case string[] _:
                    return FindClass("[Ljava/lang/String;");
                case List<object> _:
                    return FindClass("java/util/ArrayList");
                case HashSet<object> _:
                    return FindClass("java/util/HashSet");
                case SortedSet<object> _:
                    return FindClass("java/util/TreeSet");
                case JavaAcw acw:
                    var peer = PeerOf(acw);
                    return peer != null ? ClassFor(peer.GetType()) : FindClass(acw.ClassName);
                case Java.Lang.Object o:
                    return ClassFor(o.GetType());
            }
            lock (_Lock)
            {
                Scan();
                for (var t = javaObject.GetType(); t != null; t = t.BaseType)
                {
                    var a = t.GetCustomAttribute<JavaClassAttribute>(false);
                    if (a != null)
                        return _Classes[a.Name];
                }
            }
            throw new InvalidOperationException($"{javaObject.GetType()} is not a Java object");
        }

        /// <summary>The Java class of a managed type that is its own Java side (Xamarin's generated Java class).</summary>
        static JavaClass ClassFor(Type t)
        {
            lock (_Lock)
            {
                if (_ManagedClasses.TryGetValue(t, out var c))
                    return c;
                if (t == typeof(Java.Lang.Object))
                    return _Classes["java/lang/Object"];
                var reg = OwnRegister(t);
                c = reg == null ? null : TryFindClass(reg.Name);
                if (c == null)
                {
                    var super = typeof(Java.Lang.Object).IsAssignableFrom(t.BaseType) ? ClassFor(t.BaseType) : _Classes["java/lang/Object"];
                    var interfaces = t.GetInterfaces().Select(OwnRegister).Where(r => r != null).Select(r => r.Name);
                    // A managed type without its own [Register] gets "md5/" plus its full name
                    // with dots turned into slashes. For example, My.App.Foo gives md5/My/App/Foo.
                    // Xamarin.Android instead names such a class with a hash-based package prefix.
                    c = new JavaClass(reg?.Name ?? "md5/" + t.FullName.Replace('.', '/'), super, interfaces, null);
                    if (reg != null)
                        _Classes[reg.Name] = c;
                }
                _ManagedClasses[t] = c;
                return c;
            }
        }

        static RegisterAttribute OwnRegister(Type t) => (RegisterAttribute)t.GetCustomAttributes(typeof(RegisterAttribute), false).FirstOrDefault();

        static IEnumerable<Type> ManagedTypes(string name)
        {
            lock (_Lock)
            {
                Scan();
                return _ManagedTypes.TryGetValue(name, out var l) ? l.ToArray() : Type.EmptyTypes;
            }
        }

        /// <summary>
        /// Reads the Java classes ([JavaClass]) and bound managed types ([Register]) of every loaded assembly that
        /// uses this one, and loads the Java libraries a binding names with [assembly: AssemblyMetadata("JavaLibrary", name)],
        /// as Android loads a binding's embedded jar.
        /// </summary>
        static void Scan()
        {
            if (!_Dirty)
                return;
            _Dirty = false;
            var me = typeof(JavaVM).Assembly;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (_Scanned.Contains(a) || a.IsDynamic)
                    continue;
                _Scanned.Add(a);
                if (a != me && !a.GetReferencedAssemblies().Any(n => n.Name == me.GetName().Name))
                    continue;
                foreach (var m in a.GetCustomAttributes<AssemblyMetadataAttribute>())
                {
                    if (m.Key == "JavaLibrary")
                        Assembly.Load(new AssemblyName(m.Value));
                }
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var t in types)
                {
                    if (t.GetCustomAttribute<JavaClassAttribute>(false) != null)
                        DefineCode(t);
                    var reg = t.IsGenericTypeDefinition ? null : OwnRegister(t);
                    if (reg != null)
                    {
                        if (!_ManagedTypes.TryGetValue(reg.Name, out var l))
                            _ManagedTypes[reg.Name] = l = new List<Type>();
                        l.Add(t);
                    }
                }
            }
            if (_Dirty)
                Scan();
        }

        static JavaClass DefineCode(Type t)
        {
            var a = t.GetCustomAttribute<JavaClassAttribute>(false);
            if (_Classes.TryGetValue(a.Name, out var c) && c.Code == t)
                return c;
            JavaClass super = null;
            for (var b = t.BaseType; b != null && super == null; b = b.BaseType)
            {
                if (b.GetCustomAttribute<JavaClassAttribute>(false) != null)
                    super = DefineCode(b);
            }
            c = new JavaClass(a.Name, super ?? _Classes["java/lang/Object"], a.Interfaces, t);
            _Classes[a.Name] = c;
            return c;
        }

        static Type FindType(string assemblyQualifiedName, Assembly hint)
        {
            var t = Type.GetType(assemblyQualifiedName, false);
            if (t != null)
                return t;
            var name = assemblyQualifiedName.Split(',')[0].Trim();
            t = hint?.GetType(name);
            if (t != null)
                return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name);
                if (t != null)
                    return t;
            }
            return null;
        }

        // ---- signatures and values ----

        /// <summary>Splits a JNI signature into its parameter types and return type, e.g. "(ILjava/lang/String;)V".</summary>
        public static string[] ParseSignature(string sig, out string returnType)
        {
            var args = new List<string>();
            int i = 1;
            while (sig[i] != ')')
                args.Add(NextType(sig, ref i));
            i++;
            returnType = NextType(sig, ref i);
            return args.ToArray();
        }

        static string NextType(string sig, ref int i)
        {
            int start = i;
            while (sig[i] == '[')
                i++;
            if (sig[i] == 'L')
                i = sig.IndexOf(';', i);
            i++;
            return sig.Substring(start, i - start);
        }

        static bool IsReference(string type) => type[0] == 'L' || type[0] == '[';

        /// <summary>Reads JNI argument slots as Java values, following the signature.</summary>
        public static unsafe object[] Decode(string sig, JniArgumentValue* args)
        {
            var types = ParseSignature(sig, out _);
            var values = new object[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                switch (types[i][0])
                {
                    case 'Z': values[i] = args[i].z; break;
                    case 'B': values[i] = args[i].b; break;
                    case 'C': values[i] = args[i].c; break;
                    case 'S': values[i] = args[i].s; break;
                    case 'I': values[i] = args[i].i; break;
                    case 'J': values[i] = args[i].j; break;
                    case 'F': values[i] = args[i].f; break;
                    case 'D': values[i] = args[i].d; break;
                    default: values[i] = Deref(args[i].l); break;
                }
            }
            return values;
        }

        // ---- calls ----

        /// <summary>
        /// A virtual Java call: a managed override or managed implementation (reached through the binding's
        /// connector and n_ method) wins over the Java code of the object's class.
        /// </summary>
        public static object Call(object target, string name, string sig, params object[] args)
        {
            if (target == null)
                throw new NullReferenceException($"Attempt to invoke virtual method '{name}{sig}' on a null object reference");
            var peer = PeerOf(target);
            if (peer != null)
            {
                var connector = FindConnector(peer.GetType(), name, sig, !(target is Java.Lang.Object || target is JavaAcw));
                if (connector != null)
                    return CallConnector(connector, target, sig, args);
            }
            return CallCode(ClassOf(target), target, name, sig, args, false);
        }

        /// <summary>A nonvirtual call of the code of one Java class (invokespecial): no managed override is asked.</summary>
        public static object CallNonvirtual(JavaClass javaClass, object target, string name, string sig, params object[] args)
        {
            if (target == null)
                throw new NullReferenceException($"Attempt to invoke method '{name}{sig}' on a null object reference");
            return CallCode(javaClass, target, name, sig, args, false);
        }

        public static object CallStatic(JavaClass javaClass, string name, string sig, params object[] args) => CallCode(javaClass, null, name, sig, args, true);

        public static object New(JavaClass javaClass, string sig, params object[] args)
        {
            if (javaClass.Code == null)
                throw new MissingMethodException($"java.lang.InstantiationException: {javaClass.Name}");
            // The sig argument is not used here. The constructor is chosen by Activator from the
            // runtime types of args, while JNI NewObject runs the constructor that the given
            // method id names.
            return Activator.CreateInstance(javaClass.Code, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }

        static object CallCode(JavaClass javaClass, object target, string name, string sig, object[] args, bool isStatic)
        {
            var types = ParseSignature(sig, out _);
            MethodInfo method = null;
            for (var c = javaClass; c != null && method == null; c = c.Super)
            {
                if (c.Code == null)
                    continue;
                // A method is matched only by name and parameter count, and the first match in
                // GetMethods order on the nearest class with code wins. The parameter and return
                // types in sig are ignored, so two overloads with the same arity cannot be told
                // apart. JNI resolves a method by its full descriptor.
                method = c.Code.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == types.Length);
            }
            if (method == null)
                throw new MissingMethodException($"java.lang.NoSuchMethodError: no {(isStatic ? "static " : "")}method \"{name}{sig}\" in class {javaClass.Name}");
            return Invoke(method, target, args);
        }

        static object Invoke(MethodBase method, object target, object[] args)
        {
            try
            {
                return method is ConstructorInfo ctor ? ctor.Invoke(args) : method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        sealed class Connector
        {
            public Type Owner;
            public string Handler;
            public Delegate Delegate;
        }

        static readonly object _NoConnector = new object();

        /// <summary>
        /// Finds the [Register(name, sig, connector)] member that a managed type implements for a Java method:
        /// an interface member, or a bound class member that the type overrides (when the Java side has code of
        /// its own, an override inside the bound class itself does not count).
        /// </summary>
        static Connector FindConnector(Type type, string name, string sig, bool javaHasCode)
        {
            var key = type.AssemblyQualifiedName + "|" + name + sig + "|" + javaHasCode;
            lock (_Lock)
            {
                if (_Dispatch.TryGetValue(key, out var found))
                    return found as Connector;
            }
            Connector result = null;
            for (var t = type; t != null && result == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var reg = (RegisterAttribute)m.GetCustomAttributes(typeof(RegisterAttribute), false).FirstOrDefault();
                    if (reg == null || reg.Name != name || reg.Signature != sig || string.IsNullOrEmpty(reg.Connector))
                        continue;
                    var impl = MostDerived(type, m);
                    if (!javaHasCode || !IsBound(impl.DeclaringType))
                        result = ParseConnector(reg.Connector, t);
                    goto Done;
                }
            }
            foreach (var iface in type.GetInterfaces())
            {
                foreach (var m in iface.GetMethods())
                {
                    var reg = (RegisterAttribute)m.GetCustomAttributes(typeof(RegisterAttribute), false).FirstOrDefault();
                    if (reg == null || reg.Name != name || reg.Signature != sig || string.IsNullOrEmpty(reg.Connector))
                        continue;
                    var map = type.GetInterfaceMap(iface);
                    var impl = map.TargetMethods[Array.IndexOf(map.InterfaceMethods, m)];
                    if (!javaHasCode || !IsBound(impl.DeclaringType))
                        result = ParseConnector(reg.Connector, iface);
                    goto Done;
                }
            }
        Done:
            lock (_Lock)
                _Dispatch[key] = (object)result ?? _NoConnector;
            return result;
        }

        static MethodInfo MostDerived(Type type, MethodInfo declared)
        {
            var baseDef = declared.GetBaseDefinition();
            var parameters = declared.GetParameters().Select(p => p.ParameterType).ToArray();
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = t.GetMethod(declared.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (m != null && m.GetBaseDefinition() == baseDef)
                    return m;
            }
            return declared;
        }

        static bool IsBound(Type t) => OwnRegister(t)?.DoNotGenerateAcw == true;

        static Connector ParseConnector(string connector, Type declaring)
        {
            var parts = connector.Split(new[] { ':' }, 2);
            var owner = parts.Length == 1 ? declaring : FindType(parts[1], declaring.Assembly);
            if (owner == null)
                throw new TypeLoadException($"Connector type '{parts[1]}' of {declaring}.{parts[0]} not found");
            return new Connector { Owner = owner, Handler = parts[0] };
        }

        static object CallConnector(Connector connector, object target, string sig, object[] args)
        {
            if (connector.Delegate == null)
            {
                var getter = connector.Owner.GetMethod(connector.Handler, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (getter == null)
                    throw new MissingMethodException($"Connector method {connector.Owner}.{connector.Handler} not found");
                connector.Delegate = (Delegate)Invoke(getter, null, null);
            }
            var types = ParseSignature(sig, out var returnType);
            var native = new object[types.Length + 2];
            var refs = new List<IntPtr>();
            // The JNIEnv pointer slot of the n_ handler is always IntPtr.Zero in this stub. On
            // Android the handler receives the thread's real JNIEnv pointer.
            native[0] = IntPtr.Zero;
            native[1] = NewRef(target);
            refs.Add((IntPtr)native[1]);
            for (int i = 0; i < types.Length; i++)
            {
                if (IsReference(types[i]))
                {
                    var h = NewRef(args[i]);
                    refs.Add(h);
                    native[i + 2] = h;
                }
                else
                    native[i + 2] = args[i];
            }
            try
            {
                object r;
                try
                {
                    r = connector.Delegate.DynamicInvoke(native);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
                if (!IsReference(returnType))
                    return r;
                var rh = (IntPtr)r;
                var result = Deref(rh);
                DeleteRef(rh);
                return result;
            }
            finally
            {
                foreach (var h in refs)
                    DeleteRef(h);
            }
        }

        // ---- method ids (JNIEnv.GetMethodID) ----

        internal static IntPtr MethodId(string name, string sig) => NewRef(new JavaMethodId { Name = name, Signature = sig });

        /// <summary>
        /// MethodId makes an id for any name and signature without checking that a class has such a
        /// method. Each id also stays in the reference table until DeleteRef. JNI GetMethodID
        /// throws NoSuchMethodError for an unknown method, and its ids need no deleting.
        /// </summary>
        internal static JavaMethodId GetMethodId(IntPtr id) => (JavaMethodId)Deref(id);
    }
}
