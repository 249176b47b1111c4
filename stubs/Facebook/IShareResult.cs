// Stand-in for the Facebook SDK's IShareResult: the outcome of a share.
namespace Facebook.Unity
{
    public interface IShareResult : IResult
    {
    }
}
