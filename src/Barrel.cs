/*
 * Drifting barrel that spins slowly and bobs vertically by adding a small acceleration to its
 * velocity, flipping that acceleration on a frame timer. It flags itself as no longer alive once
 * its X position is below -300.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FishRacer
{
    class Barrel : GameObject
    {
        public Barrel(Game1 GamePtr)
        {
            position = Vector2.Zero;
            sprite = GamePtr.Content.Load<Texture2D>("Sprites\\Objects\\barrel");
            rotation = GamePtr.rand.Next(6);
            spin = 0.01f;
            center = new Vector2(sprite.Width / 2, sprite.Height / 2);
            BobDir = new Vector2(0, 1);
            BobDir *= 0.03f;
            velocity = Vector2.Zero;
            // Starting midway through the 90-frame cycle puts the first flip after 46 frames, so
            // velocity swings between about +1.38 and -1.35 rather than drifting one way.
            BobTimer = 45;
            Alive = true;
            radius = 0;
            SpriteScale = 1f;
            Depth = 0.5f + GamePtr.rand.Next(1000) * 0.0000001f;
        }

        private Vector2 BobDir;
        private int BobTimer;

        public override void Update()
        {
            rotation += spin;

            BobTimer++;
            if (BobTimer > 90)
            {
                BobTimer = 0;
                BobDir *= -1;
            }
            velocity += BobDir;
            position += velocity;
            if (position.X < -300)
                Alive = false;
            
        }
    }
}
