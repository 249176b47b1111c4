namespace MelriRia
{
	/// <summary>
	/// What a fireball square is drawn for: the scatter build-up frame or a special win.
	/// </summary>
	public enum FireLineDrawEvent
	{
		FIRE_LINE_DRAW_SCATTER_BUILDUP,
		FIRE_LINE_DRAW_SPECIAL_WIN
	}
}
