/*
 * Immutable per-particle record of twelve floats in declaration order, 48 bytes with sequential
 * layout: position, velocity, color, then five scalars.
 */
using Unity.Mathematics;

namespace NGO.Effect.Runtime.Renderer {
    public readonly struct HappyParticleInstance {
        private readonly float2 _position;
        private readonly float2 _velocity;
        private readonly float3 _color;
        private readonly float _lifeTime;
        private readonly float _time;
        private readonly float _animationType;
        private readonly float _size;
        private readonly float _angle;
    }
}
