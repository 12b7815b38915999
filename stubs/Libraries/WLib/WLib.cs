// Stand-in for the WLib and WLib.WLibAndroid namespaces, which the app imports and does not use.
namespace WLib
{
    static partial class NamespaceAnchor
    {
    }
}

namespace WLib.WLibAndroid
{
    static partial class NamespaceAnchor
    {
    }
}
