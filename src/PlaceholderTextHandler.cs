using Assets.Scripts;
using UnityEngine;
using TMPro;

public class PlaceholderTextHandler : MonoBehaviour
{
    TMP_InputField InputField;
    TextMeshProUGUI MyField;
    public string PlaceholderText;
    void Awake()
    {
        InputField = gameObject.GetComponentInParent<TMP_InputField>();
        MyField = gameObject.GetComponent<TextMeshProUGUI>();
        MyField.text = PlaceholderText;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The placeholder comes back only when the input is empty, so typed text is kept.
    /// </summary>
    public void ReturnPlaceholderText()
    {
        if (InputField.text == "")
            MyField.SetText(PlaceholderText);
    }
}
