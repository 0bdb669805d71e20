/*
 * Runs the active full-screen post effects in a fixed order before URP post-processing. The camera
 * image is copied into one of two temporary textures, and each active renderer reads one and
 * writes the other. The final result is copied back to the camera color target. Setup must be
 * called before Execute so the color target is current, and Dispose forwards to every renderer.
 */
using System;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.RenderFeature
{
    public sealed class NgoPostEffectRenderPass : ScriptableRenderPass, IDisposable
    {
        private const string RenderTag = "Render Ngo Effects";
        private static readonly int TempTarget1Id = Shader.PropertyToID("_EffectTarget1");
        private static readonly int TempTarget2Id = Shader.PropertyToID("_EffectTarget2");

        private RenderTargetIdentifier _cameraColorTarget;
        private readonly INgoPostEffectRenderer[] _postEffectRenderers;

        public NgoPostEffectRenderPass(NgoPostEffectPassSetting postEffectPassSetting)
        {
            renderPassEvent = RenderPassEvent.BeforeRenderingPostProcessing;
            _postEffectRenderers = postEffectPassSetting.GetRenderers().ToArray();
        }

        public void Setup(in ScriptableRenderer renderer)
        {
            _cameraColorTarget = renderer.cameraColorTarget;
        }

        public override void Execute(ScriptableRenderContext context, ref RenderingData renderingData)
        {
            // Lambdas cannot capture the ref parameter, hence the local copy used by Any.
            var renderingDataCopy = renderingData;
            if (!renderingData.cameraData.postProcessEnabled) return;
            if (!_postEffectRenderers.Any(renderer => renderer.IsActive(ref renderingDataCopy))) return;

            var cmd = CommandBufferPool.Get(RenderTag);

            var tempTarget1 = TempTarget1Id;
            var tempTarget2 = TempTarget2Id;
            var targetResolution = renderingData.Resolution();
            // Both ping-pong textures match the camera's scaled pixel size, and the final true
            // argument enables random write access so they can be bound as read-write textures.
            cmd.GetTemporaryRT(tempTarget1, targetResolution.x, targetResolution.y, 0, FilterMode.Point, RenderTextureFormat.RGB111110Float, RenderTextureReadWrite.Linear, 1, true);
            cmd.GetTemporaryRT(tempTarget2, targetResolution.x, targetResolution.y, 0, FilterMode.Point, RenderTextureFormat.RGB111110Float, RenderTextureReadWrite.Linear, 1, true);

            cmd.Blit(_cameraColorTarget, tempTarget1);

            // Ping-pong: after each effect the swap leaves the newest result in tempTarget1. With
            // two active effects, the first reads _EffectTarget1 and writes _EffectTarget2, and
            // the second reads _EffectTarget2 and writes _EffectTarget1. After the second swap,
            // tempTarget1 is _EffectTarget1 again, which the blit below copies back.
            foreach (var postEffectRenderer in _postEffectRenderers)
            {
                if (!postEffectRenderer.IsActive(ref renderingData)) continue;
                postEffectRenderer.AppendCommand(cmd, tempTarget1, tempTarget2, ref renderingData);
                Swap(ref tempTarget1, ref tempTarget2);
            }

            cmd.Blit(tempTarget1, _cameraColorTarget);
            cmd.ReleaseTemporaryRT(tempTarget1);
            cmd.ReleaseTemporaryRT(tempTarget2);

            context.ExecuteCommandBuffer(cmd);
            CommandBufferPool.Release(cmd);
        }

        /// <summary>
        /// Swaps only the two local ids, never texture contents.
        /// </summary>
        private static void Swap(ref int tempTarget1, ref int tempTarget2)
        {
            var tempTarget = tempTarget1;
            tempTarget1 = tempTarget2;
            tempTarget2 = tempTarget;
        }

        public void Dispose()
        {
            foreach (var r in _postEffectRenderers) r.Dispose();
        }
    }
}
