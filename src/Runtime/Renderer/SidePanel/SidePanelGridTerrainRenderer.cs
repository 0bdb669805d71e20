/*
 * Renders the SidePanelGridTerrain effect as a full-target quad. The material receives resolution,
 * intensity, twist, terrain scale, tilt, two colors and a running clock. The clock advances in
 * AppendCommand by frame time scaled by the volume's speed. It is reset in IsActive whenever the
 * base check reports the effect inactive, so each activation starts the animation from zero.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Unity.Mathematics;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class SidePanelGridTerrainRenderer : NgoSidePanelRenderer<SidePanelGridTerrain>
    {
        private static readonly int ResolutionId = Shader.PropertyToID("resolution");
        private static readonly int IntensityId = Shader.PropertyToID("intensity");
        private static readonly int TwistId = Shader.PropertyToID("twist");
        private static readonly int TimeId = Shader.PropertyToID("time");
        private static readonly int TerrainScaleId = Shader.PropertyToID("terrain_scale");
        private static readonly int TiltId = Shader.PropertyToID("tilt");
        private static readonly int SphereColorId = Shader.PropertyToID("sphere_color");
        private static readonly int LineColorId = Shader.PropertyToID("line_color");

        private RenderTargetIdentifier _currentTarget;

        private readonly Material _material;

        /// <summary>
        /// The accumulated animation time is owned by this instance and persists across frames.
        /// </summary>
        private float _time;

        public SidePanelGridTerrainRenderer(Shader shader)
        {
            _material = CoreUtils.CreateEngineMaterial(shader);
            _time = 0;
        }

        /// <summary>
        /// The base result is returned unchanged; this override only adds the side effect of
        /// clearing the clock when the effect is off.
        /// </summary>
        public override bool IsActive(ref RenderingData renderingData)
        {
            var isActive = base.IsActive(ref renderingData);
            if (!isActive)
            {
                _time = 0;
            }
            return isActive;
        }

        protected override void AppendCommand(CommandBuffer cmd, SidePanelGridTerrain volumeComponent, Mesh quadMesh, int2 resolution)
        {
            // At 60 fps with a speed of 0.5, each frame adds about 0.0167 × 0.5 ≈ 0.0083, so the
            // clock reaches 0.5 after one second. A negative speed makes it run backwards.
            _time += Time.deltaTime * volumeComponent.speed.value;

            _material.SetVector(ResolutionId, math.float4(resolution, 0, 0));
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            _material.SetFloat(TwistId, volumeComponent.twist.value);
            _material.SetFloat(TimeId, _time);
            _material.SetFloat(TerrainScaleId, volumeComponent.terrainScale.value);
            _material.SetFloat(TiltId, volumeComponent.tilt.value);
            _material.SetColor(SphereColorId, volumeComponent.sphereColor.value);
            _material.SetColor(LineColorId, volumeComponent.lineColor.value);

            // The orthographic projection from -1 to 1 with an identity view lets the quad cover
            // the full target.
            cmd.SetProjectionMatrix(Matrix4x4.Ortho(-1, 1, -1, 1, 0, 1));
            cmd.SetViewMatrix(Matrix4x4.identity);

            cmd.DrawMesh(quadMesh, Matrix4x4.identity, _material);
        }
    }
}
