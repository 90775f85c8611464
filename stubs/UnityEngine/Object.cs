// Stand-in for the Unity engine (a host program that is not here): the base of engine objects,
// copying (Instantiate), destruction and finding objects in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Base of what the engine owns; once destroyed it is false and equals null, as in Unity.</summary>
    public class Object
    {
        private string m_Name;
        internal bool m_Destroyed;

        public string name { get => GetName(); set => m_Name = value; }

        internal virtual string GetName() => m_Name;
        internal Object CloneRaw() => (Object)MemberwiseClone();
        private static bool IsNull(Object o) => o is null || o.m_Destroyed;

        /// <summary>False for null and for a destroyed object.</summary>
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && m_Destroyed);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>Copies original; for a GameObject or Component, its whole hierarchy with all components.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, default, default);

        /// <summary>Copies original under parent, keeping its local position, rotation and scale.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        /// <summary>Destroys obj at the end of the current frame, or at once outside a frame.</summary>
        public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj);

        /// <summary>There is one scene and no scene loading, so this does nothing.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Components of type T on active objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so FindObjectsOfType<GameObject>() gives an empty
            // array here, while Unity returns the active GameObjects.
            return EngineHost.s_Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_Components.OfType<T>()).ToArray();
        }
    }

    /// <summary>Instantiate's copy: fields copied, references into the hierarchy remapped, arrays and lists copied.</summary>
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original is Component component ? component.m_GameObject : original as GameObject;

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, null, map);
            foreach (object copy in map.Values)
            {
                if (copy is Component c)
                {
                    RemapFields(c, map);
                }
            }
            root.name = source.name + "(Clone)";
            // A copy of a prefab registered in EngineHost.Prefabs always starts active here, even
            // when the prefab is inactive. In Unity the copy keeps the prefab's activeSelf.
            root.m_ActiveSelf |= EngineHost.Prefabs.ContainsValue(source);

            Transform t = root.m_Transform;
            if (parent is not null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (place)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent is null)
            {
                t.m_LocalPosition = source.m_Transform.position;
                t.m_LocalRotation = source.m_Transform.rotation;
            }

            if (root.activeInHierarchy)
            {
                root.Propagate(true);
            }
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.m_Components.Clear();
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            foreach (Component c in source.m_Components)
            {
                // MemberwiseClone copies every field, including private ones that are not
                // serialized, and the copy shares objects such as dictionaries with the original.
                // Unity copies only serialized fields and leaves the rest at their initial values.
                var copy = (Component)c.CloneRaw();
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
                copy.OnCloned();
            }
            Transform t = go.m_Transform = (Transform)map[source.m_Transform];
            t.m_Parent = parent;
            t.m_Children = new List<Transform>();
            if (parent is not null)
            {
                parent.m_Children.Add(t);
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                CopyTree(child.m_GameObject, t, map);
            }
            return go;
        }

        private static void RemapFields(object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo field in FieldsOf(target.GetType()))
            {
                object value = field.GetValue(target);
                object mapped = Remap(value, map);
                if (!ReferenceEquals(value, mapped))
                {
                    field.SetValue(target, mapped);
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out object copy) ? copy : o;
                case Array array:
                    var newArray = (Array)array.Clone();
                    if (!array.GetType().GetElementType().IsValueType)
                    {
                        for (int i = 0; i < newArray.Length; i++)
                        {
                            newArray.SetValue(Remap(newArray.GetValue(i), map), i);
                        }
                    }
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(Remap(item, map));
                    }
                    return newList;
                case Events.UnityEvent e:
                    return e.Copy();
                default:
                    return value;
            }
        }

        private static FieldInfo[] FieldsOf(Type type)
        {
            if (!s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null; t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                }
                s_Fields[type] = fields = list.ToArray();
            }
            return fields;
        }
    }
}
