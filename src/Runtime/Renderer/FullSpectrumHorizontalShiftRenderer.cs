/*
 * Shifts the image horizontally with a compute kernel that works on a narrowed copy of the screen.
 * A wide shift shrinks that copy's width so the shift never spans more than 16 of its pixels. The
 * source is blitted down into one temporary texture and the kernel writes a second one. That
 * result is blitted back to destination at full size, and both temporaries are released within the
 * same call.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class FullSpectrumHorizontalShiftRenderer : NgoPostEffectRenderer<FullSpectrumHorizontalShift>
    {
        private readonly ComputeShader _computeShader;

        private readonly int _kernel;

        private static readonly int TempTexture1Id = Shader.PropertyToID("FullSpectrumHorizontalShift Temp1");
        private static readonly int TempTexture2Id = Shader.PropertyToID("FullSpectrumHorizontalShift Temp2");

        public FullSpectrumHorizontalShiftRenderer(ComputeShader computeShader)
        {
            _computeShader = computeShader;
            _kernel = _computeShader.FindKernel("cs_main");
        }


        protected override void AppendCommand(CommandBuffer cmd, FullSpectrumHorizontalShift volumeComponent, RenderTargetIdentifier source,
            RenderTargetIdentifier destination, ref RenderingData renderingData)
        {
            var resolution = renderingData.Resolution();

            // The shift in pixels: intensity 0.5 at width 1920 gives 960.
            var shift = volumeComponent.intensity.value * resolution.x;

            // Below 16 pixels the full width is kept; otherwise width*16/shift is used, e.g.
            // 1920*16/960 = 32 pixels, so the shift measures 16 temporary pixels.
            var temporaryWidth = shift < 16f ? resolution.x : (int)(resolution.x * 16 / shift);

            // Two textures are needed because the kernel reads one and writes the other; the final
            // true enables random write for the kernel output.
            cmd.GetTemporaryRT(TempTexture1Id, temporaryWidth, resolution.y, 0, FilterMode.Bilinear, RenderTextureFormat.RGB111110Float,
                RenderTextureReadWrite.Linear, 1, true);
            cmd.GetTemporaryRT(TempTexture2Id, temporaryWidth, resolution.y, 0, FilterMode.Bilinear, RenderTextureFormat.RGB111110Float,
                RenderTextureReadWrite.Linear, 1, true);

            cmd.Blit(source, TempTexture1Id);

            cmd.SetComputeTextureParam(_computeShader, _kernel, "source", TempTexture1Id);
            cmd.SetComputeTextureParam(_computeShader, _kernel, "destination", TempTexture2Id);
            // sample_scale is 1 whenever the width was reduced and shift/16 otherwise, e.g. an
            // 8-pixel shift gives 0.5, and intensity 0 gives 0.
            cmd.SetComputeFloatParam(_computeShader, "sample_scale", math.min(shift / 16f, 1f));
            // Group counts follow the reduced width, with one extra group added per axis after
            // integer division.
            cmd.DispatchCompute(_computeShader, _kernel, temporaryWidth / 16 + 1, resolution.y / 16 + 1, 1);

            cmd.Blit(TempTexture2Id, destination);

            cmd.ReleaseTemporaryRT(TempTexture1Id);
            cmd.ReleaseTemporaryRT(TempTexture2Id);
        }
    }
}
