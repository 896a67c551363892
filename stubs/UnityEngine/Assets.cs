// Stand-in for the Unity engine: art assets (textures, sprites, meshes, materials, shaders, audio
// clips). Nothing is drawn or played; Resources and the scene filling hand out blank placeholders.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 4;
        public virtual int height { get; set; } = 4;
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public void Apply() { }
        /// <summary>
        /// Returns true for any non-empty bytes without decoding them and leaves width and height
        /// unchanged, while Unity decodes the PNG or JPG data, resizes the texture to the image and
        /// returns false for data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public class Sprite : Object
    {
        internal Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : string.Empty };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
    }

    public class Shader : Object
    {
        internal Shader() { }

        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Mesh : Object
    {
        public Mesh() { }

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int vertexCount { get { return vertices.Length; } }
        public int subMeshCount { get; set; } = 1;
        public void RecalculateBounds() { }
        public void Clear() { vertices = new Vector3[0]; }
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];

        internal Mesh Copy()
        {
            return new Mesh
            {
                name = name + "(Clone)",
                vertices = (Vector3[])vertices.Clone(),
                subMeshCount = subMeshCount,
                bindposes = (Matrix4x4[])bindposes.Clone(),
                boneWeights = (BoneWeight[])boneWeights.Clone()
            };
        }

        /// <summary>Joins the meshes' vertices (moved by each instance's matrix if useMatrices), one submesh each unless merged.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            var joined = new System.Collections.Generic.List<Vector3>();
            foreach (var c in combine)
            {
                if (c.mesh == null) continue;
                foreach (var v in c.mesh.vertices) joined.Add(useMatrices ? c.transform.MultiplyPoint3x4(v) : v);
            }
            vertices = joined.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }

        public float length { get; internal set; } = 1f;
        public int frequency { get { return 44100; } }
    }

    [System.Serializable]
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public Vector2 position { get { return new Vector2(x, y); } }
        public Vector2 size { get { return new Vector2(width, height); } }
        public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }
        public bool Contains(Vector2 p) { return p.x >= x && p.x < xMax && p.y >= y && p.y < yMax; }
    }
}
