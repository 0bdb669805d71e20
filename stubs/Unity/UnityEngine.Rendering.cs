// A plain stand-in for UnityEngine.Rendering and Unity's Core RP, not the engine: it draws nothing.
// A CommandBuffer records each call as a readable Command; the context keeps what it executes, for the host to read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public sealed record Command(string Name, object[] Args)
    {
        public override string ToString() => string.Join(" ", Args.Select(Text.Format).Prepend(Name));
    }

    public readonly struct RenderTargetIdentifier
    {
        private readonly int _nameID;
        private readonly Texture _texture;

        public RenderTargetIdentifier(int nameID)
        {
            _nameID = nameID;
            _texture = null;
        }

        public RenderTargetIdentifier(Texture texture)
        {
            _nameID = 0;
            _texture = texture;
        }

        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public static implicit operator RenderTargetIdentifier(Texture texture) => new RenderTargetIdentifier(texture);

        public override string ToString() => _texture is null ? Shader.NameOf(_nameID) : _texture.ToString();
    }

    public sealed class CommandBuffer
    {
        private readonly List<Command> _commands = new List<Command>();

        internal IEnumerable<Command> commands => _commands;

        public void Clear() => _commands.Clear();

        // A material is written down with the values it holds now, as the GPU would read them.
        private void Record(string command, params object[] args) =>
            _commands.Add(new Command(command, args.Select(a => a is Material material ? material.ToString() : a).ToArray()));

        public void BeginSample(string name) => Record(nameof(BeginSample), name);
        public void EndSample(string name) => Record(nameof(EndSample), name);

        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer = 0, FilterMode filter = FilterMode.Point,
            RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default,
            int antiAliasing = 1, bool enableRandomWrite = false) =>
            Record(nameof(GetTemporaryRT), Shader.NameOf(nameID), $"{width}x{height}", depthBuffer, filter, format, readWrite, antiAliasing, enableRandomWrite);

        public void ReleaseTemporaryRT(int nameID) => Record(nameof(ReleaseTemporaryRT), Shader.NameOf(nameID));
        public void SetRenderTarget(RenderTargetIdentifier rt) => Record(nameof(SetRenderTarget), rt);

        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor, float depth) =>
            Record(nameof(ClearRenderTarget), clearDepth, clearColor, backgroundColor, depth);

        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) => Record(nameof(Blit), source, dest);
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass = -1) => Record(nameof(Blit), source, dest, mat, pass);
        public void SetProjectionMatrix(Matrix4x4 proj) => Record(nameof(SetProjectionMatrix), proj);
        public void SetViewMatrix(Matrix4x4 view) => Record(nameof(SetViewMatrix), view);
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material) => Record(nameof(DrawMesh), mesh, matrix, material);

        public void DrawMeshInstancedProcedural(Mesh mesh, int submeshIndex, Material material, int shaderPass, int count) =>
            Record(nameof(DrawMeshInstancedProcedural), mesh, submeshIndex, material, shaderPass, count);

        public void SetComputeFloatParam(ComputeShader computeShader, int nameID, float val) =>
            Record(nameof(SetComputeFloatParam), computeShader, Shader.NameOf(nameID), val);

        public void SetComputeFloatParam(ComputeShader computeShader, string name, float val) =>
            Record(nameof(SetComputeFloatParam), computeShader, name, val);

        public void SetComputeIntParam(ComputeShader computeShader, string name, int val) =>
            Record(nameof(SetComputeIntParam), computeShader, name, val);

        public void SetComputeIntParams(ComputeShader computeShader, int nameID, params int[] values) =>
            Record(nameof(SetComputeIntParams), computeShader, Shader.NameOf(nameID), string.Join(",", values));

        public void SetComputeTextureParam(ComputeShader computeShader, int kernelIndex, int nameID, RenderTargetIdentifier rt) =>
            Record(nameof(SetComputeTextureParam), computeShader.KernelName(kernelIndex), Shader.NameOf(nameID), rt);

        public void SetComputeTextureParam(ComputeShader computeShader, int kernelIndex, string name, RenderTargetIdentifier rt) =>
            Record(nameof(SetComputeTextureParam), computeShader.KernelName(kernelIndex), name, rt);

        public void SetComputeBufferParam(ComputeShader computeShader, int kernelIndex, int nameID, ComputeBuffer buffer) =>
            Record(nameof(SetComputeBufferParam), computeShader.KernelName(kernelIndex), Shader.NameOf(nameID), buffer);

        public void DispatchCompute(ComputeShader computeShader, int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) =>
            Record(nameof(DispatchCompute), computeShader.KernelName(kernelIndex), $"{threadGroupsX}x{threadGroupsY}x{threadGroupsZ}");
    }

    public static class CommandBufferPool
    {
        private static readonly Stack<CommandBuffer> Pool = new Stack<CommandBuffer>();

        /// <summary>
        /// The name argument is ignored here; Core RP's pool gives the buffer that name.
        /// </summary>
        public static CommandBuffer Get(string name) => Pool.Count > 0 ? Pool.Pop() : new CommandBuffer();

        public static void Release(CommandBuffer buffer)
        {
            buffer.Clear();
            Pool.Push(buffer);
        }
    }

    public sealed class ScriptableRenderContext
    {
        public List<Command> commands { get; } = new List<Command>();

        public void ExecuteCommandBuffer(CommandBuffer commandBuffer) => commands.AddRange(commandBuffer.commands);
    }

    public static class CoreUtils
    {
        /// <summary>
        /// Here a null shader still gives a new Material; Core RP's version logs an error and
        /// returns null for it, and also marks the material hidden and not saved.
        /// </summary>
        public static Material CreateEngineMaterial(Shader shader) => new Material(shader);
    }

    public enum VertexAttribute
    {
        Position,
        TexCoord0,
    }

    public enum VertexAttributeFormat
    {
        Float32,
    }

    public readonly struct VertexAttributeDescriptor
    {
        /// <summary>
        /// The format argument is dropped and no format property exists here, whereas Unity's
        /// descriptor keeps it.
        /// </summary>
        public VertexAttributeDescriptor(VertexAttribute attribute, VertexAttributeFormat format, int dimension)
        {
            this.attribute = attribute;
            this.dimension = dimension;
        }

        public VertexAttribute attribute { get; }
        public int dimension { get; }
    }

    public enum IndexFormat
    {
        UInt32,
    }

    public readonly struct SubMeshDescriptor
    {
        /// <summary>
        /// All three arguments are ignored here, unlike Unity's descriptor, which stores the index
        /// start, index count and topology.
        /// </summary>
        public SubMeshDescriptor(int indexStart, int indexCount, MeshTopology topology)
        {
        }
    }

    /// <summary>
    /// Empty in this stub; Unity's VolumeComponent also holds an active flag and the list of its
    /// parameters.
    /// </summary>
    public class VolumeComponent
    {
    }

    // Unity's stack holds one of every component type, with its defaults until a volume overrides them.
    public sealed class VolumeStack
    {
        private readonly Dictionary<Type, VolumeComponent> _components = new Dictionary<Type, VolumeComponent>();

        public VolumeComponent GetComponent(Type type)
        {
            // Here a component is made on first request for any type; Unity's stack creates its
            // component types when it is built and returns null for a type it lacks.
            if (!_components.TryGetValue(type, out var component))
            {
                _components[type] = component = (VolumeComponent)Activator.CreateInstance(type);
            }
            return component;
        }

        public T GetComponent<T>() where T : VolumeComponent => (T)GetComponent(typeof(T));
    }

    public sealed class VolumeManager
    {
        public static VolumeManager instance { get; } = new VolumeManager();

        public VolumeStack stack { get; set; } = new VolumeStack();

        public VolumeStack CreateStack() => new VolumeStack();
    }

    public abstract class VolumeParameter
    {
        public bool overrideState { get; set; }
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter(T value = default, bool overrideState = false)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value
        {
            get => m_Value;
            set => m_Value = value;
        }
    }

    public sealed class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public sealed class ClampedFloatParameter : VolumeParameter<float>
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get => m_Value;
            set => m_Value = Math.Clamp(value, min, max);
        }
    }

    public sealed class ClampedIntParameter : VolumeParameter<int>
    {
        public int min;
        public int max;

        public ClampedIntParameter(int value, int min, int max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override int value
        {
            get => m_Value;
            set => m_Value = Math.Clamp(value, min, max);
        }
    }

    public sealed class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public sealed class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public sealed class Vector2Parameter : VolumeParameter<Vector2>
    {
        public Vector2Parameter(Vector2 value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public sealed class Vector3Parameter : VolumeParameter<Vector3>
    {
        public Vector3Parameter(Vector3 value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    public sealed class TextureParameter : VolumeParameter<Texture>
    {
        public TextureParameter(Texture value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }
}
