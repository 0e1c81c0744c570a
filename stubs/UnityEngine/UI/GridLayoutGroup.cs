// Stand-in for Unity's GridLayoutGroup (UnityEngine.UI): marks the parent of a grid of UI children (no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class GridLayoutGroup : UIBehaviour
    {
    }
}
