/*
 * Returns the camera's scaledPixelWidth and scaledPixelHeight, the size the passes use for targets
 * and meshes.
 */
using Unity.Mathematics;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.RenderFeature
{
    public static class RenderingDataExtension
    {
        public static int2 Resolution(this RenderingData renderingData)
        {
            ref var camera = ref renderingData.cameraData.camera;
            return new int2(camera.scaledPixelWidth, camera.scaledPixelHeight);
        }
    }
}
