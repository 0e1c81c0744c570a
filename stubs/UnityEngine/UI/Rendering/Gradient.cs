// Stand-in for Unity's Gradient (UnityEngine): a colour gradient value handed to trails (no keys are read by the scripts).
namespace UnityEngine
{
    public class Gradient
    {
    }
}
