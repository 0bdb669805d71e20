/*
 * Volume parameters for ColorBoost: three unclamped shifts, all 0 by default; it is active as soon
 * as any shift is non-zero, negative values included.
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class ColorBoost : VolumeComponent, IPostProcessComponent
    {
        public FloatParameter hueShift = new FloatParameter(0f);
        public FloatParameter saturationShift = new FloatParameter(0f);
        public FloatParameter brightnessShift = new FloatParameter(0f);

        public bool IsActive() => hueShift.value != 0f || saturationShift.value != 0f || brightnessShift.value != 0f;

        public bool IsTileCompatible() => false;
    }
}
