/*
 * Names three control point modes, Free, Aligned and Mirrored, and defines no behaviour for them.
 */
using UnityEngine;


public enum BezierControlPointMode
{
    Free,
    Aligned,
    Mirrored
}
