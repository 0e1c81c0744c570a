// The host: plays Unity's part for the game in src/. It registers the scenes and resources (Scenes.Register), loads the
// Menu scene and runs the commands it reads from standard input (a file or a terminal), one a line:
//   wait S           run the game S seconds, paced in real time
//   click NAME       move the pointer onto the object and click it (its Button's onClick, a Toggle, an input field)
//   type NAME TEXT   type TEXT into the input field (its value and end-edit events)
//   set NAME VALUE   set a toggle (on/off), slider (number) or dropdown (index or option text)
//   key KEYS S       hold the keys (KeyCode names joined by +, e.g. W+Space) for S seconds
//   show             print the screen: the active objects with their texts
//   quit             end (so does Application.Quit, or the end of the input)
// NAME is an object's name (or path); failing that, the text or picture a button shows. The game runs only during
// wait, key and the few frames after click, type and set. Lines starting with # are comments.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private const float ActionSeconds = 0.1f;
    private const string Usage = "commands: wait S | click NAME | type NAME TEXT | set NAME VALUE | key KEYS S | show | quit";

    private static GameObject pointedAt;

    public static void Main()
    {
        Screen.SetResolution(1280, 800, false); // the player's 16:10 window: the cameras keep 16:9 with a letterbox
        Scenes.Register();
        SceneManager.LoadScene(Scenes.MenuIndex);
        bool echo = Console.IsInputRedirected;
        if (!echo)
        {
            Console.WriteLine(Usage);
        }
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (echo)
            {
                Console.WriteLine("> " + line);
            }
            string[] parts = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0].ToLowerInvariant())
            {
                case "wait":
                    Host.Run(Number(rest), true);
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "set":
                    Set(rest);
                    break;
                case "key":
                    Key(rest);
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Quit();
                    return;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }
        Quit();
    }

    private static void Quit()
    {
        if (!Host.QuitRequested)
        {
            Host.Post(Application.Quit);
            Host.Frame();
        }
    }

    private static float Number(string text)
    {
        float value;
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    // Runs the action inside a frame, as Unity runs input events, then a few frames more
    private static void Act(Action action)
    {
        Host.Post(action);
        Host.Run(ActionSeconds, true);
    }

    // ---- finding what the user names ----

    // An active object of the scene by name or path; failing that, one showing that text or picture (a button's label,
    // a store entry's name, an inventory entry's picture)
    private static GameObject Find(string name, Func<GameObject, bool> accept)
    {
        GameObject named = GameObject.Find(name);
        if (named != null && accept(named))
        {
            return named;
        }
        foreach (GameObject go in Host.AllObjects)
        {
            if (go.activeInHierarchy && go.name == name && accept(go))
            {
                return go;
            }
        }
        foreach (GameObject go in Host.AllObjects)
        {
            if (go.activeInHierarchy && accept(go) && go.GetComponent<Selectable>() != null && Shows(go, name))
            {
                return go;
            }
        }
        return null;
    }

    private static bool Shows(GameObject go, string name)
    {
        foreach (Component c in go.GetComponentsInChildren<Component>())
        {
            string text = TextOf(c);
            if (text != null && string.Equals(Plain(text), name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            Image image = c as Image;
            if (image != null && image.sprite != null && string.Equals(image.sprite.name, name, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    private static GameObject Target(string command, string name, Func<GameObject, bool> accept)
    {
        GameObject go = name.Length > 0 ? Find(name, accept) : null;
        if (go == null)
        {
            Console.WriteLine(command + ": no " + (name.Length > 0 ? name : "NAME") + " on the screen");
        }
        return go;
    }

    // The pointer leaves what it was over and enters the object (tooltips)
    private static void PointAt(GameObject go)
    {
        if (pointedAt == go)
        {
            return;
        }
        PointerEventData data = new PointerEventData(EventSystem.current);
        if (pointedAt != null)
        {
            foreach (IPointerExitHandler handler in pointedAt.GetComponents<IPointerExitHandler>())
            {
                handler.OnPointerExit(data);
            }
        }
        pointedAt = go;
        foreach (IPointerEnterHandler handler in go.GetComponents<IPointerEnterHandler>())
        {
            handler.OnPointerEnter(data);
        }
    }

    private static bool Usable(string command, Selectable selectable)
    {
        if (!selectable.IsActive() || !selectable.IsInteractable())
        {
            Console.WriteLine(command + ": " + selectable.name + " is not interactable");
            return false;
        }
        return true;
    }

    // ---- commands ----

    public static void Click(string name)
    {
        GameObject go = Target("click", name, o => true);
        if (go == null)
        {
            return;
        }
        Act(() =>
        {
            PointAt(go);
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            Selectable selectable = go.GetComponent<Selectable>();
            if (button != null)
            {
                if (Usable("click", button))
                {
                    button.Click();
                }
                return;
            }
            if (toggle != null)
            {
                if (Usable("click", toggle))
                {
                    toggle.Select();
                    toggle.isOn = !toggle.isOn;
                }
                return;
            }
            if (selectable != null)
            {
                if (!Usable("click", selectable))
                {
                    return;
                }
                selectable.Select();
            }
            foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        });
    }

    public static void Type(string rest)
    {
        string[] parts = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        string name = parts.Length > 0 ? parts[0] : string.Empty;
        string text = parts.Length > 1 ? parts[1] : string.Empty;
        GameObject go = Target("type", name, o => o.GetComponent<InputField>() != null);
        if (go == null)
        {
            return;
        }
        Act(() =>
        {
            PointAt(go);
            InputField field = go.GetComponent<InputField>(); // a TextMesh Pro field or a legacy one
            if (Usable("type", field))
            {
                field.Select();
                field.ActivateInputField();
                field.text = text;
                field.DeactivateInputField();
            }
        });
    }

    public static void Set(string rest)
    {
        string[] parts = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        string name = parts.Length > 0 ? parts[0] : string.Empty;
        string value = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        GameObject go = Target("set", name, o => o.GetComponent<Toggle>() != null || o.GetComponent<Slider>() != null || o.GetComponent<Dropdown>() != null);
        if (go == null)
        {
            return;
        }
        Act(() =>
        {
            PointAt(go);
            Selectable selectable = go.GetComponent<Selectable>();
            if (!Usable("set", selectable))
            {
                return;
            }
            selectable.Select();
            if (selectable is Toggle toggle)
            {
                string v = value.ToLowerInvariant();
                toggle.isOn = v == "on" || v == "true" || v == "1" || v == "yes";
            }
            else if (selectable is Slider slider)
            {
                slider.value = Number(value);
            }
            else if (selectable is Dropdown dropdown)
            {
                int index;
                if (!int.TryParse(value, out index))
                {
                    index = dropdown.options.FindIndex(o => string.Equals(o.text, value, StringComparison.OrdinalIgnoreCase));
                }
                if (index < 0 || index >= dropdown.options.Count)
                {
                    Console.WriteLine("set: " + name + " has no option " + value);
                    return;
                }
                dropdown.value = index;
            }
        });
    }

    public static void Key(string rest)
    {
        string[] parts = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            Console.WriteLine(Usage);
            return;
        }
        string[] names = parts[0].Split('+');
        KeyCode[] keys = new KeyCode[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            if (!Enum.TryParse(names[i], true, out keys[i]) || int.TryParse(names[i], out _))
            {
                Console.WriteLine("key: " + names[i] + " is not a KeyCode name");
                return;
            }
        }
        float seconds = parts.Length > 1 ? Number(parts[1]) : 0f;
        foreach (KeyCode key in keys)
        {
            Host.SetKey(key, true);
        }
        if (seconds > 0f)
        {
            Host.Run(seconds, true);
        }
        else
        {
            Host.Frame();
        }
        foreach (KeyCode key in keys)
        {
            Host.SetKey(key, false);
        }
        Host.Frame();
    }

    // ---- the screen ----

    private static void Show()
    {
        Console.WriteLine("--- " + SceneManager.GetActiveScene().name + " ---");
        foreach (GameObject go in Host.AllObjects.ToArray())
        {
            if (go.transform.parent == null)
            {
                ShowTree(go);
            }
        }
        Console.WriteLine("---");
    }

    private static void ShowTree(GameObject go)
    {
        if (!go.activeInHierarchy)
        {
            return;
        }
        bool whole;
        string line = Describe(go, out whole);
        if (line != null)
        {
            bool selected = EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go;
            Console.WriteLine(line + (selected ? " (selected)" : ""));
        }
        if (!whole)
        {
            foreach (Transform child in go.transform)
            {
                ShowTree(child.gameObject);
            }
        }
    }

    // One line for an object that shows something; `whole`: the line covers its children too (labels, placeholders)
    private static string Describe(GameObject go, out bool whole)
    {
        whole = true;
        string name = go.name;
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            string label = Labels(go);
            return "[" + name + "] " + label + (button.interactable ? "" : " (disabled)");
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
        {
            return name + ": " + (toggle.isOn ? "[x] " : "[ ] ") + Labels(go);
        }
        InputField field = go.GetComponent<InputField>();
        if (field != null)
        {
            string text = field.text;
            if (text.Length > 0)
            {
                TextMeshProUGUI shown = go.transform.Find("Text")?.GetComponent<TextMeshProUGUI>();
                return name + ": [" + (name.Contains("Password") ? new string('*', text.Length) : text) + "]" + (shown != null ? Tint(shown.color) : "");
            }
            TextMeshProUGUI placeholder = go.transform.Find("Placeholder")?.GetComponent<TextMeshProUGUI>();
            return name + ": [] " + (placeholder != null ? Plain(placeholder.text) : "");
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            return name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
        }
        Dropdown dropdown = go.GetComponent<Dropdown>();
        if (dropdown != null)
        {
            string option = dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "";
            return name + ": " + option + " (" + dropdown.value + " of 0.." + (dropdown.options.Count - 1) + ")";
        }
        whole = false;
        Camera camera = go.GetComponent<Camera>();
        if (camera != null && camera.enabled && camera.targetTexture == null)
        {
            Rect r = camera.rect;
            return string.Format(CultureInfo.InvariantCulture, "{0}: camera viewport x {1:0.##} y {2:0.##} w {3:0.##} h {4:0.##} (screen {5}x{6})",
                name, r.x, r.y, r.width, r.height, Screen.width, Screen.height);
        }
        string row = Row(go);
        if (row != null)
        {
            whole = true;
            return row.Length > 0 ? name + ": " + row : null;
        }
        foreach (Component c in go.GetComponents<Component>())
        {
            string text = TextOf(c);
            if (!string.IsNullOrEmpty(text))
            {
                return name + ": " + Plain(text) + Tint(((Graphic)c).color);
            }
        }
        return null;
    }

    // A row of texts (a leaderboard entry, a stats line): an object whose active children are all plain texts
    private static string Row(GameObject go)
    {
        if (go.GetComponents<Component>().Any(c => TextOf(c) != null))
        {
            return null;
        }
        Transform[] children = go.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
        if (children.Length < 2 || children.Any(t => t.childCount > 0 || t.GetComponent<Selectable>() != null || t.GetComponents<Component>().All(c => TextOf(c) == null)))
        {
            return null;
        }
        return string.Join(" | ", children.Select(t => Plain(TextOf(t.GetComponents<Component>().First(c => TextOf(c) != null)))).Where(text => text.Length > 0));
    }

    // The texts shown by the object and its children, then its children's pictures (an item, a selection mark);
    // the object's own picture when there is nothing else; "faded" when its image is see-through (e.g. an owned item)
    private static string Labels(GameObject go)
    {
        Component[] parts = go.GetComponentsInChildren<Component>();
        string label = string.Join(" ", parts.Select(TextOf).Where(t => !string.IsNullOrEmpty(t)).Select(Plain)
            .Concat(parts.OfType<Image>().Where(i => i.gameObject != go && i.sprite != null).Select(i => "<" + i.sprite.name + ">")));
        Image own = go.GetComponent<Image>();
        if (label.Length == 0 && own != null && own.sprite != null)
        {
            label = "<" + own.sprite.name + ">";
        }
        return label + (own != null && own.color.a < 1f ? " (faded)" : "");
    }

    private static string TextOf(Component c)
    {
        if (c is TMP_Text tmp)
        {
            return tmp.text;
        }
        if (c is Text text)
        {
            return text.text;
        }
        return null;
    }

    // A colour other than the texts' white, e.g. a field marked invalid or a flashing text
    private static string Tint(Color color)
    {
        if (color == Color.white)
        {
            return "";
        }
        return string.Format(" {{#{0:X2}{1:X2}{2:X2}}}", (int)Math.Round(color.r * 255f), (int)Math.Round(color.g * 255f), (int)Math.Round(color.b * 255f));
    }

    // Without rich text tags, on one line
    private static string Plain(string text)
    {
        return Regex.Replace(text, "<[^>]*>", "").Trim().Replace("\r", "").Replace("\n", " / ");
    }
}
