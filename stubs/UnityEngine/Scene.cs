// Stand-in of the Unity engine (not Unity's code): the frame loop, lifecycle messages, invokes,
// end-of-frame destroys and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: Unity runs the frames itself. The host (the example) and the tests call this.
    /// </summary>
    public static class StandIn
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>
        /// Runs frames at 60 a second for that many seconds of unscaled time.
        /// </summary>
        public static void RunFrames(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Scene.frame();
            }
        }

        /// <summary>
        /// Destroys every object, as closing the scene does, and starts time and input anew.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in Scene.s_objects.ToArray())
            {
                if (go && go.transform.parent == null)
                {
                    Object.Destroy(go);
                }
            }
            Scene.destroyPending();
            Scene.s_objects.Clear();
            Scene.s_behaviours.Clear();
            Scene.s_invokes.Clear();
            Time.reset();
            Input.reset();
            Resources.s_assets.Clear();
            RenderSettings.skybox = null;
        }
    }

    internal static class Scene
    {
        internal class Invocation
        {
            public MonoBehaviour m_target;
            public string m_method;
            public float m_time;
            public float m_repeat;
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// One frame in Unity's order: Start, Update, due invokes, end-of-frame destroys.
        /// </summary>
        internal static void frame()
        {
            Time.advance(StandIn.FrameTime);
            Input.beginFrame();
            MonoBehaviour[] all = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (!mb.m_started && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    call(mb, "Start", null);
                }
            }
            foreach (MonoBehaviour mb in all)
            {
                if (mb.m_started && mb.isActiveAndEnabled)
                {
                    call(mb, "Update", null);
                }
            }
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (inv.m_time > Time.time || !s_invokes.Contains(inv) || inv.m_target.m_destroyed)
                {
                    continue;
                }
                if (inv.m_repeat < 0)
                {
                    s_invokes.Remove(inv);
                }
                else
                {
                    inv.m_time += Math.Max(inv.m_repeat, StandIn.FrameTime);
                }
                call(inv.m_target, inv.m_method, null);
            }
            destroyPending();
        }

        internal static void call(MonoBehaviour mb, string method, object arg)
        {
            Type type = mb.GetType();
            if (!s_methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && m.GetParameters().Length <= 1)
                        {
                            info = m;
                            break;
                        }
                    }
                }
                s_methods[(type, method)] = info;
            }
            if (info != null)
            {
                try
                {
                    info.Invoke(mb, info.GetParameters().Length == 0 ? null : new[] { arg });
                }
                catch (TargetInvocationException e)
                {
                    // A message's exception is rethrown unwrapped, so it ends the frame there and
                    // the rest of the frame's Start, Update, invoke and destroy steps do not run.
                    // Unity instead logs a script's exception and carries on with the other
                    // scripts.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal static void awake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.m_destroyed)
            {
                call(mb, "OnEnable", null);
            }
        }

        /// <summary>
        /// Sends OnEnable (after a first Awake) or OnDisable through the subtree whose
        /// activeInHierarchy changed.
        /// </summary>
        internal static void activeChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was != now)
            {
                propagate(go, now);
            }
        }

        /// <summary>
        /// go itself changed; below it, objects that are inactive themselves stay as they were.
        /// </summary>
        static void propagate(GameObject go, bool now)
        {
            foreach (Component comp in go.m_components.ToArray())
            {
                if (comp is MonoBehaviour mb && !mb.m_destroyed)
                {
                    if (now)
                    {
                        awake(mb);
                    }
                    else if (mb.enabled && mb.m_awoken)
                    {
                        call(mb, "OnDisable", null);
                    }
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    propagate(child.gameObject, now);
                }
            }
        }

        internal static void destroyPending()
        {
            while (s_toDestroy.Count > 0)
            {
                Object obj = s_toDestroy[0];
                s_toDestroy.RemoveAt(0);
                if (obj.m_destroyed)
                {
                    continue;
                }
                if (obj is GameObject go)
                {
                    if (go.activeInHierarchy)
                    {
                        propagate(go, false);
                    }
                    destroyTree(go);
                    if (go.transform.m_parent != null)
                    {
                        go.transform.m_parent.m_children.Remove(go.transform);
                        go.transform.m_parent = null;
                    }
                }
                else if (obj is Component comp)
                {
                    if (comp is MonoBehaviour mb && mb.isActiveAndEnabled)
                    {
                        call(mb, "OnDisable", null);
                    }
                    destroyComponent(comp);
                    comp.m_gameObject.m_components.Remove(comp);
                }
            }
        }

        static void destroyTree(GameObject go)
        {
            foreach (Component comp in go.m_components.ToArray())
            {
                destroyComponent(comp);
            }
            go.m_destroyed = true;
            s_objects.Remove(go);
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                destroyTree(child.gameObject);
            }
        }

        static void destroyComponent(Component comp)
        {
            if (comp is MonoBehaviour mb)
            {
                if (mb.m_awoken)
                {
                    call(mb, "OnDestroy", null);
                }
                s_behaviours.Remove(mb);
                s_invokes.RemoveAll(inv => inv.m_target == mb);
            }
            comp.m_destroyed = true;
        }

        /// <summary>
        /// Clones the tree with its components: public fields (all fields of the engine's own
        /// components) are copied, references into the tree point to the clones, lists and arrays
        /// are copied anew, private fields keep their initial values.
        /// </summary>
        internal static GameObject clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = copyTree(original, null, map);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    copyFields(from, (Component)pair.Value, map);
                }
            }
            foreach (Object obj in map.Values)
            {
                if (obj is MonoBehaviour mb)
                {
                    s_behaviours.Add(mb);
                }
            }
            if (root.activeInHierarchy)
            {
                propagate(root, true);
            }
            return root;
        }

        static GameObject copyTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(from.name);
            go.tag = from.tag;
            go.layer = from.layer;
            go.m_active = from.m_active;
            Transform tr = go.transform;
            tr.localPosition = from.transform.localPosition;
            tr.localRotation = from.transform.localRotation;
            tr.localScale = from.transform.localScale;
            if (parent != null)
            {
                tr.m_parent = parent;
                parent.m_children.Add(tr);
            }
            map[from] = go;
            map[from.transform] = tr;
            foreach (Component comp in from.m_components)
            {
                if (!(comp is Transform) && !comp.m_destroyed)
                {
                    Component copy = (Component)Activator.CreateInstance(comp.GetType(), true);
                    copy.m_gameObject = go;
                    go.m_components.Add(copy);
                    map[comp] = copy;
                }
            }
            foreach (Transform child in from.transform.m_children)
            {
                copyTree(child.gameObject, tr, map);
            }
            return go;
        }

        static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields are copied whatever their type or attributes, and a user
                    // script's private fields keep the values its constructor gave. Unity copies
                    // only what it serialises, which leaves out NonSerialized public fields and
                    // takes in private fields marked SerializeField.
                    if (engine || f.IsPublic)
                    {
                        f.SetValue(to, mapValue(f.GetValue(from), map));
                    }
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabled = b.enabled;
            }
        }

        static object mapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(mapValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(mapValue(item, map));
                }
                return copy;
            }
            // Any other value, such as an instance of a plain class or a dictionary, is shared by
            // reference between the original and the clone. Unity gives a clone its own copy of a
            // serialisable plain-class field.
            return value;
        }
    }
}
