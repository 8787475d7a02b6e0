// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Host side: a clip of the given length in seconds.</summary>
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
        public float length { get; }
    }

    /// <summary>isPlaying holds from Play until Stop or the end of the clip; PlayOneShot remembers its clips.</summary>
    public class AudioSource : Behaviour, ITickable
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool playing, paused, awoken;
        [NonSerialized] float playedTime, delay;
        /// <summary>Host side: the clips given to PlayOneShot, in order.</summary>
        [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying { get { return playing && !paused && delay <= 0; } }

        public void Play() { playing = true; paused = false; playedTime = 0; delay = 0; }
        public void PlayDelayed(float seconds) { Play(); delay = seconds; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip oneShot) { oneShots.Add(oneShot); }

        void ITickable.Tick()
        {
            if (!awoken) { awoken = true; if (playOnAwake && clip != null && !playing) Play(); }
            if (!playing || paused) return;
            if (delay > 0) { delay -= Time.unscaledDeltaTime; return; }
            playedTime += Time.unscaledDeltaTime;
            if (!loop && (clip == null || playedTime >= clip.length)) playing = false;
        }
    }
}
