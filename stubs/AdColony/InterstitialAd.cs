// Stand-in for AdColony's InterstitialAd: a loaded ad of a zone; the stand-in never loads one.
namespace AdColony
{
    public class InterstitialAd
    {
    }
}
