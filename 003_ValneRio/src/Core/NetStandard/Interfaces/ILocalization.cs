/*
 * Contract for looking up a translated string by its key.
 */
namespace ValneRio.Core.NetStandard.Interfaces
{
    public interface ILocalization
    {
        string GetLocalizedString(string key);
    }
}
