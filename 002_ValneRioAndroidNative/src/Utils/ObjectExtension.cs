using System;
using Android.Runtime;

namespace ValneRio.AndroidNative.Utils
{
	public static class ObjectExtension
	{
		/// <summary>
		/// Converts a Xamarin.Android C# binding into a .NET object
		/// </summary>
		/// <typeparam name="TObject">The .NET type of the object</typeparam>
		/// <param name="value">The Xamarin.Android binding instance</param>
		/// <returns>The .NET object</returns>
		public static TObject ToNetObject<TObject>(this Java.Lang.Object value)
		{
			if (value == null)
				return default(TObject);

			if (!(value is JavaHolder))
				throw new InvalidOperationException("Unable to convert to .NET object. Only Java.Lang.Object created with .ToJavaObject() can be converted.");

			// A cast to the wrong TObject throws InvalidCastException.
			return (TObject)((JavaHolder)value).Instance;
		}

		/// <summary>
		/// Converts a .NET object into a Xamarin.Andrid C# binding
		/// </summary>
		/// <typeparam name="TObject">The .NET type of the object</typeparam>
		/// <param name="value">The .NET object</param>
		/// <returns>The Xamarin.Android binding instance</returns>
		public static Java.Lang.Object ToJavaObject<TObject>(this TObject value)
		{
			if (value == null)
				return null;

			// Wraps any .NET value in a Java object so it can be stored where Android expects one.
			var holder = new JavaHolder(value);
			return holder;
		}
	}

	class JavaHolder : Java.Lang.Object
	{
		public readonly object Instance;

		public JavaHolder(object instance)
		{
			this.Instance = instance;
		}
	}
}
