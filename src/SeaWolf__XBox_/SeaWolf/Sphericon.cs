/*
 * Spawns a sphere that drifts up and to one side and fades out as it rises. Initialize uses two
 * draws from the shared Random, one for an ambient gray level and one for a uniform scale, and
 * starts the sphere 1.9 units before the given Z. Update moves it 0.03 per frame on X and Y and
 * rebuilds the world matrix. Draw lights and alpha-blends the sphere according to its height, and
 * ReadyToDispose turns true once it is above y = 4.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SeaWolf
{
    public class Sphericon
    {
        Model model;
        Vector3 position, MyScale;
        Matrix world;
        public bool MovingLeftToRight = false;

        float MyColor;

        public void Initialize(ContentManager contentManager, float prmStartX, float prmStartZ, bool prmMovingFromLeftToRight, System.Random prmRandom)
        {
            int MyRandomMovementStuff;

            MyRandomMovementStuff = prmRandom.Next(100);

            // Next(100) returns 0–99, so MyColor ends up in [0.15, 0.843]; for example, a draw of
            // 50 gives 0.5 × 0.7 + 0.15 = 0.5.
            MyColor = MyRandomMovementStuff;

            MyColor /= 100f;

            MyColor *= 0.7f;

            MyColor = 0.15f + MyColor;

            model = contentManager.Load<Model>("Sphere");
            MovingLeftToRight = prmMovingFromLeftToRight;
            position = new Vector3(prmStartX, 0f, prmStartZ - 1.9f);

            MyRandomMovementStuff = prmRandom.Next(100);

            float MyMovementAmount;

            MyMovementAmount = MyRandomMovementStuff;

            MyMovementAmount /= 100f;

            MyMovementAmount *= 0.3f;
            // The scale lies in [0.3, 0.597]; for example, a draw of 99 gives 0.297 + 0.3.
            MyMovementAmount = 0.3f + MyMovementAmount;

            MyScale = new Vector3(MyMovementAmount, MyMovementAmount, MyMovementAmount);
        }

        public void Update(GameTime gameTime)
        {
            float MyX, MyY;

            MyY = 0.03f;
            MyX = 0.03f;

            if (!MovingLeftToRight)
                MyX = MyX * -1f;
                        
            // Rising by 0.03 per frame from y = 0, the sphere passes y = 4 on frame 134.
            position = position + new Vector3(MyX, MyY, 0f);

            world = Matrix.CreateScale(MyScale) * Matrix.CreateTranslation(position);
        }

        public void Draw(Matrix view, Matrix projection, GraphicsDevice prmGD)
        {
            DrawModel(model, world, view, projection, prmGD);
        }

        public bool ReadyToDispose()
        {
            if (position.Y > 4f)
                return true;
            else
                return false;
        }

        void DrawModel(Model model, Matrix world, Matrix view, Matrix projection, GraphicsDevice prmGD)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = world;
                    effect.View = view;
                    effect.Projection = projection;

                    effect.EnableDefaultLighting();
                    effect.AmbientLightColor = new Vector3(MyColor, MyColor, MyColor);
                    effect.DirectionalLight0.DiffuseColor = Color.GreenYellow.ToVector3();
                    effect.DirectionalLight0.Direction = new Vector3(0, 0, 0);
                    effect.DirectionalLight0.SpecularColor = Vector3.Zero;

                    // This leaves alpha blending set on the device for whatever is drawn
                    // afterward.
                    prmGD.BlendState = BlendState.AlphaBlend;

                    // Alpha falls linearly with height: 1 at y = 0, 0.5 at y = 2 and 0 at y = 4.
                    effect.Alpha = 1f - position.Y/4f;

                }

                mesh.Draw();
            }
        }
    }
}
