// Stand-in for Mono.Android's Android.Runtime JNI layer (Register, JNIEnv, JNINativeWrapper, JavaList, JValue) over the stand-in Java VM.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Java.Interop;
using Java.Interop.StandIn;

namespace Android.Runtime
{
    /// <summary>
    /// Binds a managed type or member to its Java name. Members: (name, signature, connector), where the
    /// connector names the static method giving the delegate Java calls ("GetXHandler[:Type, Assembly]").
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed partial class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }

        public string Signature { get; set; }

        public string Connector { get; set; }

        public bool DoNotGenerateAcw { get; set; }
    }

    /// <summary>Marks a parameter or return value whose int is a generated enum; it changes nothing.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed partial class GeneratedEnumAttribute : Attribute
    {
    }

    public partial class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    public partial struct JValue
    {
        [FieldOffset(0)] bool z;
        [FieldOffset(0)] int i;
        [FieldOffset(0)] long j;
        [FieldOffset(0)] float f;
        [FieldOffset(0)] double d;
        [FieldOffset(0)] IntPtr l;

        /// <summary>
        /// Only bool, int, long, float, double and handle constructors exist here, while
        /// Mono.Android's JValue also has constructors for sbyte, char, short and IJavaObject
        /// values.
        /// </summary>
        public JValue(bool value) : this() { z = value; }
        public JValue(int value) : this() { i = value; }
        public JValue(long value) : this() { j = value; }
        public JValue(float value) : this() { f = value; }
        public JValue(double value) : this() { d = value; }
        public JValue(IntPtr value) : this() { l = value; }
    }

    public static partial class JNINativeWrapper
    {
        /// <summary>The delegate Java calls; the stand-in VM calls it as it is.</summary>
        public static Delegate CreateDelegate(Delegate dlg)
        {
            if (dlg == null)
                throw new ArgumentNullException(nameof(dlg));
            // The delegate is handed back unchanged. Mono.Android wraps it so that an exception
            // thrown by managed code is caught and passed to its unhandled-exception handling
            // rather than escaping through the Java frames.
            return dlg;
        }
    }

    public static partial class CharSequence
    {
        public static IntPtr ToLocalJniHandle(Java.Lang.ICharSequence value) => value == null ? IntPtr.Zero : JavaVM.NewRef(JavaVM.Deref(value.Handle));
    }

    /// <summary>A java.util.List seen as an IList: reads and writes go to the Java list.</summary>
    public partial class JavaList<T> : Java.Lang.Object, IList<T>
    {
        public JavaList() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            SetHandle(JavaVM.NewRef(new List<object>()), JniHandleOwnership.TransferLocalRef);
        }

        public JavaList(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        List<object> Items => (List<object>)JavaVM.Deref(Handle);

        static object ToJava(T item) => JavaVM.ToJava((IJavaObject)item);

        static T ToManaged(object item) => item == null ? default(T) : (T)JavaVM.GetObject(JavaVM.NewRef(item), JniHandleOwnership.TransferLocalRef, typeof(T));

        /// <summary>A new local reference to a Java list holding the items (the same list for a JavaList).</summary>
        public static IntPtr ToLocalJniHandle(IList<T> items)
        {
            if (items == null)
                return IntPtr.Zero;
            if (items is JavaList<T> list)
                return JavaVM.NewRef(list.Items);
            var copy = new List<object>();
            foreach (var item in items)
                copy.Add(ToJava(item));
            return JavaVM.NewRef(copy);
        }

        public static JavaList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero)
                return null;
            if (JavaVM.PeerOf(JavaVM.Deref(handle)) is JavaList<T> peer)
            {
                if (transfer != JniHandleOwnership.DoNotTransfer)
                    JNIEnv.DeleteLocalRef(handle);
                return peer;
            }
            return new JavaList<T>(handle, transfer);
        }

        public T this[int index]
        {
            get => ToManaged(Items[index]);
            set => Items[index] = ToJava(value);
        }

        public int Count => Items.Count;

        public bool IsReadOnly => false;

        public void Add(T item) => Items.Add(ToJava(item));

        public void Clear() => Items.Clear();

        public bool Contains(T item) => IndexOf(item) >= 0;

        public void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
                array[arrayIndex + i] = this[i];
        }

        public int IndexOf(T item) => Items.IndexOf(ToJava(item));

        public void Insert(int index, T item) => Items.Insert(index, ToJava(item));

        public bool Remove(T item)
        {
            int i = IndexOf(item);
            if (i < 0)
                return false;
            Items.RemoveAt(i);
            return true;
        }

        public void RemoveAt(int index) => Items.RemoveAt(index);

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The JNI functions the bindings call, on the stand-in VM. Null is IntPtr.Zero both ways.</summary>
    public static unsafe partial class JNIEnv
    {
        /// <summary>Makes the Java half of a managed class (its Java class's code, else an Android callable wrapper).</summary>
        public static IntPtr StartCreateInstance(string jniClassName, string constructorSignature)
        {
            var javaClass = JavaVM.FindClass(jniClassName);
            return JavaVM.NewRef(javaClass.Code != null ? JavaVM.New(javaClass, constructorSignature) : new JavaAcw(jniClassName));
        }

        public static void FinishCreateInstance(IntPtr instance, string constructorSignature)
        {
            // The instance was made in StartCreateInstance, and the managed constructor has bound its peer.
        }

        public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : JavaVM.NewRef(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero)
                return null;
            var s = (string)JavaVM.Deref(value);
            if (transfer != JniHandleOwnership.DoNotTransfer)
                JavaVM.DeleteRef(value);
            return s;
        }

        public static void DeleteLocalRef(IntPtr jobject) => JavaVM.DeleteRef(jobject);

        public static void DeleteGlobalRef(IntPtr jobject) => JavaVM.DeleteRef(jobject);

        public static IntPtr NewGlobalRef(IntPtr jobject) => JavaVM.NewRef(JavaVM.Deref(jobject));

        public static IntPtr GetObjectClass(IntPtr jobject) => JavaVM.NewRef(JavaVM.ClassOf(JavaVM.Deref(jobject)));

        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz)
        {
            var o = JavaVM.Deref(obj);
            return o != null && JavaVM.ClassOf(o).IsAssignableTo((JavaClass)JavaVM.Deref(clazz));
        }

        public static string GetClassNameFromInstance(IntPtr jobject) => JavaVM.ClassOf(JavaVM.Deref(jobject)).Name.Replace('/', '.');

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            // The class handle is only dereferenced, and the ID is made from the name and
            // signature alone. In JNI, GetMethodID looks the method up in that class and fails
            // when the class has no such method.
            JavaVM.Deref(kls);
            return JavaVM.MethodId(name, signature);
        }

        static object Call(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            var id = JavaVM.GetMethodId(jmethod);
            return JavaVM.Call(JavaVM.Deref(jobject), id.Name, id.Signature, JavaVM.Decode(id.Signature, (JniArgumentValue*)parms));
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, jmethod, parms);

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => JavaVM.NewRef(Call(jobject, jmethod, null));

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : JavaVM.NewRef(JavaVM.Deref(value.Handle));

        public static IntPtr NewArray(string[] array) => array == null ? IntPtr.Zero : JavaVM.NewRef((string[])array.Clone());

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            if (array_ptr == IntPtr.Zero)
                return null;
            var java = (Array)JavaVM.Deref(array_ptr);
            var copy = Array.CreateInstance(element_type, java.Length);
            Array.Copy(java, copy, java.Length);
            if (transfer != JniHandleOwnership.DoNotTransfer)
                JavaVM.DeleteRef(array_ptr);
            return copy;
        }

        public static void CopyArray(string[] src, IntPtr dest)
        {
            var java = (string[])JavaVM.Deref(dest);
            Array.Copy(src, java, Math.Min(src.Length, java.Length));
        }

        public static void CopyArray(IntPtr src, string[] dest)
        {
            var java = (string[])JavaVM.Deref(src);
            Array.Copy(java, dest, Math.Min(java.Length, dest.Length));
        }
    }
}
