/*
 * Namespaces that files of the app import but that hold nothing the app uses; each gets one
 * empty marker type, so that its using directive resolves.
 */
namespace ValneRio.AndroidNative.UI.Dialog
{
    internal static class DialogNamespace
    {
    }
}

namespace ValneRio.AndroidNative.UI.Layout
{
    internal static class LayoutNamespace
    {
    }
}

namespace ValneRio.AndroidNative.UI.Bottom
{
    internal static class BottomNamespace
    {
    }
}

namespace ValneRio.AndroidNative.UI.Adapter
{
    internal static class AdapterNamespace
    {
    }
}

namespace ValneRio.AndroidNative.UI.Views.Charts
{
    internal static class ChartsNamespace
    {
    }
}

namespace ValneRio.AndroidNative.Devices
{
    internal static class DevicesNamespace
    {
    }
}

namespace ValneRio.AndroidNative.Helpers
{
    internal static class HelpersNamespace
    {
    }
}

namespace ValneRio.AndroidNative.Utils
{
    /// <summary>
    /// Target of the ViewExtension alias in StepsProgressViewStyle.cs; nothing calls it.
    /// </summary>
    public static class ViewExtension
    {
    }
}
