/*
 * Disposable renderer contract: append draw commands for a pixel resolution, and report whether
 * active for this frame.
 */
using System;
using Unity.Mathematics;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.RenderFeature {
    public interface INgoMeshRenderer : IDisposable {
        public void AppendCommand(CommandBuffer cmd, int2 resolution);

        public bool IsActive(ref RenderingData renderingData);
    }
}
