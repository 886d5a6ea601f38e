// Stand-in for the Unity engine's world parts (not Unity's code): box colliders with contacts,
// triggers and raycasts, bodies without gravity, a navigation agent on an open ground plane, a
// camera looking straight down, a one-second placeholder clip, per-renderer materials and
// particles. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An axis-aligned box: the transform's position plus and minus half its lossy scale.</summary>
    public class Collider : Component
    {
        public bool isTrigger;

        internal float[] Min => Corner(-0.5f);
        internal float[] Max => Corner(0.5f);

        private float[] Corner(float side)
        {
            Vector3 centre = transform.position, scale = transform.lossyScale;
            return new[]
            {
                centre.x + side * Math.Abs(scale.x), centre.y + side * Math.Abs(scale.y), centre.z + side * Math.Abs(scale.z),
            };
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    /// <summary>No gravity and no push: a body moves only where it is put.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        /// <summary>The nearest box on a layer of the mask that the ray enters; a box holding the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            float[] from = { origin.x, origin.y, origin.z }, along = { direction.x, direction.y, direction.z };
            foreach (Collider collider in Engine.Live<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float[] min = collider.Min, max = collider.Max;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    if (Math.Abs(along[axis]) < 1e-9f)
                    {
                        enter = from[axis] < min[axis] || from[axis] > max[axis] ? float.PositiveInfinity : enter;
                        continue;
                    }
                    float near = (min[axis] - from[axis]) / along[axis], far = (max[axis] - from[axis]) / along[axis];
                    enter = Math.Max(enter, Math.Min(near, far));
                    exit = Math.Min(exit, Math.Max(near, far));
                }
                if (enter <= exit && enter > 0 && enter <= maxDistance && (hitInfo.collider is null || enter < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = collider, distance = enter, point = origin + direction * enter };
                }
            }
            return !(hitInfo.collider is null);
        }

        /// <summary>
        /// Run after FixedUpdate: boxes that start to overlap send OnCollisionEnter to both sides when
        /// neither is a trigger and one has a non-kinematic body, or OnTriggerEnter when one is a trigger
        /// and one has a body; OnTriggerExit when such a pair parts.
        /// </summary>
        internal static void Contacts()
        {
            List<Collider> colliders = Engine.Live<Collider>().ToList();
            var touching = new HashSet<(Collider, Collider)>();
            var messages = new List<(Collider, Collider, string)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    (Collider, Collider) pair = (colliders[i], colliders[j]);
                    if (Overlap(pair.Item1, pair.Item2))
                    {
                        touching.Add(pair);
                        if (!s_touching.Contains(pair) && Kind(pair.Item1, pair.Item2) != "")
                        {
                            messages.Add((pair.Item1, pair.Item2, Kind(pair.Item1, pair.Item2) + "Enter"));
                        }
                    }
                }
            }
            foreach ((Collider a, Collider b) in s_touching.Where(pair => !touching.Contains(pair)))
            {
                if (!a.m_destroyed && !b.m_destroyed && Kind(a, b) == "OnTrigger")
                {
                    messages.Add((a, b, "OnTriggerExit"));
                }
            }
            s_touching = touching;
            foreach ((Collider a, Collider b, string message) in messages)
            {
                Send(a, b, message);
                Send(b, a, message);
            }
        }

        private static bool Overlap(Collider a, Collider b)
        {
            float[] aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            return Enumerable.Range(0, 3).All(axis => aMin[axis] < bMax[axis] && bMin[axis] < aMax[axis]);
        }

        private static string Kind(Collider a, Collider b)
        {
            Rigidbody aBody = a.GetComponent<Rigidbody>(), bBody = b.GetComponent<Rigidbody>();
            if (a.isTrigger || b.isTrigger)
            {
                return aBody is null && bBody is null ? "" : "OnTrigger";
            }
            return aBody?.isKinematic == false || bBody?.isKinematic == false ? "OnCollision" : "";
        }

        private static void Send(Collider self, Collider other, string message)
        {
            object argument = message == "OnCollisionEnter" ? new Collision { collider = other } : other;
            foreach (MonoBehaviour script in self.gameObject.GetComponents<MonoBehaviour>().Where(s => s.m_awoken))
            {
                Engine.Call(script, message, argument);
            }
        }
    }

    /// <summary>Looks straight down: x/z around it map to pixels around the screen centre.</summary>
    public class Camera : Behaviour
    {
        /// <summary>World units shown from the screen centre to its top edge.</summary>
        public float orthographicSize = 5;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

        private float PixelsPerUnit => Screen.height / 2f / orthographicSize;

        /// <summary>Depth is the camera's height above the point.</summary>
        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 eye = transform.position;
            return new Vector3(Screen.width / 2f + (point.x - eye.x) * PixelsPerUnit,
                Screen.height / 2f + (point.z - eye.z) * PixelsPerUnit, eye.y - point.y);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Ray(new Vector3(eye.x + (position.x - Screen.width / 2f) / PixelsPerUnit, eye.y,
                eye.z + (position.y - Screen.height / 2f) / PixelsPerUnit), -Vector3.up);
        }
    }

    /// <summary>There is no animation art: every state plays the one-second placeholder clip.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => m_bools[name] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = 1 };
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);

        public Material()
        {
        }

        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        private Material m_material = new Material();
        private bool m_ownMaterial;

        public Material sharedMaterial
        {
            get => m_material;
            set
            {
                m_material = value;
                m_ownMaterial = false;
            }
        }

        /// <summary>Replaces the shared material with the renderer's own copy on first use.</summary>
        public Material material
        {
            get
            {
                if (!m_ownMaterial)
                {
                    m_material = new Material(m_material);
                    m_ownMaterial = true;
                }
                return m_material;
            }
        }

        /// <summary>A copy of a renderer with its own material gets its own too.</summary>
        internal override void OnCopied() => m_material = m_ownMaterial ? new Material(m_material) : m_material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>No particles are drawn.</summary>
    public class ParticleSystem : Component
    {
        public Color startColor;

        public void Play()
        {
        }
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.AI
{
    public class NavMeshPath
    {
    }

    /// <summary>
    /// The ground is open everywhere: each frame the agent moves towards its destination at its speed
    /// on the ground plane, facing where it goes, and stops there.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed;
        public float acceleration;
        private Vector3? m_destination;

        public bool isOnNavMesh => true;

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) => true;

        internal void Move()
        {
            if (!enabled || m_destination is null)
            {
                return;
            }
            Vector3 way = m_destination.Value - transform.position;
            way.y = 0;
            float step = speed * Time.deltaTime;
            transform.forward = way;
            if (way.magnitude <= step)
            {
                transform.position += way;
                m_destination = null;
            }
            else
            {
                transform.position += way.normalized * step;
            }
        }
    }
}
