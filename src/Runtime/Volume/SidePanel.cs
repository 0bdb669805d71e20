/*
 * Volume parameters for SidePanel, active whenever width or showFullScreen is overridden, whatever
 * the value, so even an overridden width of 0 counts; width is clamped to 0..960.
 */
using System;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class SidePanel : VolumeComponent, IPostProcessComponent
    {
        public ClampedIntParameter width = new ClampedIntParameter(240, 0, 960);
        public BoolParameter showFullScreen = new BoolParameter(false);

        public bool IsActive() => width.overrideState || showFullScreen.overrideState;

        public bool IsTileCompatible() => false;
    }
}
