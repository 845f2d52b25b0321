using UnityEngine;

namespace PyroTechnix
{
    // Attached to ExplosionSystem that supports modular expansions
    public interface IExplosionModule
    {
        /// <summary>
        /// Called by the parent ExplosionSystem when it explodes.
        /// </summary>
        void OnExplode(ExplosionSystem parent);
    }
}
