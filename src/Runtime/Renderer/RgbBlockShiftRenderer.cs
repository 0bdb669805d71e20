/*
 * Sets the RgbBlockShift volume's intensity, block size and shift scale, plus the target
 * resolution, on a material created once. It then blits source to destination through pass 0.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class RgbBlockShiftRenderer : NgoPostEffectRenderer<RgbBlockShift>
    {
        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private static readonly int ResolutionId = Shader.PropertyToID("_Resolution");
        private static readonly int BlockSizeId = Shader.PropertyToID("_BlockSize");
        private static readonly int ShiftScaleId = Shader.PropertyToID("_ShiftScale");

        private readonly Material _material;

        public RgbBlockShiftRenderer(Shader shader) => _material = CoreUtils.CreateEngineMaterial(shader);

        protected override void AppendCommand(
            CommandBuffer cmd,
            RgbBlockShift volumeComponent,
            RenderTargetIdentifier source,
            RenderTargetIdentifier destination,
            ref RenderingData renderingData)
        {
            var resolution = renderingData.Resolution();

            // パラメータを登録
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            _material.SetFloat(BlockSizeId, volumeComponent.blockSize.value);
            // Shift scale goes through unchanged, as does the block size before it.
            _material.SetFloat(ShiftScaleId, volumeComponent.shiftScale.value);
            // The resolution is written after the other values. The order does not matter, because
            // all values are on the material before the recorded blit runs.
            _material.SetVector(ResolutionId, new float4(resolution, 0, 0));

            cmd.Blit(source, destination, _material, 0);
        }
    }
}
