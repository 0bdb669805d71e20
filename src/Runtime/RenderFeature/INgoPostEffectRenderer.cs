/*
 * Disposable post-effect contract: append commands reading a source target into a destination, and
 * report whether it is active per frame.
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.RenderFeature {
    public interface INgoPostEffectRenderer : IDisposable {
        public void AppendCommand(CommandBuffer cmd, RenderTargetIdentifier source,
            RenderTargetIdentifier destination, ref RenderingData renderingData);

        public bool IsActive(ref RenderingData renderingData);
    }
}
