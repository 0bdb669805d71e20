/*
 * Checks the side-panel passes and their mask mesh through recorded frames. Panels and Bleeding
 * draw only for the main camera, and panels render into a quarter-size target behind the mask
 * before being blitted back through it. The mask is reused until the resolution changes, and
 * full-screen mode draws that mask mesh after setting an orthographic projection. Each panel's
 * clock advances by delta time times speed and restarts after an inactive frame. The last test
 * checks PrimitiveMeshFactory's vertices, uvs and triangles directly.
 */
using System.Globalization;
using System.Linq;
using NGO.Effect.Runtime.RenderFeature;
using Unity.Mathematics;
using UnityEngine;
using Xunit;
using static NGO.Effect.Tests.Frames;

namespace NGO.Effect.Tests
{
    public class SidePanelTests
    {
        [Fact]
        public void PanelsAndBleedingDrawNothingOffTheMainCamera()
        {
            var host = Host("SidePanelBackground.intensity=1", "Bleeding.blend=1");
            // A new camera of the same 1920x1080 size is not the main camera, so the frame must be
            // empty.
            Assert.Empty(host.RunFrame(new Camera { scaledPixelWidth = 1920, scaledPixelHeight = 1080 }));

            AssertInOrder(host.RunFrame(), "BeginSample Bleeding", "BeginSample SidePanelBackground");
        }

        [Fact]
        public void PanelsDrawBehindTheMaskIntoAQuarterTargetThatIsBlittedBackThroughTheMask()
        {
            var frame = Host("SidePanelBackground.intensity=1", "SidePanelHeart.intensity=1").RunFrame();

            // 480x270 is a quarter of 1920x1080 on each axis. The target's color is cleared once,
            // then before each panel only depth is cleared, the mask is drawn, and that panel's
            // shader follows.
            AssertInOrder(frame,
                "GetTemporaryRT NgoSidePanel RenderTarget 480x270 16 Point DefaultHDR", "SetRenderTarget NgoSidePanel RenderTarget",
                "ClearRenderTarget False True", "ClearRenderTarget True False", "sidePanelMaskShader{}", "backgroundShader",
                "ClearRenderTarget True False", "sidePanelMaskShader{}", "heartShader",
                "SetRenderTarget _CameraColorTexture", "sidePanelMaskShader{}",
                "Blit NgoSidePanel RenderTarget _CameraColorTexture finalBlitShader{} -1", "ReleaseTemporaryRT NgoSidePanel RenderTarget");
        }

        [Fact]
        public void MaskIsRebuiltOnlyWhenTheResolutionChanges()
        {
            var host = Host("SidePanelBackground.intensity=1");
            var mask = host.RunFrame().MaskMesh();
            Assert.Same(mask, host.RunFrame().MaskMesh());

            // A resize builds a new mask. The old one compares equal to null, which for a Unity
            // object means it was destroyed. The new mask's right bar starts at 1280 - 240 = 1040.
            Camera.main.scaledPixelWidth = 1280;
            var resized = host.RunFrame().MaskMesh();
            Assert.True(mask == null);
            Assert.Equal(1040f, resized.vertices[4].x);
        }

        [Fact]
        public void ShowFullScreenMasksTheWholeScreen()
        {
            var frame = Host("SidePanelBackground.intensity=1", "SidePanel.showFullScreen=true").RunFrame();

            // The second DrawMesh call draws the cached mask mesh, and an orthographic -1 to 1
            // projection is set before a DrawMesh.
            Assert.Same(frame.MaskMesh(), frame.Named("DrawMesh")[1].Args[0]);
            AssertInOrder(frame, "SetProjectionMatrix " + Matrix4x4.Ortho(-1, 1, -1, 1, 0, 1), "DrawMesh");
        }

        [Theory]
        [InlineData("SidePanelSun", "timeScale")]
        [InlineData("SidePanelGridTerrain", "speed")]
        [InlineData("SidePanelStream", "timeScale")]
        [InlineData("SidePanelStatue", "speed")]
        public void PanelTimeGrowsByDeltaTimeTimesSpeedAndRestartsAfterInactive(string component, string speed)
        {
            // The statue's expected matrix turns 180 degrees per unit of time around the up axis;
            // the other components print their time.
            string At(float time) => component == "SidePanelStatue"
                ? Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(time * 180, Vector3.up), Vector3.one).ToString()
                : "time=" + time.ToString(CultureInfo.InvariantCulture);
            var host = Host($"{component}.intensity=1", $"{component}.{speed}=2");
            // Speed 2 with delta 0.25 adds 0.5 per frame, so time reads 0.5 and then 1.
            Assert.Contains(At(0.5f), host.RunFrame(deltaTime: 0.25f).Text());
            Assert.Contains(At(1f), host.RunFrame(deltaTime: 0.25f).Text());

            host.Set($"{component}.intensity=0");
            // One frame at intensity 0 makes the next active frame start again from 0, so it reads
            // 0.5 once more.
            host.RunFrame();
            host.Set($"{component}.intensity=1");
            Assert.Contains(At(0.5f), host.RunFrame(deltaTime: 0.25f).Text());
        }

        [Fact]
        public void FactoryBuildsTwoScaledSideBarsAndAFullScreenQuad()
        {
            // Bar width 240 scaled by 0.5 is 120, so the left bar spans x 0 to 120 and the right
            // bar 1800 to 1920. Uv x is x over 1920, for example 120/1920 = 0.0625.
            var bars = PrimitiveMeshFactory.CreateSidePanelMesh(new int2(1920, 1080), 240, 0.5f);

            Assert.Equal(new[] { 0f, 120f, 0f, 120f, 1800f, 1920f, 1800f, 1920f }, bars.vertices.Select(v => v.x));
            Assert.Equal(new[] { 0f, 0f, 1080f, 1080f, 0f, 0f, 1080f, 1080f }, bars.vertices.Select(v => v.y));
            Assert.Equal(new[] { 0f, 0.0625f, 0f, 0.0625f, 0.9375f, 1f, 0.9375f, 1f }, bars.uv.Select(v => v.x));
            Assert.Equal(new[] { 0f, 0f, 1f, 1f, 0f, 0f, 1f, 1f }, bars.uv.Select(v => v.y));
            // Each bar is two triangles, and the second bar's indices are offset by 4.
            Assert.Equal(new[] { 0, 2, 1, 1, 2, 3, 4, 6, 5, 5, 6, 7 }, bars.triangles);

            // The quad spans -1 to 1 in x and y, with uv x running from 0 to 1.
            var quad = PrimitiveMeshFactory.CreateQuadMesh();
            Assert.Equal(new[] { -1f, 1f, -1f, 1f }, quad.vertices.Select(v => v.x));
            Assert.Equal(new[] { -1f, -1f, 1f, 1f }, quad.vertices.Select(v => v.y));
            Assert.Equal(new[] { 0f, 1f, 0f, 1f }, quad.uv.Select(v => v.x));
        }
    }
}
