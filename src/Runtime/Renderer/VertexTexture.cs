/*
 * Vertex with a position and one UV set, plus a helper that declares the matching mesh vertex
 * layout.
 */
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;

namespace NGO.Effect.Runtime.Renderer {
    public readonly struct VertexTexture {
        public readonly float3 Position;
        public readonly float2 Uv;

        public VertexTexture(float3 position, float2 uv) {
            Position = position;
            Uv = uv;
        }

        public static void SetVertexBufferParams(Mesh mesh, int count) {
            // Three Float32 then two Float32 on one stream give 20 bytes per vertex, matching the
            // struct's field order.
            mesh.SetVertexBufferParams(count,
                new VertexAttributeDescriptor(VertexAttribute.Position, VertexAttributeFormat.Float32, 3),
                new VertexAttributeDescriptor(VertexAttribute.TexCoord0, VertexAttributeFormat.Float32, 2));
        }
    }
}
