// Stand-in for Xamarin.Auth's Account: a user name and its key/value properties.
using System.Collections.Generic;

namespace Xamarin.Auth
{
    public partial class Account
    {
        public Account()
        {
        }

        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }
}
