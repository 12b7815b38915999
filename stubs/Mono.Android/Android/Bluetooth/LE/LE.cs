// Stand-in for the Android.Bluetooth.LE namespace, which the bindings import; no member of it is called.
namespace Android.Bluetooth.LE
{
    static partial class NamespaceAnchor
    {
    }
}
