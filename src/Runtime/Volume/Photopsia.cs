/*
 * Volume parameters for Photopsia: active only while intensity (0..1) is above 0; gridResolution
 * is a float clamped to 1..256 with a default of 32.
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class Photopsia : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ClampedFloatParameter gridResolution = new ClampedFloatParameter(32f, 1f, 256f);

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
