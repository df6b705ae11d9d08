/*
 * Keeps an ordered list of waypoint transforms and returns their world positions by index. While
 * isDebug is set, it draws red lines between consecutive points.
 */
using UnityEngine;

public class Path2 : MonoBehaviour
{
    public Transform[] pointA;

    public bool isDebug = true;
    public float Radius = 2;


    public float Length
    {
        get
        {
            return pointA.Length;
        }
    }

    /// <summary>
    /// The index must lie in 0..Length-1. Position is read live, so moving a waypoint moves the
    /// path.
    /// </summary>
    public Vector3 GetPoint(int index)
    {
        return pointA[index].transform.position;
    }

    void OnDrawGizmos()
    {
        if (!isDebug)
        {
            return;
        }
        for (int i = 0; i < pointA.Length; i++)
        {
            if (i + 1 < pointA.Length)
            {
                Debug.DrawLine(pointA[i].transform.position, pointA[i + 1].transform.position, Color.red);
            }
        }
    }
}
