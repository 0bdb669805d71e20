/*
 * Volume parameters for SidePanelHeart: active only while intensity (0..1) is above 0; it also
 * holds an unclamped float time (default 0), a width (default 1) and a color that starts as opaque
 * white.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class SidePanelHeart : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public FloatParameter time = new FloatParameter(0f);
        public FloatParameter width = new FloatParameter(1f);
        public ColorParameter color = new ColorParameter(new Color(1f, 1f, 1f, 1f));

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
