// Stand-in for UnityEngine (not the real engine): meshes, renderers, materials and shaders as plain data.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

        /// <summary>One shader object per name.</summary>
        public static Shader Find(string name)
        {
            // Any name, even one with no shader behind it, gets a new empty shader here and then
            // the same one on later calls, unlike Unity, whose Shader.Find returns null when it
            // finds no shader.
            if (!Shaders.TryGetValue(name, out Shader shader))
            {
                Shaders[name] = shader = new Shader { name = name };
            }

            return shader;
        }

        public static int PropertyToID(string name)
        {
            if (!Ids.TryGetValue(name, out int id))
            {
                Ids[name] = id = Ids.Count + 1;
            }

            return id;
        }
    }

    /// <summary>Keeps every property and keyword set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<int, object> _properties = new Dictionary<int, object>();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _properties = new Dictionary<int, object>(source._properties);
            _keywords = new HashSet<string>(source._keywords);
        }

        public Shader shader { get; set; }

        internal override Object CloneAsset() => new Material(this);

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);

        public void SetColor(int id, Color value) => _properties[id] = value;

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public Color GetColor(int id) => _properties.TryGetValue(id, out object v) && v is Color c ? c : Color.clear;

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public void SetFloat(int id, float value) => _properties[id] = value;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public float GetFloat(int id) => _properties.TryGetValue(id, out object v) && v is float f ? f : 0;

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public void SetTexture(int id, Texture value) => _properties[id] = value;

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));

        public Texture GetTexture(int id) => _properties.TryGetValue(id, out object v) ? v as Texture : null;

        public void EnableKeyword(string keyword) => _keywords.Add(keyword);

        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
    }

    public sealed class MeshFilter : Component
    {
        private Mesh _sharedMesh;
        [System.NonSerialized] private bool _ownMesh;

        public Mesh sharedMesh
        {
            get => _sharedMesh;
            set
            {
                _sharedMesh = value;
                _ownMesh = false;
            }
        }

        /// <summary>Reading it gives the filter its own copy of the shared mesh first, as in Unity.</summary>
        public Mesh mesh
        {
            get
            {
                if (!_ownMesh && _sharedMesh != null)
                {
                    // The copy carries only the vertices, the one mesh data this stub holds, where
                    // Unity's copy duplicates all of the shared mesh's data.
                    _sharedMesh = new Mesh { name = _sharedMesh.name + " Instance", vertices = (Vector3[])_sharedMesh.vertices.Clone() };
                    _ownMesh = true;
                }

                return _sharedMesh;
            }
            set => sharedMesh = value;
        }
    }

    public class Renderer : Component
    {
        private Material[] _sharedMaterials = new Material[0];
        [System.NonSerialized] private bool _ownMaterial;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get => _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null;
            set
            {
                _sharedMaterials = new[] { value };
                _ownMaterial = false;
            }
        }

        /// <summary>Reading it gives the renderer its own copy of the shared material first, as in Unity; one set here is its own.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial && sharedMaterial != null)
                {
                    _sharedMaterials[0] = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    _ownMaterial = true;
                }

                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _ownMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }
}
