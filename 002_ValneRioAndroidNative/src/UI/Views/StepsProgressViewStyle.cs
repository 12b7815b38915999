using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.Core.NetStandard.Utils;

using ViewExtension = ValneRio.AndroidNative.Utils.ViewExtension;

namespace ValneRio.AndroidNative.UI.Views {
}
