// Stand-in of the Unity engine (not Unity's code): objects, the scene tree and its lifecycle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        string m_name;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = isNull(a), bNull = isNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !isNull(obj);
        }

        static bool isNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.m_destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && isNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Only the name is returned here, while Unity's Object.ToString appends the type in
            // parentheses after the name.
            return name;
        }

        /// <summary>
        /// Clones a GameObject tree with its components; see Scene.clone.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned in this stub: passing a component throws
            // InvalidCastException, while Unity clones the component's whole GameObject and
            // returns the matching component on the copy.
            return (T)(Object)Scene.clone((GameObject)(Object)original);
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj && !Scene.s_toDestroy.Contains(obj))
            {
                Scene.s_toDestroy.Add(obj);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Transform tr = new Transform();
            tr.m_gameObject = this;
            m_components.Add(tr);
            Scene.s_objects.Add(this);
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // A destroyed object returns quietly here, while Unity throws a
            // MissingReferenceException when SetActive is called on a destroyed GameObject.
            if (m_active == value || m_destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_active = value;
            Scene.activeChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component comp = (Component)Activator.CreateInstance(type, true);
            comp.m_gameObject = this;
            m_components.Add(comp);
            if (comp is MonoBehaviour mb)
            {
                Scene.s_behaviours.Add(mb);
                if (activeInHierarchy)
                {
                    Scene.awake(mb);
                }
            }
            return comp;
        }

        public T GetComponent<T>()
        {
            foreach (Component comp in m_components)
            {
                if (comp is T found && !comp.m_destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Like Unity's default, objects that are not active in the hierarchy are skipped.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            collect(this, found);
            return found.ToArray();
        }

        static void collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component comp in go.m_components)
            {
                if (comp is T t && !comp.m_destroyed)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in go.transform.m_children)
            {
                collect(child.gameObject, found);
            }
        }

        /// <summary>
        /// Inactive objects are searched here too, unlike Unity's GetComponentInParent, which by
        /// default returns only components found on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform tr = transform; tr != null; tr = tr.parent)
            {
                T found = tr.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Calls the method of that name on every script of this object, with value when it takes one.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component comp in m_components.ToArray())
            {
                if (comp is MonoBehaviour mb && !mb.m_destroyed)
                {
                    Scene.call(mb, methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled { get { return enabled && !m_destroyed && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        public void Invoke(string methodName, float time)
        {
            Scene.s_invokes.Add(new Scene.Invocation { m_target = this, m_method = methodName, m_time = Time.time + time, m_repeat = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Scene.s_invokes.Add(new Scene.Invocation { m_target = this, m_method = methodName, m_time = Time.time + time, m_repeat = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Scene.s_invokes.RemoveAll(inv => inv.m_target == this && inv.m_method == methodName);
        }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// The parent is read-only here, while in Unity it can also be assigned, which acts like
        /// SetParent with the world position kept.
        /// </summary>
        public Transform parent
        {
            get { return m_parent; }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            // An index out of range throws ArgumentOutOfRangeException here, while Unity throws a
            // UnityException reporting that the child is out of bounds.
            return m_children[index];
        }

        /// <summary>
        /// Keeps the world position, rotation and scale, as Unity does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = m_gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = newParent;
            if (newParent != null)
            {
                newParent.m_children.Add(this);
            }
            position = pos;
            rotation = rot;
            Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
            Scene.activeChanged(m_gameObject, was);
        }

        static float div(float a, float b)
        {
            return b == 0 ? a : a / b;
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(div(local.x, s.x), div(local.y, s.y), div(local.z, s.z));
        }
    }
}
