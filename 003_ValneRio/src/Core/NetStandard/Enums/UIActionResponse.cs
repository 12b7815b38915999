/*
 * Lists the outcomes a UI action can report back to its caller.
 */
namespace ValneRio.Core.NetStandard.Enums
{
    public enum UIActionResponse
    {
        None,
        Error,
        Back,
        BackWithoutAnimation
    }
}
