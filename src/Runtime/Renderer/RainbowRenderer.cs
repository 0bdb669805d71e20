/*
 * Feeds the Rainbow volume's intensity, the target resolution and its scale into a material made
 * from the given shader, then blits source to destination through the first pass.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class RainbowRenderer : NgoPostEffectRenderer<Rainbow>
    {
        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private static readonly int ResolutionId = Shader.PropertyToID("_Resolution");
        private static readonly int ScaleId = Shader.PropertyToID("_Scale");

        private readonly Material _material;

        public RainbowRenderer(Shader shader) => _material = CoreUtils.CreateEngineMaterial(shader);

        protected override void AppendCommand(
            CommandBuffer cmd,
            Rainbow volumeComponent,
            RenderTargetIdentifier source,
            RenderTargetIdentifier destination,
            ref RenderingData renderingData)
        {
            var resolution = renderingData.Resolution();

            // パラメータを登録
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            // Only x and y of the resolution reach the shader.
            _material.SetVector(ResolutionId, new Vector2(resolution.x, resolution.y));
            // The scale parameter is handed to the material as a vector exactly as it is, unlike
            // PatternDodge, which spreads a scalar over both axes.
            _material.SetVector(ScaleId, volumeComponent.scale.value);

            cmd.Blit(source, destination, _material, 0);
        }
    }
}
