// Stand-in for the GoKit tweening library's GoTweenFlow: child tweens each started at its own time on one timeline.
public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow() : this(new GoTweenCollectionConfig()) { }

	public GoTweenFlow(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		addItem(startTime, tween);
		return this;
	}
}
