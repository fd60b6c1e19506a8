// Stand-in for the Unity engine, written for this project: components, box physics, cameras and the
// Animator, whose controller the scene gives as data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        internal Collider on;
    }

    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// Only the extents are filled in, from size alone; Unity's Collider.bounds is the
        /// world-space box, centred on the collider.
        /// </summary>
        public Bounds bounds => new Bounds { extents = size * 0.5f };
    }

    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        const float gravity = 9.81f, skin = 1e-3f;

        /// <summary>
        /// Boxes are tested as axis-aligned at their transform's position whatever their rotation,
        /// unlike Unity, which uses the collider's rotated shape.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (var c in Engine.All<Collider>())
            {
                Vector3 o = ray.origin, d = ray.direction, p = c.transform.position, e = c.bounds.extents;
                float enter = float.MinValue, exit = float.MaxValue;
                int face = 0;
                for (int i = 0; i < 3; i++)
                {
                    float t1 = (p[i] - e[i] - o[i]) / d[i], t2 = (p[i] + e[i] - o[i]) / d[i];
                    if (t1 > t2)
                    {
                        (t1, t2) = (t2, t1);
                    }
                    if (t1 > enter)
                    {
                        enter = t1;
                        face = i;
                    }
                    exit = Math.Min(exit, t2);
                }
                if (enter <= exit && enter >= 0 && enter < nearest)
                {
                    nearest = enter;
                    var point = o + d * enter;
                    point[face] = p[face] - Math.Sign(d[face]) * e[face];
                    hitInfo = new RaycastHit { collider = c, point = point };
                }
            }
            return hitInfo.collider;
        }

        // A body falls onto the highest collider below it that holds its centre; it rests there until
        // that collider goes.
        internal static void Step()
        {
            var colliders = Engine.All<Collider>();
            // Only vertical motion is simulated; x and z velocity, rotation and side contacts are
            // ignored, unlike Unity's rigidbody physics.
            foreach (var b in Engine.All<Rigidbody>().Where(b => !b.isKinematic))
            {
                var own = b.GetComponent<Collider>();
                var pos = b.transform.position;
                float half = own ? own.bounds.extents.y : 0, top = float.MinValue;
                Collider under = null;
                foreach (var c in colliders)
                {
                    Vector3 p = c.transform.position, e = c.bounds.extents;
                    if (c != own && Math.Abs(pos.x - p.x) < e.x - skin && Math.Abs(pos.z - p.z) < e.z - skin
                        && p.y + e.y <= pos.y - half + skin && p.y + e.y > top)
                    {
                        under = c;
                        top = p.y + e.y;
                    }
                }
                if (under && under == b.on && pos.y - half - top < skin)
                {
                    Touch("OnCollisionStay", own, under);
                    continue;
                }
                b.on = null;
                b.velocity.y -= gravity * Time.deltaTime;
                pos.y += b.velocity.y * Time.deltaTime;
                if (under && pos.y - half <= top)
                {
                    pos.y = top + half;
                    b.velocity = Vector3.zero;
                    b.on = under;
                    Touch("OnCollisionEnter", own, under);
                }
                b.transform.position = pos;
            }
        }

        static void Touch(string message, Collider body, Collider under)
        {
            Engine.Send(body.gameObject, message, new Collision { collider = under });
            Engine.Send(under.gameObject, message, new Collision { collider = body });
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.Live().Where(g => g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        /// <summary>
        /// Every camera is treated as orthographic here; Unity casts a perspective camera's rays
        /// from its position through the pixel.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float s = 2 * orthographicSize / Screen.height;
            var r = transform.rotation;
            return new Ray(transform.position + r * new Vector3((pos.x - Screen.width / 2f) * s, (pos.y - Screen.height / 2f) * s, 0), r * new Vector3(0, 0, 1));
        }
    }

    public class AudioSource : Behaviour
    {
        public int plays;

        /// <summary>
        /// This only counts calls and plays no sound, unlike Unity.
        /// </summary>
        public void Play() => plays++;
    }

    public class AudioListener : Behaviour
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AnimatorState
    {
        public float length;
        public string next;
        public string[] events = { };
        public Dictionary<string, string> on = new Dictionary<string, string>();
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state;
        public Dictionary<string, AnimatorState> states = new Dictionary<string, AnimatorState>();
        float time;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        HashSet<string> triggers = new HashSet<string>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);

        public void Play(string stateName)
        {
            state = stateName;
            time = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };

        internal void Step()
        {
            if (state == null || !states.TryGetValue(state, out var s))
            {
                return;
            }
            time += Time.deltaTime * speed;
            foreach (var to in s.on)
            {
                if (bools.GetValueOrDefault(to.Key) || triggers.Remove(to.Key))
                {
                    Play(to.Value);
                    return;
                }
            }
            if (s.next != null && time >= s.length)
            {
                foreach (var e in s.events)
                {
                    Engine.Send(gameObject, e);
                }
                Play(s.next);
            }
        }
    }
}
