/*
 * Holds Universal Render Pipeline post-processing settings that the volume system blends across
 * overlapping volumes; IsActive tells the pipeline whether the effect should run.
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class PatternDodge : VolumeComponent, IPostProcessComponent
    {
        /// <summary>
        /// Only this value decides IsActive, so its default of 0 keeps the effect off until a
        /// volume overrides it.
        /// </summary>
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public FloatParameter xCount = new FloatParameter(1f);
        public FloatParameter yCount = new FloatParameter(1f);
        public FloatParameter xIndex = new FloatParameter(0f);
        public FloatParameter yIndex = new FloatParameter(0f);
        public FloatParameter scale = new FloatParameter(1f);
        public TextureParameter texture = new TextureParameter(null);
        public FloatParameter hueShift = new FloatParameter(0f);

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
