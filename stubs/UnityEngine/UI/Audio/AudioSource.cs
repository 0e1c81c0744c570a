// Stand-in for Unity's AudioSource (UnityEngine): no sound is output; it records every clip it starts (PlayedClips)
// and is playing until the clip's length has passed in game time (or forever when looping and started by Play).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_PlayEnd;
        private float m_OneShotEnd = float.NegativeInfinity;

        public readonly List<AudioClip> PlayedClips = new List<AudioClip>();

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public float spatialBlend { get; set; }

        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                return (m_Playing && (loop || Time.time < m_PlayEnd)) || Time.time < m_OneShotEnd;
            }
        }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            m_Playing = true;
            m_PlayEnd = Time.time + Duration(clip);
            PlayedClips.Add(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            m_OneShotEnd = Mathf.Max(m_OneShotEnd, Time.time + Duration(clip));
            PlayedClips.Add(clip);
        }

        public void Stop()
        {
            m_Playing = false;
        }

        private float Duration(AudioClip played)
        {
            return played.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
        }
    }
}
