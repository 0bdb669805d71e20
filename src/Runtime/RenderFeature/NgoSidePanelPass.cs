/*
 * Draws the side-panel effects for the main camera. It keeps a mask mesh covering a strip at each
 * side of the screen and rebuilds it when the resolution or mask width changes. Every active panel
 * renderer draws into a quarter-resolution temporary texture. The mask is then drawn onto the
 * camera target, and the texture is blitted over it with the final material. Both materials are
 * created once in the constructor from shaders in the setting, and Setup must run before Execute.
 */
using System;
using System.Linq;
using NGO.Effect.Runtime.Volume;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.RenderFeature
{
    public sealed class NgoSidePanelPass : ScriptableRenderPass, IDisposable
    {
        private const string RenderTag = "Render Ngo Effects";
        private static readonly int TempRenderTarget = Shader.PropertyToID("NgoSidePanel RenderTarget");

        private RenderTargetIdentifier _cameraColorTarget;
        private readonly INgoSidePanelRenderer[] _renderers;
        private Mesh _quadMesh;
        private Mesh _maskMesh;
        private readonly Material _maskMaterial;
        private readonly Material _finalBlitMaterial;
        /// <summary>
        /// Resolution and mask width the current _maskMesh was built for; any difference forces a
        /// rebuild.
        /// </summary>
        private int2 _currentResolution;
        private int _currentWidth;

        public NgoSidePanelPass(NgoSidePanelPassSetting sidePanelPassSetting)
        {
            renderPassEvent = RenderPassEvent.BeforeRenderingPostProcessing;
            _renderers = sidePanelPassSetting.GetRenderers().ToArray();
            _maskMaterial = CoreUtils.CreateEngineMaterial(sidePanelPassSetting.SidePanelMaskShader);
            _finalBlitMaterial = CoreUtils.CreateEngineMaterial(sidePanelPassSetting.FinalBlitShader);
        }

        public void Setup(in ScriptableRenderer renderer)
        {
            _cameraColorTarget = renderer.cameraColorTarget;
        }

        public override void Execute(ScriptableRenderContext context, ref RenderingData renderingData)
        {
            // Any camera other than Camera.main gets no side panel.
            if (renderingData.cameraData.camera != Camera.main) return;

            var renderingDataCopy = renderingData;
            if (!renderingData.cameraData.postProcessEnabled) return;
            if (!_renderers.Any(renderer => renderer.IsActive(ref renderingDataCopy))) return;

            var resolution = renderingData.Resolution();
            var sidePanel = VolumeManager.instance.stack.GetComponent<SidePanel>();

            var maskWidth = 240; // 配信時に画面に映っているマスクの幅px（OBS のデバイスピクセル）
            var windowScale = Screen.width / 1920f; // DPI スケールを 1920px 基準で計算
            // A present, active SidePanel volume component replaces the default width.
            if (sidePanel != null && sidePanel.IsActive())
            {
                maskWidth = sidePanel.width.value;
            }

            // Example: with the resolution unchanged at 1920x1080, changing the panel width from
            // 240 to 300 fails the width test and rebuilds both meshes.
            if (!_maskMesh
                || !resolution.Equals(_currentResolution)
                || !maskWidth.Equals(_currentWidth))
            {
                if (_maskMesh)
                {
                    UnityEngine.Object.DestroyImmediate(_maskMesh);
                }
                _currentResolution = resolution;
                _currentWidth = maskWidth;

                _maskMesh = PrimitiveMeshFactory.CreateSidePanelMesh(resolution, maskWidth, windowScale);
                _quadMesh = PrimitiveMeshFactory.CreateQuadMesh();
            }

            var cmd = CommandBufferPool.Get(RenderTag);

            // A quarter-size target, e.g. 480x270 for 1920x1080, with a 16-bit depth buffer.
            cmd.GetTemporaryRT(
                TempRenderTarget,
                resolution.x / 4,
                resolution.y / 4,
                16,
                FilterMode.Point,
                RenderTextureFormat.DefaultHDR);

            cmd.SetRenderTarget(TempRenderTarget);
            // Color is cleared only once, so the output of all panel renderers accumulates in this
            // texture.
            cmd.ClearRenderTarget(false, true, Color.clear, 1);

            foreach (var sidePanelRenderer in _renderers)
            {
                if (!sidePanelRenderer.IsActive(ref renderingData)) continue;

                // Only depth is reset per renderer, and the mask is drawn again before each one,
                // so every renderer starts from the same depth state.
                cmd.ClearRenderTarget(true, false, Color.clear, 1);
                DrawMaskMesh(cmd, resolution, sidePanel);
                sidePanelRenderer.AppendCommand(cmd, _quadMesh, resolution);
            }

            // The mask is drawn onto the camera image itself before the panel texture is blitted
            // over it through the final material.
            cmd.SetRenderTarget(_cameraColorTarget);
            DrawMaskMesh(cmd, resolution, sidePanel);
            cmd.Blit(TempRenderTarget, _cameraColorTarget, _finalBlitMaterial);
            cmd.ReleaseTemporaryRT(TempRenderTarget);

            context.ExecuteCommandBuffer(cmd);
            CommandBufferPool.Release(cmd);
        }

        private void DrawMaskMesh(CommandBuffer cmd, int2 resolution, SidePanel volumeComponent)
        {
            // With showFullScreen the mask becomes the full quad, whose vertices lie in -1..1, so
            // the projection spans -1..1 as well.
            if (volumeComponent != null && volumeComponent.IsActive() && volumeComponent.showFullScreen.value)
            {
                cmd.SetProjectionMatrix(Matrix4x4.Ortho(-1, 1, -1, 1, 0, 1));
                cmd.SetViewMatrix(Matrix4x4.identity);

                cmd.DrawMesh(_quadMesh, matrix: Matrix4x4.identity, material: _maskMaterial);
                return;
            }

            // Otherwise the mask mesh is in pixel units, so an orthographic projection of 0..width
            // by 0..height maps it straight onto the target.
            cmd.SetProjectionMatrix(Matrix4x4.Ortho(0, resolution.x, 0, resolution.y, 0, 1));
            cmd.SetViewMatrix(Matrix4x4.identity);

            cmd.DrawMesh(_maskMesh, matrix: Matrix4x4.identity, material: _maskMaterial);
        }

        public void Dispose()
        {
            foreach (var r in _renderers) r.Dispose();
        }
    }
}
