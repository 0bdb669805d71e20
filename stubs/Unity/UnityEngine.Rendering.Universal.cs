// A plain stand-in for URP 12's UnityEngine.Rendering.Universal, not the engine: the renderer runs its
// queued passes in order when the host runs a frame, and draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.Universal
{
    public interface IPostProcessComponent
    {
        bool IsActive();

        bool IsTileCompatible();
    }

    public struct CameraData
    {
        public Camera camera;
        public bool postProcessEnabled;
    }

    public struct RenderingData
    {
        public CameraData cameraData;
    }

    public enum RenderPassEvent
    {
        BeforeRenderingPostProcessing = 550,
    }

    public abstract class ScriptableRenderPass
    {
        public RenderPassEvent renderPassEvent { get; set; }

        public abstract void Execute(ScriptableRenderContext context, ref RenderingData renderingData);
    }

    public abstract class ScriptableRendererFeature : IDisposable
    {
        public abstract void Create();

        public abstract void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class ScriptableRenderer
    {
        private readonly List<ScriptableRenderPass> _activeRenderPassQueue = new List<ScriptableRenderPass>();

        public ScriptableRenderer(RenderTargetIdentifier cameraColorTarget) => this.cameraColorTarget = cameraColorTarget;

        public RenderTargetIdentifier cameraColorTarget { get; }

        public void EnqueuePass(ScriptableRenderPass pass) => _activeRenderPassQueue.Add(pass);

        // Runs the frame's queue by event, in the order of enqueueing within an event, and empties it.
        public void Execute(ScriptableRenderContext context, ref RenderingData renderingData)
        {
            foreach (var pass in _activeRenderPassQueue.OrderBy(pass => pass.renderPassEvent).ToList())
            {
                pass.Execute(context, ref renderingData);
            }
            _activeRenderPassQueue.Clear();
        }
    }
}
