/*
 * Volume parameters for HorizontalPixelSort: active only while intensity (0..1) is above 0; width
 * is clamped to 1..256, so a set value of 0 becomes 1.
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class HorizontalPixelSort : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ClampedIntParameter width = new ClampedIntParameter(16, 1, 256);

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
