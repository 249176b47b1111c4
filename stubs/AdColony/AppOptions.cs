// Stand-in for AdColony's AppOptions: app-wide settings passed to Configure.
namespace AdColony
{
    public class AppOptions
    {
        public AdOrientationType AdOrientation { get; set; } = AdOrientationType.AdColonyOrientationAll;
    }
}
