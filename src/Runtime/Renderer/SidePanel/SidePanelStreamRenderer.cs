/*
 * Draws a full-target quad whose material gets resolution, intensity, color and a clock from the
 * SidePanelStream volume. The clock advances each frame by frame time times the volume's time
 * scale. It is cleared in IsActive whenever the base check reports the effect inactive.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Unity.Mathematics;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class SidePanelStreamRenderer : NgoSidePanelRenderer<SidePanelStream>
    {
        private static readonly int IntensityId = Shader.PropertyToID("intensity");
        private static readonly int ResolutionId = Shader.PropertyToID("resolution");
        private static readonly int TimeId = Shader.PropertyToID("time");
        private static readonly int ColorId = Shader.PropertyToID("color");

        private RenderTargetIdentifier _currentTarget;

        private readonly Material _material;

        /// <summary>
        /// The clock is a float field, so it starts at zero.
        /// </summary>
        private float _time;

        public SidePanelStreamRenderer(Shader shader) => _material = CoreUtils.CreateEngineMaterial(shader);

        public override bool IsActive(ref RenderingData renderingData)
        {
            // The base result passes through unchanged; the only addition is resetting the clock
            // while the effect is off.
            var isActive = base.IsActive(ref renderingData);
            if (!isActive)
            {
                _time = 0;
            }
            return isActive;
        }

        protected override void AppendCommand(CommandBuffer cmd, SidePanelStream volumeComponent, Mesh quadMesh, int2 resolution)
        {
            // With a time scale of 2, the clock gains about two per second; with zero it holds
            // still.
            _time += Time.deltaTime * volumeComponent.timeScale.value;

            _material.SetVector(ResolutionId, math.float4(resolution, 0, 0));
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            _material.SetFloat(TimeId, _time);
            _material.SetColor(ColorId, volumeComponent.color.value);

            // The orthographic projection and identity view make the quad span the whole target.
            cmd.SetProjectionMatrix(Matrix4x4.Ortho(-1, 1, -1, 1, 0, 1));
            cmd.SetViewMatrix(Matrix4x4.identity);

            cmd.DrawMesh(quadMesh, Matrix4x4.identity, _material);
        }
    }
}
