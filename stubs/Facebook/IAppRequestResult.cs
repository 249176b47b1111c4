// Stand-in for the Facebook SDK's IAppRequestResult: the outcome of an app request.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }
}
