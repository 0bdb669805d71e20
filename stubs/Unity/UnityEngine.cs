// A plain stand-in for UnityEngine, not the engine: it draws nothing. Objects, meshes, materials and
// textures keep what the package sets on them; matrices and vectors compute for real; the host sets
// Camera.main, Screen and Time, and makes the named Shader and ComputeShader placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;
using N = System.Numerics;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    internal static class Text
    {
        internal static string Format(object value) => value switch
        {
            null => "null",
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };
    }

    public class Object
    {
        private static int _instanceCount;
        private readonly int _instanceId = ++_instanceCount;
        private bool _destroyed;

        public string name { get; set; }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is not null) obj._destroyed = true;
        }

        // As in Unity, a destroyed object tests false and equals null.
        public static implicit operator bool(Object exists) => exists is not null && !exists._destroyed;
        public static bool operator ==(Object x, Object y) => (!x && !y) || ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => _instanceId;

        public override string ToString() => string.IsNullOrEmpty(name) ? $"{GetType().Name}#{_instanceId}" : name;
    }

    public sealed class Shader : Object
    {
        private static readonly List<string> PropertyNames = new List<string>();

        public Shader(string name) => this.name = name;

        public static int PropertyToID(string name)
        {
            if (!PropertyNames.Contains(name)) PropertyNames.Add(name);
            return PropertyNames.IndexOf(name) + 1;
        }

        internal static string NameOf(int nameID) =>
            nameID > 0 && nameID <= PropertyNames.Count ? PropertyNames[nameID - 1] : nameID.ToString(CultureInfo.InvariantCulture);
    }

    public sealed class ComputeShader : Object
    {
        private readonly List<string> _kernels = new List<string>();

        public ComputeShader(string name) => this.name = name;

        /// <summary>
        /// Any name gets an index here, added on first request, so a misspelled kernel goes
        /// unnoticed. In Unity, only kernels the compute shader defines are found.
        /// </summary>
        public int FindKernel(string name)
        {
            if (!_kernels.Contains(name)) _kernels.Add(name);
            return _kernels.IndexOf(name);
        }

        internal string KernelName(int kernelIndex) => $"{name}.{_kernels[kernelIndex]}";

        // Runs on the GPU at once in Unity: nothing to do here.
        public void SetBuffer(int kernelIndex, int nameID, ComputeBuffer buffer)
        {
        }

        /// <summary>
        /// Does nothing in this stub, where Unity runs the kernel in the given thread groups on the
        /// GPU.
        /// </summary>
        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ)
        {
        }
    }

    public sealed class ComputeBuffer : IDisposable
    {
        private static int _bufferCount;
        private readonly int _id = ++_bufferCount;
        private readonly int _stride;

        public ComputeBuffer(int count, int stride)
        {
            this.count = count;
            _stride = stride;
        }

        public int count { get; }

        /// <summary>
        /// Discards the data in this stub, where Unity copies it into the buffer.
        /// </summary>
        public void SetData(Array data)
        {
        }

        /// <summary>
        /// Releases nothing in this stub, unlike Unity, which frees the buffer's GPU memory.
        /// </summary>
        public void Dispose()
        {
        }

        public override string ToString() => $"ComputeBuffer#{_id}({count}x{_stride})";
    }

    public sealed class Material : Object
    {
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        public Material(Shader shader) => name = shader.name;

        public void SetFloat(int nameID, float value) => _values[nameID] = value;
        public void SetInt(int nameID, int value) => _values[nameID] = value;
        public void SetVector(int nameID, Vector4 value) => _values[nameID] = value;
        public void SetColor(int nameID, Color value) => _values[nameID] = value;
        public void SetTexture(int nameID, Texture value) => _values[nameID] = value;
        public void SetBuffer(int nameID, ComputeBuffer value) => _values[nameID] = value;

        public override string ToString() =>
            $"{name}{{{string.Join(", ", _values.Select(v => $"{Shader.NameOf(v.Key)}={Text.Format(v.Value)}"))}}}";
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }

        public override string ToString() => $"{base.ToString()}({width}x{height})";
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum RenderTextureFormat
    {
        Default,
        DefaultHDR,
        RGB111110Float,
    }

    public enum RenderTextureReadWrite
    {
        Default,
        Linear,
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
    }

    public sealed class RenderTexture : Texture
    {
        /// <summary>
        /// Keeps only width and height. Depth, format and read-write mode are ignored here, while
        /// Unity's texture keeps them.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width;
            this.height = height;
        }

        public bool enableRandomWrite { get; set; }

        /// <summary>
        /// Always reports success and allocates nothing here, where Unity creates the texture on
        /// the GPU and can fail.
        /// </summary>
        public bool Create() => true;
    }

    public enum MeshTopology
    {
        Triangles,
    }

    public sealed class Mesh : Object
    {
        private VertexAttributeDescriptor[] _attributes = Array.Empty<VertexAttributeDescriptor>();
        private float[] _vertexData = Array.Empty<float>();
        private int[] _indexData = Array.Empty<int>();

        public int subMeshCount { get; set; }

        public Vector3[] vertices => Read(VertexAttribute.Position, v => new Vector3(v[0], v[1], v[2]));
        public Vector2[] uv => Read(VertexAttribute.TexCoord0, v => new Vector2(v[0], v[1]));
        public int[] triangles => _indexData.ToArray();

        public void SetVertexBufferParams(int vertexCount, params VertexAttributeDescriptor[] attributes)
        {
            _attributes = attributes;
            _vertexData = new float[vertexCount * attributes.Sum(a => a.dimension)];
        }

        // The vertex structs are laid out as the descriptors say: Float32 components, one after another.
        public void SetVertexBufferData<T>(IList<T> data, int dataStart, int meshBufferStart, int count) where T : struct
        {
            var floats = MemoryMarshal.Cast<T, float>(data.Skip(dataStart).Take(count).ToArray());
            floats.CopyTo(_vertexData.AsSpan(meshBufferStart * _attributes.Sum(a => a.dimension)));
        }

        /// <summary>
        /// Ignores the index format and keeps int indices, while Unity stores them in 16 or 32 bits
        /// as the format says.
        /// </summary>
        public void SetIndexBufferParams(int indexCount, IndexFormat format) => _indexData = new int[indexCount];

        public void SetIndexBufferData(IList<int> data, int dataStart, int meshBufferStart, int count) =>
            data.Skip(dataStart).Take(count).ToArray().CopyTo(_indexData, meshBufferStart);

        /// <summary>
        /// Ignores the description here, unlike Unity, which sets that sub-mesh's index range and
        /// topology.
        /// </summary>
        public void SetSubMesh(int index, SubMeshDescriptor desc)
        {
        }

        /// <summary>
        /// Does nothing here. Unity sends the data to the GPU and, when asked, drops the readable
        /// copy, while this mesh stays readable.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable)
        {
        }

        private T[] Read<T>(VertexAttribute attribute, Func<float[], T> make)
        {
            var stride = _attributes.Sum(a => a.dimension);
            var offset = _attributes.TakeWhile(a => a.attribute != attribute).Sum(a => a.dimension);
            return Enumerable.Range(0, _vertexData.Length / stride)
                .Select(i => make(_vertexData[(i * stride + offset)..]))
                .ToArray();
        }
    }

    public sealed class Camera : Object
    {
        public static Camera main { get; set; }

        public int scaledPixelWidth { get; set; }
        public int scaledPixelHeight { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; }
    }

    public static class Time
    {
        public static float time { get; set; }
        public static float deltaTime { get; set; }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear => new Color(0f, 0f, 0f, 0f);

        /// <summary>
        /// Prints each channel in invariant general format, such as RGBA(1, 0, 0, 1), where Unity
        /// rounds to three fixed decimals.
        /// </summary>
        public override string ToString() => FormattableString.Invariant($"RGBA({r}, {g}, {b}, {a})");
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 one => new Vector2(1f, 1f);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static implicit operator Vector4(Vector2 v) => new Vector4(v.x, v.y);

        public override string ToString() => FormattableString.Invariant($"({x}, {y})");
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 back => new Vector3(0f, 0f, -1f);

        internal N.Vector3 Numerics => new N.Vector3(x, y, z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z);

        public override string ToString() => FormattableString.Invariant($"({x}, {y}, {z})");
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z = 0f, float w = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public override string ToString() => FormattableString.Invariant($"({x}, {y}, {z}, {w})");
    }

    public struct Quaternion
    {
        internal N.Quaternion Numerics;

        public static Quaternion identity => new Quaternion { Numerics = N.Quaternion.Identity };

        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            new Quaternion { Numerics = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.Numerics), angle * MathF.PI / 180f) };
    }

    // Unity's matrices act on column vectors, System.Numerics' on row vectors: this one holds the transpose.
    public struct Matrix4x4
    {
        private N.Matrix4x4 _transposed;

        private Matrix4x4(N.Matrix4x4 transposed) => _transposed = transposed;

        public static Matrix4x4 identity => new Matrix4x4(N.Matrix4x4.Identity);

        public Matrix4x4 inverse => N.Matrix4x4.Invert(_transposed, out var result) ? new Matrix4x4(result) : default;

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs) => new Matrix4x4(rhs._transposed * lhs._transposed);

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4(
            N.Matrix4x4.CreateScale(s.Numerics) * N.Matrix4x4.CreateFromQuaternion(q.Numerics) * N.Matrix4x4.CreateTranslation(pos.Numerics));

        public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar) => new Matrix4x4(new N.Matrix4x4(
            2f / (right - left), 0f, 0f, 0f,
            0f, 2f / (top - bottom), 0f, 0f,
            0f, 0f, -2f / (zFar - zNear), 0f,
            -(right + left) / (right - left), -(top + bottom) / (top - bottom), -(zFar + zNear) / (zFar - zNear), 1f));

        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            var f = 1f / MathF.Tan(fov * MathF.PI / 360f);
            return new Matrix4x4(new N.Matrix4x4(
                f / aspect, 0f, 0f, 0f,
                0f, f, 0f, 0f,
                0f, 0f, (zFar + zNear) / (zNear - zFar), -1f,
                0f, 0f, 2f * zFar * zNear / (zNear - zFar), 0f));
        }

        public static Matrix4x4 LookAt(Vector3 from, Vector3 to, Vector3 up)
        {
            var z = N.Vector3.Normalize(to.Numerics - from.Numerics);
            var x = N.Vector3.Normalize(N.Vector3.Cross(up.Numerics, z));
            var y = N.Vector3.Cross(z, x);
            return new Matrix4x4(new N.Matrix4x4(x.X, x.Y, x.Z, 0f, y.X, y.Y, y.Z, 0f, z.X, z.Y, z.Z, 0f, from.x, from.y, from.z, 1f));
        }

        /// <summary>
        /// Prints the rows as [a b c d; …] in general format, where Unity prints four tab-separated
        /// lines with fixed decimals.
        /// </summary>
        public override string ToString()
        {
            var m = _transposed;
            return "[" + string.Join("; ", Enumerable.Range(0, 4)
                .Select(row => string.Join(" ", Enumerable.Range(0, 4).Select(column => Text.Format(m[column, row]))))) + "]";
        }
    }
}
