// Stand-in for the Unity engine's UI components: they keep their values so the host can show the screen.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
        public int resizeTextMaxSize = 40;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }
}
