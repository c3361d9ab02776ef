// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// selection, automatic navigation by position, buttons, input fields, texts and events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string method;
            public object[] args;
        }

        readonly List<PersistentCall> _persistent = new List<PersistentCall>();
        /// <summary>Host side: a call wired in the scene, as the inspector stores it; Instantiate points it into the copy.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args)
        {
            _persistent.Add(new PersistentCall { target = target, method = method, args = args });
        }
        public void Invoke()
        {
            foreach (var p in _persistent.ToList())
                if (p.target)
                    p.target.GetType().GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public, null, p.args.Select(a => a.GetType()).ToArray(), null)
                        .Invoke(p.target, p.args);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public bool sendNavigationEvents = true;
        GameObject _selected;
        public GameObject currentSelectedGameObject { get { return _selected ? _selected : null; } }
        public void SetSelectedGameObject(GameObject selected) { _selected = selected; }
        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerClick(PointerEventData eventData) { }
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

    public class GraphicRaycaster : MonoBehaviour { }

    public class Selectable : MonoBehaviour
    {
        public void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
        public Selectable FindSelectableOnUp() { return FindSelectable(Vector3.up); }
        public Selectable FindSelectableOnDown() { return FindSelectable(Vector3.down); }
        public Selectable FindSelectableOnLeft() { return FindSelectable(-Vector3.right); }
        public Selectable FindSelectableOnRight() { return FindSelectable(Vector3.right); }

        Selectable FindSelectable(Vector3 dir)
        {
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable s in World.Live(typeof(Selectable)))
            {
                if (s == this || !s.isActiveAndEnabled) continue;
                var v = s.transform.position - transform.position;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0) continue;
                float score = dot / v.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
        /// <summary>
        /// This is true as soon as the field is the selected object. In Unity, isFocused becomes
        /// true only once the field has been activated for text editing, not merely selected.
        /// </summary>
        public bool isFocused { get { return EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject; } }
    }
}
