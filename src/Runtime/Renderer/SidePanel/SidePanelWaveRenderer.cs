/*
 * Draws a full-target quad whose material receives resolution, intensity, time, width and color
 * from the SidePanelWave volume. Time is taken directly from the volume, so nothing is accumulated
 * between frames here.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using Unity.Mathematics;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class SidePanelWaveRenderer : NgoSidePanelRenderer<SidePanelWave>
    {
        private static readonly int IntensityId = Shader.PropertyToID("intensity");
        private static readonly int ResolutionId = Shader.PropertyToID("resolution");
        private static readonly int TimeId = Shader.PropertyToID("time");
        private static readonly int ColorId = Shader.PropertyToID("color");
        private static readonly int WidthId = Shader.PropertyToID("width");

        private RenderTargetIdentifier _currentTarget;
        private readonly Material _material;

        public SidePanelWaveRenderer(Shader shader) => _material = CoreUtils.CreateEngineMaterial(shader);

        protected override void AppendCommand(CommandBuffer cmd, SidePanelWave volumeComponent, Mesh quadMesh, int2 resolution)
        {
            _material.SetVector(ResolutionId, math.float4(resolution, 0, 0));
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            // The volume's time value is passed straight through, so the image only changes when
            // that parameter changes.
            _material.SetFloat(TimeId, volumeComponent.time.value);
            _material.SetFloat(WidthId, volumeComponent.width.value);
            _material.SetColor(ColorId, volumeComponent.color.value);

            // With this orthographic projection and identity view, the quad's -1 to 1 extent
            // covers the target.
            cmd.SetProjectionMatrix(Matrix4x4.Ortho(-1, 1, -1, 1, 0, 1));
            cmd.SetViewMatrix(Matrix4x4.identity);

            cmd.DrawMesh(quadMesh, Matrix4x4.identity, _material);
        }
    }
}
