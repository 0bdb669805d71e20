/*
 * Volume parameters for HappyParticle: active only while intensity (0..1) is above 0;
 * instanceCount is clamped to 0..4096 with a default of 1024, the source texture starts null, and
 * both animation counts are clamped to 1..64.
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class HappyParticle : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ClampedIntParameter instanceCount = new ClampedIntParameter(1024, 0, 4096);
        public TextureParameter sourceTexture = new TextureParameter(null);
        public ClampedIntParameter animationFrameCount = new ClampedIntParameter(1, 1, 64);
        public ClampedIntParameter animationTypeCount = new ClampedIntParameter(1, 1, 64);

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
