// Stand-in for Unity's AsyncOperation (UnityEngine): work that finishes later; a coroutine yielding it waits for isDone.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; protected set; }
    }
}
