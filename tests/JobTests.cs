/*
 * Checks, through UnityHost frames, what each effect hands to the render context. The theory
 * applies a space-separated list of Component.parameter=value settings, runs one frame of 0.25 s,
 * and requires the expected fragments to appear in order in the frame's command text, so other
 * commands between them do not fail a case. The fact reuses one host for two frames to show that a
 * setting made between frames changes what the next frame draws.
 */
using System.Linq;
using Xunit;
using static NGO.Effect.Tests.Frames;

namespace NGO.Effect.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Opening of a full-screen effect's Blit line, from the first effect target to the second.
        /// The trailing space puts the material's printed name and values right after it.
        /// </summary>
        private const string Target = "Blit _EffectTarget1 _EffectTarget2 ";
        /// <summary>
        /// A material prints a vector with all four components, so the 1920 by 1080 resolution
        /// these cases expect reads with z and w as 0.
        /// </summary>
        private const string Resolution = "_Resolution=(1920, 1080, 0, 0)";
        /// <summary>
        /// Values the side-panel materials print ahead of their own, in every side-panel case but
        /// SidePanelStatue, whose material starts with intensity alone.
        /// </summary>
        private const string Panel = "resolution=(1920, 1080, 0, 0), intensity=0.5";
        /// <summary>
        /// Color prints each channel in invariant general format, so the setting 1,0,0,1 is
        /// expected to read RGBA(1, 0, 0, 1).
        /// </summary>
        private const string Red = "RGBA(1, 0, 0, 1)";
        private const string Blue = "RGBA(0, 0, 1, 1)";

        // Each effect through NgoRenderFeature, one frame of 0.25 s: what it draws, with the parameters it hands on.
        [Theory]
        [InlineData("EdgeDetect.intensity=0.5", Target + "edgeDetectShader{_Intensity=0.5, " + Resolution + "} 0")]
        [InlineData("Inverse.intensity=0.5", Target + "inverseShader{_Intensity=0.5} 0")]
        [InlineData("Photopsia.intensity=0.5 Photopsia.gridResolution=8",
            Target + "photopsiaShader{_Intensity=0.5, " + Resolution + ", _GridResolution=(8, 8, 0, 0)} 0")]
        [InlineData("Rainbow.intensity=0.5 Rainbow.scale=2,3", Target + "rainbowShader{_Intensity=0.5, " + Resolution + ", _Scale=(2, 3, 0, 0)} 0")]
        [InlineData("SinPattern.intensity=0.5 SinPattern.scale=2,3", Target + "sinPatternShader{_Intensity=0.5, " + Resolution + ", _Scale=(2, 3, 0, 0)} 0")]
        [InlineData("PatternDodge.intensity=0.5 PatternDodge.xCount=4 PatternDodge.yCount=2 PatternDodge.xIndex=1 PatternDodge.yIndex=3 PatternDodge.scale=2 PatternDodge.texture=64x32 PatternDodge.hueShift=0.25",
            Target + "patternDodgeShader{_Intensity=0.5, " + Resolution + ", _SplitCount=(4, 2, 0, 0), _Index=(1, 3, 0, 0), _Scale=(2, 2, 0, 0), _SourceTexture=Texture2D#",
            "(64x32), _SourceTextureResolution=(64, 32, 0, 0), _HueShift=0.25} 0")]
        [InlineData("Boxes.intensity=0.5 Boxes.scale=2,3", Target + "boxesShader{_Intensity=0.5, " + Resolution + ", _Scale=(2, 3, 0, 0)} 0")]
        [InlineData("CrtBlur.intensity=0.5 CrtBlur.xResolution=640 CrtBlur.yResolution=480",
            Target + "crtBlurShader{_Intensity=0.5, " + Resolution + ", _CrtResolution=(640, 480, 0, 0)} 0")]
        [InlineData("RgbBlockNoise.intensity=0.5 RgbBlockNoise.blockSize=8 RgbBlockNoise.saturation=0.5 RgbBlockNoise.lightness=0.25",
            Target + "rgbBlockNoiseShader{_Intensity=0.5, " + Resolution + ", _BlockSize=8, _Saturation=0.5, _Brightness=0.25} 0")]
        [InlineData("HorizontalBlockNoise.intensity=0.5 HorizontalBlockNoise.blockSize=8",
            Target + "horizontalBlockNoiseShader{_Intensity=0.5, _BlockSize=8, " + Resolution + "} 0")]
        [InlineData("HorizontalNoise.intensity=0.5", Target + "horizontalNoiseShader{_Intensity=0.5} 0")]
        [InlineData("RgbBlockShift.intensity=0.5 RgbBlockShift.blockSize=8 RgbBlockShift.shiftScale=2",
            Target + "rgbBlockShiftShader{_Intensity=0.5, _BlockSize=8, _ShiftScale=2, " + Resolution + "} 0")]
        [InlineData("HorizontalWarp.intensity=0.5 HorizontalWarp.uvScale=2 HorizontalWarp.speed=3 HorizontalWarp.noiseScale=4",
            Target + "horizontalWarpShader{_Intensity=0.5, _UvScale=2, _Speed=3, _NoiseScale=4} 0")]
        [InlineData("Dizziness.intensity=0.5", Target + "dizzinessShader{_Intensity=0.5} 0")]
        [InlineData("Warp.intensity=0.5", Target + "warpShader{_Intensity=0.5} 0")]
        [InlineData("ColorBoost.hueShift=0.5 ColorBoost.saturationShift=-0.25 ColorBoost.brightnessShift=2",
            Target + "colorBoostShader{_HsvShift=(0.5, -0.25, 2, 0)} 0")]
        [InlineData("GaussBlur.intensity=0.25",
            "GetTemporaryRT GaussBlurTemporaryRT1 960x540", "Blit _EffectTarget1 GaussBlurTemporaryRT1",
            "direction 1,0", "DispatchCompute gaussBlurShader.cs_main 121x68x1", "direction 0,1", "DispatchCompute gaussBlurShader.cs_main 121x68x1",
            "Blit GaussBlurTemporaryRT1 _EffectTarget2")]
        [InlineData("Bleeding.blend=0.5 Bleeding.speed=2 Bleeding.noiseScale=3 Bleeding.noiseSpeed=4",
            "bleedingShader time 0.25", "bleedingShader delta_time 0.25", "bleedingShader blend 0.5", "bleedingShader speed 2",
            "bleedingShader noise_scale 3", "bleedingShader noise_speed 4", "bleedingShader.update source _EffectTarget1",
            "bleedingShader.update destination _EffectTarget2", "bleedingShader.update fluid_buffer RenderTexture#",
            "DispatchCompute bleedingShader.update 121x68x1")]
        [InlineData("FullSpectrumHorizontalShift.intensity=0.1",
            "GetTemporaryRT FullSpectrumHorizontalShift Temp1 160x1080", "Blit _EffectTarget1 FullSpectrumHorizontalShift Temp1",
            "DispatchCompute fullSpectrumHorizontalShiftShader.cs_main 11x68x1", "Blit FullSpectrumHorizontalShift Temp2 _EffectTarget2")]
        [InlineData("HorizontalPixelSort.intensity=0.25 HorizontalPixelSort.width=32",
            "GetTemporaryRT HorizontalPixelSort Temp1 1920x1080", "Blit _EffectTarget1 HorizontalPixelSort Temp1",
            "horizontalPixelSortShader threshold 0.75", "horizontalPixelSortShader width 32",
            "DispatchCompute horizontalPixelSortShader.cs_main 31x1080x1", "Blit HorizontalPixelSort Temp1 _EffectTarget2")]
        [InlineData("HappyParticle.intensity=0.5 HappyParticle.instanceCount=100 HappyParticle.sourceTexture=16x16 HappyParticle.animationFrameCount=4 HappyParticle.animationTypeCount=3",
            "SetRenderTarget _CameraColorTexture", "happyParticleComputeShader _Time 0.25", "happyParticleComputeShader _DeltaTime 0.25",
            "DispatchCompute happyParticleComputeShader.update 128x1x1", "DrawMeshInstancedProcedural Mesh#",
            "_Intensity=0.5, _MainTex=Texture2D#", "(16x16), _AnimationFrameCount=4, _AnimationTypeCount=3} 0 100")]
        [InlineData("SidePanelBackground.intensity=0.5 SidePanelBackground.color1=1,0,0,1 SidePanelBackground.color2=0,0,1,1",
            "DrawMesh Mesh#", "backgroundShader{" + Panel + ", color1=" + Red + ", color2=" + Blue + "}")]
        [InlineData("SidePanelSun.intensity=0.5 SidePanelSun.timeScale=2 SidePanelSun.offset=0.5,0.25 SidePanelSun.scale=3 SidePanelSun.color1=1,0,0,1 SidePanelSun.color2=0,0,1,1",
            "DrawMesh Mesh#", "sunShader{" + Panel + ", time=0.5, offset=(0.5, 0.25, 0, 0), scale=3, color1=" + Red + ", color2=" + Blue + "}")]
        [InlineData("SidePanelGridTerrain.intensity=0.5 SidePanelGridTerrain.speed=2 SidePanelGridTerrain.twist=3 SidePanelGridTerrain.terrainScale=4 SidePanelGridTerrain.tilt=0.25 SidePanelGridTerrain.sphereColor=1,0,0,1 SidePanelGridTerrain.lineColor=0,0,1,1",
            "DrawMesh Mesh#", "gridTerrainShader{" + Panel + ", twist=3, time=0.5, terrain_scale=4, tilt=0.25, sphere_color=" + Red + ", line_color=" + Blue + "}")]
        [InlineData("SidePanelStatue.intensity=0.5 SidePanelStatue.speed=2 SidePanelStatue.lightColor=1,0,0,1 SidePanelStatue.shadowColor=0,0,1,1 SidePanelStatue.voxelSize=0.25 SidePanelStatue.offset=1,2,3 SidePanelStatue.mesh=bunny SidePanelStatue.scale=2",
            "DrawMesh bunny [", " 1; 0 2 0 2; ", "statureShader{intensity=0.5, light_color=" + Red + ", shadow_color=" + Blue + ", voxel_size=0.25}",
            "DrawMesh bunny [", " -1; 0 2 0 2; ")]
        [InlineData("SidePanelHeart.intensity=0.5 SidePanelHeart.time=2 SidePanelHeart.width=3 SidePanelHeart.color=1,0,0,1",
            "DrawMesh Mesh#", "heartShader{" + Panel + ", time=2, width=3, color=" + Red + "}")]
        [InlineData("SidePanelWave.intensity=0.5 SidePanelWave.time=2 SidePanelWave.width=3 SidePanelWave.color=1,0,0,1",
            "DrawMesh Mesh#", "waveShader{" + Panel + ", time=2, width=3, color=" + Red + "}")]
        [InlineData("SidePanelStream.intensity=0.5 SidePanelStream.timeScale=2 SidePanelStream.color=1,0,0,1",
            "DrawMesh Mesh#", "streamShader{" + Panel + ", time=0.5, color=" + Red + "}")]
        public void EffectDrawsWithItsParameters(string settings, params string[] expected)
        {
            // Splits the settings on single spaces, so no value can hold a space. Each piece goes
            // to host.Set in order, and a setting that Set rejects fails the case with its
            // exception.
            var host = Host(settings.Split(' '));

            // Several fragments let a case skip text that varies: an object name such as
            // Texture2D# ends in an instance number from a counter every created object advances,
            // including objects of earlier tests. So the PatternDodge and HappyParticle cases end
            // one fragment at the # and resume at the texture size, (64x32) or (16x16).
            // Multi-fragment cases like GaussBlur also fix the command order, and its temporary
            // texture is expected at 960x540, half of 1920x1080.
            AssertInOrder(host.RunFrame(deltaTime: 0.25f), expected);
        }

        // SidePanel: the mask's bars are 240 px wide until a volume sets the width.
        [Fact]
        public void SidePanelWidthSetsTheMaskBars()
        {
            var host = Host("SidePanelBackground.intensity=1");
            // The distinct x positions of the mask mesh are the outer edges 0 and 1920 and the
            // inner bar edges 240 and 1920 − 240 = 1680. Distinct keeps the order of first
            // appearance, so this also fixes the order in which the mesh lists those positions.
            Assert.Equal(new[] { 0f, 240f, 1680f, 1920f }, host.RunFrame().MaskMesh().vertices.Select(v => v.x).Distinct());

            // The same host keeps its earlier setting, and the new width moves the inner edges to
            // 100 and 1920 − 100 = 1820 in the next frame's mask.
            host.Set("SidePanel.width=100");
            Assert.Equal(new[] { 0f, 100f, 1820f, 1920f }, host.RunFrame().MaskMesh().vertices.Select(v => v.x).Distinct());
        }
    }
}
