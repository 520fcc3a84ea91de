using System;
using System.Collections;
using UnityEngine;

namespace Syscache
{
    /// <summary>
    /// Downloads for code that is not a component: the loads run as coroutines on one runner
    /// object that lives across scene loads.
    /// </summary>
    public class Syslib : MonoBehaviour
    {
        private static Syslib runner;

        /// <summary>
        /// Loads url and calls done once, with the finished WWW (its error set if it failed).
        /// </summary>
        public static void Get(string url, Action<WWW> done)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("Syslib");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<Syslib>();
            }
            runner.StartCoroutine(Load(url, done));
        }

        private static IEnumerator Load(string url, Action<WWW> done)
        {
            WWW www = new WWW(url);
            while (!www.isDone)
                yield return null;
            done(www);
        }
    }
}
