/*
 * Cycles a GameObject's sprite through a texture array. The constructor starts at a random frame
 * with a slightly jittered depth. Each Update runs the base update and then, while the object is
 * alive, moves to the next frame on every fifth call, wrapping to frame 0 after the last.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FishRacer
{
    class AnimatedObject : GameObject
    {
        protected int SpriteTimer;
        protected int SpriteFrames;
        protected int CurrentSprite;
        protected Texture2D[] Sprites;

        //So Jellyfish can inherit without calling base constructor
        protected AnimatedObject()
        {

        }

        public AnimatedObject( Game1 gamePtr, Texture2D[] SpriteArray, int spriteFrames )
        {
            SpriteTimer = 0;
            SpriteFrames = spriteFrames;
            CurrentSprite = gamePtr.rand.Next( SpriteFrames );
            Sprites = SpriteArray;
            rotation = 0;
            position = Vector2.Zero;
            sprite = Sprites[CurrentSprite];
            center = new Vector2( sprite.Width / 2, sprite.Height / 2 );
            velocity = Vector2.Zero;
            Alive = true;
            radius = 0;
            SpriteScale = 1.0f;
            Depth = 0.5f + (gamePtr.rand.Next( 1000 ) * 0.0000001f);

        }

        public override void Update()
        {
            base.Update();
            
            if ( Alive )
            {
                SpriteTimer++;
                // Example starting at frame 0 with 4 frames: the timer hits 5, 10 and 15 for
                // frames 1, 2 and 3, then at 20 the frame wraps to 0 and the timer resets, so one
                // cycle takes 20 updates.
                if ( SpriteTimer % 5 == 0 )
                {
                    CurrentSprite++;
                    if ( CurrentSprite >= SpriteFrames )
                    {
                        CurrentSprite = 0;
                        SpriteTimer = 0;
                    }
                    sprite = Sprites[CurrentSprite];
                }
            }           
        }
        
    }
}
