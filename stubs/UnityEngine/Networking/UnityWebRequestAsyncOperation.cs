// Stand-in for Unity's UnityWebRequestAsyncOperation (UnityEngine.Networking): what SendWebRequest returns; a coroutine
// yielding it waits until the request is done.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }

        internal void Complete()
        {
            isDone = true;
        }
    }
}
