// Stand-in for the Unity engine's UI: nothing is drawn; each part keeps its text, colours and state.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Outline : Component
    {
        public Color effectColor;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class InputField : Component
    {
        public string text = "";
        public bool interactable = true;

        public bool isFocused { get; private set; }

        /// <summary>
        /// Unlike Unity, focus comes at once and is never lost.
        /// </summary>
        public void ActivateInputField() => isFocused = true;
    }
}
