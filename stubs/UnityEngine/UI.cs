// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.SceneManagement: plain UI state,
// click listeners, and the scene load that the frame loop carries out at the end of the frame.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes' builders, registered by the host under the scenes' names.
        public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();

        public static void LoadScene(string sceneName)
        {
            Engine.s_sceneToLoad = sceneName;
        }
    }
}
