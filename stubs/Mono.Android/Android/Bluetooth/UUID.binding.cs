// Stand-in for Java.Util.UUID as the Bluetooth stand-in uses it (a 128-bit id written as text).
using System;

namespace Java.Util
{
    public sealed partial class UUID : Java.Lang.Object
    {
        readonly Guid _Value;

        UUID(Guid value)
        {
            _Value = value;
        }

        public static UUID FromString(string name) => new UUID(Guid.Parse(name));

        public override string ToString() => _Value.ToString("D");

        public override bool Equals(object obj) => obj is UUID u && u._Value == _Value;

        public override int GetHashCode() => _Value.GetHashCode();
    }
}
