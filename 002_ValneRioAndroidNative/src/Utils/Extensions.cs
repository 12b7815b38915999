/*
 * Helpers for Android color strings and tints, screen-unit conversion, JSON-as-UTF-8 byte
 * serialization, and mapping watch notification positions to clock hours. The hex helpers use
 * different layouts: #RRGGBB, #RRGGBBAA with alpha last, and Java's packed AARRGGBB int.
 * ToColorFromHEX reads the #RRGGBBAA form.
 */
namespace ValneRio.AndroidNative.Utils
{
	using Android.Content.Res;
	using Android.Graphics;
	using Android.Util;
	using Newtonsoft.Json;
	using ValneRio.Core.NetStandard.Models;
	using System;
	using System.Text;

	public static class Extensions
	{
		#region ExtensionsMethods

		public static string ToHexFromColor(this Color color)
		{
			return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
		}

		public static string ToHexFromColorWithAlpha(this Color color)
		{
			return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2") + color.A.ToString("X2");
		}

		public static string ToHexFromColorNoHash(this Color color)
		{
			// Lowercase and without leading zeros: opaque red gives "ffff0000", but transparent
			// blue 0x000000FF gives just "ff".
			return Java.Lang.Integer.ToHexString((int)color);
		}

		public static Color ToColorFromHEX(this string hexValue)
		{
			// Needs "#" plus at least eight hex digits, or Substring throws; "#FF000080" gives red
			// with alpha 128.
			hexValue = hexValue.Substring(1, 8);
			var R = Convert.ToByte(hexValue.Substring(0, 2), 16);
			var G = Convert.ToByte(hexValue.Substring(2, 2), 16);
			var B = Convert.ToByte(hexValue.Substring(4, 2), 16);
			var A = Convert.ToByte(hexValue.Substring(6, 2), 16);
			return Color.Argb(A, R, G, B);
		}

		public static bool IsDarkColor(this Color color)
		{
			// Example: pure white with R, G, B of 255 each weighs to about 255, above 175.
			float var = 0.299f * color.R + 0.587f * color.G + 0.114f * color.B;
			if (var < 175)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public static Color GetLighterOrDarkerColor(this Color color)
		{
			Color lightDarkColor;
			// Above half saturation it lowers saturation by 0.0618, otherwise it raises it by
			// 0.2618, keeping hue and brightness. HSVToColor returns an opaque color, so the
			// original alpha is put back below.
			if (color.GetSaturation() > 0.5f)
			{
				lightDarkColor = Color.HSVToColor(new[] { color.GetHue(), color.GetSaturation() - 0.0618f, color.GetBrightness() });
			}
			else
			{
				lightDarkColor = Color.HSVToColor(new[] { color.GetHue(), color.GetSaturation() + 0.2618f, color.GetBrightness() });
			}
			return Color.Argb(color.A, lightDarkColor.R, lightDarkColor.G, lightDarkColor.B);
		}

		public static int dpToPx(this int dp)
		{
			// Truncates: 10 dp at density 2.625 gives 26 px, and pxToDp turns 26 px back into 9
			// dp.
			return (int)(dp * Resources.System.DisplayMetrics.Density);
		}

		public static int pxToDp(this int px)
		{
			return (int)(px / Resources.System.DisplayMetrics.Density);
		}

		public static int spToPx(this int sp)
		{
			// Sp conversion also applies the system font scale, unlike dpToPx.
			return (int)TypedValue.ApplyDimension(ComplexUnitType.Sp, sp, Resources.System.DisplayMetrics);
		}

		public static byte[] SerializeToBinary(this object obj)
		{
			var json = JsonConvert.SerializeObject(obj);
			return Encoding.UTF8.GetBytes(json);
		}

		public static T DeserializeFromBinary<T>(this byte[] bytes)
			where T : class
		{
			// A null array gives null; otherwise the bytes are read as UTF-8 JSON.
			if (bytes == null)
			{
				return default(T);
			}

			var json = Encoding.UTF8.GetString(bytes);
			return JsonConvert.DeserializeObject<T>(json);
		}

		public static byte GetHour(this WatchNotificationItemPosition itemPosition)
		{

			// Positions _1 to _11 map to hours 1 to 11; any other value gives 12.
			switch (itemPosition)
			{
				case WatchNotificationItemPosition._1:
					return 1;
				case WatchNotificationItemPosition._2:
					return 2;
				case WatchNotificationItemPosition._3:
					return 3;
				case WatchNotificationItemPosition._4:
					return 4;
				case WatchNotificationItemPosition._5:
					return 5;
				case WatchNotificationItemPosition._6:
					return 6;
				case WatchNotificationItemPosition._7:
					return 7;
				case WatchNotificationItemPosition._8:
					return 8;
				case WatchNotificationItemPosition._9:
					return 9;
				case WatchNotificationItemPosition._10:
					return 10;
				case WatchNotificationItemPosition._11:
					return 11;
			}
			return 12;

		}

		#endregion
	}
}
