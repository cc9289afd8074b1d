// Stand-in for the Unity engine's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): Text, Image, Toggle, the layout groups (children at distinct places),
// UnityEvent and the pointer handler interfaces.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            if (sprite != null)
            {
                ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    /// <summary>
    /// Like Unity's, it takes the pointer's down and up itself, so they don't reach a parent.
    /// </summary>
    public class Toggle : Behaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public bool interactable = true;
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;

        /// <summary>Setting a new value raises onValueChanged.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                isOn = !isOn;
            }
        }
    }

    public abstract class LayoutGroup : Behaviour
    {
        /// <summary>
        /// Not read by Arrange, which also has no padding or spacing; Unity places children by this
        /// alignment.
        /// </summary>
        public TextAnchor childAlignment;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;

        internal abstract bool Horizontal { get; }

        /// <summary>Shares its width among its children left to right, or its height top to bottom.</summary>
        internal void Arrange()
        {
            Vector2 size = ((RectTransform)transform).sizeDelta;
            List<RectTransform> children = new List<RectTransform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    children.Add((RectTransform)transform.GetChild(i));
                }
            }
            float cell = (Horizontal ? size.x : size.y) / children.Count;
            for (int i = 0; i < children.Count; i++)
            {
                float z = children[i].localPosition.z;
                children[i].localPosition = Horizontal ? new Vector3(-size.x / 2 + cell / 2 + i * cell, 0, z) : new Vector3(0, size.y / 2 - cell / 2 - i * cell, z);
                children[i].sizeDelta = new Vector2(childForceExpandWidth ? (Horizontal ? cell : size.x) : children[i].sizeDelta.x, childForceExpandHeight ? (Horizontal ? size.y : cell) : children[i].sizeDelta.y);
            }
        }
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        internal override bool Horizontal { get { return true; } }
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        internal override bool Horizontal { get { return false; } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<KeyValuePair<Object, Object>> persistentTargets = new List<KeyValuePair<Object, Object>>();
        internal List<string> persistentMethods = new List<string>();

        /// <summary>
        /// Not Unity's runtime API (the editor's): a call saved with the scene, to a method of
        /// target with one object argument. Instantiate points both at their copies.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, Object argument)
        {
            persistentTargets.Add(new KeyValuePair<Object, Object>(target, argument));
            persistentMethods.Add(methodName);
        }

        protected void InvokePersistent()
        {
            for (int i = 0; i < persistentMethods.Count; i++)
            {
                Object target = persistentTargets[i].Key;
                target.GetType().GetMethod(persistentMethods[i]).Invoke(target, new object[] { persistentTargets[i].Value });
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            // Persistent listeners are not called here, unlike the non-generic Invoke above and
            // unlike Unity, which calls them for both.
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Holds no data here, unlike Unity's, which carries the pointer's position, button and
    /// targets.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
