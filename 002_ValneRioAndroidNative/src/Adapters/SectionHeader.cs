/*
 * Marker entry in an adapter's data list that makes the row show a titled section header in the
 * given style.
 */
using ValneRio.AndroidNative.UI.Views;

namespace ValneRio.AndroidNative.Adapters
{
    public class SectionHeader
    {
        public string Title;
        public HeaderViewStyle HeaderStyle;

        public SectionHeader(string title, HeaderViewStyle headerStyle)
        {
            Title = title;
            HeaderStyle = headerStyle;
        }
    }
}
