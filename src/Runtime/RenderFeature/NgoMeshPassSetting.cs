/*
 * Holds the serialized shader pair for the mesh pass and turns it into renderers: each enumeration
 * of GetRenderers builds one new HappyParticleRenderer from the two shaders.
 */
using System.Collections.Generic;
using NGO.Effect.Runtime.Renderer;
using UnityEngine;

namespace NGO.Effect.Runtime.RenderFeature
{
    [System.Serializable]
    public sealed class NgoMeshPassSetting
    {
        [SerializeField] private Shader happyParticleShader;
        [SerializeField] private ComputeShader happyParticleComputeShader;

        public IEnumerable<INgoMeshRenderer> GetRenderers()
        {
            yield return new HappyParticleRenderer(happyParticleShader, happyParticleComputeShader);
        }
    }
}
