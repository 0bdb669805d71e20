/*
 * Volume parameters for HorizontalWarp: intensity (0..1) alone decides activity, being active only
 * above 0, while uvScale, speed and noiseScale are unclamped floats that all default to 1.
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class HorizontalWarp : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public FloatParameter uvScale = new FloatParameter(1f);
        public FloatParameter speed = new FloatParameter(1f);
        public FloatParameter noiseScale = new FloatParameter(1f);

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
