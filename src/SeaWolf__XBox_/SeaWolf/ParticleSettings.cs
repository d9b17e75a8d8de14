/*
 * Holds the largest quad side that ParticleExplosion gives a particle.
 */
using Microsoft.Xna.Framework;
namespace SeaWolf
{

    class ParticleSettings
    {
        public float maxSize = 0.2f;
    }
}
