// Stand-in for Java.Lang.Boolean's constants (app side).
namespace Java.Lang
{
    public sealed partial class Boolean
    {
        public static readonly Boolean True = new Boolean(true);

        public static readonly Boolean False = new Boolean(false);
    }
}
