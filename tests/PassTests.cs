/*
 * Checks, through recorded rendering calls, how the effect feature orders, chains and sizes its
 * passes. It covers post effects running before particles and particles before panels, post
 * effects ping-ponging between two targets, and when Bleeding re-initializes its fluid. It also
 * covers the downscale sizes for GaussBlur and FullSpectrumHorizontalShift, PatternDodge without a
 * texture, and how HappyParticle sizes its buffer. Each test builds a host from
 * "Component.field=value" settings, runs frames, and asserts on the frame text or on named calls
 * and their arguments.
 */
using System.Globalization;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;
using static NGO.Effect.Tests.Frames;

namespace NGO.Effect.Tests
{
    public class PassTests
    {
        [Fact]
        public void FeatureRunsPostEffectsThenParticlesThenPanelsAndNothingWithoutPostProcessingOrEffects()
        {
            // A host with no settings, and one with post-processing turned off, must both record
            // nothing at all.
            Assert.Empty(Host().RunFrame());
            var host = Host("SidePanelBackground.intensity=1", "HappyParticle.intensity=1", "Inverse.intensity=1");
            Assert.Empty(host.RunFrame(postProcessEnabled: false));

            // Passes run by category, not in the order the settings were given: Inverse is listed
            // last yet runs first.
            AssertInOrder(host.RunFrame(), "BeginSample Inverse", "BeginSample HappyParticle", "BeginSample SidePanelBackground");
        }

        [Fact]
        public void PostEffectsChainBetweenTheTwoTargetsAndSkipAnEffectAtZero()
        {
            var host = Host("Inverse.intensity=0.5", "Dizziness.intensity=0", "Warp.intensity=0.5");
            var frame = host.RunFrame();

            // The camera color is copied into target 1, each active effect blits into the other
            // target, and the last result is copied back; with two active effects the chain ends
            // in target 1.
            AssertInOrder(frame,
                "Blit _CameraColorTexture _EffectTarget1",
                "Blit _EffectTarget1 _EffectTarget2 inverseShader",
                "Blit _EffectTarget2 _EffectTarget1 warpShader",
                "Blit _EffectTarget1 _CameraColorTexture");
            // Intensity 0 leaves Dizziness out entirely, so Warp reads straight from Inverse's
            // output.
            Assert.DoesNotContain("Dizziness", frame.Text());
        }

        [Fact]
        public void BleedingInitializesItsFluidOnlyWhenNewResizedOrReactivated()
        {
            const string initialize = "DispatchCompute bleedingShader.initialize";
            var host = Host("Bleeding.blend=0.5");
            Assert.Contains(initialize, host.RunFrame().Text());
            // A second frame at the same size reuses the fluid state without dispatching
            // initialize.
            Assert.DoesNotContain(initialize, host.RunFrame().Text());

            Camera.main.scaledPixelWidth = 1280;
            // Widening the main camera to 1280 must allocate a new 1280x1080 fluid buffer before
            // initialize runs.
            AssertInOrder(host.RunFrame(), "fluid_buffer RenderTexture#", "(1280x1080)", initialize);
            Assert.DoesNotContain(initialize, host.RunFrame().Text());

            // Blend 0 drops the pass; turning it back on counts as a reactivation and initializes
            // again.
            host.Set("Bleeding.blend=0");
            Assert.DoesNotContain("Bleeding", host.RunFrame().Text());
            host.Set("Bleeding.blend=0.5");
            Assert.Contains(initialize, host.RunFrame().Text());
        }

        /// <summary>
        /// The expected sizes scale width and height by one minus the square root of intensity,
        /// then raise each to 32. For 0.9604 that factor is 0.02, so 1920 gives 38 and 1080 gives
        /// 21.6, raised to 32. For 0.25 the factor is 0.5, giving 960x540.
        /// </summary>
        [Theory]
        [InlineData(0.25f, "960x540")]
        [InlineData(0.9604f, "38x32")]
        [InlineData(1f, "32x32")]
        public void GaussBlurDownscalesToAtLeast32(float intensity, string size)
        {
            // InvariantCulture keeps a dot as the decimal point in the setting string under any
            // current culture.
            var host = Host("GaussBlur.intensity=" + intensity.ToString(CultureInfo.InvariantCulture));

            Assert.Contains("GetTemporaryRT GaussBlurTemporaryRT2 " + size, host.RunFrame().Text());
        }

        /// <summary>
        /// The expected values take a width of 16 divided by intensity, capped at 1920. For 1/128
        /// that asks for 2048, which is capped, so sample_scale is 1920/2048 = 0.9375. For 0.1 it
        /// asks for 160, with scale 1.
        /// </summary>
        [Theory]
        [InlineData("0.0078125", "1920x1080", "sample_scale 0.9375")]
        [InlineData("0.1", "160x1080", "sample_scale 1")]
        public void FullSpectrumShiftNarrowsFromA16PixelShift(string intensity, string size, string sampleScale)
        {
            var frame = Host("FullSpectrumHorizontalShift.intensity=" + intensity).RunFrame();

            AssertInOrder(frame, "FullSpectrumHorizontalShift Temp2 " + size, sampleScale);
        }

        [Fact]
        public void PatternDodgeWithoutTextureSetsNoTextureResolution()
        {
            var frame = Host("PatternDodge.intensity=1").RunFrame();

            Assert.Contains("_SourceTexture=null, _HueShift=0}", frame.Text());
        }

        [Fact]
        public void HappyParticleSizesItsBufferByMaxAndDrawsTheValue()
        {
            var host = Host("HappyParticle.intensity=1", "HappyParticle.instanceCount=100");
            var frame = host.RunFrame();
            // The buffer is the third argument of the first SetComputeBufferParam call; it holds
            // 4096 entries while only 100 instances are drawn.
            var buffer = (ComputeBuffer)frame.Named("SetComputeBufferParam")[0].Args[2];
            Assert.Equal(4096, buffer.count);
            Assert.EndsWith(" 100", frame.Named("DrawMeshInstancedProcedural")[0].ToString());

            host.Set("HappyParticle.instanceCount=200");
            frame = host.RunFrame();
            // Raising instanceCount within the same max keeps the same buffer object and only
            // changes the drawn count.
            Assert.Same(buffer, frame.Named("SetComputeBufferParam")[0].Args[2]);
            Assert.EndsWith(" 200", frame.Named("DrawMeshInstancedProcedural")[0].ToString());

            // Lowering max reallocates the buffer at 2048, and the update dispatch becomes 64
            // groups, which matches 2048 divided by 32.
            VolumeManager.instance.stack.GetComponent<HappyParticle>().instanceCount.max = 2048;
            frame = host.RunFrame();
            Assert.Equal(2048, ((ComputeBuffer)frame.Named("SetComputeBufferParam")[0].Args[2]).count);
            Assert.Contains("DispatchCompute happyParticleComputeShader.update 64x1x1", frame.Text());
        }
    }
}
