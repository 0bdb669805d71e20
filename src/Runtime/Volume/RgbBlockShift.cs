/*
 * Volume parameters for RgbBlockShift: active only while intensity (0..1) is above 0, with
 * unclamped float blockSize (default 16) and shiftScale (default 1).
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class RgbBlockShift : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public FloatParameter blockSize = new FloatParameter(16f);
        public FloatParameter shiftScale = new FloatParameter(1f);

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
