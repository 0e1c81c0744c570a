// Stand-in for Unity's AnimationClip (UnityEngine): a named animation asset (its frames are not kept).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }
}
