// Stand-in for Unity's rendering (UnityEngine): Renderer, SpriteRenderer, Sprite, Texture2D, Camera,
// ParticleSystem, Animator, CanvasGroup. Nothing is drawn; renderers only learn whether Camera.main sees them.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public float pixelsPerUnit = 100;

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); }
        }

        /// <summary>
        /// The pivot is ignored, so bounds stay centred on the origin; Unity shifts a sprite's
        /// bounds so that its pivot sits at the origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [System.NonSerialized] bool seen;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // Sends OnBecameVisible / OnBecameInvisible to each renderer whose overlap with the main camera's view changed.
        internal static void UpdateVisibility()
        {
            var cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            var c = cam.transform.position;
            float h = cam.orthographicSize, w = h * cam.aspect;
            foreach (var r in Object.FindObjectsOfType<Renderer>())
            {
                var b = r.bounds;
                bool seen = r.enabled && b.size.x > 0 && b.size.y > 0
                    && b.max.x >= c.x - w && b.min.x <= c.x + w && b.max.y >= c.y - h && b.min.y <= c.y + h;
                if (seen != r.seen)
                {
                    r.seen = seen;
                    Engine.Send(r.gameObject, seen ? "OnBecameVisible" : "OnBecameInvisible", null);
                }
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                var s = transform.lossyScale;
                var size = sprite.bounds.size;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Camera : Behaviour
    {
        static Camera cached;
        public float orthographicSize = 5;
        float? aspectSet;

        public static Camera main
        {
            get
            {
                if (cached == null || !cached.isActiveAndEnabled || cached.tag != "MainCamera")
                {
                    cached = null;
                    foreach (var c in Object.FindObjectsOfType<Camera>())
                    {
                        if (c.enabled && c.tag == "MainCamera")
                        {
                            cached = c;
                            break;
                        }
                    }
                }
                return cached;
            }
        }

        public float aspect
        {
            get { return aspectSet ?? (float)Screen.width / Screen.height; }
            set { aspectSet = value; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Empty unless set; Unity fills this from the assigned controller.
        /// </summary>
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}
