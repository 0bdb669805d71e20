/*
 * Blits through a material that breaks the image into horizontal blocks. The material takes
 * intensity, a block size and the render resolution in pixels, all from the volume and the camera.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class HorizontalBlockNoiseRenderer : NgoPostEffectRenderer<HorizontalBlockNoise>
    {
        private readonly Material _material;

        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private static readonly int ResolutionId = Shader.PropertyToID("_Resolution");
        private static readonly int BlockSizeId = Shader.PropertyToID("_BlockSize");

        public HorizontalBlockNoiseRenderer(Shader shader)
        {
            _material = CoreUtils.CreateEngineMaterial(shader);
        }

        protected override void AppendCommand(CommandBuffer cmd, HorizontalBlockNoise volumeComponent, RenderTargetIdentifier source, RenderTargetIdentifier destination,
            ref RenderingData renderingData)
        {
            var resolution = renderingData.Resolution();
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            // Block size is passed as a float straight from the volume, with no conversion against
            // the resolution on this side.
            _material.SetFloat(BlockSizeId, volumeComponent.blockSize.value);
            // Resolution fills xy with zw zero, the same packing the edge-detect renderer uses.
            _material.SetVector(ResolutionId, new float4(resolution, 0f, 0f));

            cmd.Blit(source, destination, _material, 0);
        }
    }
}
