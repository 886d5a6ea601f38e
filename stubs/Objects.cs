// Stand-in for the Unity engine's object model (not Unity's code): objects that read as null once
// destroyed, GameObjects with components and a transform hierarchy, and script lifecycles run by
// Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;
        internal bool m_destroyed;
        internal bool m_toDestroy;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_destroyed, bNull = b is null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null))
            {
                obj.m_toDestroy = true;
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject gameObject = obj as GameObject ?? (obj as Component).gameObject;
            gameObject.m_keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Components of type T, disabled ones too, on active GameObjects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Live<Component>().OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Instantiate(original, position, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent)
            where T : Object => Engine.Instantiate(original, position, parent);

        internal Object Copy() => (Object)MemberwiseClone();
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool m_activeSelf = true;
        internal bool m_prefab;
        internal bool m_keptOnLoad;
        internal readonly List<Component> m_components = new List<Component>();

        public GameObject(string name, params Type[] components) : this(name, false, components)
        {
        }

        /// <summary>A prefab belongs to no scene: no lifecycle, and no Find sees it.</summary>
        internal GameObject(string name, bool prefab, Type[] components)
        {
            this.name = name;
            m_prefab = prefab;
            Engine.s_gameObjects.Add(this);
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type type in components.Where(type => type != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; private set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy =>
            m_activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            // Serialized arrays that the scene leaves empty are empty arrays, as the editor makes them.
            foreach (FieldInfo field in Engine.Fields(type).Where(f => f.FieldType.IsArray &&
                (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(component) == null))
            {
                field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
            }
            Attach(component);
            Engine.Wake(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
            Engine.s_components.Add(component);
            if (component is Transform transform)
            {
                this.transform = transform;
            }
        }

        public void SetActive(bool value)
        {
            m_activeSelf = value;
            foreach (Component component in GetComponentsInChildren<Component>(true))
            {
                Engine.Wake(component);
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

        /// <summary>The object itself always, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.m_children)
            {
                if (includeInactive || child.gameObject.activeSelf)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
                }
            }
            return found.ToArray();
        }

        /// <summary>Calls the named method on the object's scripts, the way the activity's messages arrive.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
            {
                Engine.Call(script, methodName, value == null ? new object[0] : new[] { value });
            }
        }

        public T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();

        /// <summary>The first active object of the scene with this name.</summary>
        public static GameObject Find(string name) =>
            Engine.s_gameObjects.FirstOrDefault(o => o.name == name && Engine.IsLive(o));

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.s_gameObjects.Where(o => o.tag == tag && Engine.IsLive(o)).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();

        /// <summary>Gives a copy made by Instantiate its own state where a field copy would share it.</summary>
        internal virtual void OnCopied()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                m_enabled = value;
                Engine.Wake(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_running;
        internal bool m_startQueued;
        internal bool m_started;

        public void Invoke(string methodName, float time) =>
            Engine.s_invokes.Add((this, methodName, Engine.s_time + time));

        /// <summary>Runs the routine to its first yield at once.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Advance(new Engine.Routine(this, routine));

        /// <summary>Also stops the routine that calls it; one started after it keeps running.</summary>
        public void StopAllCoroutines()
        {
            foreach (Engine.Routine routine in Engine.s_routines.Where(r => r.m_owner == this))
            {
                routine.m_stopped = true;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// A child's position is its parent's plus its own offset; rotation is only the forward vector and
    /// is not passed on to children.
    /// </summary>
    public class Transform : Component
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        private Vector3 m_localPosition;
        private Vector3 m_forward = new Vector3(0, 0, 1);

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => m_parent is null ? m_localPosition : m_parent.position + m_localPosition;
            set => m_localPosition = m_parent is null ? value : value - m_parent.position;
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 scale = m_parent is null ? new Vector3(1, 1, 1) : m_parent.lossyScale;
                return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
            }
        }

        /// <summary>Setting a zero vector is ignored.</summary>
        public Vector3 forward
        {
            get => m_forward;
            set
            {
                if (value.magnitude > 1e-6f)
                {
                    m_forward = value.normalized;
                }
            }
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => m_parent;
            set
            {
                Vector3 world = position;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
                position = world;
            }
        }

        public Transform GetChild(int index) => m_children[index];

        /// <summary>A child by its path of names ("a/b/c"), inactive ones too.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string name in path.Split('/'))
            {
                found = found?.m_children.FirstOrDefault(child => child.gameObject.name == name && !child.m_destroyed);
            }
            return found;
        }

        internal override void OnCopied()
        {
            m_children = new List<Transform>();
            m_parent = null;
        }
    }

    public class RectTransform : Transform
    {
    }
}
