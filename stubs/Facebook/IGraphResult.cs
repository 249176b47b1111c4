// Stand-in for the Facebook SDK's IGraphResult: the outcome of a Graph API call.
namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
    }
}
