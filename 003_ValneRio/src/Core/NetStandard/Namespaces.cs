/*
 * Namespaces that files import without using a type from them yet. Each holds one internal
 * placeholder so that the using directives resolve.
 */
namespace ValneRio.Core.NetStandard.Events
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace ValneRio.Core.NetStandard.Commands
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace ValneRio.Core.NetStandard.Pages.SubPages
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace ValneRio.Core.NetStandard.Services.Async
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace ValneRio.Core.NetStandard.Models.SampleData
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace ValneRio.Services.BLE
{
    internal static class NamespacePlaceholder
    {
    }
}
