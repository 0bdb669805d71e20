/*
 * Base for side-panel renderers tied to one volume component type. AppendCommand reads the
 * component from the current volume stack and skips it when it is missing or inactive. Otherwise
 * it hands the subclass the shared quad mesh and screen resolution inside a profiling sample named
 * after the type.
 */
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.RenderFeature
{
    public abstract class NgoSidePanelRenderer<TVolumeComponent> : INgoSidePanelRenderer
        where TVolumeComponent : VolumeComponent, IPostProcessComponent
    {
        private readonly string _name;

        protected NgoSidePanelRenderer()
        {
            _name = typeof(TVolumeComponent).Name;
        }

        public void AppendCommand(CommandBuffer cmd, Mesh quadMesh, int2 resolution)
        {
            var volumeComponent = VolumeManager.instance.stack.GetComponent<TVolumeComponent>();
            if (volumeComponent == null) return;
            if (!volumeComponent.IsActive()) return;

            cmd.BeginSample(_name);
            AppendCommand(cmd, volumeComponent, quadMesh, resolution);
            cmd.EndSample(_name);
        }

        /// <summary>
        /// The quad passed in by the pass spans -1..1 in x and y, as built by
        /// PrimitiveMeshFactory.CreateQuadMesh.
        /// </summary>
        protected abstract void AppendCommand(CommandBuffer cmd, TVolumeComponent volumeComponent, Mesh quadMesh, int2 resolution);

        public virtual bool IsActive(ref RenderingData renderingData)
        {
            var component = VolumeManager.instance.stack.GetComponent<TVolumeComponent>();
            return component != null && component.IsActive();
        }

        public virtual void Dispose()
        {
        }

    }
}
