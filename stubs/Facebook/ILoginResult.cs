// Stand-in for the Facebook SDK's ILoginResult: the outcome of a log-in.
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
    }
}
