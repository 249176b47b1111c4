// Stand-in for the GoKit tweening library's GoTweenCollectionConfig: iterations and loop type of a chain or flow.
public class GoTweenCollectionConfig
{
	public int iterations = 1;
	public GoLoopType loopType = GoLoopType.RestartFromBeginning;

	public GoTweenCollectionConfig setIterations(int iterations)
	{
		this.iterations = iterations;
		return this;
	}

	public GoTweenCollectionConfig setIterations(int iterations, GoLoopType loopType)
	{
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}
}
