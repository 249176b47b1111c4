// Stand-in for Chartboost's CBImpressionError: why an ad could not be loaded or shown.
namespace ChartboostSDK
{
    public enum CBImpressionError { Internal, InternetUnavailable, NetworkFailure, NoAdFound, SessionNotStarted, ImpressionAlreadyVisible }
}
