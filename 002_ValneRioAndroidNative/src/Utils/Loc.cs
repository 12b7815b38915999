/*
 * Resolves localized text by looking up an Android string resource whose name equals the key, and
 * can fill placeholders with string.Format. One lazily created instance backs both the instance
 * methods and the static shortcuts. A key with no matching resource comes back as the key itself.
 */
using ValneRio.AndroidNative;
using ValneRio.Core.NetStandard;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Services;
using System.Text;

namespace ValneRio.AndroidNative.Utils
{
    public class Loc : ILocalization
    {
        #region Singleton

        private Loc()
        {
        }

        public static Loc Instance { get { return NestedSingleton.singleton; } }

        private class NestedSingleton
        {
            static NestedSingleton()
            {
            }

            internal static readonly Loc singleton = new Loc();
        }

        #endregion

        public string GetLocalizedString(string key)
        {
            return GetStringResourceByName(key);
        }

        public string GetLocalizedString(string key, params object[] parms)
        {
            // Formatting sits outside the lookup's try, so a malformed format string throws, and a
            // missing resource makes the key itself the format string.
            return string.Format(GetStringResourceByName(key), parms);
        }

        public static string GetString(string key)
        {
            return Instance.GetLocalizedString(key);
        }

        public static string GetString(string key, params object[] parms)
        {
            return Instance.GetLocalizedString(key, parms);
        }

        private string GetStringResourceByName(string key)
        {
            try
            {
                var resourceId = MainApplication.Instance.Application.Resources.GetIdentifier(key, "string", MainApplication.Instance.Application.PackageName);
                // GetIdentifier returns 0 for an unknown name, so "misc_cancel" resolves only if a
                // string resource with that name exists.
                if(resourceId == 0) { return key; }

                return MainApplication.Instance.Application.GetString(resourceId);
            }
            catch
            {
                // Any other lookup failure also falls back to the key.
                return key;
            }
        }
    }
}
