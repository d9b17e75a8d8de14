/*
 * Flies a missile from (0, 0, 49) toward negative Z along one of five fixed headings, 0.7 units
 * per Update. Initialize picks the model by team and sets the heading, Update moves it and
 * rebuilds the world matrix, and Draw renders with that matrix. ReadyToDispose reports true once
 * the missile passes z = -60 or WasHit is set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SeaWolf
{
    public class Missile
    {
        Model model;
        Vector3 position, MyScale;
        Matrix world;
        int MyDirection;
        double myAngle;
        float ROY = 0f, ROX = 0f, ROZ = 0f;

        public bool WasHit;

        public void Initialize(ContentManager contentManager, int prmDirection, int prmTeam)
        {
            if (prmTeam == 1)
                model = contentManager.Load<Model>("Missler");
            else
                model = contentManager.Load<Model>("Missleb");
            // Shrinks the model to a tenth in X and Y but keeps its full length along Z.
            MyScale = new Vector3(0.1f, 0.1f, 1f);
            MyDirection = prmDirection;

            position = new Vector3(0f, 0f, 49f);

            // Directions 1–5 map to -30, -15, 0, 15 and 30 degrees, and any other value keeps the
            // default angle of 0, straight ahead.
            switch (MyDirection)
            {
                case 1:
                    myAngle = -30;
                    break;
                case 2:
                    myAngle = -15;
                    break;
                case 3:
                    myAngle = 0;
                    break;
                case 4:
                    myAngle = 15;
                    break;
                case 5:
                    myAngle = 30;
                    break;
            }

            // The model yaw is the heading in radians with its sign flipped, so direction 5 (30°)
            // gives ROY = -π/6.
            ROY = ((float)System.Math.PI * (float)myAngle / 180f) * -1f;
        }

        public void Update(GameTime gameTime)
        {
            float MyX, MyZ;
            double radians;

            MyX = 0f;
            MyZ = 0f;

            radians = System.Math.PI * myAngle / 180f;

            // The step is always 0.7 long: at 30° X grows by 0.35 and Z falls by about 0.606, so
            // the missile passes z = -60 after about 180 frames, against 156 straight ahead.
            MyX = (float)System.Math.Sin(radians) * 0.7f;
            MyZ = (float)System.Math.Cos(radians) * -1f * 0.7f;

            position = position + new Vector3(MyX, 0f, MyZ);

            world = Matrix.CreateScale(MyScale) * Matrix.CreateRotationY(ROY) * Matrix.CreateTranslation(position);
        }

        public void Draw(Matrix view, Matrix projection)
        {
            DrawModel(model, world, view, projection);
        }

        public bool ReadyToDispose()
        {
            if (position.Z < -60f)
                return true;
            else if (WasHit)
                return true;
            else
                return false;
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
