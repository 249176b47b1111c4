// Stand-in for the Facebook SDK's AccessToken: the logged-in user's token; nobody is logged in, so CurrentAccessToken is null.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }
}
