// Stand-in for Unity's UI text (see UnityEngine.cs): it keeps the text that the host prints.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}
