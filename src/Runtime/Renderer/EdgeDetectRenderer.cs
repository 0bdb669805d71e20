/*
 * Runs a one-pass material blit for edge detection. The material gets the volume's intensity and
 * the render resolution in pixels.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class EdgeDetectRenderer : NgoPostEffectRenderer<EdgeDetect>
    {
        private readonly Material _material;

        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private static readonly int ResolutionId = Shader.PropertyToID("_Resolution");

        public EdgeDetectRenderer(Shader shader)
        {
            _material = CoreUtils.CreateEngineMaterial(shader);
        }

        protected override void AppendCommand(CommandBuffer cmd, EdgeDetect volumeComponent, RenderTargetIdentifier source, RenderTargetIdentifier destination, ref RenderingData renderingData)
        {
            var resolution = renderingData.Resolution();
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            // The int2 resolution fills xy of a float4 with zw zero, which converts to the Vector4
            // that SetVector takes.
            _material.SetVector(ResolutionId, new float4(resolution, 0f, 0f));

            cmd.Blit(source, destination, _material, 0);
        }
    }
}
