// Stand-in for the Vungle video-ads SDK's AdFinishedEventArgs: how a played ad ended.
public class AdFinishedEventArgs
{
	public bool IsCompletedView { get; set; }
	public bool WasCallToActionClicked { get; set; }
}
