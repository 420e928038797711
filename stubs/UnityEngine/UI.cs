// Stand-in for the Unity engine (not rebuilt): UnityEvent/UnityAction and the UI classes, holding
// their state only; nothing is drawn. The host clicks, types, toggles and slides through them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Runtime listeners, plus persistent ones (a target and a method name, as the inspector
    /// sets them) that Instantiate carries over to the copy's own objects.</summary>
    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }

        readonly List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>A call set as the inspector would: a method of a component or of a GameObject, with a fixed argument.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            persistent.Add(new PersistentCall { target = target, method = method, argument = argument });
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in persistent.ToArray())
            {
                if (call.target is Component) EngineLoop.Message((Component)call.target, call.method, call.argument);
                else if (call.target is GameObject) call.target.GetType().GetMethod(call.method).Invoke(call.target, new[] { call.argument });
            }
        }

        internal UnityEventBase CopyPersistent(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall call in persistent)
                copy.persistent.Add(new PersistentCall { target = remap(call.target), method = call.method, argument = call.argument });
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg)
        {
            InvokePersistent();
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg);
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// Does nothing; Unity's Image.SetNativeSize resizes the RectTransform to the sprite's
        /// pixel size.
        /// </summary>
        public virtual void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// Only stored, and nothing in these classes reads it, while in Unity a non-interactable
        /// Button or Toggle ignores pointer clicks.
        /// </summary>
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float min, max = 1f, current;
        public float minValue { get { return min; } set { min = value; this.value = current; } }
        public float maxValue { get { return max; } set { max = value; this.value = current; } }
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, min, max);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// Plain fields with no event; Unity's Scrollbar clamps value to the range 0 to 1 and
        /// raises onValueChanged when it changes.
        /// </summary>
        public float value;
        public float size;
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int characterLimit;
        string current = string.Empty;
        public string text
        {
            get { return current; }
            set
            {
                string v = value ?? string.Empty;
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Shadow : MonoBehaviour { }

    public class Outline : Shadow { }

    public class LayoutElement : MonoBehaviour
    {
        public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1;
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;
    }
}
