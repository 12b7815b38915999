// Stand-in for the framework's R (Android.Resource): the platform ids and attributes the app names, with their framework values.
namespace Android
{
    public partial class Resource
    {
        public partial class Attribute
        {
            public const int StateFocused = 16842908;
            public const int StateEnabled = 16842910;
            public const int StateChecked = 16842912;
        }

        public partial class Id
        {
            public const int Content = 16908290;
            public const int StatusBarBackground = 16908335;
            public const int NavigationBarBackground = 16908336;
        }
    }
}
