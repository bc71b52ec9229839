// Stand-in for Unity's UI, events and TextMeshPro: the components keep their text, colours and listeners;
// nothing is drawn. UnityEvent keeps runtime listeners and the scene's (persistent) ones apart, as Unity does.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> persistent = new List<UnityAction>(), runtime = new List<UnityAction>();

        /// <summary>Host side: a listener wired in the scene, as the inspector would.</summary>
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveAllListeners() => runtime.Clear();
        public int GetPersistentEventCount() => persistent.Count;

        public void Invoke()
        {
            foreach (var a in persistent.ToArray()) a();
            foreach (var a in runtime.ToArray()) a();
        }

        /// <summary>Instantiate copies the scene's wiring, not the runtime listeners.</summary>
        internal UnityEvent Copy()
        {
            var e = (UnityEvent)System.Activator.CreateInstance(GetType());
            e.persistent = new List<UnityAction>(persistent);
            return e;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        /// <summary>Host side: whether the pointer is over a UI object.</summary>
        public bool pointerOverUI;
        public bool IsPointerOverGameObject() => pointerOverUI;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public float spacing;
    }
}

namespace TMPro
{
    public enum TextAlignmentOptions { Left, Center, Right }

    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
        public TextAlignmentOptions alignment;
        public float lineSpacing;
    }

    public class TextMeshPro : UnityEngine.Component
    {
        public string text = "";
    }
}
