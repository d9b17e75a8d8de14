/*
 * Runs the whole game: a loop of title screens, team choice, a timed round and game over. Update
 * moves GameMode through five numbered states. Draw reads the same GameMode and GameTitleY to
 * decide which 3D scene, title images and HUD text to show. During a round, boats launch from six
 * fixed lanes on wall-clock timers and missiles fire from keys 1 to 5.
 * CheckForMissilesHittingBoats turns close missile/target pairs into score, sounds and explosions.
 * Once all 100 missiles are spent and the last boats and missiles are removed, the loop goes back
 * to the titles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace SeaWolf
{
    /// <summary>
    /// Owns every piece of game state; Update changes it once per frame and Draw only reads it,
    /// apart from SpriteBatch render state, which Draw restores.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {

        /// <summary>
        /// These values are compared with &lt; and &gt;= elsewhere, so their numeric order matters;
        /// GameMode starts at 0 and LoadContent sets it to 1.
        /// </summary>
        private const int GameMode_TitlesComingUp = 1;
        //GameMode_TitlesComingUp is only used for the beginning of the game.
        //The Title Screens come up

        private const int GameMode_TitleUpPickTeam = 2;
        //After the Title Screens Come Up, The Player picks a team

        private const int GameMode_TitlesGoingDown = 3;
        //The Title Screens go down before starting the Game

        private const int GameMode_GameTime = 4;
        //The game is running

        private const int GameMode_GameOver = 5;
        //The player is out of Missles

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        /// <summary>
        /// The sky box and the water box each get one world matrix, built once in LoadContent.
        /// </summary>
        Model MySkyBox;
        Vector3 SkyBoxPosition;
        Matrix SkyBoxWorld;

        Model MyWaterBox;
        Vector3 WaterPosition;
        Matrix WaterWorld;

        Texture2D explosionTexture;
        Texture2D explosionColorsTexture;
        Effect explosionEffect;

        /// <summary>
        /// WaterArray holds the 64x64 pixels of WaterTexture; it is kept so Update can change
        /// pixels and upload them again each frame.
        /// </summary>
        Texture2D WaterTexture;
        Color[] WaterArray;

        /// <summary>
        /// EX1 to EX6 are explosion sounds, chosen by boat type when a boat is hit.
        /// </summary>
        SoundEffect EX1;
        SoundEffect EX2;
        SoundEffect EX3;
        SoundEffect EX4;
        SoundEffect EX5;
        SoundEffect EX6;

        /// <summary>
        /// SC1 to SC6 are screams, played only when a boat of the player's own team is hit.
        /// </summary>
        SoundEffect SC1;
        SoundEffect SC2;
        SoundEffect SC3;
        SoundEffect SC4;
        SoundEffect SC5;
        SoundEffect SC6;

        SoundEffect SoundLoop;
        SoundEffectInstance SoundLoopInstance;

        SpriteFont hudFont;

        Texture2D imgTitle1;
        Texture2D imgTitle2;



        /// <summary>
        /// Created in Initialize and updated at the end of every Update; Draw passes its view and
        /// projection to every model.
        /// </summary>
        public Camera camera { get; protected set; }
        List<Boat> myBoats = new List<Boat>();
        List<Missile> myMissiles = new List<Missile>();
        List<LightHouse> myLightHouses = new List<LightHouse>();

        /// <summary>
        /// These three arrays share one index per launch lane, 0 to 5: the lane's X, its Z and when
        /// it next launches a boat.
        /// </summary>
        int[] StartPosX = new int[6];
        int[] StartPosZ = new int[6];
        DateTime[] StartPosNextLaunch = new DateTime[6];

        List<ParticleExplosion> myExplosions = new List<ParticleExplosion>();
        ParticleExplosionSettings particleExplosionSettings = new ParticleExplosionSettings();
        ParticleSettings particleSettings = new ParticleSettings();

        Random GlobalRandom = new Random();
        /// <summary>
        /// Counts Update frames from 0 to 50. A missile can only fire at exactly 50, and firing
        /// sets it back to 0. Draw also uses it for the loading text.
        /// </summary>
        int intMissleLoading = 0;
        int intScore = 0;
        int GameMode = 0;
        /// <summary>
        /// Top pixel row of the first title image; it moves 10 pixels per frame while titles rise
        /// or fall.
        /// </summary>
        int GameTitleY = 0;
        int intMisslesLeft = 0;

        bool blnScream = false;
        /// <summary>
        /// The last three scream numbers played, newest first; 0 means none yet, so a zero entry
        /// blocks nothing.
        /// </summary>
        int LastScream1 = 0;
        int LastScream2 = 0;
        int LastScream3 = 0;

        int intMyTeam = 1; //The player can either be Red 1 or Blue 2


        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);


            // Window width is the desktop width minus 20, capped at 1100; for example 1920 gives
            // 1100 and 1024 gives 1004.
            graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width - 20;
            if (graphics.PreferredBackBufferWidth > 1100) graphics.PreferredBackBufferWidth = 1100;

            // Height is the desktop height minus 60, capped at 800, so a 768-line display gives
            // 708.
            graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height - 60;
            if (graphics.PreferredBackBufferHeight > 800) graphics.PreferredBackBufferHeight = 800;

            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // The camera sits at z = 60, above the water, looking toward the lanes, which lie
            // between z = -30 and 20.
            camera = new Camera(this, new Vector3(0, 10, 60), new Vector3(0, -10, 0), Vector3.Up);

            base.Initialize();
        }

        protected override void LoadContent()
        {

            spriteBatch = new SpriteBatch(GraphicsDevice);


            MyWaterBox = Content.Load<Model>("WaterBox");
            WaterPosition = new Vector3(0, -1.0f, 0);
            MySkyBox = Content.Load<Model>("SkyBox");
            SkyBoxPosition = new Vector3(0, 25, -50);


            float xRotation = MathHelper.ToRadians(270);
            float yRotation = MathHelper.ToRadians(360);
            float zRotation = MathHelper.ToRadians(0);

            // XNA multiplies row vectors, so these apply left to right. The plane is rotated 270
            // degrees about X; the 360-degree Y turn leaves it where it was. It is then stretched
            // 65 by 100 in world axes and dropped one unit below y = 0.
            WaterWorld = Matrix.CreateRotationX(xRotation) *
                Matrix.CreateRotationY(yRotation) *
                Matrix.CreateRotationZ(zRotation) *
                Matrix.CreateScale(new Vector3(65, 1, 100)) *
                Matrix.CreateTranslation(WaterPosition);

            xRotation = MathHelper.ToRadians(0);
            yRotation = MathHelper.ToRadians(90);
            zRotation = MathHelper.ToRadians(0);

            // The sky model is turned 90 degrees about Y, stretched 65 wide and 32 tall, and
            // placed at z = -50, behind the farthest lane.
            SkyBoxWorld = Matrix.CreateRotationX(xRotation) *
                Matrix.CreateRotationY(yRotation) *
                Matrix.CreateRotationZ(zRotation) *
                Matrix.CreateScale(new Vector3(65, 32, 1)) *
                Matrix.CreateTranslation(SkyBoxPosition);

            // This Boat exists only so PreLoadModels can be called with the content manager before
            // any boat spawns; it is never added to myBoats.
            Boat b = new Boat();
            b.PreLoadModels(Content);

            explosionTexture = Content.Load<Texture2D>("Particle");
            explosionColorsTexture = Content.Load<Texture2D>("ParticleColors");
            explosionEffect = Content.Load<Effect>("ParticleFX");
            // The technique and particle texture are set once here; the colour texture is handed
            // to each ParticleExplosion in AddExplottion.
            explosionEffect.CurrentTechnique = explosionEffect.Techniques["Technique1"];
            explosionEffect.Parameters["theTexture"].SetValue(explosionTexture);

            // Fills all 4096 pixels (64 times 64) with the base colour.
            WaterArray = Enumerable.Range(0, 4096).Select(i => Color.DarkBlue).ToArray();

            // Runs 8001 times, 0 to 8000: the first 4000 paint MidnightBlue and the other 4001
            // paint Navy. Random indices can repeat, so some pixels can stay DarkBlue.
            for (int i = 0; i <= 8000; i++)
            {
                int RandomPixel = GlobalRandom.Next(4096);
                if (i < 4000) WaterArray[RandomPixel] = Color.MidnightBlue;
                else WaterArray[RandomPixel] = Color.Navy;
            }

            // The texture is 64 by 64 so its pixel count matches WaterArray's 4096 entries, which
            // SetData needs.
            WaterTexture = new Texture2D(GraphicsDevice, 64, 64);
            WaterTexture.SetData(WaterArray);


            EX1 = Content.Load<SoundEffect>("EX1");
            EX2 = Content.Load<SoundEffect>("EX2");
            EX3 = Content.Load<SoundEffect>("EX3");
            EX4 = Content.Load<SoundEffect>("EX4");
            EX5 = Content.Load<SoundEffect>("EX5");
            EX6 = Content.Load<SoundEffect>("EX6");

            SC1 = Content.Load<SoundEffect>("SC1");
            SC2 = Content.Load<SoundEffect>("SC2");
            SC3 = Content.Load<SoundEffect>("SC3");
            SC4 = Content.Load<SoundEffect>("SC4");
            SC5 = Content.Load<SoundEffect>("SC5");
            SC6 = Content.Load<SoundEffect>("SC6");


            SoundLoop = Content.Load<SoundEffect>("SeaSound");
            hudFont = Content.Load<SpriteFont>("SpriteFont1");


            imgTitle1 = Content.Load<Texture2D>("Title1");
            imgTitle2 = Content.Load<Texture2D>("Title2");

            // An instance is used because IsLooped can only be set on one. The sea sound starts
            // here and keeps playing through every mode.
            SoundLoopInstance = SoundLoop.CreateInstance();
            SoundLoopInstance.IsLooped = true;
            SoundLoopInstance.Play();


            GameMode = GameMode_TitlesComingUp;
            // Titles start 100 pixels below the bottom edge; with a 708-pixel window that is 808.
            GameTitleY = graphics.PreferredBackBufferHeight + 100;

            // Five lighthouses, numbered 1 to 5, are created only here, not at the start of each
            // round.
            LightHouse l = new LightHouse();
            l.Initialize(Content, 1);
            myLightHouses.Add(l);

            l = new LightHouse();
            l.Initialize(Content, 2);
            myLightHouses.Add(l);

            l = new LightHouse();
            l.Initialize(Content, 3);
            myLightHouses.Add(l);

            l = new LightHouse();
            l.Initialize(Content, 4);
            myLightHouses.Add(l);
            
            l = new LightHouse();
            l.Initialize(Content, 5);
            myLightHouses.Add(l);

        }

        protected override void UnloadContent()
        {
           
        }

        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // F12 sets the flag and F11 clears it; if both keys are held, F11 wins because it is
            // checked second.
            if (Keyboard.GetState().IsKeyDown(Keys.F12)) blnScream = true;
            if (Keyboard.GetState().IsKeyDown(Keys.F11)) blnScream = false;




            //while the TitlesComingUp show, the game loop is set to skip

            if (GameMode == GameMode_TitlesComingUp)
            {
                // At 10 pixels a frame, 808 falls to 148 in 66 frames. On the next frame the mode
                // switches, and the team-choice check below runs in that same Update.
                if (GameTitleY > 150) GameTitleY -= 10;
                else GameMode = GameMode_TitleUpPickTeam;
            }


            if (GameMode == GameMode_TitleUpPickTeam)
            {
                // R is checked before B, so if both keys are held in one frame, Blue is the team
                // kept.
                if (Keyboard.GetState().IsKeyDown(Keys.R))
                {
                    intMyTeam = 1; //Red Team
                    GameMode = GameMode_TitlesGoingDown;
                }
                if (Keyboard.GetState().IsKeyDown(Keys.B))
                {
                    intMyTeam = 2; //Blue Team
                    GameMode = GameMode_TitlesGoingDown;
                }
            }

            if (GameMode == GameMode_TitlesGoingDown)
            {
                // With a 708-pixel window, titles go from 148 back past 808 (to 818) in 67 frames,
                // and the round starts on the next frame.
                if (GameTitleY <= graphics.PreferredBackBufferHeight + 100)
                {
                    GameTitleY += 10;
                }
                else
                {
                    //Start the Game

                    GameMode = GameMode_GameTime;
                    intMissleLoading = 0;
                    // A round always starts with 100 missiles; running out of them is what ends
                    // the round.
                    intMisslesLeft = 100;

                    //Boats are launched from 6 different hard coded location.  This determins what they are by X and Z

                    StartPosX[0] = -60;
                    StartPosX[1] = 60;
                    StartPosX[2] = -50;
                    StartPosX[3] = 50;
                    StartPosX[4] = -40;
                    StartPosX[5] = 40;

                    StartPosZ[0] = -30;
                    StartPosZ[1] = -20;
                    StartPosZ[2] = -10;
                    StartPosZ[3] = 0;
                    StartPosZ[4] = 10;
                    StartPosZ[5] = 20;

                    // Next(7) returns 0 to 6, so each lane waits up to 6 seconds before its first
                    // boat.
                    for (int i = 0; i <= 5; i++)
                    {
                        int WaitTime;
                        WaitTime = GlobalRandom.Next(7);
                        StartPosNextLaunch[i] = System.DateTime.Now.AddSeconds(WaitTime);
                    }


                    // The score is reset only here, so the final score stays unchanged through
                    // game over and the titles.
                    intScore = 0;
                }
            }


            //If its not the game time, the game loop is going to skip the rest of the update function

            for (int i = 0; i <= 100; i++)
            {
                // Runs outside any mode check, so the water shimmers on every frame. 101 random
                // pixels change (50 MidnightBlue, 51 Navy), then the whole 4096-pixel array is
                // uploaded again.
                int RandomPixel = GlobalRandom.Next(4096);
                if (i < 50) WaterArray[RandomPixel] = Color.MidnightBlue;
                else WaterArray[RandomPixel] = Color.Navy;
            }

            WaterTexture.SetData(WaterArray);


            // Covers both GameTime and GameOver. After game over, boats and missiles keep moving
            // and can still hit, but no new boats launch.
            if (GameMode >= GameMode_GameTime)
            {

                if (GameMode == GameMode_GameTime)
                {
                    for (int i = 0; i <= 5; i++)
                    {
                        // Launch timing uses the wall clock, DateTime.Now, not gameTime, so it
                        // follows real seconds.
                        if (StartPosNextLaunch[i] <= System.DateTime.Now)
                        {
                            Boat newBoat = new Boat();
                            newBoat.Initialize(Content, StartPosX[i], StartPosZ[i], GlobalRandom);
                            myBoats.Add(newBoat);

                            int WaitTime;
                            // Later launches wait 5 to 9 seconds, since Next(5) returns 0 to 4.
                            WaitTime = GlobalRandom.Next(5) + 5;
                            StartPosNextLaunch[i] = System.DateTime.Now.AddSeconds(WaitTime);
                        }
                    }
                }



                // Everything moves first, then hits are tested on the new positions, and only then
                // are finished objects removed.
                foreach (Boat curBoat in myBoats)
                {
                    curBoat.Update(gameTime);
                }

                foreach (Missile curMissile in myMissiles)
                {
                    curMissile.Update(gameTime);
                }

                foreach (LightHouse curLightHouse in myLightHouses)
                {
                    curLightHouse.Update(gameTime);
                }

                foreach (ParticleExplosion curParticleExplosion in myExplosions)
                {
                    curParticleExplosion.Update(gameTime);
                }

                // Must run before the removal loops, so hits are tested on every boat and missile
                // updated this frame, before any are dropped.
                CheckForMissilesHittingBoats();

                // Walks from the end so removing an item never shifts an index that has not been
                // visited yet.
                for (int i = myBoats.Count - 1; i >= 0; i--)
                {
                    if (myBoats[i].ReadyToDispose()) myBoats.Remove(myBoats[i]);
                }

                for (int i = myMissiles.Count - 1; i >= 0; i--)
                {
                    if (myMissiles[i].ReadyToDispose()) myMissiles.Remove(myMissiles[i]);
                }

                for (int i = myExplosions.Count - 1; i >= 0; i--)
                {
                    // Explosions are removed by their IsDead flag, while boats and missiles use
                    // ReadyToDispose.
                    if (myExplosions[i].IsDead) myExplosions.Remove(myExplosions[i]);
                }

                //Keyboard to take controls

                if (Keyboard.GetState().IsKeyDown(Keys.D1) && intMissleLoading == 50 && intMisslesLeft > 0)
                {
                    Missile myMissile = new Missile();
                    myMissile.Initialize(Content, 1, intMyTeam);
                    myMissiles.Add(myMissile);

                    intMissleLoading = 0;
                    intMisslesLeft--;

                }
                if (Keyboard.GetState().IsKeyDown(Keys.D2) && intMissleLoading == 50 && intMisslesLeft > 0)
                {
                    Missile myMissile = new Missile();
                    myMissile.Initialize(Content, 2, intMyTeam);
                    myMissiles.Add(myMissile);

                    intMissleLoading = 0;
                    intMisslesLeft--;

                }
                if (Keyboard.GetState().IsKeyDown(Keys.D3) && intMissleLoading == 50 && intMisslesLeft > 0)
                {
                    Missile myMissile = new Missile();
                    myMissile.Initialize(Content, 3, intMyTeam);
                    myMissiles.Add(myMissile);

                    intMissleLoading = 0;
                    intMisslesLeft--;

                }
                if (Keyboard.GetState().IsKeyDown(Keys.D4) && intMissleLoading == 50 && intMisslesLeft > 0)
                {
                    Missile myMissile = new Missile();
                    myMissile.Initialize(Content, 4, intMyTeam);
                    myMissiles.Add(myMissile);

                    intMissleLoading = 0;
                    intMisslesLeft--;

                }
                if (Keyboard.GetState().IsKeyDown(Keys.D5) && intMissleLoading == 50 && intMisslesLeft > 0)
                {
                    Missile myMissile = new Missile();
                    myMissile.Initialize(Content, 5, intMyTeam);
                    myMissiles.Add(myMissile);

                    intMissleLoading = 0;
                    intMisslesLeft--;

                }

                // This runs after the fire checks. A missile fired this frame leaves the counter
                // at 1, it reaches 50 after 49 more frames, and the next shot can go on the 50th
                // frame after firing.
                if (intMissleLoading < 50) intMissleLoading++;

                // Game over starts the moment the last missile is launched, not when it lands.
                if (GameMode == GameMode_GameTime && intMisslesLeft == 0)
                {
                    GameMode = GameMode_GameOver;
                }

                // Back to the titles only once every boat and missile is gone. GameTitleY is not
                // reset, so the titles rise from wherever they last stopped.
                if (GameMode == GameMode_GameOver && myBoats.Count == 0 && myMissiles.Count == 0) GameMode = GameMode_TitlesComingUp;

            }

            //End of the game loop part

            camera.Update(gameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Orange is seen only where the water and sky models leave gaps.
            GraphicsDevice.Clear(Color.Orange);

            // Solid models are drawn first; boat smoke and explosions come after all of them.
            DrawWater(MyWaterBox, WaterWorld);
            DrawSky(MySkyBox, SkyBoxWorld);

            foreach (Boat curBoat in myBoats)
            {
                curBoat.DrawBoats(camera.view, camera.projection);
            }

            foreach (Missile curMissile in myMissiles)
            {
                curMissile.Draw(camera.view, camera.projection);
            }

            foreach (LightHouse curLightHouse in myLightHouses)
            {
                curLightHouse.Draw(camera.view, camera.projection);
            }

            foreach (Boat curBoat in myBoats)
            {
                curBoat.DrawSmoke(camera.view, camera.projection, GraphicsDevice);
            }


            foreach (ParticleExplosion curExplosion in myExplosions)
            {
                curExplosion.Draw(camera);
            }


            // Every 2D element goes into one SpriteBatch pass, so text and titles appear over the
            // 3D scene.
            spriteBatch.Begin();


            if (GameMode < GameMode_GameTime)
            {
                // Both images are centred across the width; the second sits 250 pixels below the
                // first.
                spriteBatch.Draw(imgTitle1, new Vector2((graphics.PreferredBackBufferWidth - imgTitle1.Width) / 2, GameTitleY), Color.White);
                spriteBatch.Draw(imgTitle2, new Vector2((graphics.PreferredBackBufferWidth - imgTitle2.Width) / 2, GameTitleY + 250), Color.White);
            }


            if (GameMode == GameMode_TitleUpPickTeam)
            {
                // (width - n) / 2 puts the string's left edge n/2 pixels left of screen centre; n
                // is a fixed number, so the position ignores the actual text.
                DrawShadowedString(hudFont, "Press R to join the Red Team", new Vector2((graphics.PreferredBackBufferWidth - 535) / 2, 600), Color.Red);
                DrawShadowedString(hudFont, "Press B to join the Blue Team", new Vector2((graphics.PreferredBackBufferWidth - 556) / 2, 650), Color.Blue);
            }


            if (GameMode == GameMode_GameTime)
            {

                String myString = "";
                Color myColor = Color.White;

                // Bands of 10 frames add one dot each, and the blue part drops by 30 per band from
                // 255 to 135. For example 25 gives "Loading Missle.." in (255, 255, 195). Exactly
                // 50 shows "Ready" in pure yellow.
                if (intMissleLoading < 10)
                {
                    myString = "Loading Missle";
                    myColor = new Color(255, 255, 255);
                }
                if (intMissleLoading >= 10 && intMissleLoading < 20)
                {
                    myString = "Loading Missle.";
                    myColor = new Color(255, 255, 225);
                }

                if (intMissleLoading >= 20 && intMissleLoading < 30)
                {
                    myString = "Loading Missle..";
                    myColor = new Color(255, 255, 195);
                }
                if (intMissleLoading >= 30 && intMissleLoading < 40)
                {
                    myString = "Loading Missle...";
                    myColor = new Color(255, 255, 165);
                }

                if (intMissleLoading >= 40 && intMissleLoading < 50)
                {
                    myString = "Loading Missle....";
                    myColor = new Color(255, 255, 135);
                }

                if (intMissleLoading == 50)
                {
                    myString = "Ready";
                    myColor = new Color(255, 255, 0);
                }

                DrawShadowedString(hudFont, myString, new Vector2(10, 10), myColor);


                if (intMyTeam == 1) myString = "Red Team Score: " + intScore.ToString(); else myString = "Blue Team Score: " + intScore.ToString();

                DrawShadowedString(hudFont, myString, new Vector2(650, 10), Color.WhiteSmoke);

                // The singular is used only when exactly one missile is left.
                if (intMisslesLeft == 1) DrawShadowedString(hudFont, intMisslesLeft + " Missle Left", new Vector2((graphics.PreferredBackBufferWidth - 289) / 2, 630), Color.Yellow);
                else DrawShadowedString(hudFont, intMisslesLeft + " Missles Left", new Vector2((graphics.PreferredBackBufferWidth - 289) / 2, 630), Color.Yellow);
                DrawShadowedString(hudFont, "Press 1, 2, 3, 4 or 5 to launch", new Vector2((graphics.PreferredBackBufferWidth - 601) / 2, 550), Color.WhiteSmoke);

                // The prompt names the opposing team's boats, since hitting your own team costs
                // points.
                if (intMyTeam == 1) DrawShadowedString(hudFont, "a Missle at the Blue Boats", new Vector2((graphics.PreferredBackBufferWidth - 504) / 2, 590), Color.WhiteSmoke);
                else DrawShadowedString(hudFont, "a Missle at the Red Boats", new Vector2((graphics.PreferredBackBufferWidth - 484) / 2, 590), Color.WhiteSmoke);
            }

            if (GameMode == GameMode_GameOver)
            {
                // The final message waits until no missiles remain, even if boats are still
                // sailing.
                if (myMissiles.Count == 0)
                {
                    DrawShadowedString(hudFont, "Good Job!  You got " + intScore.ToString() + " points!", new Vector2((graphics.PreferredBackBufferWidth - 575) / 2, 600), Color.Yellow);
                }
            }

            spriteBatch.End();

            // SpriteBatch changes blend, depth and sampler states; these lines put back opaque,
            // depth-tested, wrapping settings so the next frame's 3D models and water texture draw
            // correctly.
            graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            graphics.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;



            base.Draw(gameTime);
        }


        /// <summary>
        /// Must be called between spriteBatch.Begin and End. A black copy 1.5 pixels down and right
        /// is drawn first, so the coloured text lands on top of it.
        /// </summary>
        void DrawShadowedString(SpriteFont font, string value, Vector2 position, Color color)
        {

            spriteBatch.DrawString(font, value, position + new Vector2(1.5f, 1.5f), Color.Black);
            spriteBatch.DrawString(font, value, position, color);
        }


        /// <summary>
        /// Every mesh effect is cast to BasicEffect by the foreach, so a model using another effect
        /// type throws InvalidCastException. The water always gets the WaterTexture that Update
        /// last changed.
        /// </summary>
        void DrawWater(Model prmModel, Matrix prmWorld)
        {

            foreach (ModelMesh mesh in prmModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.AmbientLightColor = new Vector3(0.3f, 0.3f, 0.3f);
                    effect.EmissiveColor = new Vector3(0.3f, 0.3f, 0.3f);
                    effect.TextureEnabled = true;
                    effect.Texture = WaterTexture;
                    effect.World = prmWorld;
                    effect.View = camera.view;
                    effect.Projection = camera.projection;
                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// Unlike the water, the sky keeps the model's own texture settings and only gets a reddish
        /// ambient light.
        /// </summary>
        void DrawSky(Model prmModel, Matrix prmWorld)
        {

            foreach (ModelMesh mesh in prmModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.AmbientLightColor = new Vector3(0.4f, 0.2f, 0.2f);
                    effect.EmissiveColor = new Vector3(0.3f, 0.3f, 0.3f);
                    effect.World = prmWorld;
                    effect.View = camera.view;
                    effect.Projection = camera.projection;
                }

                mesh.Draw();
            }
        }


        /// <summary>
        /// Each explosion gets random life, round time, particles per round and particle total.
        /// Random.Next(min, max) never returns max and throws if min is greater than max.
        /// </summary>
        private void AddExplottion(Vector3 prmPosition)
        {
            myExplosions.Add(new ParticleExplosion(GraphicsDevice, prmPosition,
                GlobalRandom.Next(particleExplosionSettings.minLife, particleExplosionSettings.maxLife),
                GlobalRandom.Next(particleExplosionSettings.minRoundTime, particleExplosionSettings.maxRoundTime),
                    GlobalRandom.Next(particleExplosionSettings.minParticlesPerRound, particleExplosionSettings.maxParticlesPerRound),
                    GlobalRandom.Next(particleExplosionSettings.minParticles, particleExplosionSettings.maxParticles),
                    explosionColorsTexture, particleSettings, explosionEffect, GlobalRandom));
        }




        /// <summary>
        /// Tests every missile against each boat not yet hit, then against each lighthouse not yet
        /// hit. A boat hit needs |dx| under the boat's own XHitRange and |dz| under 0.5;
        /// lighthouses use 0.5 on both axes.
        /// </summary>
        void CheckForMissilesHittingBoats()
        {
            int intPoints;
            int intRandom;
            bool blnTryAgain;
            int intScream;

            foreach (Boat curBoat in myBoats)
            {
                if (!curBoat.WasHit)
                {
                    foreach (Missile curMissle in myMissiles)
                    {
                        if (Math.Abs(curMissle.X() - curBoat.X()) < curBoat.XHitRange())
                        {
                            if (Math.Abs(curMissle.Z() - curBoat.Z()) < 0.5)
                            {
                                curMissle.WasHit = true;
                                curBoat.BoatWasHit(curMissle.X());


                                // Only boat type 7 adds a particle explosion, placed where the
                                // missile is.
                                if (curBoat.BoatType() == 7)
                                {
                                    //This boat is a ship.  Add the explosion layers

                                    AddExplottion(curMissle.GetWorld().Translation);

                                }


                                //Add the Points to the score
                                intPoints = 0;
                                // Points depend on exact lane Z, with farther lanes worth more:
                                // -30 gives 100 and 20 gives 30. A Z matching none of these scores
                                // 0.
                                if (curBoat.Z() == 20) intPoints = 30;
                                if (curBoat.Z() == 10) intPoints = 40;
                                if (curBoat.Z() == 0) intPoints = 50;
                                if (curBoat.Z() == -10) intPoints = 60;
                                if (curBoat.Z() == -20) intPoints = 80;
                                if (curBoat.Z() == -30) intPoints = 100;

                                // Hitting your own team's boat gives minus half the points: lane
                                // -30 gives -50 and lane 20 gives -15. Every table value is even,
                                // so the integer division is exact.
                                if (curBoat.BoatTeam() == intMyTeam)
                                {
                                    intPoints *= -1;
                                    intPoints /= 2;
                                }

                                intScore += intPoints;

                                //Make Explosion Sound

                                switch (curBoat.BoatType())
                                {
                                    case 2:
                                        EX5.Play();
                                        break;
                                    case 3:
                                        EX6.Play();
                                        break;
                                    case 4:
                                        EX3.Play();
                                        break;
                                    case 5:
                                        EX4.Play();
                                        break;
                                    case 6:
                                        EX1.Play();
                                        break;
                                    case 7:
                                        EX2.Play();
                                        break;
                                    case 8:
                                        EX2.Play();
                                        break;
                                }

                                if (curBoat.BoatTeam() == intMyTeam)
                                {
                                    // Next(120) returns 0 to 119: 0 to 20 gives scream 1, then
                                    // each band of 20 gives the next, and 101 to 119 gives 6. The
                                    // draw repeats while it matches any of the last three screams.
                                    // At most three of the six are blocked, so it always ends.
                                    blnTryAgain = true;
                                    intScream = 0;
                                    while (blnTryAgain)
                                    {
                                        intRandom = 0;
                                        intRandom = GlobalRandom.Next(120);
                                        if (intRandom <= 20) intScream = 1;
                                        if (intRandom > 20 && intRandom <= 40) intScream = 2;
                                        if (intRandom > 40 && intRandom <= 60) intScream = 3;
                                        if (intRandom > 60 && intRandom <= 80) intScream = 4;
                                        if (intRandom > 80 && intRandom <= 100) intScream = 5;
                                        if (intRandom > 100) intScream = 6;


                                        blnTryAgain = false;

                                        if (LastScream1 > 0 && LastScream1 == intScream) blnTryAgain = true;
                                        if (LastScream2 > 0 && LastScream2 == intScream) blnTryAgain = true;
                                        if (LastScream3 > 0 && LastScream3 == intScream) blnTryAgain = true;
                                    }

                                    if (intScream == 1) SC1.Play();
                                    if (intScream == 2) SC2.Play();
                                    if (intScream == 3) SC3.Play();
                                    if (intScream == 4) SC4.Play();
                                    if (intScream == 5) SC5.Play();
                                    if (intScream == 6) SC6.Play();

                                    // The history shifts one place, so the oldest entry drops off
                                    // and the new scream becomes LastScream1.
                                    LastScream3 = LastScream2;
                                    LastScream2 = LastScream1;
                                    LastScream1 = intScream;
                                }







                            }
                        }


                    }



                }


            }

            // A lighthouse hit always scores +10 whatever the team, and always plays EX5 with an
            // explosion at the missile.
            foreach (LightHouse curLightHouse in myLightHouses)
            {
                if (!curLightHouse.WasHit)
                {
                    foreach (Missile curMissle in myMissiles)
                    {
                        if (Math.Abs(curMissle.X() - curLightHouse.X()) < 0.5)
                        {
                            if (Math.Abs(curMissle.Z() - curLightHouse.Z()) < 0.5)
                            {
                                curMissle.WasHit = true;
                                curLightHouse.LightHouseWasHit();
                                AddExplottion(curMissle.GetWorld().Translation);
                                EX5.Play();
                                intScore += 10;
                            }
                        }
                    }
                }
            }
        }


    }
}
