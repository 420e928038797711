// Stand-in for the EazyTools.SoundManager library: there is no sound device, so SoundManager and
// Audio keep their state only.
using System.Collections.Generic;
using UnityEngine;

namespace EazyTools.SoundManager
{
    public class Audio
    {
        public AudioClip clip { get; private set; }
        public bool playing { get; private set; }
        public bool paused { get; private set; }
        public float volume { get; private set; }
        public Audio(AudioClip clip, float volume)
        {
            this.clip = clip;
            this.volume = volume;
            playing = true;
        }
        public void Pause() { if (playing) { playing = false; paused = true; } }
        public void Resume() { if (paused) { paused = false; playing = true; } }
        public void Stop() { playing = paused = false; }
        public void SetVolume(float v) { volume = v; }
    }

    public static class SoundManager
    {
        static readonly List<Audio> audios = new List<Audio>();
        public static float globalVolume = 1f;

        public static int PlaySound(AudioClip clip, float volume) { return Add(new Audio(clip, volume)); }
        /// <summary>
        /// Nothing is heard and the loop flag is ignored here. In EazyTools, PlayMusic plays the
        /// clip through an AudioSource that loops when asked.
        /// </summary>
        public static int PlayMusic(AudioClip clip, float volume, bool loop) { return Add(new Audio(clip, volume)); }
        public static Audio GetAudio(int audioID) { return audioID >= 0 && audioID < audios.Count ? audios[audioID] : null; }

        static int Add(Audio audio)
        {
            audios.Add(audio);
            return audios.Count - 1;
        }
    }
}
