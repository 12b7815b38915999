// Stand-in for Android.Content.Res.ColorStateList: colours by view state (the default one is what counts here).
using System;

namespace Android.Content.Res
{
    public partial class ColorStateList : Java.Lang.Object
    {
        readonly int[][] _States;
        readonly int[] _Colors;

        public ColorStateList(int[][] states, int[] colors)
        {
            _States = states ?? new int[0][];
            _Colors = colors ?? new int[0];
        }

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new int[] { color.ToArgb() });

        public int DefaultColor => _Colors.Length > 0 ? _Colors[_Colors.Length - 1] : 0;

        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (int i = 0; i < _States.Length && i < _Colors.Length; i++)
            {
                bool match = true;
                foreach (int s in _States[i])
                {
                    bool want = s > 0;
                    int state = Math.Abs(s);
                    if (Array.IndexOf(stateSet ?? new int[0], state) >= 0 != want)
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                {
                    return _Colors[i];
                }
            }
            return defaultColor;
        }

        public bool IsStateful => _States.Length > 1;
    }
}
