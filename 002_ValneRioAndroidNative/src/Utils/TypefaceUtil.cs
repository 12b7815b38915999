/*
 * Replaces one of Android's built-in typefaces (e.g. MONOSPACE) through Java reflection, so views
 * using that family draw with a bundled font. It writes the non-public static field on the Typeface class and
 * logs when the reflection fails.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Java.Lang;
using Java.Lang.Reflect;
using ValneRio.Core.NetStandard.Services;
using System;
using System.Collections.Generic;
using Exception = System.Exception;

namespace ValneRio.AndroidNative.Utils
{
    public class TypefaceUtil
    {
        /// <summary>
        /// https://stackoverflow.com/questions/16630523/android-how-can-i-set-fontfamily-on-fontweight
        /// Using reflection to override default typeface
        /// NOTICE: DO NOT FORGET TO SET TYPEFACE FOR APP THEME AS DEFAULT TYPEFACE WHICH WILL BE OVERRIDDEN
        /// @param context                    to work with assets
        /// @param defaultFontNameToOverride  e.g. "monospace"
        /// @param customFontFileNameInAssets e.g. "fonts/app_font.ttf"
        /// </summary>
        public static void overrideFont(Context context, string defaultFontNameToOverride, string customFontFileNameInAssets)
        {
            // Loaded outside the try, so a missing asset throws to the caller.
            Typeface newTypeface = Typeface.CreateFromAsset(context.Assets, customFontFileNameInAssets);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Dictionary<string, Typeface> newMap = new Dictionary<string, Typeface>();
                newMap.Add("serif", newTypeface);
                //set typeface
                try
                {
                    // The family name in capitals is the name of its static field, e.g. MONOSPACE.
                    string defaultFontTypefaceField = defaultFontNameToOverride.ToUpperInvariant();

                    Class clazz = Class.FromType(typeof(Typeface));
                    Typeface nTypeface = Typeface.CreateFromAsset(context.Assets, customFontFileNameInAssets);
                    Field field = clazz.GetDeclaredField(defaultFontTypefaceField);
                    // Setting Accessible lifts Java's access check on the non-public field, and
                    // calling Set with a null target writes the static field.
                    field.Accessible = true;
                    field.Set(null, nTypeface);
                }
                catch (Exception)
                {
                    // Reflection failures are logged and swallowed, which leaves the system font
                    // in place.
                    LogService.Instance.LogWrite("Can not set custom font " + customFontFileNameInAssets + " instead of " + defaultFontNameToOverride);
                }
            }
        }
    }
}
