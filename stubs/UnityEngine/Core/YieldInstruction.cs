// Stand-in for Unity's YieldInstruction (UnityEngine): base of what a coroutine can wait for.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
