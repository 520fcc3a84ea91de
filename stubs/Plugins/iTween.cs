// Stands in for iTween, the tweening library; only ScaleTo(target, scale, seconds) and Stop are used.
using System;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from;
    Vector3 to;
    float duration;
    float elapsed;
    bool stopped;

    // Adds a tween component that takes the object's localScale from its current value to
    // scale in time seconds (linear, by Time.deltaTime) and then removes itself.
    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        iTween t = target.AddComponent<iTween>();
        t.from = target.transform.localScale;
        t.to = scale;
        t.duration = time;
    }

    // Stops every tween on the object where it is now.
    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>())
        {
            t.stopped = true;
            t.enabled = false;
            Destroy(t);
        }
    }

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        float k = duration > 0f ? Math.Min(1f, elapsed / duration) : 1f;
        transform.localScale = Vector3.Lerp(from, to, k);
        if (k >= 1f)
        {
            stopped = true;
            Destroy(this);
        }
    }
}
