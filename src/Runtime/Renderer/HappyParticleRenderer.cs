using System.Runtime.InteropServices;
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    /// <summary>
    /// Draws a batch of instanced, textured quads whose per-instance state lives in a GPU buffer
    /// updated by a compute shader. The buffer is sized to the volume's maximum instance count and
    /// is reseeded by an immediate "initialize" dispatch when that maximum changes. Each frame,
    /// AppendCommand records an "update" dispatch, sets an aspect-correct orthographic camera and
    /// draws the current instance count procedurally. Dispose releases the buffer and the quad
    /// mesh.
    /// </summary>
    public sealed class HappyParticleRenderer : NgoMeshRenderer<HappyParticle>
    {
        private RenderTargetIdentifier _currentTarget;

        private readonly Material _material;

        private readonly Mesh _mesh;

        private ComputeBuffer _instanceBuffer;

        private readonly ComputeShader _computeShader;

        private readonly int _updateKernel;

        private readonly int _initializeKernel;

        private static readonly int InstanceBufferId = Shader.PropertyToID("_InstanceBuffer");
        private static readonly int TimeId = Shader.PropertyToID("_Time");
        private static readonly int DeltaTimeId = Shader.PropertyToID("_DeltaTime");
        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private static readonly int MainTextureId = Shader.PropertyToID("_MainTex");
        private static readonly int AnimationTypeCountId = Shader.PropertyToID("_AnimationTypeCount");
        private static readonly int AnimationFrameCountId = Shader.PropertyToID("_AnimationFrameCount");

        public HappyParticleRenderer(Shader shader, ComputeShader computeShader)
        {
            _computeShader = computeShader;
            _updateKernel = computeShader.FindKernel("update");
            _material = CoreUtils.CreateEngineMaterial(shader);
            _mesh = PrimitiveMeshFactory.CreateQuadMesh();
            _initializeKernel = _computeShader.FindKernel("initialize");
        }

        protected override void AppendCommand(CommandBuffer cmd, HappyParticle volumeComponent, int2 resolution)
        {
            // The buffer tracks instanceCount.max rather than the current value, so changing only
            // the current count keeps existing particle state.
            if (_instanceBuffer is null || _instanceBuffer.count != volumeComponent.instanceCount.max)
            {
                _instanceBuffer?.Dispose();
                // The stride is the marshaled size of HappyParticleInstance, so that struct's
                // layout must match the element the shaders read.
                _instanceBuffer = new ComputeBuffer(volumeComponent.instanceCount.max, Marshal.SizeOf<HappyParticleInstance>());
                _computeShader.SetBuffer(_initializeKernel, InstanceBufferId, _instanceBuffer);
                // This dispatch runs immediately, not through the command buffer, so new particles
                // are seeded before any recorded update executes.
                _computeShader.Dispatch(_initializeKernel, volumeComponent.instanceCount.max, 1, 1);
            }

            // Material values are set directly on the material rather than recorded, so the draw
            // uses whatever was set last.
            _material.SetBuffer(InstanceBufferId, _instanceBuffer);
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            _material.SetTexture(MainTextureId, volumeComponent.sourceTexture.value);
            _material.SetInt(AnimationFrameCountId, volumeComponent.animationFrameCount.value);
            _material.SetInt(AnimationTypeCountId, volumeComponent.animationTypeCount.value);

            var aspect = (float)resolution.x / resolution.y;

            cmd.SetComputeBufferParam(_computeShader, _updateKernel, InstanceBufferId, _instanceBuffer);
            cmd.SetComputeFloatParam(_computeShader, TimeId, Time.time);
            cmd.SetComputeFloatParam(_computeShader, DeltaTimeId, Time.deltaTime);
            // Integer division gives max/32 groups, e.g. a max of 1024 gives 32; any remainder
            // below 32 gets no group.
            cmd.DispatchCompute(_computeShader, _updateKernel, volumeComponent.instanceCount.max / 32, 1, 1);

            // The view spans -aspect..aspect horizontally and -1..1 vertically, so at 1920x1080 x
            // runs about ±1.78 and quads keep their proportions.
            cmd.SetProjectionMatrix(Matrix4x4.Ortho(-aspect, aspect, -1f, 1f, 0f, 1f));
            cmd.SetViewMatrix(Matrix4x4.identity);
            // Draws instanceCount.value instances, which can be fewer than the max the buffer
            // holds.
            cmd.DrawMeshInstancedProcedural(_mesh, 0, _material, 0, volumeComponent.instanceCount.value);
        }

        public override void Dispose()
        {
            _instanceBuffer?.Dispose();
            // Nulling the buffer means a later AppendCommand would allocate and reseed a new one.
            _instanceBuffer = null;
            Object.DestroyImmediate(_mesh);
        }
    }
}
