/*
 * Contract for reading the app's version number and build number as strings.
 */
namespace ValneRio.Core.NetStandard.Interfaces
{
    public interface IAppVersionAndBuild
    {
        string GetVersionNumber();
        string GetBuildNumber();
    }
}
