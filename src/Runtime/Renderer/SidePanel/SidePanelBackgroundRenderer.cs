/*
 * Draws a full-target quad with a material that receives the target resolution, intensity and two
 * colors from the SidePanelBackground volume. The quad mesh and resolution are supplied by the
 * caller. No state is kept between frames, so every draw depends only on the current volume
 * values.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using Unity.Mathematics;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class SidePanelBackgroundRenderer : NgoSidePanelRenderer<SidePanelBackground>
    {
        private static readonly int IntensityId = Shader.PropertyToID("intensity");
        private static readonly int Color1Id = Shader.PropertyToID("color1");
        private static readonly int Color2Id = Shader.PropertyToID("color2");
        private static readonly int ResolutionId = Shader.PropertyToID("resolution");

        private RenderTargetIdentifier _currentTarget;

        private readonly Material _material;

        public SidePanelBackgroundRenderer(Shader shader) => _material = CoreUtils.CreateEngineMaterial(shader);

        protected override void AppendCommand(CommandBuffer cmd, SidePanelBackground volumeComponent, Mesh quadMesh, int2 resolution)
        {
            _material.SetVector(ResolutionId, math.float4(resolution, 0, 0));
            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            _material.SetColor(Color1Id, volumeComponent.color1.value);
            _material.SetColor(Color2Id, volumeComponent.color2.value);

            // With this orthographic projection and an identity view, vertices from -1 to 1 in x
            // and y map straight onto the whole target. A quad with corners at ±1 therefore covers
            // it exactly.
            cmd.SetProjectionMatrix(Matrix4x4.Ortho(-1, 1, -1, 1, 0, 1));
            cmd.SetViewMatrix(Matrix4x4.identity);

            cmd.DrawMesh(quadMesh, Matrix4x4.identity, _material);
        }
    }
}
