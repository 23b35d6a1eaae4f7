// Stand-in for the Unity engine: camera, renderers, sprites, materials, particles and the
// animator. Nothing is drawn (there is no renderer); the components keep the state the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's rendering classes as holders of state the game sets; Animator.SetTrigger
    /// hands matching events to Host for scheduling.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 9f / 16f;

        /// <summary>
        /// Returns the first enabled camera in Host.FindAll order, with no check of the MainCamera
        /// tag that Unity requires.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Host.FindAll<Camera>())
                {
                    if (camera.enabled) return camera;
                }
                return null;
            }
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Bounds bounds
        {
            get { return new Bounds((rect.size / 2f - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit); }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                name = texture.name
            };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Never null here, unlike Unity, which gives null for a shader name it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            name = shader.name;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;

        public Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = sprite.bounds;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, 0f);
                for (int i = 0; i < 4; i++)
                {
                    Vector3 corner = new Vector3(i % 2 == 0 ? local.min.x : local.max.x, i < 2 ? local.min.y : local.max.y, 0f);
                    Vector3 world = transform.TransformPoint(corner);
                    min = new Vector3(Mathf.Min(min.x, world.x), Mathf.Min(min.y, world.y), 0f);
                    max = new Vector3(Mathf.Max(max.x, world.x), Mathf.Max(max.y, world.y), 0f);
                }
                return new Bounds((min + max) / 2f, max - min);
            }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] newPositions)
        {
            for (int i = 0; i < positions.Length && i < newPositions.Length; i++) positions[i] = newPositions[i];
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class ParticleSystem : Component
    {
        private float rateOverDistanceMultiplier = 1f;

        public bool isPlaying { get; private set; }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float rateOverDistanceMultiplier
            {
                get { return system.rateOverDistanceMultiplier; }
                set { system.rateOverDistanceMultiplier = value; }
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        internal List<(string trigger, float time, string method)> events = new List<(string, float, string)>();

        /// <summary>
        /// Unity would set a state-machine trigger; here each stored event whose trigger matches
        /// name is scheduled through Host with its method and time.
        /// </summary>
        public void SetTrigger(string name)
        {
            foreach ((string trigger, float time, string method) in events)
            {
                if (trigger == name) Host.ScheduleAnimationEvent(this, method, time);
            }
        }
    }
}
