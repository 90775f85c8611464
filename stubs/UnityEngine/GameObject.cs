// Stand-in for the Unity engine (a host program that is not here): GameObject, a named holder of
// components that can be switched on and off.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineHost.s_Objects.Add(this);
        }

        public Transform transform => m_Transform;
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent is null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

        /// <summary>Sends Awake (once) and OnEnable, or OnDisable (coroutines stop), down the active tree.</summary>
        public void SetActive(bool value)
        {
            // A destroyed object silently ignores SetActive in this stub, unlike Unity, where
            // calling it on a destroyed GameObject throws a MissingReferenceException.
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy)
            {
                Propagate(!was);
            }
        }

        internal void Propagate(bool active)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (activeInHierarchy != active)
                {
                    return;
                }
                if (c.m_Destroyed)
                {
                    continue;
                }
                if (active)
                {
                    c.OnActivated();
                }
                else
                {
                    c.OnDeactivated();
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && ReferenceEquals(child.m_Parent, m_Transform) && activeInHierarchy == active)
                {
                    child.m_GameObject.Propagate(active);
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds it; on an active object it gets Awake and OnEnable at once.</summary>
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour behaviour)
            {
                EngineHost.s_Behaviours.Add(behaviour);
            }
            if (activeInHierarchy)
            {
                c.OnActivated();
            }
            return c;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>The first T on this object or its descendants, depth first.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(m_Components.OfType<T>());
                foreach (Transform child in m_Transform.m_Children)
                {
                    child.m_GameObject.Collect(found, includeInactive);
                }
            }
        }

        /// <summary>The first T on this object or its ancestors that are active.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t is not null; t = t.m_Parent)
            {
                T found = t.m_GameObject.activeInHierarchy ? t.m_GameObject.GetComponent<T>() : default;
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>Calls methodName (private too) on its behaviours, if active.</summary>
        public void SendMessage(string methodName)
        {
            if (activeInHierarchy)
            {
                SendToAll(methodName, null);
            }
        }

        internal void SendToAll(string methodName, object value)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (!c.m_Destroyed)
                {
                    Messages.Send(c, methodName, value);
                }
            }
        }
    }
}
