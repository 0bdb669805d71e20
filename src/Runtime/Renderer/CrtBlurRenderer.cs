/*
 * Blurs the image in one material pass. The material receives the intensity, the real render
 * resolution and a separate CRT resolution taken from the volume's x and y values.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class CrtBlurRenderer : NgoPostEffectRenderer<CrtBlur>
    {
        private readonly Material _material;

        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private static readonly int ResolutionId = Shader.PropertyToID("_Resolution");
        private static readonly int CrtResolutionId = Shader.PropertyToID("_CrtResolution");

        public CrtBlurRenderer(Shader shader)
        {
            _material = CoreUtils.CreateEngineMaterial(shader);
        }

        protected override void AppendCommand(CommandBuffer cmd, CrtBlur volumeComponent, RenderTargetIdentifier source, RenderTargetIdentifier destination,
            ref RenderingData renderingData)
        {
            var resolution = renderingData.Resolution();

            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            // Width and height go in xy with zw zeroed, matching the layout other renderers here
            // use for _Resolution.
            _material.SetVector(ResolutionId, new Vector4(resolution.x, resolution.y, 0f, 0f));
            // The CRT resolution comes from two separate volume parameters and is widened from a
            // Vector2, leaving z and w at zero.
            _material.SetVector(CrtResolutionId, new Vector2(volumeComponent.xResolution.value, volumeComponent.yResolution.value));

            cmd.Blit(source, destination, _material, 0);
        }
    }
}
