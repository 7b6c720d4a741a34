/*
 * A pickup that drifts and spins until a living fish touches it or it passes the left edge. The
 * constructor rolls a type from 1 to 4, which selects both its sprite and the effect applied to
 * the fish. On contact, the fish's current power is ended before the new effect is applied.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FishRacer
{
    class Powerup : GameObject
    {
        Game1 GamePtr;
        int PowerType;

        public Powerup( Game1 gamePtr )
        {
            GamePtr = gamePtr;
            // Types 1 to 4 map to PowerupSprites indexes 0 to 3.
            PowerType = GamePtr.rand.Next( 4 ) + 1;

            switch ( PowerType )
            {
                case 1:
                    sprite = GamePtr.ObjManager.PowerupSprites[0];
                    break;
                case 2:
                    sprite = GamePtr.ObjManager.PowerupSprites[1];
                    break;
                case 3:
                    sprite = GamePtr.ObjManager.PowerupSprites[2];
                    break;
                case 4:
                    sprite = GamePtr.ObjManager.PowerupSprites[3];
                    break;

            }
            rotation = 0.0f;
            position = Vector2.Zero;
            center = new Vector2( sprite.Width / 2, sprite.Height / 2 );
            velocity = Vector2.Zero;
            Alive = true;
            // Pickup radius, added to the fish's radius for the touch test.
            radius = 16;
            SpriteScale = 1.0f;
            Depth = 0.9f;
        }

        public override void Update()
        {
            position = position + velocity;
            // Spins 0.01 radians per update, a full turn in about 628 updates.
            rotation += 0.01f;

            if ( position.X < -100 )
                Alive = false;
     
            foreach ( Fish NextFish in GamePtr.ObjManager.PlayerList )
            {
                if ( NextFish.Alive )
                {
                    Vector2 Distance = NextFish.position - position;
                    // A touch happens when the center distance is below the summed radii; for
                    // example, a fish of radius 20 collects it from under 36 pixels.
                    if ( Distance.Length() < radius + NextFish.radius )
                    {
                        NextFish.EndPower();
                        switch ( PowerType )
                        {
                            case 1:
                                NextFish.BigFish();
                                break;
                            case 2:
                                NextFish.Spikes();
                                break;
                            case 3:
                                NextFish.TimeBomb();
                                break;
                            case 4:
                                NextFish.RemoveStars();
                                break;
                        }
                        Alive = false;
                    }
                }
            }
        }
    }
}
