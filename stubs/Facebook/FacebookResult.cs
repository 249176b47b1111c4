// Stand-in for the Facebook SDK's result objects: every result the stand-in hands back.
using System.Collections.Generic;

namespace Facebook.Unity
{
    internal sealed class FacebookResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IPayResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public string RawResult { get; set; } = "";
        public bool Cancelled { get; set; }
        public string RequestID { get { return null; } }
        public IEnumerable<string> To { get { return null; } }

        // What the user's dialog gives when it is closed without going on.
        public static FacebookResult Cancel() { return new FacebookResult { Cancelled = true }; }
    }
}
