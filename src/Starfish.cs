/*
 * An enemy that waits, spinning, until an eligible fish comes within 300 pixels, then lunges at it
 * for 75 updates and plays a random attack sound. A fish is eligible when it is alive, has a
 * Starfish count below 5 and has a PowerType other than 4. On every update, lunging or idle, it
 * checks for contact with each eligible fish. A touch releases a bubble, adds one to that fish's
 * Starfish count, plays a sound and kills the starfish.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace FishRacer
{
    class Starfish : GameObject
    {
        int AttackTimer;
        float AttackRange;
        float AttackSpeed;

        Texture2D NormalSprite;
        Texture2D AttackSprite;

        Game1 GamePtr;

        public Starfish( Game1 gamePtr )
        {
            GamePtr = gamePtr;
            AttackRange = 300;
            AttackSpeed = 7.50f;
            AttackTimer = 0;
            rotation = 0.0f;
            position = Vector2.Zero;
            NormalSprite = GamePtr.Content.Load<Texture2D>( @"Sprites\starfish" );
            AttackSprite = GamePtr.Content.Load<Texture2D>( @"Sprites\star_fish_attack" );
            // Starts on the attack texture; center is measured from it and kept when Update
            // switches to the normal texture.
            sprite = AttackSprite;
            center = new Vector2( sprite.Width / 2, sprite.Height / 2 );
            velocity = Vector2.Zero;
            Alive = true;
            radius = 15;
            SpriteScale = 1.0f;
            Depth = 0.9f + ( gamePtr.rand.Next( 1000 ) * 0.0000001f );
            spin = 0.05f;
        }

        public override void Update()
        {
            position = position + velocity;

            // Dies once it is beyond the left, top or bottom edge by more than its radius.
            if ( position.X < -radius || position.Y < -radius || position.Y > GamePtr.viewportRect.Height + radius )
                Alive = false;

            // While the timer runs, velocity stays fixed, so the lunge travels in a straight line
            // for 75 updates.
            if ( AttackTimer > 0 )
            {
                AttackTimer--;
            }
            else
            {
                rotation += spin;
                velocity = Vector2.Zero;
                sprite = NormalSprite;

                //Figure out velocity direction
                foreach ( Fish NextFish in GamePtr.ObjManager.PlayerList )
                {
                    // AttackTimer is set as soon as a target is found, so only the first eligible
                    // fish within range, in list order, is chased.
                    if ( AttackTimer == 0 && NextFish.Alive && NextFish.Starfish<5 && NextFish.PowerType != 4 )
                    {
                        Vector2 Distance = NextFish.position - position;
                        if ( Distance.Length() < AttackRange )
                        {
                            Distance.Normalize();
                            // Example: a fish at offset (120, -160) is 200 away, and the direction
                            // (0.6, -0.8) gives velocity (4.5, -6) before SwimSpeed is subtracted.
                            velocity = Distance * AttackSpeed;
                            velocity -= GamePtr.ObjManager.SwimSpeed;
                            AttackTimer = 75;
                            sprite = AttackSprite;

                            rotation = (float)Math.Atan2( Distance.Y, Distance.X );

                            // Variants 0 to 5; variant 4 plays at default volume, the rest at 0.8.
                            int variant = GamePtr.rand.Next( 6 );
                            SoundEffect Sound = GamePtr.Content.Load<SoundEffect>( "Sounds\\StarAttack_" + variant );
                            if ( variant != 4 )
                                Sound.Play( 0.8f, 0f, 0f );
                            else
                                Sound.Play();
                        }
                    }
                }
            }

            //Check if got a fish
            foreach ( Fish NextFish in GamePtr.ObjManager.PlayerList )
            {
                if ( NextFish.Alive && NextFish.Starfish < 5 && NextFish.PowerType != 4 )
                {
                    Vector2 Distance = NextFish.position - position;
                    if ( Distance.Length() < radius + NextFish.radius )
                    {
                        // Each bubble velocity component is (roll 0-9 * 0.1 - 0.5) * 20, giving
                        // -10 to 8 in steps of 2.
                        GamePtr.ObjManager.AddObject( new Bubble( GamePtr, position, new Vector2( GamePtr.rand.Next( 10 ) * 0.1f - 0.5f, GamePtr.rand.Next( 10 ) * 0.1f - 0.5f ) * 20 ) );
                        NextFish.Starfish += 1;
                        Alive = false;
                        SoundEffect Sound = GamePtr.Content.Load<SoundEffect>( "Sounds\\starfish_hug" );
                        Sound.Play();
                    }
                
                }

            }
            
        }
    }
}
