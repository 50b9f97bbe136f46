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
        // Unity's value-changed event: its listeners are called when text is set to a different value.
        public class OnChangeEvent
        {
            System.Action<string> listeners;

            public void AddListener(System.Action<string> call)
            {
                listeners += call;
            }

            public void Invoke(string value)
            {
                listeners?.Invoke(value);
            }
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string current = "";

        public string text
        {
            get { return current; }
            set
            {
                string next = value ?? "";
                if (current != next)
                {
                    current = next;
                    onValueChanged.Invoke(next);
                }
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }
}
