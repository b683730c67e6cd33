// Stand-in for the engine's AudioSource and audio mixer types: they keep the values set on them; nothing is heard.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, while Unity clears it once a non-looping clip ends.
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        // The host's record (no engine member): the last clip played as a one-shot.
        public AudioClip lastOneShot { get; private set; }

        public void PlayOneShot(AudioClip clip)
        {
            lastOneShot = clip;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastOneShot = clip;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, AudioMixerGroup> _groups = new Dictionary<string, AudioMixerGroup>();

        // The snapshot last made active by AudioMixerSnapshot.TransitionTo.
        public AudioMixerSnapshot activeSnapshot { get; internal set; }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            AudioMixerGroup group;
            // Any subPath gets a group, made on first ask, where Unity returns only groups that
            // exist in the mixer.
            if (!_groups.TryGetValue(subPath, out group))
            {
                group = new AudioMixerGroup();
                group.name = subPath;
                group.audioMixer = this;
                _groups[subPath] = group;
            }
            return new AudioMixerGroup[] { group };
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; set; }

        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null)
            {
                audioMixer.activeSnapshot = this;
            }
        }
    }
}
