/*
 * Draws the SidePanelStatue volume's mesh twice with a perspective camera. The two copies are
 * mirrored left and right and spin in opposite directions around the vertical axis. Spin comes
 * from a clock that advances by frame time times speed and is reset in IsActive when the effect is
 * inactive. The material only gets intensity, two colors and voxel size; all motion lives in the
 * model matrices.
 */
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Renderer
{
    public sealed class SidePanelStatueRenderer : NgoSidePanelRenderer<SidePanelStatue>
    {
        private static readonly int IntensityId = Shader.PropertyToID("intensity");
        private static readonly int LightColorId = Shader.PropertyToID("light_color");
        private static readonly int ShadowColorId = Shader.PropertyToID("shadow_color");
        private static readonly int VoxelSizeId = Shader.PropertyToID("voxel_size");

        private RenderTargetIdentifier _currentTarget;

        private readonly Material _material;

        /// <summary>
        /// Accumulated rotation time; at a speed of 1 it grows by one each second.
        /// </summary>
        private float _time;

        public SidePanelStatueRenderer(Shader shader)
        {
            _material = CoreUtils.CreateEngineMaterial(shader);
            _time = 0;
        }

        public override bool IsActive(ref RenderingData renderingData)
        {
            var isActive = base.IsActive(ref renderingData);
            if (!isActive)
            {
                _time = 0;
            }
            return isActive;
        }

        protected override void AppendCommand(CommandBuffer cmd, SidePanelStatue volumeComponent, Mesh quadMesh, Unity.Mathematics.int2 resolution)
        {
            _time += Time.deltaTime * volumeComponent.speed.value;

            _material.SetFloat(IntensityId, volumeComponent.intensity.value);
            _material.SetColor(LightColorId, volumeComponent.lightColor.value);
            _material.SetColor(ShadowColorId, volumeComponent.shadowColor.value);
            _material.SetFloat(VoxelSizeId, volumeComponent.voxelSize.value);

            // The cast to float happens before the division, so 1920 × 1080 gives about 1.78
            // instead of integer 1.
            var aspect = (float)resolution.x / resolution.y;
            // A 30-degree vertical field of view, with near and far planes at 0.1 and 100.
            cmd.SetProjectionMatrix(Matrix4x4.Perspective(30, aspect, 0.1f, 100));
            var lookAt = Matrix4x4.LookAt(Vector3.back * 8, Vector3.forward, Vector3.up);
            // The camera is placed at z = -8 facing +z. Inverting LookAt gives world-to-camera,
            // and the z flip makes the view look down negative z, as Unity's view space expects.
            var flipZ = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1));
            cmd.SetViewMatrix(flipZ * lookAt.inverse);

            var offset = volumeComponent.offset.value;
            var offsetFlip = offset;
            // The second copy uses the offset mirrored across x, so an offset of (2, 0, 0) places
            // the copies at x = 2 and x = -2.
            offsetFlip.x *= -1;

            // At speed 1, this copy turns 180 degrees per second.
            cmd.DrawMesh(
                volumeComponent.mesh.value,
                Matrix4x4.TRS(
                    offset,
                    Quaternion.AngleAxis(_time * 180, Vector3.up),
                    Vector3.one * volumeComponent.scale.value),
                _material);
            // This copy turns the other way and starts half a turn round, so at a time of 0.25 the
            // two angles are 45 and 135 degrees.
            cmd.DrawMesh(
                volumeComponent.mesh.value,
                Matrix4x4.TRS(
                    offsetFlip,
                    Quaternion.AngleAxis(_time * -180 + 180, Vector3.up),
                    Vector3.one * volumeComponent.scale.value),
                _material);
        }
    }
}
