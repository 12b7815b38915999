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

        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }
}
