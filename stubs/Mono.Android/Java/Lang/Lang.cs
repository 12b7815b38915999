// Stand-in for Java.Lang's throwables, boxed numbers and helpers the app calls.
using System;
using Android.Runtime;
using Java.Interop.StandIn;

namespace Java.Lang
{
    public partial class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception cause) : base(message, cause)
        {
        }
    }

    public partial class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public partial class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public partial class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public partial class UnsupportedOperationException : RuntimeException
    {
        public UnsupportedOperationException()
        {
        }

        public UnsupportedOperationException(string message) : base(message)
        {
        }
    }

    public partial class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public abstract partial class Number : Object
    {
        protected Number(object value) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            SetHandle(JavaVM.NewRef(value), JniHandleOwnership.TransferLocalRef);
        }

        object Value => JavaVM.Deref(Handle);

        /// <summary>
        /// Convert.ToInt32 rounds a Float to the nearest integer, ties to even (2.7 gives 3, 2.5
        /// gives 2), and throws on NaN or overflow, whereas Java's intValue truncates toward zero
        /// (2.7 gives 2) and clamps.
        /// </summary>
        public int IntValue() => Convert.ToInt32(Value);

        public float FloatValue() => Convert.ToSingle(Value);

        public double DoubleValue() => Convert.ToDouble(Value);

        /// <summary>
        /// A whole Float prints without a fraction here (1f gives "1"), whereas Java's
        /// Float.toString gives "1.0".
        /// </summary>
        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public sealed partial class Integer : Number
    {
        public Integer(int value) : base(value)
        {
        }

        public static string ToHexString(int i) => ((uint)i).ToString("x");
    }

    public sealed partial class Float : Number
    {
        public Float(float value) : base(value)
        {
        }
    }

    public static partial class Math
    {
        public static double ToRadians(double angdeg) => angdeg * System.Math.PI / 180.0;

        public static double Sin(double a) => System.Math.Sin(a);

        public static double Cos(double a) => System.Math.Cos(a);
    }
}

namespace Java.Lang
{
    public partial class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang
{
    public partial interface IRunnable : Android.Runtime.IJavaObject
    {
        void Run();
    }

    public partial class Runnable : Object, IRunnable
    {
        readonly Action _Handler;

        public Runnable(Action handler)
        {
            _Handler = handler;
        }

        public void Run() => _Handler?.Invoke();
    }
}

namespace Java.Lang
{
    public sealed partial class Class : Object
    {
        readonly Type _Type;

        Class(Type type)
        {
            _Type = type;
        }

        public static Class FromType(Type type) => new Class(type);

        public string Name => _Type.FullName;

        public Reflect.Field GetDeclaredField(string name)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.IgnoreCase;
            // Unlike Java's getDeclaredField, which wants the exact name of a declared field, this
            // stub ignores case and also accepts a property.
            var member = (System.Reflection.MemberInfo)_Type.GetField(name, flags) ?? _Type.GetProperty(name, flags);
            return member != null ? new Reflect.Field(member) : throw new NoSuchFieldException(name);
        }
    }

    public partial class IllegalAccessException : Exception
    {
        public IllegalAccessException(string message) : base(message)
        {
        }
    }

    public partial class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed partial class Field : AccessibleObject
    {
        readonly System.Reflection.MemberInfo _Member;

        internal Field(System.Reflection.MemberInfo member)
        {
            _Member = member;
        }

        public void Set(Java.Lang.Object obj, Java.Lang.Object value)
        {
            // A property of any visibility passes this check, whereas Java's Field covers fields
            // only.
            if (!Accessible && !(_Member is System.Reflection.FieldInfo { IsPublic: true } || _Member is System.Reflection.PropertyInfo))
            {
                throw new IllegalAccessException(_Member.Name);
            }
            if (_Member is System.Reflection.FieldInfo field)
            {
                field.SetValue(obj, value);
            }
            else
            {
                ((System.Reflection.PropertyInfo)_Member).SetValue(obj, value);
            }
        }
    }

    public partial class AccessibleObject : Java.Lang.Object
    {
        public bool Accessible { get; set; }
    }
}
