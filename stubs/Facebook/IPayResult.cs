// Stand-in for the Facebook SDK's IPayResult: the outcome of a canvas payment.
namespace Facebook.Unity
{
    public interface IPayResult : IResult
    {
    }
}
