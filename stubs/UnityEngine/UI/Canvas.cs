// Stand-in for Unity's Canvas (UnityEngine): the root component of a UI tree (nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
    }
}
