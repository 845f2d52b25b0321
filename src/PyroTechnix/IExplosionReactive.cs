using UnityEngine;

namespace PyroTechnix
{
    /// <summary>
    /// Explosion reactive.
    /// If placed on GameObject, then it allows to receive explosion impacts from environment showering.
    /// There are simple explosion hit, where exploding position is send, advanced explosion hit where exploding position and force is passed
    /// and there is full explosion hit that provides more comprehensive arguments.
    /// </summary>
    public interface IExplosionReactive
    {
        // For simple-to-use cases
        void OnExplosionHit(Vector3 explosionPosition);
        /// <summary>
        /// xyz carries the position, w the force.
        /// </summary>
        void OnExplosionForceHit(Vector4 explosionPosition_force);

        // Critical injury - incineration
        void OnCriticalExplosionHit(Vector3 explosionPosition);
    }
}
