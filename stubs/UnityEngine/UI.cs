// Stand-in for the Unity engine: UnityEngine.UI (Button, Text, InputField) and the SceneManagement and SocialPlatforms namespaces.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.SceneManagement
{
    // The game imports this namespace but uses nothing from it.
    internal static class SceneManager { }
}

namespace UnityEngine.SocialPlatforms
{
    // The game imports this namespace but uses nothing from it.
    internal static class Social { }
}
