using UnityEngine;
using UnityEngine.UI;

public class DefaultInputField : MonoBehaviour
{
    public Selectable thisSelectable;

    // Start is called before the first frame update
    public void Start()
    {
        // Replaces any Inspector-assigned value with this object's Selectable, or null if none.
        thisSelectable = GetComponent<Selectable>();
    }
}
