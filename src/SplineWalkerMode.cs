/// <summary>
/// Names three walker modes, Once, Loop and PingPong, and defines no behaviour for them.
/// </summary>
public enum SplineWalkerMode
{
    Once,
    Loop,
    PingPong
}
