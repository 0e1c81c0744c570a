// Stand-in for Unity's AudioClip (UnityEngine): a named sound of a given length; no samples are kept.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = frequency > 0 ? lengthSamples / (float)frequency : 0f;
            return clip;
        }
    }
}
