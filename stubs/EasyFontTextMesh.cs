// Stand-in for the Easy Font text mesh component: nothing is rendered; it holds its text and colours.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
    public string Text { get; set; } = string.Empty;
    public Color FontColorTop { get; set; } = Color.white;
    public Color FontColorBottom { get; set; } = Color.white;
    public Color OutlineColor { get; set; } = Color.white;
}
