/*
 * An animated object whose constructor fills every field itself instead of running the
 * AnimatedObject constructor, and adds a random heading with a matching unit velocity; frame
 * animation comes from the inherited Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FishRacer
{
    class Jellyfish : AnimatedObject
    {
        public Jellyfish( Game1 gamePtr, Texture2D[] SpriteArray, int spriteFrames )
        {
            SpriteTimer = 0;
            SpriteFrames = spriteFrames;
            CurrentSprite = gamePtr.rand.Next( SpriteFrames );
            Sprites = SpriteArray;
            position = Vector2.Zero;
            spin = 0;
            sprite = Sprites[CurrentSprite];

            //Offset rotation from integer for textures to be facing proper way
            rotation = gamePtr.rand.Next( 6 );
            center = new Vector2( sprite.Width / 2, sprite.Height / 2 );
            // Unit velocity along the heading in radians; a roll of 3 gives about (-0.99, 0.14),
            // and rotation then becomes about 4.57.
            velocity = new Vector2( (float)Math.Cos( rotation ), (float)Math.Sin( rotation ) );
            //Increment rotation by 90 degree rotation to face 0 degrees Y axis
            rotation += (float)Math.PI / 2;

            Alive = true;
            radius = 0;
            SpriteScale = 1.0f;
            Depth = 0.55f + ( gamePtr.rand.Next( 1000 ) * 0.0000001f );
        }

        public override void Update()
        {
            base.Update();
        }
    }
}
