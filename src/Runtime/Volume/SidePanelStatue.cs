/*
 * Holds Universal Render Pipeline post-processing settings, including colors, a mesh, a voxel size
 * and an offset, that the volume system blends across volumes.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.Volume
{
    [Serializable]
    public sealed class SidePanelStatue : VolumeComponent, IPostProcessComponent
    {
        /// <summary>
        /// IsActive checks only this value, so the default of 0 leaves the effect off whatever the
        /// other parameters hold.
        /// </summary>
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public FloatParameter speed = new FloatParameter(1f);
        public ColorParameter lightColor = new ColorParameter(new Color(1f, 1f, 1f, 1f));
        public ColorParameter shadowColor = new ColorParameter(new Color(0f, 0f, 0f, 1f));
        public FloatParameter voxelSize = new FloatParameter(0.05f);
        public Vector3Parameter offset = new Vector3Parameter(new Vector3(0f, 0f, 0f));
        /// <summary>
        /// Starts with no mesh, and IsActive can return true while it is still unset.
        /// </summary>
        public VolumeParameter<Mesh> mesh = new VolumeParameter<Mesh>();
        public FloatParameter scale = new FloatParameter(1f);

        public bool IsActive() => intensity.value > 0f;

        public bool IsTileCompatible() => false;
    }
}
