// The host's scenes: registers the Menu (build index 1) and Game (build index 2) scenes and the resources, built from
// code as the Unity editor would have saved them. Scenes.Menu.cs, Scenes.Game.cs, Scenes.Prefabs.cs and Scenes.Art.cs
// hold the parts. Register makes no console or input use, so the tests call it too.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    public const int MenuIndex = 1;
    public const int GameIndex = 2;

    public static void Register()
    {
        BuildAssets();
        Host.RegisterScene(MenuIndex, "Menu", BuildMenu);
        Host.RegisterScene(GameIndex, "Game", BuildGame);
    }

    // ---- building blocks ----

    private static GameObject Node(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    private static GameObject Panel(string name, Transform parent, bool active = true)
    {
        GameObject go = Node(name, parent);
        go.SetActive(active);
        return go;
    }

    private static TextMeshProUGUI Label(string name, Transform parent, float x, float y, string text)
    {
        TextMeshProUGUI label = Node(name, parent, x, y).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static Text LegacyLabel(string name, Transform parent, float x, float y, string text)
    {
        Text label = Node(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Image Picture(string name, Transform parent, float x, float y, Sprite sprite = null)
    {
        Image image = Node(name, parent, x, y).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    // A button with its label as child "Label" (no label: none); each action is added to onClick in order.
    private static Button Button(string name, Transform parent, float x, float y, string label, params UnityAction[] onClick)
    {
        GameObject go = Node(name, parent, x, y);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (label != null)
        {
            Label("Label", go.transform, 0f, 0f, label);
        }
        foreach (UnityAction action in onClick)
        {
            button.onClick.AddListener(action);
        }
        return button;
    }

    // A TextMesh Pro input field with children "Text" and "Placeholder"; the placeholder empties while the field is
    // selected and comes back when the edit ends empty (PlaceholderTextHandler), as the scene's event triggers do.
    private static TMP_InputField Field(string name, Transform parent, float x, float y, string placeholder, bool tabStart = false)
    {
        GameObject go = Node(name, parent, x, y);
        go.AddComponent<Image>();
        TMP_InputField field = go.AddComponent<TMP_InputField>();
        Label("Text", go.transform, 0f, 0f, "");
        TextMeshProUGUI placeholderText = Label("Placeholder", go.transform, 0f, 0f, placeholder);
        PlaceholderTextHandler handler = placeholderText.gameObject.AddComponent<PlaceholderTextHandler>();
        handler.PlaceholderText = placeholder;
        EventTriggers triggers = go.AddComponent<EventTriggers>();
        triggers.Select.AddListener(() => placeholderText.SetText(""));
        field.onEndEdit.AddListener(text => handler.ReturnPlaceholderText());
        if (tabStart)
        {
            go.AddComponent<DefaultInputField>();
        }
        return field;
    }

    // The legacy UI input field (server address and port)
    private static InputField LegacyField(string name, Transform parent, float x, float y)
    {
        GameObject go = Node(name, parent, x, y);
        go.AddComponent<Image>();
        InputField field = go.AddComponent<InputField>();
        LegacyLabel("Text", go.transform, 0f, 0f, "");
        return field;
    }

    private static Toggle Toggle(string name, Transform parent, float x, float y, string label, bool isOn, UnityAction<bool> onValueChanged = null)
    {
        GameObject go = Node(name, parent, x, y);
        go.AddComponent<Image>();
        Toggle toggle = go.AddComponent<Toggle>();
        toggle.isOn = isOn;
        Label("Label", go.transform, 0f, 0f, label);
        if (onValueChanged != null)
        {
            toggle.onValueChanged.AddListener(onValueChanged);
        }
        return toggle;
    }

    private static Slider Slider(string name, Transform parent, float x, float y, UnityAction<float> onValueChanged = null)
    {
        GameObject go = Node(name, parent, x, y);
        go.AddComponent<Image>();
        Slider slider = go.AddComponent<Slider>();
        if (onValueChanged != null)
        {
            slider.onValueChanged.AddListener(onValueChanged);
        }
        return slider;
    }

    // A legacy dropdown showing the chosen option in its child "Label"
    private static Dropdown Dropdown(string name, Transform parent, float x, float y, UnityAction<int> onValueChanged = null)
    {
        GameObject go = Node(name, parent, x, y);
        go.AddComponent<Image>();
        Dropdown dropdown = go.AddComponent<Dropdown>();
        dropdown.captionText = LegacyLabel("Label", go.transform, 0f, 0f, "");
        if (onValueChanged != null)
        {
            dropdown.onValueChanged.AddListener(onValueChanged);
        }
        return dropdown;
    }

    private static GridLayoutGroup Grid(string name, Transform parent, float x, float y)
    {
        return Node(name, parent, x, y).AddComponent<GridLayoutGroup>();
    }

    private static T[] Array<T>(params T[] items)
    {
        return items;
    }
}
