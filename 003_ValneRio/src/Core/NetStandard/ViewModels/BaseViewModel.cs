using ValneRio.Core.NetStandard.Models;

namespace ValneRio.Core.NetStandard.ViewModels
{
    /// <summary>
    /// View models notify bound interfaces the same way the models do, through BaseModel's
    /// SetObservableProperty.
    /// </summary>
    public abstract class BaseViewModel : BaseModel
    {
    }
}
