/*
 * Disposable side-panel contract: append commands using a caller-supplied quad mesh at a pixel
 * resolution, and report per-frame activity.
 */
using System;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.RenderFeature {
    public interface INgoSidePanelRenderer : IDisposable {
        public void AppendCommand(CommandBuffer cmd, Mesh quadMesh, int2 resolution);

        public bool IsActive(ref RenderingData renderingData);
    }
}
