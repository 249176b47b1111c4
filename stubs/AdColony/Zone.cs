// Stand-in for AdColony's Zone: a configured ad zone.
namespace AdColony
{
    public class Zone
    {
    }
}
