/*
 * Passes the Photopsia volume's intensity, the target resolution and a square grid resolution to a
 * material created once in the constructor, then blits source to destination through pass 0.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class PhotopsiaRenderer : NgoPostEffectRenderer<Photopsia>
    {
        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private static readonly int ResolutionId = Shader.PropertyToID("_Resolution");
        private static readonly int GridResolutionId = Shader.PropertyToID("_GridResolution");
        private readonly Material _material;

        public PhotopsiaRenderer(Shader shader) => _material = CoreUtils.CreateEngineMaterial(shader);

        protected override void AppendCommand(
            CommandBuffer cmd,
            Photopsia volumeComponent,
            RenderTargetIdentifier source,
            RenderTargetIdentifier destination,
            ref RenderingData renderingData
        )
        {
            var resolution = renderingData.Resolution();

            // パラメータを登録
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            // The resolution fills x and y of the four-component vector, and z and w are set to
            // zero.
            _material.SetVector(ResolutionId, new float4(resolution, 0, 0));
            // One grid value is used for both axes, so a value of 32 becomes (32, 32).
            _material.SetVector(
                GridResolutionId, 
                Vector2.one * volumeComponent.gridResolution.value);

            cmd.Blit(source, destination, _material, 0);
        }
    }
}
