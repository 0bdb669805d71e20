/*
 * Copies source to destination through a material whose single parameter packs hue, saturation and
 * brightness shifts from the volume.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class ColorBoostRenderer : NgoPostEffectRenderer<ColorBoost>
    {
        private RenderTargetIdentifier _currentTarget;

        private readonly Material _material;

        private static readonly int HsvShiftId = Shader.PropertyToID("_HsvShift");

        public ColorBoostRenderer(Shader shader)
        {
            _material = CoreUtils.CreateEngineMaterial(shader);
        }

        protected override void AppendCommand(CommandBuffer cmd, ColorBoost volumeComponent, RenderTargetIdentifier source, RenderTargetIdentifier destination,
            ref RenderingData renderingData)
        {
            // The three shifts go into x, y and z in that order; the Vector3 widens to a Vector4
            // with w zero when it is set on the material.
            _material.SetVector(HsvShiftId, new Vector3(
                volumeComponent.hueShift.value,
                volumeComponent.saturationShift.value,
                volumeComponent.brightnessShift.value));

            cmd.Blit(source, destination, _material, 0);
        }
    }
}
