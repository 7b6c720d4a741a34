/*
 * Owns every background piece plus the menu, instructions and final backdrop textures. Init seeds
 * three looping terrain layers at the viewport center. Each Update may spawn a prop while
 * GameState is 'P', then scrolls and updates each piece, removes dead pieces and merges pieces
 * queued through AddObject. Scrolling uses the object manager's SwimSpeed times the piece's
 * radius, and is skipped in states 'M' and 'I'. Draw submits the screen for the current state,
 * every piece at its own depth, and the final backdrop.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FishRacer
{
    public class BackgroundManager
    {
        /// <summary>
        /// Live pieces, scrolled, updated and drawn each frame.
        /// </summary>
        LinkedList<GameObject> BackgroundList; 
        /// <summary>
        /// Pieces queued while BackgroundList is being enumerated; they are merged at the end of
        /// Update.
        /// </summary>
        LinkedList<GameObject> NewObjectList;
        Game1 GamePtr;

        /// <summary>
        /// Cooldown in updates after a prop spawns; no prop can appear while it is above zero.
        /// </summary>
        int DebrisTimer;

        Texture2D MainMenu;

        Texture2D InstructionsScreen;

        Texture2D FinalBackground;

        public BackgroundManager( Game1 gamePtr)
        {
            BackgroundList = new LinkedList<GameObject>();
            NewObjectList = new LinkedList<GameObject>();
            GamePtr = gamePtr;
        }

        /// <summary>
        /// Needs GamePtr's rand, Content and viewportRect ready, since the tiles read the viewport
        /// and load textures; calling it again adds another set of three layers.
        /// </summary>
        public void Init()
        {
            DebrisTimer = 0;
            Vector2 SetPos;
            SetPos.X = GamePtr.viewportRect.Center.X;
            SetPos.Y = GamePtr.viewportRect.Center.Y;
            
            // Scales 1, 0.75 and 0.5 give layers 1, 2 and 3 at depths 0.15, 0.125 and 0.1.
            GameObject NewObj = new BackGround( GamePtr, SetPos, 1f, 0.15f, true );
            BackgroundList.AddFirst( NewObj );
            NewObj = new BackGround( GamePtr, SetPos, 0.75f, 0.125f, true );
            BackgroundList.AddFirst( NewObj );
            NewObj = new BackGround( GamePtr, SetPos, 0.5f, 0.1f, true );
            BackgroundList.AddFirst( NewObj );
            MainMenu = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\start-screen" );
            InstructionsScreen = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\instruction-screen" );
            FinalBackground = GamePtr.Content.Load<Texture2D>( @"Sprites\BackgroundSprites\final-BG" );
        }

        public void Update()
        {
            if ( GamePtr.GameState == 'P' )
            {
                if ( DebrisTimer == 0 )
                {
                    // With the cooldown at zero, each update has a 1-in-1000 chance of spawning a
                    // prop; a spawn then blocks new props for 600 updates.
                    if ( GamePtr.rand.Next( 1000 ) == 0 )
                    {
                        GameObject NewObj = new BackGround ( GamePtr, Vector2.Zero, 0.5f, 0.11f, false );
                        // Example: bottom 720, center.Y 40 and a roll of 20 give Y = 720 - 110 =
                        // 610, putting the sprite's bottom edge at 650; that edge always lands 50
                        // to 99 pixels above the screen bottom.
                        NewObj.position.Y = GamePtr.viewportRect.Bottom - ( NewObj.center.Y + 50 + GamePtr.rand.Next( 50 ) );
                        // Starts two viewport widths to the right, off screen, and scrolls at half
                        // swim speed because its radius is 0.5.
                        NewObj.position.X = GamePtr.viewportRect.Width * 2;
                        // Safe to add directly, since the list is not being enumerated at this
                        // point.
                        BackgroundList.AddFirst( NewObj );
                        DebrisTimer = 600;
                    }
                }
                else
                    DebrisTimer--;
            }

            Vector2 ScrollSpeed = GamePtr.ObjManager.SwimSpeed;

            foreach (GameObject NextObj in BackgroundList)
            {
                // Move background at fractional speed of player swim speed
                if ( GamePtr.GameState != 'M' && GamePtr.GameState != 'I' )
                    NextObj.position += ScrollSpeed * NextObj.radius;
                NextObj.Update();
            }

            //subroutine to clean up dead
            LinkedListNode<GameObject> FirstObj = BackgroundList.First;
            // Advance to the next node before removing the current one, because a removed
            // LinkedListNode no longer links to its neighbours.
            while ( FirstObj != null)
            {
                if ( !FirstObj.Value.Alive )
                {
                    LinkedListNode<GameObject> Temp = FirstObj;
                    FirstObj = FirstObj.Next;
                    BackgroundList.Remove( Temp );
                }
                else
                    FirstObj = FirstObj.Next;
            }

            // Tiles queued by BackGround.Update land here, since adding them during the foreach
            // above would throw InvalidOperationException; they get their first update on the next
            // call.
            if ( NewObjectList.Count > 0 )
            {
                foreach ( GameObject NextObj in NewObjectList )
                    BackgroundList.AddFirst( NextObj );
                NewObjectList.Clear();
            }
        }


        public void Draw( SpriteBatch spriteBatch )
        {
            // Text Layer
            if ( GamePtr.GameState == 'M' )
            {
                spriteBatch.Draw( MainMenu, Vector2.Zero, null,
                    Color.White, //sprite tint to draw
                    0, //Rotation orientation
                    Vector2.Zero, //center of sprite,
                    1, //Scale
                    SpriteEffects.None, //Does it need to be reflected?
                    0.51f ); //Depth

                // Holding Y on any of the four gamepads also draws the instructions screen, at
                // depth 1 instead of the menu's 0.51.
                if ( GamePad.GetState( PlayerIndex.One ).Buttons.Y == ButtonState.Pressed ||
                     GamePad.GetState( PlayerIndex.Two ).Buttons.Y == ButtonState.Pressed ||
                     GamePad.GetState( PlayerIndex.Three ).Buttons.Y == ButtonState.Pressed ||
                     GamePad.GetState( PlayerIndex.Four ).Buttons.Y == ButtonState.Pressed )
                {
                    spriteBatch.Draw( InstructionsScreen, Vector2.Zero, null,
                    Color.White, //sprite tint to draw
                    0, //Rotation orientation
                    Vector2.Zero, //center of sprite,
                    1, //Scale
                    SpriteEffects.None, //Does it need to be reflected?
                    1 ); //Depth
                }
            }

            if ( GamePtr.GameState == 'I' )
                spriteBatch.Draw( InstructionsScreen, Vector2.Zero, null,
                Color.White, //sprite tint to draw
                0, //Rotation orientation
                Vector2.Zero, //center of sprite,
                1, //Scale
                SpriteEffects.None, //Does it need to be reflected?
                0.51f ); //Depth

            // Each piece uses its center as origin and its own Depth, so the layer order comes
            // from the Depth values.
            foreach ( GameObject NextObj in BackgroundList )
            {
                spriteBatch.Draw( NextObj.sprite, NextObj.position, null,
                Color.White, //sprite tint to draw
                NextObj.rotation, //Rotation orientation
                NextObj.center, //center of sprite,
                NextObj.SpriteScale, //Scale
                SpriteEffects.None, //Does it need to be reflected?
                NextObj.Depth ); //Depth
            }

            //Draw beginning and end back ground
            spriteBatch.Draw( FinalBackground, Vector2.Zero, null,
                Color.White, //sprite tint to draw
                0, //Rotation orientation
                Vector2.Zero, //center of sprite,
                1, //spritescale
                SpriteEffects.None, //Does it need to be reflected?
                0.01f ); //Depth

        }

        /// <summary>
        /// Queues instead of inserting, so pieces can call it from their own Update while
        /// BackgroundList is being enumerated.
        /// </summary>
        public void AddObject( GameObject NewObject )
        {
            NewObjectList.AddFirst( NewObject );
        }
    }
}
