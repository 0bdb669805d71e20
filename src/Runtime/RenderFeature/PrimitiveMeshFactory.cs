/*
 * Builds the two meshes used by the side-panel pass: a quad spanning -1..1, and a mesh of two
 * vertical strips at the screen edges in pixel units. Both reuse the same four corners and two
 * triangles. Both upload to the GPU and drop their CPU copy, so the meshes can no longer be read
 * or edited afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using NGO.Effect.Runtime.Renderer;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;

namespace NGO.Effect.Runtime.RenderFeature
{
    public static class PrimitiveMeshFactory
    {
        private static readonly float2[] QuadVertices = {
            math.float2(0, 0),
            math.float2(1, 0),
            math.float2(0, 1),
            math.float2(1, 1),
        };

        /// <summary>
        /// Two triangles sharing the 1-2 diagonal; the second strip reuses them shifted by 4.
        /// </summary>
        private static readonly int[] QuadIndices = {
            0, 2, 1,
            1, 2, 3
        };

        public static Mesh CreateQuadMesh()
        {
            // pos * 2 - 1 maps corners 0..1 to -1..1, e.g. (1,0) becomes (1,-1), while the UV
            // keeps the 0..1 value.
            var vertices = QuadVertices
                .Select(pos => new VertexTexture(math.float3(pos * 2 - 1, 0), pos))
                .ToArray();

            var quadMesh = new Mesh();
            quadMesh.SetVertexBufferParams(4, new VertexAttributeDescriptor(VertexAttribute.Position, VertexAttributeFormat.Float32, 3),
                new VertexAttributeDescriptor(VertexAttribute.TexCoord0, format: VertexAttributeFormat.Float32, dimension: 2));
            quadMesh.SetVertexBufferData(vertices, 0, 0, vertices.Length);
            quadMesh.SetIndexBufferParams(6, IndexFormat.UInt32);
            quadMesh.SetIndexBufferData(QuadIndices, 0, 0, QuadIndices.Length);
            quadMesh.subMeshCount = 1;
            quadMesh.SetSubMesh(0, new SubMeshDescriptor(0, QuadIndices.Length, MeshTopology.Triangles));
            quadMesh.UploadMeshData(true);
            return quadMesh;
        }

        public static Mesh CreateSidePanelMesh(int2 resolution, int sidebarWidth, float windowScale)
        {
            var vertices = new List<VertexTexture>();
            var indices = new List<int>();
            
            // Example: width 240 on a 3840-px-wide screen gives windowScale 2, so each strip is
            // 480 px wide.
            var scaledSidebarWidth = sidebarWidth * windowScale;
            
            // Left strip runs from x=0 to the scaled width at full height, and its UVs are
            // positions divided by resolution.
            vertices.AddRange(QuadVertices
                .Select(pos => pos * math.float2(scaledSidebarWidth, resolution.y))
                .Select(pos => new VertexTexture(math.float3(pos, 0), pos / resolution)));
            // Right strip is shifted so it ends at the right edge. At 1920x1080 with width 240 and
            // scale 1 it spans x 1680..1920, and its top-right corner gets UV (1,1).
            vertices.AddRange(QuadVertices
                .Select(pos => pos * math.float2(scaledSidebarWidth, resolution.y) + math.float2(resolution.x - scaledSidebarWidth, 0))
                .Select(pos => new VertexTexture(math.float3(pos, 0), pos / resolution)));
            indices.AddRange(QuadIndices);
            indices.AddRange(QuadIndices.Select(index => index + 4));

            var mesh = new Mesh();
            VertexTexture.SetVertexBufferParams(mesh, vertices.Count);
            mesh.SetVertexBufferData(vertices, 0, 0, vertices.Count);
            mesh.SetIndexBufferParams(indices.Count, IndexFormat.UInt32);
            mesh.SetIndexBufferData(indices, 0, 0, indices.Count);
            mesh.subMeshCount = 1;
            mesh.SetSubMesh(0, new SubMeshDescriptor(0, indices.Count, MeshTopology.Triangles));
            mesh.UploadMeshData(true);
            return mesh;
        }
    }
}
