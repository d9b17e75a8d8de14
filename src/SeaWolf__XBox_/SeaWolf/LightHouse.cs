/*
 * Places a lighthouse model at one of five fixed spots on the line z = -40 and, once it is struck,
 * tips it over and sinks it. Initialize must run first to load the model and set the position.
 * LightHouseWasHit raises the flag that Update checks, and Update rebuilds the world matrix that
 * Draw and GetWorld return.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SeaWolf
{
    public class LightHouse
    {
        Model model;
        Vector3 position, MyScale;
        Matrix world;
        float ROY = 90f, ROX = 0f, ROZ = 0f;

        public bool WasHit;

        public void Initialize(ContentManager contentManager, int prmSpot)
        {
            model = contentManager.Load<Model>("LightTower2");
            MyScale = new Vector3(1f, 1f, 1f);

            // Spot 2 loads the "LightTower" model in place of the one loaded above, and any value
            // outside 1–5 leaves position at the zero vector.
            switch (prmSpot)
                    {
                        case 1:
                            position = new Vector3(-51.5f, 0.9f, -40f);
                            break;
                        case 2:
                            position = new Vector3(-24f, 0.9f, -40f);
                            model = contentManager.Load<Model>("LightTower");
                            break;
                        case 3:
                            position = new Vector3(0f, 0.9f, -40f);
                            break;
                        case 4:
                            position = new Vector3(24f, 0.9f, -40f);
                            break;
                        case 5:
                            position = new Vector3(51.5f, 0.9f, -40f);
                            break;
                    }
            // These override the field defaults: ROY becomes 3π/2 and ROZ becomes π, and Update
            // feeds ROY to an X rotation, not a Y rotation.
            ROY = 1.5f * (float)System.Math.PI;
            ROZ = (float)System.Math.PI;
        }

        public void Update(GameTime gameTime)
        {
            if (WasHit)
            {

                // Towers left of x = 10 (spots 1–3) tip with a positive ROX and the others with a
                // negative one, stopping near π/2, which takes about 79 frames at 0.02 each.
                if (position.X < 10)
                {
                    if (ROX < 1.5f * (float)System.Math.PI / 3)
                        ROX = ROX + 0.02f;
                }
                else
                {
                    if (ROX * -1f < 1.5f * (float)System.Math.PI / 3)
                        ROX = ROX - 0.02f;
                }
                // The sinking has no floor: Y drops 0.008 every frame for as long as WasHit stays
                // true.
                position.Y = position.Y - 0.008f;
            }
            world = Matrix.CreateScale(MyScale) * Matrix.CreateRotationZ(ROZ) * Matrix.CreateRotationX(ROY)
                * Matrix.CreateRotationX(ROX) * Matrix.CreateTranslation(position);
        }

        public void Draw(Matrix view, Matrix projection)
        {
            DrawModel(model, world, view, projection);
        }

        public float X()
        {
            return position.X;
        }

        public float Z()
        {
            return position.Z;
        }

        public virtual Matrix GetWorld()
        {
            return world;
        }

        public void LightHouseWasHit()
        {
            WasHit = true;
        }

        void DrawModel(Model model, Matrix world, Matrix view, Matrix projection)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = world;
                    effect.View = view;
                    effect.Projection = projection;

                }

                mesh.Draw();
            }
        }
    }
}
