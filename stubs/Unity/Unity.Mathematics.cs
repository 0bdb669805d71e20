// A plain stand-in for Unity.Mathematics, not the engine: the vector types and functions that the package calls.
using System;

namespace Unity.Mathematics
{
    public struct int2
    {
        public int x;
        public int y;

        public int2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator float2(int2 v) => new float2(v.x, v.y);
    }

    public struct float2
    {
        public float x;
        public float y;

        public float2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator float2(float v) => new float2(v, v);
        public static explicit operator int2(float2 v) => new int2((int)v.x, (int)v.y);
        public static float2 operator +(float2 lhs, float2 rhs) => new float2(lhs.x + rhs.x, lhs.y + rhs.y);
        public static float2 operator -(float2 lhs, float2 rhs) => new float2(lhs.x - rhs.x, lhs.y - rhs.y);
        public static float2 operator *(float2 lhs, float2 rhs) => new float2(lhs.x * rhs.x, lhs.y * rhs.y);
        public static float2 operator /(float2 lhs, float2 rhs) => new float2(lhs.x / rhs.x, lhs.y / rhs.y);
    }

    public struct float3
    {
        public float x;
        public float y;
        public float z;

        public float3(float2 xy, float z)
        {
            x = xy.x;
            y = xy.y;
            this.z = z;
        }
    }

    public struct float4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public float4(float2 xy, float z, float w)
        {
            x = xy.x;
            y = xy.y;
            this.z = z;
            this.w = w;
        }

        public static implicit operator UnityEngine.Vector4(float4 v) => new UnityEngine.Vector4(v.x, v.y, v.z, v.w);
    }

    public static class math
    {
        public const double PI = Math.PI;

        public static float2 float2(float x, float y) => new float2(x, y);
        public static float3 float3(float2 xy, float z) => new float3(xy, z);
        public static float4 float4(float2 xy, float z, float w) => new float4(xy, z, w);
        public static float exp(float x) => MathF.Exp(x);
        public static float sqrt(float x) => MathF.Sqrt(x);
        public static float pow(float x, float y) => MathF.Pow(x, y);
        public static float min(float x, float y) => MathF.Min(x, y);
        public static float2 max(float2 x, float2 y) => new float2(MathF.Max(x.x, y.x), MathF.Max(x.y, y.y));
    }
}
