/*
 * Models one boat crossing the sea along X at a fixed Z, with a random team and type that set its
 * model, speed and half length. Initialize must run before Update, and Update before DrawBoats,
 * because only Update builds the world matrix. Until BoatWasHit is called, each Update moves the
 * boat and sometimes adds a smoke puff; after that it tilts and sinks instead. The owner polls
 * ReadyToDispose to drop boats that have left the scene or sunk.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SeaWolf
{
    public class Boat
    {
        //Boat types 2 to 8; each has its own model ("r" or "b" is added for the team), speed and half length
        static string[] TypeNames = { "", "", "Rowboat", "Sailboat", "Speedboat", "Tugboat", "Yacht", "Ship", "Freighter" };
        /// <summary>
        /// Units moved along X per Update call; a Speedboat moves 0.3 per call.
        /// </summary>
        static float[] TypeSpeeds = { 0f, 0f, 0.1f, 0.12f, 0.3f, 0.14f, 0.2f, 0.16f, 0.12f };
        /// <summary>
        /// Half length, used for the X scale, the hit range and the sinking depth at which the boat
        /// is disposed.
        /// </summary>
        static float[] TypeXRanges = { 0f, 0f, 1.5f, 2f, 2f, 2f, 2.5f, 4f, 5f };

        Model model;
        Vector3 position, MyScale;
        Matrix world;
        int MyType, MyTeam;
        float MySpeed, MyXRange, HitX;
        /// <summary>
        /// ROY turns the boat to face its travel direction; ROZ is the tilt while sinking.
        /// </summary>
        float ROY = 0f, ROZ = 0f;
        bool MovingLeftToRight;

        ContentManager MyContent;
        System.Random MyRandom;
        List<Sphericon> mySmoke = new List<Sphericon>();

        public bool WasHit;

        public void PreLoadModels(ContentManager contentManager)
        {
            // Loads every team model once up front; ContentManager caches assets, so later
            // Initialize calls reuse them.
            for (int i = 2; i <= 8; i++)
            {
                contentManager.Load<Model>(TypeNames[i] + "r");
                contentManager.Load<Model>(TypeNames[i] + "b");
            }
            contentManager.Load<Model>("Sphere");
        }

        public void Initialize(ContentManager contentManager, int prmStartX, int prmStartZ, System.Random prmRandom)
        {
            MyContent = contentManager;
            MyRandom = prmRandom;

            // Next(2) gives 0 or 1, so the team is 1 or 2.
            MyTeam = prmRandom.Next(2) + 1;
            // The upper bound is exclusive, so types run 2 to 8, the table entries that have
            // models.
            MyType = prmRandom.Next(2, 9);

            if (MyTeam == 1)
                model = contentManager.Load<Model>(TypeNames[MyType] + "r");
            else
                model = contentManager.Load<Model>(TypeNames[MyType] + "b");

            MySpeed = TypeSpeeds[MyType];
            MyXRange = TypeXRanges[MyType];
            //The model is two units long, so it is stretched to its half length
            MyScale = new Vector3(MyXRange, 1f, 1f);

            position = new Vector3(prmStartX, 0f, prmStartZ);
            // A boat starting at negative X heads right; any other is turned half a turn so it
            // faces left.
            MovingLeftToRight = prmStartX < 0;
            if (!MovingLeftToRight)
                ROY = (float)System.Math.PI;
        }

        public void Update(GameTime gameTime)
        {
            if (WasHit)
            {
                //Tip away from the side the missile struck, and sink
                if (HitX < position.X)
                {
                    // The tilt grows 0.02 per update up to PI/4 either way, about 40 updates.
                    if (ROZ * -1f < (float)System.Math.PI / 4)
                        ROZ = ROZ - 0.02f;
                }
                else
                {
                    if (ROZ < (float)System.Math.PI / 4)
                        ROZ = ROZ + 0.02f;
                }
                // Sinking continues after the tilt stops growing.
                position.Y = position.Y - 0.03f;
            }
            else
            {
                if (MovingLeftToRight)
                    position.X = position.X + MySpeed;
                else
                    position.X = position.X - MySpeed;

                // Roughly one update in 15 adds a puff, and only while afloat.
                if (MyRandom.Next(15) == 0)
                {
                    Sphericon puff = new Sphericon();
                    puff.Initialize(MyContent, position.X, position.Z, MovingLeftToRight, MyRandom);
                    mySmoke.Add(puff);
                }
            }

            // Walks backwards so RemoveAt does not skip the next puff; puffs keep updating after a
            // hit.
            for (int i = mySmoke.Count - 1; i >= 0; i--)
            {
                mySmoke[i].Update(gameTime);
                if (mySmoke[i].ReadyToDispose()) mySmoke.RemoveAt(i);
            }

            // Scale, then facing, then tilt, then placement; the tilt is applied after facing.
            world = Matrix.CreateScale(MyScale) * Matrix.CreateRotationY(ROY) * Matrix.CreateRotationZ(ROZ)
                * Matrix.CreateTranslation(position);
        }

        public void DrawBoats(Matrix view, Matrix projection)
        {
            DrawModel(model, world, view, projection);
        }

        public void DrawSmoke(Matrix view, Matrix projection, GraphicsDevice prmGD)
        {
            foreach (Sphericon puff in mySmoke)
            {
                puff.Draw(view, projection, prmGD);
            }
        }

        public bool ReadyToDispose()
        {
            // A Freighter (half length 5) is done once Y drops below -6, about 200 sinking
            // updates.
            if (System.Math.Abs(position.X) > 70f)
                return true;
            else if (position.Y < -MyXRange - 1f)
                return true;
            else
                return false;
        }

        public void BoatWasHit(float prmMissileX)
        {
            // A later hit replaces HitX, which can flip the tilt direction.
            WasHit = true;
            HitX = prmMissileX;
        }

        public float X()
        {
            return position.X;
        }

        public float Z()
        {
            return position.Z;
        }

        public float XHitRange()
        {
            return MyXRange;
        }

        public int BoatType()
        {
            return MyType;
        }

        public int BoatTeam()
        {
            return MyTeam;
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
