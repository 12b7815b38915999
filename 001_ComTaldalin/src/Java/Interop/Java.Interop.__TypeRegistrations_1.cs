/*
 * Registers an empty list of Java package names and type converters with TypeManager; Lookup maps
 * a Java type name to a CLR Type, or null.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Interop {
	class __TypeRegistrations {
		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[] {
					},
					new Converter<string, Type> [] {
					}
			);
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			var t = TypeManager.LookupTypeMapping (mappings, javaType);
			if (t == null)
				return null;
			return Type.GetType (t);
		}
	}
}
