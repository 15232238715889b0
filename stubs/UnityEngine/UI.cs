// Stand-in for the Unity engine's UI: images, texts, buttons and their events, layout, and the event
// system's selection. Nothing is laid out or drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Holds UI state as plain fields for tests to read back, and calls a button's listeners in the
    /// order they were added.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => mListeners.Add(call);

        public void Invoke() => mListeners.ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;

        public bool IsInteractable() => interactable;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth;
        public float preferredHeight;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here, whereas Unity queues the layout for rebuilding.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        private void OnEnable() => current = this;
    }
}
