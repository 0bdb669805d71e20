/*
 * Sorts pixels along each row with a compute kernel working in place on one temporary copy of the
 * screen. The source is copied in, the kernel reads and writes that same texture, and the result
 * is blitted to destination before the temporary is released.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class HorizontalPixelSortRenderer : NgoPostEffectRenderer<HorizontalPixelSort>
    {
        private readonly ComputeShader _computeShader;

        private readonly int _kernel;

        private static readonly int TempTextureId = Shader.PropertyToID("HorizontalPixelSort Temp1");

        public HorizontalPixelSortRenderer(ComputeShader computeShader)
        {
            _computeShader = computeShader;
            _kernel = _computeShader.FindKernel("cs_main");
        }

        protected override void AppendCommand(CommandBuffer cmd, HorizontalPixelSort volumeComponent, RenderTargetIdentifier source,
            RenderTargetIdentifier destination, ref RenderingData renderingData)
        {
            // Width must be nonzero, since it divides the horizontal group count below.
            var width = volumeComponent.width.value;
            var resolution = renderingData.Resolution();

            cmd.GetTemporaryRT(TempTextureId, resolution.x, resolution.y, 0, FilterMode.Bilinear, RenderTextureFormat.RGB111110Float,
                RenderTextureReadWrite.Linear, 1, true);

            cmd.Blit(source, TempTextureId);

            // Bound as a single read-write texture, so the kernel both reads and writes the same
            // texture with no second buffer.
            cmd.SetComputeTextureParam(_computeShader, _kernel, "rw_texture", TempTextureId);
            // Higher intensity lowers the threshold: intensity 0.8 gives 0.2.
            cmd.SetComputeFloatParam(_computeShader, "threshold", 1f - volumeComponent.intensity.value);
            cmd.SetComputeIntParam(_computeShader, "width", width);
            // X groups are width/segment/2 + 1, e.g. 1920 with width 16 gives 61; y gets one group
            // per row.
            cmd.DispatchCompute(_computeShader, _kernel, resolution.x / width / 2 + 1, resolution.y, 1);

            cmd.Blit(TempTextureId, destination);

            cmd.ReleaseTemporaryRT(TempTextureId);
        }
    }
}
