// Stand-in for Unity's Object.Instantiate copying (UnityEngine, internal): copies a GameObject tree with its components'
// fields; a reference to an object or component inside the copied tree points at its copy in the new tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object KeepConstructed = new object();

        internal static Object Instantiate(Object original, Transform parent, bool keepLocal, bool keepOriginalPlace, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, typeof(Object), map, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(source, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, StopType(pair.Key), map, true);
                if (pair.Key is Behaviour b)
                {
                    ((Behaviour)pair.Value).CopyEnabled(b);
                }
            }
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if (keepLocal)
            {
                t.SetParent(parent, false);
            }
            else if (keepOriginalPlace)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            else
            {
                t.SetParent(parent, false);
                t.position = position;
                t.rotation = rotation;
            }
            PlayerLoop.Activate(root);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.activeSelfValue = source.activeSelfValue;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.transform.CopyLocal(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, pairs);
                copy.transform.AppendChild(childCopy.transform);
            }
            return copy;
        }

        // The engine's own base classes keep their state themselves (place, enabled); fields below them are copied.
        private static Type StopType(Component c)
        {
            if (c is Transform)
            {
                return typeof(Transform);
            }
            if (c is MonoBehaviour)
            {
                return typeof(MonoBehaviour);
            }
            if (c is Behaviour)
            {
                return typeof(Behaviour);
            }
            return typeof(Component);
        }

        // `constructed`: the copy ran its constructor, so a field whose value is not copied keeps the constructor's value;
        // otherwise it shares the source's value.
        private static void CopyFields(object source, object copy, Type stopAt, Dictionary<object, object> map, bool constructed)
        {
            for (Type t = source.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object original = field.GetValue(source);
                    object value = CloneValue(original, map);
                    if (!ReferenceEquals(value, KeepConstructed))
                    {
                        field.SetValue(copy, value);
                    }
                    else if (!constructed)
                    {
                        field.SetValue(copy, original);
                    }
                }
            }
        }

        // Engine objects are re-pointed into the copy; lists, arrays, serializable and engine classes are copied;
        // other objects (dictionaries, sockets, ...) keep what the copy's constructor gave them, as Unity does.
        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (value is Delegate d)
            {
                return Rebind(d, map);
            }
            if (value is Array array)
            {
                if (array.Rank != 1)
                {
                    return array.Clone();
                }
                Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CloneItem(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList listCopy = (IList)Activator.CreateInstance(type);
                map[value] = listCopy;
                foreach (object item in (IList)value)
                {
                    listCopy.Add(CloneItem(item, map));
                }
                return listCopy;
            }
            bool systemType = type.Assembly == typeof(object).Assembly || (type.Namespace ?? "").StartsWith("System");
            if (type.IsValueType)
            {
                if (systemType || type.Assembly == typeof(Object).Assembly)
                {
                    return value;
                }
                object boxed = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, boxed, typeof(object), map, false);
                return boxed;
            }
            if (!systemType && (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Object).Assembly))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, typeof(object), map, false);
                return copy;
            }
            return KeepConstructed;
        }

        // Inside lists and arrays an object that is not copied stays shared.
        private static object CloneItem(object value, Dictionary<object, object> map)
        {
            object copy = CloneValue(value, map);
            return ReferenceEquals(copy, KeepConstructed) ? value : copy;
        }

        private static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
            {
                Delegate rebound = single;
                object target;
                if (single.Target != null && map.TryGetValue(single.Target, out target))
                {
                    rebound = Delegate.CreateDelegate(single.GetType(), target, single.Method);
                }
                result = Delegate.Combine(result, rebound);
            }
            return result;
        }
    }
}
