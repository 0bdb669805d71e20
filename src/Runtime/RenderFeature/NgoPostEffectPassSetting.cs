/*
 * Holds the shader assets for the full-screen post effects and turns them into renderer instances.
 * Each call to GetRenderers creates fresh renderers, one per shader field, and the render pass
 * materializes the sequence once in its constructor.
 */
using System.Collections.Generic;
using NGO.Effect.Runtime.Renderer;
using UnityEngine;

namespace NGO.Effect.Runtime.RenderFeature
{
    [System.Serializable]
    public sealed class NgoPostEffectPassSetting
    {
        /// <summary>
        /// Pixel shaders, each handed to one renderer in GetRenderers.
        /// </summary>
        [SerializeField] private Shader edgeDetectShader;
        [SerializeField] private Shader inverseShader;
        [SerializeField] private Shader photopsiaShader;
        [SerializeField] private Shader rainbowShader;
        [SerializeField] private Shader sinPatternShader;
        [SerializeField] private Shader rgbBlockNoiseShader;
        [SerializeField] private Shader horizontalBlockNoiseShader;
        [SerializeField] private Shader horizontalNoiseShader;
        [SerializeField] private Shader rgbBlockShiftShader;
        [SerializeField] private Shader crtBlurShader;
        [SerializeField] private Shader horizontalWarpShader;
        [SerializeField] private Shader warpShader;
        [SerializeField] private Shader colorBoostShader;
        [SerializeField] private Shader dizzinessShader;
        [SerializeField] private Shader patternDodgeShader;
        [SerializeField] private Shader boxesShader;
        /// <summary>
        /// Compute shaders, each handed to one compute-driven renderer in GetRenderers.
        /// </summary>
        [SerializeField] private ComputeShader fullSpectrumHorizontalShiftShader;
        [SerializeField] private ComputeShader horizontalPixelSortShader;
        [SerializeField] private ComputeShader bleedingShader;
        [SerializeField] private ComputeShader gaussBlurShader;

        /// <summary>
        /// Yield order is the order in which the pass applies effects, each reading the previous
        /// effect's result, so moving a line changes the final image whenever several effects are
        /// active at once. For example, EdgeDetect runs before Inverse, and HorizontalPixelSort is
        /// applied last.
        /// </summary>
        public IEnumerable<INgoPostEffectRenderer> GetRenderers()
        {
            yield return new EdgeDetectRenderer(edgeDetectShader);
            yield return new InverseRenderer(inverseShader);
            yield return new PhotopsiaRenderer(photopsiaShader);
            yield return new RainbowRenderer(rainbowShader);
            yield return new SinPatternRenderer(sinPatternShader);
            yield return new PatternDodgeRenderer(patternDodgeShader);
            yield return new BoxesRenderer(boxesShader);
            yield return new CrtBlurRenderer(crtBlurShader);
            yield return new RgbBlockNoiseRenderer(rgbBlockNoiseShader);
            yield return new HorizontalBlockNoiseRenderer(horizontalBlockNoiseShader);
            yield return new HorizontalNoiseRenderer(horizontalNoiseShader);
            yield return new RgbBlockShiftRenderer(rgbBlockShiftShader);
            yield return new HorizontalWarpRenderer(horizontalWarpShader);
            yield return new DizzinessRenderer(dizzinessShader);
            yield return new WarpRenderer(warpShader);
            yield return new ColorBoostRenderer(colorBoostShader);
            // From here on the renderers are built from compute shaders rather than pixel shaders.
            yield return new GaussBlurRenderer(gaussBlurShader);
            yield return new BleedingRenderer(bleedingShader);
            yield return new FullSpectrumHorizontalShiftRenderer(fullSpectrumHorizontalShiftShader);
            yield return new HorizontalPixelSortRenderer(horizontalPixelSortShader);
        }
    }
}
