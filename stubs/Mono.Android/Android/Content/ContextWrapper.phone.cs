// Stand-in for Android.Content.ContextWrapper, the activity manager's part: a new activity gets its own base context, as Android's attach gives it.
namespace Android.Content
{
    public partial class ContextWrapper
    {
        internal void AttachBase(Context @base) => AttachBaseContext(@base);
    }

    /// <summary>An activity's base context (Android's ContextImpl): resources, services and starts, host-backed as every Context here.</summary>
    internal sealed class ContextImpl : Context
    {
    }
}
