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

        public int DefaultColor => _Colors.Length > 0 ? _Colors[_Colors.Length - 1] : 0;

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new int[] { color.ToArgb() });

    }
}
