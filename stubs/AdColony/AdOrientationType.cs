// Stand-in for AdColony's AdOrientationType: which orientations ads may show in.
namespace AdColony
{
    public enum AdOrientationType { AdColonyOrientationPortrait, AdColonyOrientationLandscape, AdColonyOrientationAll }
}
