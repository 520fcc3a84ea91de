// Stands in for Unity's legacy Animation (Animation, AnimationState, AnimationClip, WrapMode) and audio (AudioSource, AudioClip): timing only, nothing moves or sounds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        // Settable here so a host can make clips of a given length.
        public float length;
        public WrapMode wrapMode;
        public bool legacy = true;

        public AnimationClip() { name = ""; }
    }

    // A clip's playing state; its time follows the simulated clock while it plays (brought up to date when read).
    [Serializable]
    public class AnimationState
    {
        public string name = "";
        public AnimationClip clip;
        public float speed = 1f;
        public WrapMode wrapMode;
        float m_Time;
        bool m_Playing;
        float m_Synced;
        float m_Length;

        /// <summary>
        /// Unity's AnimationState.length is read-only, but this one can be set; the set value
        /// counts only while the state has no clip, since a clip's own length is used first.
        /// </summary>
        public float length { get { return clip != null ? clip.length : m_Length; } set { m_Length = value; } }

        public bool enabled
        {
            get { Sync(); return m_Playing; }
            set { Sync(); m_Playing = value; m_Synced = Time.time; }
        }

        public float time
        {
            get { Sync(); return m_Time; }
            set { Sync(); m_Time = value; }
        }

        internal void Sync()
        {
            float now = Time.time;
            if (!m_Playing || now <= m_Synced) { m_Synced = now; return; }
            m_Time += (now - m_Synced) * speed;
            m_Synced = now;
            float len = length;
            if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong) return;
            if (m_Time >= len && speed >= 0f || m_Time <= 0f && speed < 0f)
            {
                if (wrapMode == WrapMode.ClampForever)
                {
                    m_Time = Mathf.Clamp(m_Time, 0f, len);
                    return;
                }
                m_Playing = false;
                m_Time = 0f;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        List<AnimationState> m_States = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_States) if (s.name == name) return s;
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_States.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode });
            if (this.clip == null) this.clip = clip;
        }

        public void RemoveClip(string clipName)
        {
            m_States.RemoveAll(s => s.name == clipName);
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States) if (s.enabled) return true;
                return false;
            }
        }

        // Plays the default clip's state (or the first state), stopping the others.
        public bool Play()
        {
            AnimationState target = null;
            foreach (AnimationState s in m_States) if (clip != null && s.clip == clip) { target = s; break; }
            if (target == null && m_States.Count > 0) target = m_States[0];
            return target != null && Play(target.name);
        }

        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null) return false;
            foreach (AnimationState s in m_States) if (s != target && s.enabled) s.enabled = false;
            target.enabled = true;
            return true;
        }

        // Stopping rewinds, as Unity's does.
        public void Stop()
        {
            foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0f; }
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States).GetEnumerator(); }
    }

    public class AudioClip : Object
    {
        // Settable here so a host can make clips of a given length.
        public float length;

        public AudioClip() { name = ""; }
    }

    // Plays nothing audible.
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;

        /// <summary>
        /// Ignores the clip and changes no state, unlike Unity, which plays the clip once at the
        /// source's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }
}
