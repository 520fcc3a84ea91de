/*
 * Static helpers convert arrays to lists and test polygon winding, while the component's Update
 * sets the static doubleClick flag for one frame after two or more left clicks within 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class Util : MonoBehaviour
{
    private int doubleClickCount;
    private float doubleClickTimer;
    private const float doubleClickTime = 0.2f;
    public static bool doubleClick { get; private set; }

    public static void GameObjectArrayToTypeList<T>(GameObject[] arr, out List<T> l)
    {
        l = new List<T>();
        foreach (var d in arr)
        {
            l.Add(d.GetComponent<T>());
        }
    }

    public static void ArrayToList<T>(T[] arr, out List<T> l)
    {
        l = new List<T>();
        l = arr.ToList();
    }

    /// <summary>
    /// Sums (x2 - x1)(y2 + y1) per edge, wrapping to the first vertex; (0,0),(0,1),(1,1),(1,0)
    /// gives 2, so true; an empty list gives false.
    /// </summary>
    public static bool IsClockwise(IList<Vector2> vertices)
    {
        double sum = 0.0;
        for (int i = 0; i < vertices.Count; i++)
        {
            Vector2 v1 = vertices[i];
            Vector2 v2 = vertices[(i + 1) % vertices.Count];
            sum += (v2.x - v1.x) * (v2.y + v1.y);
        }
        return sum > 0.0;
    }

    void Awake()
    {
        doubleClick = false;
    }

    void Update()
    {
        doubleClick = false;
        if (Input.GetMouseButtonDown(0))
        {
            doubleClickCount++;
        }
        if (doubleClickCount > 0)
        {
            doubleClickTimer += Time.deltaTime;
            // Presses at 0 and 0.15 s both count; once the timer passes 0.2 s the flag is set for
            // that frame only.
            if (doubleClickTimer > doubleClickTime)
            {
                if (doubleClickCount >= 2)
                {
                    doubleClick = true;
                }
                doubleClickCount = 0;
                doubleClickTimer = 0;
            }
        }
    }
}
