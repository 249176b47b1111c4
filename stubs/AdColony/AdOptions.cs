// Stand-in for AdColony's AdOptions: per-request settings.
namespace AdColony
{
    public class AdOptions
    {
        public bool ShowPrePopup { get; set; }
        public bool ShowPostPopup { get; set; }
    }
}
