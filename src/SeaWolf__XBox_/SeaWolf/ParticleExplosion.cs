/*
 * Simulates a burst of particles on the CPU and draws each one as a small textured quad. The
 * constructor fixes each particle's size, direction and color at the start. Update widens a live
 * window from endOfDeadParticlesIndex to endOfLiveParticlesIndex each round. Once lifeLeft is used
 * up, it also moves the start of that window forward until every particle has been retired. Draw
 * renders only the particles inside that window, using the camera's view and projection.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace SeaWolf
{

    class ParticleExplosion
    {
        VertexPositionTexture[] verts;

        Vector3[] vertexDirectionArray;
        Color[] vertexColorArray;

        VertexBuffer particleVertexBuffer;
        System.Random MyGlobalRandom;

        Vector3 position;
        int lifeLeft;

        int numParticlesPerRound;
        int maxParticles;
        int roundTime;
        int timeSinceLastRound = 0;
        int endOfLiveParticlesIndex = 0;
        int endOfDeadParticlesIndex = 0;

        GraphicsDevice graphicsDevice;

        ParticleSettings particleSettings;
        Effect particleEffect;
        Texture2D particleColorsTexture;

        public bool IsDead
        {
            // This is true only after lifeLeft has run out and the dead index has caught up with
            // maxParticles.
            get { return endOfDeadParticlesIndex == maxParticles; }
        }
        public ParticleExplosion(GraphicsDevice graphicsDevice, Vector3 position,
            int lifeLeft, int roundTime, int numParticlesPerRound,
            int maxParticles, Texture2D particleColorsTexture,
            ParticleSettings particleSettings, Effect particleEffect, System.Random prmRandom)
        {
            this.position = position;
            this.lifeLeft = lifeLeft;
            this.numParticlesPerRound = numParticlesPerRound;
            this.maxParticles = maxParticles;
            this.roundTime = roundTime;
            this.graphicsDevice = graphicsDevice;
            this.particleSettings = particleSettings;
            this.particleEffect = particleEffect;
            this.particleColorsTexture = particleColorsTexture;
            MyGlobalRandom = prmRandom;
            InitializeParticleVertices();
        }

        /// <summary>
        /// Builds the vertex list of all the particles, which are handled in the GPU.
        /// Also builds a map of the color for each particle.
        /// </summary>
        private void InitializeParticleVertices()
        {
            // Each particle owns four consecutive vertices, so particle x uses verts[4x] through
            // verts[4x+3].
            verts = new VertexPositionTexture[maxParticles * 4];
            vertexDirectionArray = new Vector3[maxParticles];
            vertexColorArray = new Color[maxParticles];

            // We build the array of particle colors based on the image provided.
            Color[] particleColors = new Color[
                particleColorsTexture.Width * particleColorsTexture.Height];
            particleColorsTexture.GetData<Color>(particleColors);

            for (int x = 0; x < maxParticles; x++)
            {
                // The side length lies in [0, maxSize), which is [0, 0.2) with the default
                // ParticleSettings.
                float size = (float)MyGlobalRandom.NextDouble() *
                    particleSettings.maxSize;

                // Four corners.
                verts[x * 4] = new
                    VertexPositionTexture(position, new Vector2(0, 0));
                verts[x * 4 + 1] = new VertexPositionTexture(
                    new Vector3(position.X, position.Y + size, position.Z),
                    new Vector2(0, 1));
                verts[x * 4 + 2] = new VertexPositionTexture(
                    new Vector3(position.X + size, position.Y, position.Z),
                    new Vector2(1, 0));
                verts[x * 4 + 3] = new VertexPositionTexture(
                    new Vector3(position.X + size, position.Y +
                                    size, position.Z), new Vector2(1, 1));

                // Direction is random on all three axes, with a random speed.
                Vector3 direction = new Vector3(
                    (float)MyGlobalRandom.NextDouble() * 2 - 1,
                    (float)MyGlobalRandom.NextDouble() * 2 - 1,
                    (float)MyGlobalRandom.NextDouble() * 2 - 1);
                direction.Normalize();
                // After normalizing, the speed is scaled by a random value in [0, 1), so this many
                // world units are covered in each Update.
                direction *= (float)MyGlobalRandom.NextDouble();

                vertexDirectionArray[x] = direction;

                // Picks a random row and column, so any texel of the color texture can color the
                // particle.
                vertexColorArray[x] =
                    particleColors[MyGlobalRandom.Next(0, particleColorsTexture.Height)
                        * particleColorsTexture.Width +
                     MyGlobalRandom.Next(0, particleColorsTexture.Width)];
            }

            particleVertexBuffer = new VertexBuffer(graphicsDevice,
                typeof(VertexPositionTexture), verts.Length, BufferUsage.None);
        }

        /// <summary>
        /// Updates the ParticleExplosion, killing off dead particles and activating new particles.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Decrement the life left.
            if (lifeLeft > 0)
                lifeLeft -= gameTime.ElapsedGameTime.Milliseconds;


            // Each round activates more particles and, once the life is used up,
            // retires the oldest ones.

            timeSinceLastRound += gameTime.ElapsedGameTime.Milliseconds;
            // The comparison is strict, so with roundTime 16 and 16 ms frames the first round
            // fires on the second frame and then on every frame.
            if (timeSinceLastRound > roundTime)
            {
                // Subtracting keeps the leftover time, but at most one round runs per Update even
                // if more time has built up.
                timeSinceLastRound -= roundTime;

                // For example, with 550 particles per round and 2000 in total, the index goes 550,
                // 1100, 1650 and is then clamped to 2000 on the fourth round.
                if (endOfLiveParticlesIndex < maxParticles)
                {
                    endOfLiveParticlesIndex += numParticlesPerRound;
                    if (endOfLiveParticlesIndex > maxParticles)
                        endOfLiveParticlesIndex = maxParticles;
                }

                // Retiring starts only after lifeLeft is spent, and it uses the same count per
                // round, so particles leave in the order they were activated.
                if (lifeLeft <= 0)
                {
                    if (endOfDeadParticlesIndex < maxParticles)
                    {
                        endOfDeadParticlesIndex += numParticlesPerRound;

                        if (endOfDeadParticlesIndex > maxParticles)
                            endOfDeadParticlesIndex = maxParticles;
                    }
                }
            }

            // For all the particles, update their positions.
            for (int x = endOfDeadParticlesIndex; x < endOfLiveParticlesIndex; x++)
            {
                // All four corners move by the same vector, so each quad keeps its size while it
                // drifts, and the step does not depend on elapsed time.
                verts[x * 4].Position += vertexDirectionArray[x];
                verts[x * 4 + 1].Position += vertexDirectionArray[x];
                verts[x * 4 + 2].Position += vertexDirectionArray[x];
                verts[x * 4 + 3].Position += vertexDirectionArray[x];
            }

        }

        public void Draw(Camera camera)
        {
            graphicsDevice.SetVertexBuffer(particleVertexBuffer);

            if (endOfLiveParticlesIndex - endOfDeadParticlesIndex > 0)
            {
                for (int x = endOfDeadParticlesIndex; x < endOfLiveParticlesIndex; x++)
                {
                    // No world matrix is applied because the vertices already hold world
                    // positions.
                    particleEffect.Parameters["WorldViewProjection"].SetValue(
                        camera.view * camera.projection
                        );
                    particleEffect.Parameters["particleColor"].SetValue(vertexColorArray[x].ToVector4());
                    foreach (EffectPass pass in
                        particleEffect.CurrentTechnique.Passes)
                    {
                        pass.Apply();

                        // Draws two triangles starting at vertex x*4, which is exactly this
                        // particle's quad, taken from the verts array.
                        graphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, verts,
                            x * 4, 2);
                    }
                }
            }
        }
    }
}
