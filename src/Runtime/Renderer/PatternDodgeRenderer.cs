/*
 * Copies the PatternDodge volume's settings into one material and then blits source to destination
 * through pass 0. Those settings are intensity, target resolution, split counts, cell index,
 * uniform scale, an optional source texture with its size, and hue shift. The material is created
 * once in the constructor and reused every frame.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class PatternDodgeRenderer : NgoPostEffectRenderer<PatternDodge>
    {
        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private static readonly int ResolutionId = Shader.PropertyToID("_Resolution");
        private static readonly int ScaleId = Shader.PropertyToID("_Scale");
        private static readonly int SplitCountId = Shader.PropertyToID("_SplitCount");
        private static readonly int SourceTextureId = Shader.PropertyToID("_SourceTexture");
        private static readonly int IndexId = Shader.PropertyToID("_Index");
        private static readonly int SourceTextureResolutionId =
            Shader.PropertyToID("_SourceTextureResolution");
        private static readonly int HueShiftId = Shader.PropertyToID("_HueShift");

        private readonly Material _material;

        public PatternDodgeRenderer(Shader shader) => _material = CoreUtils.CreateEngineMaterial(shader);

        protected override void AppendCommand(
            CommandBuffer cmd,
            PatternDodge volumeComponent,
            RenderTargetIdentifier source,
            RenderTargetIdentifier destination,
            ref RenderingData renderingData)
        {
            // Only the x and y of this resolution are used, packed into a two-component vector
            // below.
            var resolution = renderingData.Resolution();

            // パラメータを登録
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            _material.SetVector(ResolutionId, new Vector2(resolution.x, resolution.y));
            _material.SetVector(
                SplitCountId,
                new Vector2(volumeComponent.xCount.value, volumeComponent.yCount.value));
            _material.SetVector(
                IndexId,
                new Vector2(volumeComponent.xIndex.value, volumeComponent.yIndex.value));
            // The single scale value is spread over both axes, so a scale of 1.5 becomes (1.5,
            // 1.5).
            _material.SetVector(
                ScaleId,
                volumeComponent.scale.value * Vector2.one);
            _material.SetTexture(SourceTextureId, volumeComponent.texture.value);
            // The texture size is written only when a texture is assigned; with none, the material
            // keeps whatever size it last received.
            if (volumeComponent.texture.value != null)
            {
                _material.SetVector(
                    SourceTextureResolutionId,
                    new Vector2(
                        volumeComponent.texture.value.width,
                        volumeComponent.texture.value.height));
            }
            _material.SetFloat(HueShiftId, volumeComponent.hueShift.value);

            // The material is read when the command buffer executes, so every value set above is
            // in place for this blit.
            cmd.Blit(source, destination, _material, 0);
        }
    }
}
