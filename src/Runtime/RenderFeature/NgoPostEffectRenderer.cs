/*
 * Base for full-screen effects tied to one volume component type. AppendCommand fetches the
 * component from the current volume stack and does nothing if it is missing or inactive. Otherwise
 * it wraps the subclass's source-to-destination work in a profiling sample named after the type.
 * IsActive and Dispose are virtual so subclasses can add conditions or release resources.
 */
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.RenderFeature
{
    public abstract class NgoPostEffectRenderer<TVolumeComponent> : INgoPostEffectRenderer
        where TVolumeComponent : VolumeComponent, IPostProcessComponent
    {
        private readonly string _name;

        protected NgoPostEffectRenderer()
        {
            _name = typeof(TVolumeComponent).Name;
        }

        public void AppendCommand(CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, ref RenderingData renderingData)
        {
            var volumeComponent = VolumeManager.instance.stack.GetComponent<TVolumeComponent>();
            if (volumeComponent == null || !volumeComponent.IsActive()) return;

            cmd.BeginSample(_name);
            AppendCommand(cmd, volumeComponent, source, destination, ref renderingData);
            cmd.EndSample(_name);
        }

        protected abstract void AppendCommand(CommandBuffer cmd, TVolumeComponent volumeComponent, RenderTargetIdentifier source, RenderTargetIdentifier destination, ref RenderingData renderingData);

        /// <summary>
        /// The pass calls this before AppendCommand, so an override that adds conditions decides
        /// whether the pass touches this effect at all.
        /// </summary>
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
