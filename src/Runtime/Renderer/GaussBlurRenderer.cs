using System.Linq;
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    /// <summary>
    /// Blurs the screen with a separable Gaussian. It downsizes the image according to intensity,
    /// runs the same compute kernel horizontally and then vertically between two temporary
    /// textures, and blits the result back at full size. The 8 kernel weights are computed once in
    /// the constructor, uploaded to a buffer owned here and bound to the kernel. Dispose releases
    /// that buffer.
    /// </summary>
    public sealed class GaussBlurRenderer : NgoPostEffectRenderer<GaussBlur>
    {
        private readonly ComputeBuffer _weightBuffer;

        private readonly ComputeShader _computeShader;

        private readonly int _kernel;

        private static readonly int SourceId = Shader.PropertyToID("source");
        private static readonly int DestinationId = Shader.PropertyToID("destination");
        private static readonly int WeightsId = Shader.PropertyToID("weights");
        private static readonly int DirectionId = Shader.PropertyToID("direction");
        private static readonly int TemporaryRt1Id = Shader.PropertyToID("GaussBlurTemporaryRT1");
        private static readonly int TemporaryRt2Id = Shader.PropertyToID("GaussBlurTemporaryRT2");

        public GaussBlurRenderer(ComputeShader computeShader)
        {
            _computeShader = computeShader;
            // Taps 0..7 use exp(-i*i/10)/sqrt(10*pi), a falloff centred on tap 0.
            var weights = Enumerable.Range(0, 8).Select(i => math.exp(-i * i / 10f) / math.sqrt(10f * (float)math.PI)).ToArray();
            // Dividing by 2*sum - w0 makes a symmetric filter sum to 1: tap 0 counts once and taps
            // 1..7 count on both sides.
            weights = weights.Select(w => w / (weights.Sum() * 2 - weights[0])).ToArray();
            _weightBuffer = new ComputeBuffer(8, sizeof(float));
            _weightBuffer.SetData(weights);
            _kernel = _computeShader.FindKernel("cs_main");
            // Bound directly on the shader rather than through a command buffer, so the binding is
            // set once here and not per frame.
            _computeShader.SetBuffer(_kernel, WeightsId, _weightBuffer);
        }

        protected override void AppendCommand(CommandBuffer cmd, GaussBlur volumeComponent, RenderTargetIdentifier source, RenderTargetIdentifier destination,
            ref RenderingData renderingData)
        {
            var resolution = renderingData.Resolution();

            // Each axis is scaled by 1 - sqrt(intensity) with a floor of 32. Intensity 0.25 on
            // 1920x1080 gives 960x540, and intensity 1 gives 32x32.
            var size = (int2)math.max((float2)resolution * (1 - math.pow(volumeComponent.intensity.value, .5f)), 32);

            cmd.GetTemporaryRT(TemporaryRt1Id, size.x, size.y, 0, FilterMode.Bilinear, RenderTextureFormat.RGB111110Float,
                RenderTextureReadWrite.Linear, 1, true);
            cmd.GetTemporaryRT(TemporaryRt2Id, size.x, size.y, 0, FilterMode.Bilinear, RenderTextureFormat.RGB111110Float,
                RenderTextureReadWrite.Linear, 1, true);

            // Blitting into the smaller texture does the downscale; the blur then runs at that
            // size.
            cmd.Blit(source, TemporaryRt1Id);

            cmd.SetComputeTextureParam(_computeShader, _kernel, SourceId, TemporaryRt1Id);
            cmd.SetComputeTextureParam(_computeShader, _kernel, DestinationId, TemporaryRt2Id);
            // Horizontal pass, direction (1,0), reading temporary 1 and writing temporary 2.
            cmd.SetComputeIntParams(_computeShader, DirectionId, 1, 0);
            cmd.DispatchCompute(_computeShader, _kernel, resolution.x / 16 + 1, resolution.y / 16 + 1, 1);

            cmd.SetComputeTextureParam(_computeShader, _kernel, SourceId, TemporaryRt2Id);
            cmd.SetComputeTextureParam(_computeShader, _kernel, DestinationId, TemporaryRt1Id);
            // Vertical pass, direction (0,1), writing back into temporary 1 so it holds the fully
            // blurred result.
            cmd.SetComputeIntParams(_computeShader, DirectionId, 0, 1);
            cmd.DispatchCompute(_computeShader, _kernel, resolution.x / 16 + 1, resolution.y / 16 + 1, 1);

            // Upscaling back to destination uses the bilinear filter mode set on the temporary
            // textures.
            cmd.Blit(TemporaryRt1Id, destination);

            cmd.ReleaseTemporaryRT(TemporaryRt1Id);
            cmd.ReleaseTemporaryRT(TemporaryRt2Id);
        }

        public override void Dispose()
        {
            _weightBuffer.Dispose();
        }
    }
}
