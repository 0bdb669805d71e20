/*
 * Sets the Inverse volume's intensity on a material built from the supplied shader, then blits the
 * camera source into the destination through the material's first pass.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class InverseRenderer : NgoPostEffectRenderer<Inverse>
    {
        /// <summary>
        /// The property ID is looked up once per type, so each frame's SetFloat call avoids a
        /// string lookup.
        /// </summary>
        private static readonly int IntensityId = Shader.PropertyToID("_Intensity");
        private readonly Material _material;

        public InverseRenderer(Shader shader) => _material = CoreUtils.CreateEngineMaterial(shader);

        protected override void AppendCommand(
            CommandBuffer cmd,
            Inverse volumeComponent,
            RenderTargetIdentifier source,
            RenderTargetIdentifier destination,
            ref RenderingData renderingData)
        {
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);

            cmd.Blit(source, destination, _material, 0);
        }
    }
}
