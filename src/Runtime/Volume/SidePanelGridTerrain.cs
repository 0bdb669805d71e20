/*
 * Volume parameters for SidePanelGridTerrain: active only while intensity (0..1) is above 0;
 * speed, twist, terrainScale and tilt are unclamped floats defaulting to 1, 0, 1 and 0, and both
 * colors start as opaque white.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class SidePanelGridTerrain : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public FloatParameter speed = new FloatParameter(1f);
        public FloatParameter twist = new FloatParameter(0f);
        public FloatParameter terrainScale = new FloatParameter(1f);
        public FloatParameter tilt = new FloatParameter(0f);
        public ColorParameter sphereColor = new ColorParameter(new Color(1f, 1f, 1f, 1f));
        public ColorParameter lineColor = new ColorParameter(new Color(1f, 1f, 1f, 1f));

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
