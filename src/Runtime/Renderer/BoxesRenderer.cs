/*
 * Applies a single-pass material blit from source to destination. Before the blit, it sets the
 * material's intensity, the render resolution in pixels, and a two-component scale from the
 * volume.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class BoxesRenderer : NgoPostEffectRenderer<Boxes>
    {
        private readonly Material _material;

        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private static readonly int ResolutionId = Shader.PropertyToID("_Resolution");
        private static readonly int ScaleId = Shader.PropertyToID("_Scale");

        public BoxesRenderer(Shader shader)
        {
            _material = CoreUtils.CreateEngineMaterial(shader);
        }

        protected override void AppendCommand(CommandBuffer cmd, Boxes volumeComponent, RenderTargetIdentifier source, RenderTargetIdentifier destination,
            ref RenderingData renderingData)
        {
            var resolution = renderingData.Resolution();

            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            // The two-argument Vector4 constructor leaves z and w at zero, so only xy carry the
            // width and height.
            _material.SetVector(ResolutionId, new Vector4(resolution.x, resolution.y));
            // Only the x and y of the volume's scale are passed; the rest of the vector is zero.
            _material.SetVector(ScaleId, new Vector4(volumeComponent.scale.value.x, volumeComponent.scale.value.y));

            // Pass 0 is the only shader pass this effect uses.
            cmd.Blit(source, destination, _material, 0);
        }
    }
}
