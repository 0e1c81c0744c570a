// Stand-in for Unity's WaitForSeconds (UnityEngine): a coroutine yielding it resumes once that much game time passed.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
