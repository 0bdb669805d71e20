/*
 * Runs a screen-sized, persistent feedback buffer through a compute shader, so each frame builds
 * on the previous frame's buffer contents. AppendCommand keeps a random-write texture matched to
 * the render resolution. When that texture is new, or after the effect was reported inactive, it
 * first dispatches the "initialize" kernel with the current source bound. Every frame it then
 * dispatches the "update" kernel, which reads the source and the buffer and writes the
 * destination. IsActive arms that reset through a flag shared with AppendCommand, and Dispose
 * destroys the texture.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class BleedingRenderer : NgoPostEffectRenderer<Bleeding>
    {
        private readonly ComputeShader _computeShader;

        private readonly int _initializeKernel;

        private readonly int _updateKernel;

        /// <summary>
        /// Owned here and kept between frames; its contents carry over, so it is only replaced when
        /// the resolution changes.
        /// </summary>
        private RenderTexture _renderTexture;

        /// <summary>
        /// Set when the texture is recreated or the effect goes inactive, and cleared by the next
        /// AppendCommand once the initialize kernel is queued.
        /// </summary>
        private bool _resetFluidBuffer;

        private readonly int _sourceTextureId = Shader.PropertyToID("source");

        private readonly int _destinationTextureId = Shader.PropertyToID("destination");

        private readonly int _fluidBufferId = Shader.PropertyToID("fluid_buffer");

        private readonly int _timeId = Shader.PropertyToID("time");

        private readonly int _deltaTimeId = Shader.PropertyToID("delta_time");

        private readonly int _blendId = Shader.PropertyToID("blend");

        private readonly int _speedId = Shader.PropertyToID("speed");

        private readonly int _noiseScaleId = Shader.PropertyToID("noise_scale");

        private readonly int _noiseSpeedId = Shader.PropertyToID("noise_speed");

        public BleedingRenderer(ComputeShader computeShader)
        {
            _computeShader = computeShader;
            _updateKernel = computeShader.FindKernel("update");
            _initializeKernel = computeShader.FindKernel("initialize");
        }

        protected override void AppendCommand(CommandBuffer cmd, Bleeding volumeComponent, RenderTargetIdentifier source,
            RenderTargetIdentifier destination, ref RenderingData renderingData)
        {
            var resolution = renderingData.Resolution();

            // A resize loses the old contents, so the new texture is always followed by an
            // initialize dispatch.
            if (_renderTexture == null || _renderTexture.width != resolution.x || _renderTexture.height != resolution.y)
            {
                if (_renderTexture) Object.DestroyImmediate(_renderTexture);

                // Random-write access is required because the compute kernels bind this texture as
                // a writable buffer.
                _renderTexture = new RenderTexture(resolution.x, resolution.y, 0, RenderTextureFormat.RGB111110Float,
                    RenderTextureReadWrite.Linear)
                {
                    enableRandomWrite = true
                };
                _renderTexture.Create();
                _resetFluidBuffer = true;
            }

            // Time values are read when the commands are recorded and passed to both kernels as
            // constants.
            cmd.SetComputeFloatParam(_computeShader, _timeId, Time.time);
            cmd.SetComputeFloatParam(_computeShader, _deltaTimeId, Time.deltaTime);
            cmd.SetComputeFloatParam(_computeShader, _blendId, volumeComponent.blend.value);
            cmd.SetComputeFloatParam(_computeShader, _speedId, volumeComponent.speed.value);
            cmd.SetComputeFloatParam(_computeShader, _noiseScaleId, volumeComponent.noiseScale.value);
            cmd.SetComputeFloatParam(_computeShader, _noiseSpeedId, volumeComponent.noiseSpeed.value);

            if (_resetFluidBuffer)
            {
                // The flag is cleared before queuing so the initialize kernel runs once per reset,
                // ahead of the update dispatch recorded below.
                _resetFluidBuffer = false;
                cmd.SetComputeTextureParam(_computeShader, _initializeKernel, _sourceTextureId, source);
                cmd.SetComputeTextureParam(_computeShader, _initializeKernel, _fluidBufferId, _renderTexture);
                // Integer division rounds down and one group is added per axis, e.g. 1920x1080
                // gives 121x68 groups.
                cmd.DispatchCompute(_computeShader, _initializeKernel, resolution.x / 16 + 1, resolution.y / 16 + 1, 1);
            }

            cmd.SetComputeTextureParam(_computeShader, _updateKernel, _sourceTextureId, source);
            cmd.SetComputeTextureParam(_computeShader, _updateKernel, _destinationTextureId, destination);
            cmd.SetComputeTextureParam(_computeShader, _updateKernel, _fluidBufferId, _renderTexture);
            cmd.DispatchCompute(_computeShader, _updateKernel, resolution.x / 16 + 1, resolution.y / 16 + 1, 1);
        }

        /// <summary>
        /// Active only for the main camera; other cameras skip the effect but do not reset the
        /// buffer.
        /// </summary>
        public override bool IsActive(ref RenderingData renderingData)
        {
            if (base.IsActive(ref renderingData))
            {
                return renderingData.cameraData.camera == Camera.main;
            }

            // Arming the reset here makes the buffer reseed from the source when the effect turns
            // back on, instead of resuming stale contents.
            _resetFluidBuffer = true;
            return false;
        }

        public override void Dispose()
        {
            if (_renderTexture) Object.DestroyImmediate(_renderTexture);
        }
    }
}
