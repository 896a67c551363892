// Stand-in for the Unity engine: renderers, mesh filters, the projector, Matrix4x4, CombineInstance
// and BoneWeight. Nothing is drawn; renderers keep their materials and meshes.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] _materials = new Material[0];
        readonly HashSet<Material> _instances = new HashSet<Material>();

        [field: SerializeField] public bool enabled { get; set; } = true;

        /// <summary>Drawn by some camera: here, enabled on an active object.</summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { if (_materials.Length == 0) _materials = new[] { value }; else _materials[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>This renderer's own copy of its first material, made on first read (a blank one if it has none).</summary>
        public Material material
        {
            get
            {
                if (_materials.Length == 0) _materials = new Material[1];
                return Instance(0);
            }
            set { sharedMaterial = value; }
        }

        /// <summary>This renderer's own copies of its materials, made on first read.</summary>
        public Material[] materials
        {
            get
            {
                var result = new Material[_materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
                return result;
            }
            set { sharedMaterials = value; }
        }

        Material Instance(int i)
        {
            var m = _materials[i];
            if (m != null && _instances.Contains(m)) return m;
            m = m == null ? new Material { name = name } : new Material(m) { name = m.name + " (Instance)" };
            _instances.Add(m);
            return _materials[i] = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }
        [field: SerializeField] public Transform[] bones { get; set; } = new Transform[0];
    }

    public sealed class MeshFilter : Component
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }
    }

    public sealed class Projector : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 10f;
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    /// <summary>
    /// This struct has no fields here, unlike Unity's BoneWeight, which carries four bone indices
    /// and four weights.
    /// </summary>
    public struct BoneWeight
    {
    }

    /// <summary>A 4x4 matrix acting on column vectors, with real arithmetic.</summary>
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

        /// <summary>
        /// An index row + column * 4 that falls outside 0 to 15 reads or writes m33 here through
        /// the default case, unlike Unity, which throws IndexOutOfRangeException.
        /// </summary>
        public float this[int row, int column]
        {
            get
            {
                switch (row + column * 4)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; default: return m33;
                }
            }
            set
            {
                switch (row + column * 4)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; default: m33 = value; break;
                }
            }
        }

        public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }

        /// <summary>Translation, then rotation, then scale, as a transform's local-to-parent matrix.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float x = q.x, y = q.y, z = q.z, w = q.w;
            var m = identity;
            m.m00 = (1f - 2f * (y * y + z * z)) * s.x; m.m01 = 2f * (x * y - z * w) * s.y; m.m02 = 2f * (x * z + y * w) * s.z;
            m.m10 = 2f * (x * y + z * w) * s.x; m.m11 = (1f - 2f * (x * x + z * z)) * s.y; m.m12 = 2f * (y * z - x * w) * s.z;
            m.m20 = 2f * (x * z - y * w) * s.x; m.m21 = 2f * (y * z + x * w) * s.y; m.m22 = (1f - 2f * (x * x + y * y)) * s.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            return m;
        }

        /// <summary>The inverse; a matrix that has none gives the zero matrix, as in Unity.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                var n = new System.Numerics.Matrix4x4(m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
                if (!System.Numerics.Matrix4x4.Invert(n, out var i)) return new Matrix4x4();
                return new Matrix4x4
                {
                    m00 = i.M11, m01 = i.M12, m02 = i.M13, m03 = i.M14, m10 = i.M21, m11 = i.M22, m12 = i.M23, m13 = i.M24,
                    m20 = i.M31, m21 = i.M32, m22 = i.M33, m23 = i.M34, m30 = i.M41, m31 = i.M42, m32 = i.M43, m33 = i.M44,
                };
            }
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }
    }
}
