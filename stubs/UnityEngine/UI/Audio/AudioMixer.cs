// Stand-in for Unity's AudioMixer (UnityEngine.Audio): the scripts only import this namespace; no mixing is done.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}
