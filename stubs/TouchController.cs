// Replacement for the on-screen touch stick, an outside package: the host's input sets the stick.
using System;
using UnityEngine;

public class TouchController : MonoBehaviour
{
    /// <summary>The stick position, each axis -1..1, 0 at rest.</summary>
    public static Vector2 stick;

    public float GetAxis(string axis)
    {
        float value = axis == "Horizontal" ? stick.x : axis == "Vertical" ? stick.y : 0;
        return Math.Clamp(value, -1, 1);
    }
}
