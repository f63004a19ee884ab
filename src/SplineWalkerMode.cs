/// <summary>
/// Once stops at the end, Loop starts over, PingPong turns back at both ends.
/// </summary>
public enum SplineWalkerMode {
	Once,
	Loop,
	PingPong
}
