// Stand-in for Unity's rendering-side components and assets. Nothing is drawn: each keeps the
// values the scripts set, so the player can print them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Engine.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static float fogDensity;
        public static Color fogColor;
        public static float fogStartDistance;
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color = new Color(1, 1, 1);
        public Texture mainTexture;

        public Material()
        {
        }

        public Material(Material source)
        {
            this.name = source.name;
            this.color = source.color;
            this.mainTexture = source.mainTexture;
            this.floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value)
        {
            this.floats[name] = value;
        }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        private Material[] instances;

        /// <summary>This renderer's own copies of its shared materials, made on first use.</summary>
        public Material[] materials
        {
            get
            {
                if (this.instances == null)
                {
                    this.instances = this.sharedMaterials.Select(m => new Material(m)).ToArray();
                }

                return (Material[])this.instances.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            this.isPlaying = true;
        }

        public void Stop()
        {
            this.isPlaying = false;
        }
    }

    public class Mesh : Object
    {
        private Vector3[] meshVertices = new Vector3[0];
        private Vector3[] meshNormals = new Vector3[0];

        /// <summary>Reading gives a copy; assigning replaces the mesh's own array.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])this.meshVertices.Clone(); }
            set { this.meshVertices = (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])this.meshNormals.Clone(); }
            set { this.meshNormals = (Vector3[])value.Clone(); }
        }
    }

    public static class Shader
    {
        private static readonly HashSet<string> keywords = new HashSet<string>();

        public static void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public static void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }

        public static bool IsKeywordEnabled(string keyword)
        {
            return keywords.Contains(keyword);
        }
    }
}
