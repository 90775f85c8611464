// Stand-in for the Unity engine (a host program that is not here): components, behaviours and
// scripts (MonoBehaviour), and the Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        public Transform transform => m_GameObject.m_Transform;
        public GameObject gameObject => m_GameObject;
        internal override string GetName() => m_GameObject.name;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Its object became active in the hierarchy.</summary>
        internal virtual void OnActivated()
        {
        }

        /// <summary>Its object became inactive, or it is being destroyed.</summary>
        internal virtual void OnDeactivated()
        {
        }

        /// <summary>A fresh copy made by Instantiate: reset the engine's per-instance state.</summary>
        internal virtual void OnCloned()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_EnableSent;
        internal bool m_Started;

        /// <summary>Setting it sends OnEnable or OnDisable when the object is active.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (!m_Awoken || !m_GameObject.activeInHierarchy)
                {
                    return;
                }
                if (value && !m_EnableSent)
                {
                    m_EnableSent = true;
                    Messages.Send(this, "OnEnable", null);
                }
                else if (!value && m_EnableSent)
                {
                    m_EnableSent = false;
                    Messages.Send(this, "OnDisable", null);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;

        internal override void OnActivated()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Messages.Send(this, "Awake", null);
            }
            if (m_Enabled && !m_EnableSent && !m_Destroyed && m_GameObject.activeInHierarchy)
            {
                m_EnableSent = true;
                Messages.Send(this, "OnEnable", null);
            }
        }

        internal override void OnDeactivated()
        {
            if (m_EnableSent)
            {
                m_EnableSent = false;
                Messages.Send(this, "OnDisable", null);
            }
        }

        internal override void OnCloned() => m_Awoken = m_EnableSent = m_Started = false;
    }

    /// <summary>Base of scripts: gets the engine's messages and runs coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs routine's first step now, the rest in later frames; null on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        /// <summary>Starts the IEnumerator method of that name (private too); StopCoroutine(name) stops it.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var routine = Messages.Send(this, methodName, null) as IEnumerator;
            return Coroutines.Start(this, routine, methodName);
        }

        /// <summary>Stops the coroutines of this behaviour started with StartCoroutine(methodName).</summary>
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.m_Method == methodName);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => ReferenceEquals(c, routine));
        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        internal override void OnDeactivated()
        {
            base.OnDeactivated();
            StopAllCoroutines();
        }

        internal override void OnCloned()
        {
            base.OnCloned();
            EngineHost.s_Behaviours.Add(this);
        }
    }

    public class Transform : Component
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }

        /// <summary>
        /// Only settable in this stub; Unity's localRotation can also be read.
        /// </summary>
        public Quaternion localRotation { set => m_LocalRotation = value; }

        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get { return m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        /// <summary>World scale; approximate under rotated, non-uniformly scaled parents.</summary>
        public Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 up => rotation * Vector3.up;

        public Transform parent => m_Parent;
        public Transform GetChild(int index) => m_Children[index];

        /// <summary>Moves this under p (null: the root), keeping the world or the local pose; activation follows p.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = m_GameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = p is null ? worldScale : Divide(worldScale, p.lossyScale);
            }
            if (was != m_GameObject.activeInHierarchy)
            {
                m_GameObject.Propagate(!was);
            }
        }

        /// <summary>In local space, degrees.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return m_Parent is null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_Parent is null ? point : m_Parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}
