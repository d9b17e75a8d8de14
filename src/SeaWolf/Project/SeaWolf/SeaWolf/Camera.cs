using Microsoft.Xna.Framework;

namespace SeaWolf
{
    public class Camera : GameComponent
    {
        public Matrix view { get; protected set; }
        public Matrix projection { get; protected set; }

        public Camera(Game game, Vector3 pos, Vector3 target, Vector3 up)
            : base(game)
        {
            view = Matrix.CreateLookAt(pos, target, up);

            //The near and far planes hold the whole scene, from the missiles at the camera to the sky box
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                game.GraphicsDevice.Viewport.AspectRatio, 1f, 200f);
        }
    }
}
