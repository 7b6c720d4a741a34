/*
 * Builds scrolling background pieces, either looping terrain tiles or one-off props. The
 * constructor picks a texture from the continuous flag and the swim scale. It stores that scale in
 * radius so BackgroundManager scrolls the piece at that fraction of swim speed. In Update, once a
 * looping tile's left edge reaches the screen's left side, a copy is queued one viewport width
 * further right through BackgroundManager.AddObject. The piece then dies after moving a full
 * sprite width past the left edge.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FishRacer
{
    class BackGround : GameObject
    {
        Game1 GamePtr;
        float SwimScale;
        /// <summary>
        /// Set once the edge is reached, so each tile spawns at most one successor and only then
        /// starts checking whether it has left the screen.
        /// </summary>
        bool ReachedEdge;
        /// <summary>
        /// True for looping terrain layers that spawn successors; false for props, which pass by
        /// once.
        /// </summary>
        bool Continuous;

        public BackGround( Game1 gamePtr, Vector2 SetPos, float swimScale, float depth, bool continuous )
        {
            Continuous = continuous;
            GamePtr = gamePtr;
            SwimScale = swimScale;
            Depth = depth;

            ReachedEdge = false;
            rotation = 0.0f;
            position = SetPos;

            // Looping tiles pick a layer by scale: above 0.75 takes layer-1 textures, above 0.5
            // the layer-2 switch, otherwise layer-3 textures. The manager's scales 1, 0.75 and 0.5
            // therefore select them in that order.
            if ( Continuous )
            {
                if ( SwimScale > 0.5f )
                {
                    if ( SwimScale > 0.75f )
                    {
                        switch ( GamePtr.rand.Next( 2 ) )
                        {
                            case 0:
                                sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\land-layer-1--01" );
                                break;
                            case 1:
                                sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\land-layer-1--02" );
                                break;
                            case 2:
                                sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\land-layer-1--03" );
                                break;
                        }
                    }

                    else
                    {
                        switch ( GamePtr.rand.Next( 2 ) )
                        {
                            case 0:
                                sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\land-layer-2--01" );
                                break;
                            case 1:
                                sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\land-layer-2--02" );
                                break;
                            case 2:
                                sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\land-layer-3--03" );
                                break;
                        }
                    }
                }
                else
                {
                    switch ( GamePtr.rand.Next( 2 ) )
                    {
                        case 0:
                            sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\land-layer-3--01" );
                            break;
                        case 1:
                            sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\land-layer-3--02" );
                            break;
                        case 2:
                            sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\land-layer-3--03" );
                            break;
                    }
                }
                
            }
            else
            {
                // Props take one of four textures with equal chance.
                switch ( GamePtr.rand.Next( 4 ) )
                {
                    case 0:
                        sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\seaweed" );
                        break;

                    case 1:
                        sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\ruin" );
                        break;

                    case 2:
                        sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\sponge" );
                        break;

                    case 3:
                        sprite = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\coral_01" );
                        break;
                }
            }

            // The manager draws with this as the origin, so position is the piece's midpoint on
            // screen.
            center = new Vector2( sprite.Width / 2, sprite.Height / 2 );
            velocity = Vector2.Zero;
            Alive = true;
            // radius holds the scroll fraction, not a collision size: BackgroundManager adds
            // SwimSpeed * radius to position on each update outside states 'M' and 'I'.
            radius = SwimScale;
            SpriteScale = 1.0f;
        }

        /// <summary>
        /// velocity stays zero after construction, so the movement comes from the manager's scroll
        /// step.
        /// </summary>
        public override void Update()
        {
            //Move
            position = position + velocity;

            
            if(!ReachedEdge)
            {
                //Hit EDGE add another sprite
                if ( position.X <= center.X )
                {
                    Vector2 NewPos = position;
                    // Example: with a 1280-wide viewport and a center.X of 640, a tile at X 636
                    // triggers and its copy goes to X 1916 with the same scale and depth, so the
                    // copy draws from the same layer.
                    NewPos.X += GamePtr.viewportRect.Width;
                    if ( Continuous )
                        GamePtr.BackGndManager.AddObject( new BackGround( GamePtr, NewPos, SwimScale, Depth, Continuous ) );
                    ReachedEdge = true;
                }
            }
            else
            {
                //dead
                if ( position.X < -sprite.Width )
                {
                    Alive = false;
                }
            }
        }
    }
}
