// Stand-in for the Unity engine (not rebuilt): Object.Instantiate as a deep copy of a hierarchy.
// Serialized fields (public or [SerializeField]) are copied; references to objects inside the
// original point at their copies, and persistent event listeners follow them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.transform.SetParent(parent, false);
            copy.name = source.name + "(Clone)";
            if (copy.activeSelfFlag) EngineLoop.ActivationChanged(copy, copy.activeInHierarchy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfFlag = false;
            map[source] = copy;
            map[source.transform] = copy.transform;
            CopyFields(source.transform, copy.transform, map);
            foreach (Component c in source.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                if (c is Behaviour) ((Behaviour)cc).enabledFlag = ((Behaviour)c).enabledFlag;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.activeSelfFlag = child.gameObject.activeSelfFlag;
            }
            copy.activeSelfFlag = source.activeSelfFlag;
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Func<Object, Object> remap = o => o != null && map.ContainsKey(o) ? map[o] : o;
            for (Type t = from.GetType(); !engineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Namespace == "UnityEngine.UI";
                    if (!serialized || f.IsDefined(typeof(NonSerializedAttribute), true)) continue;
                    object value = f.GetValue(from);
                    if (value is Delegate || value is Coroutine) continue;
                    f.SetValue(to, CopyValue(value, remap));
                }
            // Only local position and scale carry over to the copy; Unity's Instantiate keeps the
            // rotation as well.
            Transform ft = from as Transform;
            if (ft != null)
            {
                ((Transform)to).localPosition = ft.localPosition;
                ((Transform)to).localScale = ft.localScale;
            }
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform)
        };

        static object CopyValue(object value, Func<Object, Object> remap)
        {
            if (value is Object) return remap((Object)value);
            if (value is UnityEventBase) return ((UnityEventBase)value).CopyPersistent(remap);
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), remap), i);
                return a;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) list.Add(CopyValue(item, remap));
                return list;
            }
            return value;
        }
    }
}
