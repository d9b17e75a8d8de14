/*
 * Groups paired minimum and maximum values for explosion life, particles per round, round time and
 * particle count.
 */
namespace SeaWolf
{

    class ParticleExplosionSettings
    {
        public int minLife = 80, maxLife = 120;
        public int minParticlesPerRound = 550, maxParticlesPerRound = 600;
        public int minRoundTime = 16, maxRoundTime = 50;
        public int minParticles = 2000, maxParticles = 3000;
    }
}
