/*
 * Holds the shaders for the side-panel pass. The mask and final-blit shaders are exposed so the
 * pass can build its own materials. The rest become panel renderers, created fresh on each
 * GetRenderers call.
 */
using System.Collections.Generic;
using NGO.Effect.Runtime.Renderer;
using UnityEngine;

namespace NGO.Effect.Runtime.RenderFeature
{
    [System.Serializable]
    public sealed class NgoSidePanelPassSetting
    {
        [SerializeField] private Shader sidePanelMaskShader;
        [SerializeField] private Shader sunShader;
        [SerializeField] private Shader gridTerrainShader;
        [SerializeField] private Shader finalBlitShader;
        [SerializeField] private Shader streamShader;
        [SerializeField] private Shader statureShader;
        [SerializeField] private Shader backgroundShader;
        [SerializeField] private Shader heartShader;
        [SerializeField] private Shader waveShader;

        public Shader SidePanelMaskShader => sidePanelMaskShader;
        public Shader FinalBlitShader => finalBlitShader;

        /// <summary>
        /// The pass runs renderers in this order into one shared texture, so changing the order
        /// changes which panel is drawn first.
        /// </summary>
        public IEnumerable<INgoSidePanelRenderer> GetRenderers()
        {
            yield return new SidePanelBackgroundRenderer(backgroundShader);
            yield return new SidePanelSunRenderer(sunShader);
            yield return new SidePanelGridTerrainRenderer(gridTerrainShader);
            yield return new SidePanelStatueRenderer(statureShader);
            yield return new SidePanelHeartRenderer(heartShader);
            yield return new SidePanelWaveRenderer(waveShader);
            yield return new SidePanelStreamRenderer(streamShader);
        }
    }
}
