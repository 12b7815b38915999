// Stand-in for Android.Views.Window (views part): transitions and window flags are kept; windows switch without animating.
using Android.Transitions;

namespace Android.Views
{
    public partial class Window
    {
        public Transition EnterTransition { get; set; }

        public Transition ExitTransition { get; set; }

        public bool SharedElementsUseOverlay { get; set; } = true;

        public bool AllowEnterTransitionOverlap { get; set; } = true;

        public bool AllowReturnTransitionOverlap { get; set; } = true;

        // The host calls these when the activity's window is shown (after its decor is attached) and when it leaves.
        internal void RunEnterTransition() => EnterTransition?.Play();

        internal void RunExitTransition() => ExitTransition?.Play();

        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }
}
