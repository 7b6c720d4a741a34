/*
 * A short-lived effect that drifts by its velocity and grows each update until its timer runs out
 * or it passes the left edge.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FishRacer
{
    class Explosion : GameObject
    {
        int LifeTimer;

        public Explosion( Texture2D loadedTexture )
        {
            rotation = 0.0f;
            position = Vector2.Zero;
            sprite = loadedTexture;
            center = new Vector2( sprite.Width / 2, sprite.Height / 2 );
            velocity = Vector2.Zero;
            Alive = true;
            radius = 0;
            LifeTimer = 45;
            SpriteScale = 0.1f;
            Depth = 0.2f;
            spin = 0;
        }

        public override void Update()
        {
            position = position + velocity;
            // Scale compounds 1.2x per update: 0.1 becomes about 0.62 after 10 updates.
            SpriteScale = SpriteScale * 1.2f;
            LifeTimer--;
            if ( position.X < -100 || LifeTimer < 1 )
                Alive = false;
        }
    }
}
