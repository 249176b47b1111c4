// Stand-in for AdColony's AdsIAPEngagementType: how an in-app purchase opportunity was offered.
namespace AdColony
{
    public enum AdsIAPEngagementType { AdColonyIAPEngagementEndCard, AdColonyIAPEngagementAutomatic }
}
