using UnityEngine;

/// <summary>
/// Gives a lazily found, cached scene instance of T through the Instance property.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Singleton instance
    /// </summary>
    protected static T instance;

    /// <summary>
    /// Use a property defined by Singleton<T> to reference so that we get auto instantiation
    /// </summary>
    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null under Unity's overloaded ==, so it is
            // looked up again. If none exists, null is returned after an error is logged.
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                {
                    Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
                }
            }
            return instance;
        }
    }
}
