/*
 * Volume parameters for HorizontalBlockNoise: intensity is clamped to 0..1 and must exceed 0 for
 * activity; blockSize is an unclamped float defaulting to 16.
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class HorizontalBlockNoise : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public FloatParameter blockSize = new FloatParameter(16f);

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
