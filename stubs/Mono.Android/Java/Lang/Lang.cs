// Stand-in for Java.Lang's throwables, boxed numbers and helpers the app calls.
using System;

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

    public partial class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public abstract partial class Number : Object
    {
        public int IntValue() => Convert.ToInt32(_Value);

        public float FloatValue() => Convert.ToSingle(_Value);

        public double DoubleValue() => Convert.ToDouble(_Value);

        public long LongValue() => Convert.ToInt64(_Value);
    }

    public sealed partial class Integer : Number
    {
        public Integer(int value)
        {
            _Value = value;
        }

        public static string ToHexString(int i) => ((uint)i).ToString("x");
    }

    public sealed partial class Float : Number
    {
        public Float(float value)
        {
            _Value = value;
        }
    }

    public sealed partial class Double : Number
    {
        public Double(double value)
        {
            _Value = value;
        }
    }

    public static partial class Math
    {
        public static double ToRadians(double angdeg) => angdeg * System.Math.PI / 180.0;

        public static double Sin(double a) => System.Math.Sin(a);

        public static double Cos(double a) => System.Math.Cos(a);
    }
}
