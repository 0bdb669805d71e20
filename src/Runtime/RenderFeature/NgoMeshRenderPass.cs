/*
 * Draws mesh-based effects straight onto the camera color target before URP post-processing. The
 * constructor builds the renderer list once from the setting, and Setup must run before Execute so
 * the stored color target is current. Execute then lets each active renderer append draw commands
 * to one pooled command buffer, and Dispose forwards to every renderer.
 */
using System;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.RenderFeature
{
    public sealed class NgoMeshRenderPass : ScriptableRenderPass, IDisposable
    {
        private const string RenderTag = "Render Ngo Effects";

        private RenderTargetIdentifier _cameraColorTarget;
        private readonly INgoMeshRenderer[] _meshRenderers;

        public NgoMeshRenderPass(NgoMeshPassSetting meshPassSetting)
        {
            renderPassEvent = RenderPassEvent.BeforeRenderingPostProcessing;
            _meshRenderers = meshPassSetting.GetRenderers().ToArray();
        }

        public void Setup(in ScriptableRenderer renderer)
        {
            _cameraColorTarget = renderer.cameraColorTarget;
        }

        public override void Execute(ScriptableRenderContext context, ref RenderingData renderingData)
        {
            // A ref parameter cannot be captured by a lambda, so the Any check below works on a
            // local copy.
            var renderingDataCopy = renderingData;
            if (!renderingData.cameraData.postProcessEnabled) return;
            // Returning here when no renderer is active avoids fetching and executing an empty
            // command buffer.
            if (!_meshRenderers.Any(renderer => renderer.IsActive(ref renderingDataCopy))) return;

            var cmd = CommandBufferPool.Get(RenderTag);
            cmd.SetRenderTarget(_cameraColorTarget);
            var resolution = renderingData.Resolution();
            foreach (var meshRenderer in _meshRenderers)
            {
                if (!meshRenderer.IsActive(ref renderingData)) continue;
                meshRenderer.AppendCommand(cmd, resolution);
            }

            context.ExecuteCommandBuffer(cmd);
            CommandBufferPool.Release(cmd);
        }

        public void Dispose()
        {
            foreach (var r in _meshRenderers) r.Dispose();
        }
    }
}
