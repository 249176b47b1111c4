// Stand-in for the GoKit tweening library's enums: ease types, loop types, shake types and tween states.
using System;

public enum GoEaseType
{
	Linear,
	SineIn, SineOut, SineInOut,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	QuartIn, QuartOut, QuartInOut,
	QuintIn, QuintOut, QuintInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut,
	ElasticIn, ElasticOut, ElasticInOut,
	BackIn, BackOut, BackInOut,
	BounceIn, BounceOut, BounceInOut,
	Punch,
	AnimationCurve,
	SinusoidalInOut
}

public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}

[Flags]
public enum GoShakeType
{
	Position = 1,
	Scale = 2,
	Eulers = 4
}

public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}
