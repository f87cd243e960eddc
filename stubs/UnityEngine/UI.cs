// Stand-in for Unity's UI module (UnityEngine.UI): the graphics keep their colour, sprite and
// text; a button keeps whether it may be clicked. Clicks are the example's `send` command.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
