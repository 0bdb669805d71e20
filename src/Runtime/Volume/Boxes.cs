/*
 * Volume parameters for Boxes: intensity clamped to 0..1 and a scale of (1,1); active only while
 * intensity is above 0, so it is off by default.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class Boxes : VolumeComponent, IPostProcessComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public Vector2Parameter scale = new Vector2Parameter(new Vector2(1f, 1f));

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
