/*
 * Blits through a material that warps the image horizontally. It passes four volume values
 * (intensity, UV scale, speed and noise scale) as floats.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class HorizontalWarpRenderer : NgoPostEffectRenderer<HorizontalWarp>
    {
        private readonly Material _material;

        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private static readonly int UvScaleId = Shader.PropertyToID("_UvScale");
        private static readonly int SpeedId = Shader.PropertyToID("_Speed");
        private static readonly int NoiseScaleId = Shader.PropertyToID("_NoiseScale");

        public HorizontalWarpRenderer(Shader shader)
        {
            _material = CoreUtils.CreateEngineMaterial(shader);
        }

        protected override void AppendCommand(CommandBuffer cmd, HorizontalWarp volumeComponent, RenderTargetIdentifier source, RenderTargetIdentifier destination,
            ref RenderingData renderingData)
        {
            // All four values are set on the shared material each frame before the blit, so the
            // blit always sees the current volume state.
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            _material.SetFloat(UvScaleId, volumeComponent.uvScale.value);
            _material.SetFloat(SpeedId, volumeComponent.speed.value);
            _material.SetFloat(NoiseScaleId, volumeComponent.noiseScale.value);

            // A single pass, 0, reads source and writes destination, so no temporary texture is
            // needed.
            cmd.Blit(source, destination, _material, 0);
        }
    }
}
