// Stand-in for TextMesh Pro's TextMeshProUGUI (TMPro): the UI text component.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
