/*
 * Runs the scrolling world of a fish racing game. It owns the roster of eight fish and a linked
 * list of world objects. Each frame it moves those objects left by a slowly growing swim speed and
 * spawns obstacles, starfish, powerups and bubbles past the right edge. It then draws everything,
 * with overlays stacked on each fish. The constructor only builds the lists, so Init must run
 * before Update, Draw or AddObject, because Init loads every texture, creates the fish and creates
 * the NewObjects queue. Objects handed to AddObject wait in NewObjects until Update has finished
 * its update loops, and dead objects are pruned at the end of each Update. On Xbox, Draw also
 * checks gamepad connections and sets the game's pause flag every frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FishRacer
{
    /// <summary>
    /// Its state is shared between Update, Draw, Reset and SpawnObject: the swim speed, the spawn
    /// counters and the two object lists.
    /// </summary>
    public class ObjectManager
    {
        /// <summary>
        /// Fishes
        /// </summary>
        public List<Fish> PlayerList;
        /// <summary>
        /// Source of Content, rand, viewportRect, titlesafeRect, GameState, IsXbox and the
        /// PauseGame flag used throughout.
        /// </summary>
        private Game1 GamePtr;

        /// <summary>
        /// ObjectManager-Global Behavior
        /// </summary>
        public LinkedList<GameObject> ObjectList;
        /// <summary>
        /// Holds objects queued by AddObject until Update moves them into ObjectList. It is created
        /// in Init, not in the constructor, so AddObject before Init throws NullReferenceException.
        /// </summary>
        private LinkedList<GameObject> NewObjects;
        /// <summary>
        /// Origin passed to SpriteBatch for the bomb countdown sprites in place of the fish's own
        /// origin.
        /// </summary>
        private Vector2 BombTimeCenter;
        private Texture2D BombTime3;
        private Texture2D BombTime2;
        private Texture2D BombTime1;
        private Texture2D Stars1;
        private Texture2D Stars2;
        private Texture2D Stars3;
        private Texture2D Stars4;
        private Texture2D Stars5;
        private Texture2D SpikesFront;
        private Texture2D SpikesBack;
        /// <summary>
        /// Drawn over everything at depth 1.0 whenever Draw finds a lost controller this frame.
        /// </summary>
        private GameObject DisconnectMessage;

        // Object Sprites
        private Texture2D[] ObjectSprites;
        private Texture2D[] SeaHorseSprites;
        private Texture2D[] SeaWeed1Sprites;
        private Texture2D[] GhostSprites;
        private Texture2D[] JellyfishSprites;
        public Texture2D[] PowerupSprites;
        /// <summary>
        /// Scroll velocity added to every world object each Update. X starts at -2, grows more
        /// negative during play until about -10, and Reset puts it back to -2. Y stays 0.
        /// </summary>
        public Vector2 SwimSpeed;
        /// <summary>
        /// Scroll distance left before the next spawn round. It shrinks by the speed each playing
        /// frame and is topped up when it goes negative.
        /// </summary>
        private float SwimDist;
        /// <summary>
        /// Frames left before another boat or ship may spawn. It counts down every Update, even
        /// outside play.
        /// </summary>
        private int LargeObjectTimer;
        /// <summary>
        /// Incremented by SpawnObject for each obstacle it adds, decremented when a radius-0 object
        /// is pruned, zeroed by Reset. It biases the obstacle spawn roll.
        /// </summary>
        private int ObstacleCount;

        /// <summary>
        /// Sets up only the lists and the starting speed. No content is loaded here, so Init must
        /// follow.
        /// </summary>
        public ObjectManager(Game1 gamePtr)
        {
            PlayerList = new List<Fish>();
            ObjectList = new LinkedList<GameObject>();
            GamePtr = gamePtr;

            SwimSpeed = new Vector2(-2.0f, 0.0f);
            SwimDist = 0.0f;
        }

        /// <summary>
        /// Loads every texture, then builds the eight fish in a fixed order and lays them out
        /// through Reset. PlayerList is not cleared first, so calling Init again would append eight
        /// more fish.
        /// </summary>
        public void Init()
        {
            // NewObjects is created here, so nothing can be queued before Init.
            NewObjects = new LinkedList<GameObject>();
            ObstacleCount = 0;
            LargeObjectTimer = 0;
            SpikesFront = GamePtr.Content.Load<Texture2D>(@"Sprites\spikes_infront_of_fish");
            SpikesBack = GamePtr.Content.Load<Texture2D>(@"Sprites\spikes_behind_fish");
            BombTime1 = GamePtr.Content.Load<Texture2D>(@"Sprites\BombTime_1");
            BombTime2 = GamePtr.Content.Load<Texture2D>(@"Sprites\BombTime_2");
            BombTime3 = GamePtr.Content.Load<Texture2D>(@"Sprites\BombTime_3");
            Stars1 = GamePtr.Content.Load<Texture2D>(@"Sprites\Fish\starfish-attatch_1");
            Stars2 = GamePtr.Content.Load<Texture2D>(@"Sprites\Fish\starfish-attatch_2");
            Stars3 = GamePtr.Content.Load<Texture2D>(@"Sprites\Fish\starfish-attatch_3");
            Stars4 = GamePtr.Content.Load<Texture2D>(@"Sprites\Fish\starfish-attatch_4");
            Stars5 = GamePtr.Content.Load<Texture2D>(@"Sprites\Fish\starfish-attatch_5");
            BombTimeCenter = new Vector2(64.0f, 64.0f);
            DisconnectMessage = new GameObject(GamePtr.Content.Load<Texture2D>(@"Sprites\Menu\disconnect-message"));
            // Offsets the message's initial position by the title-safe centre, which puts the
            // sprite origin on the middle of the safe area.
            DisconnectMessage.position.X += GamePtr.titlesafeRect.Center.X;
            DisconnectMessage.position.Y += GamePtr.titlesafeRect.Center.Y;
            DisconnectMessage.Depth = 1.0f;

            Fish Player;
            // Player Fish Types 
            Player = new Fish(@"Sprites\Fish\ninjafish_0", GamePtr);
            PlayerList.Add(Player);
            Player = new Fish(@"Sprites\Fish\lady-fish_0", GamePtr);
            PlayerList.Add(Player);
            Player = new Fish(@"Sprites\Fish\Jasonfish_0", GamePtr);
            PlayerList.Add(Player);
            Player = new Fish(@"Sprites\Fish\flyingfish_0", GamePtr);
            PlayerList.Add(Player);
            Player = new Fish(@"Sprites\Fish\clownfish_0", GamePtr);
            PlayerList.Add(Player);
            Player = new Fish(@"Sprites\Fish\catfish_0", GamePtr);
            PlayerList.Add(Player);
            Player = new Fish(@"Sprites\Fish\piratefish_0", GamePtr);
            PlayerList.Add(Player);
            Player = new Fish(@"Sprites\Fish\babyfish_0", GamePtr);
            PlayerList.Add(Player);
            // Reset touches only the lists and the fish, so it can run before the object sprites
            // below are loaded.
            Reset();

            // The array holds exactly 20 entries, indexes 0 to 19, matching every index
            // SpawnObject uses.
            ObjectSprites = new Texture2D[20];
            ObjectSprites[0] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\boat-bottom");
            ObjectSprites[1] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\iceberg_00");
            ObjectSprites[2] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\iceberg_01");
            ObjectSprites[3] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\iceberg_02");
            ObjectSprites[4] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\sea-mine");
            ObjectSprites[5] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\lifesaver");
            ObjectSprites[6] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\satlite");
            ObjectSprites[7] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\submarine");
            ObjectSprites[8] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\Rock_02");
            ObjectSprites[9] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\coral");
            ObjectSprites[10] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\coral_02");
            ObjectSprites[11] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\Rock_00");
            ObjectSprites[12] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\Rock_01");
            ObjectSprites[13] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\anemone");
            ObjectSprites[14] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\Seaweed2");
            ObjectSprites[15] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\coral_01");
            ObjectSprites[16] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\deepseadiver");
            ObjectSprites[17] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\Giant-oyster");
            ObjectSprites[18] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\anchor");
            ObjectSprites[19] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\ship");

            PowerupSprites = new Texture2D[4];
            PowerupSprites[0] = GamePtr.Content.Load<Texture2D>(@"Sprites\Powerups\BIG-Fish");
            PowerupSprites[1] = GamePtr.Content.Load<Texture2D>(@"Sprites\Powerups\spikes");
            PowerupSprites[2] = GamePtr.Content.Load<Texture2D>(@"Sprites\Powerups\time-bomb");
            PowerupSprites[3] = GamePtr.Content.Load<Texture2D>(@"Sprites\Powerups\starfish-repelent");

            // Frame files are numbered from 1, so frame i goes to slot i-1. The counts 24 and 12
            // match the frame counts SpawnObject passes to AnimatedObject and Jellyfish.
            SeaHorseSprites = new Texture2D[24];
            for (int i = 1; i <= 24; i++)
                SeaHorseSprites[i - 1] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\Animations\Seahorse " + i.ToString());
            SeaWeed1Sprites = new Texture2D[12];
            for (int i = 1; i <= 12; i++)
                SeaWeed1Sprites[i - 1] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\Animations\Seaweed_1 " + i.ToString());
            GhostSprites = new Texture2D[24];
            for (int i = 1; i <= 24; i++)
                GhostSprites[i - 1] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\Animations\ghost " + i.ToString());
            JellyfishSprites = new Texture2D[24];
            for (int i = 1; i <= 24; i++)
                JellyfishSprites[i - 1] = GamePtr.Content.Load<Texture2D>(@"Sprites\Objects\Animations\Jellyfish " + i.ToString());

        }

        /// <summary>
        /// Called once per frame. During play it speeds up the scroll and runs spawn rounds. In
        /// every state it scrolls and updates objects and fish, merges queued objects and prunes
        /// dead ones.
        /// </summary>
        public void Update()
        {
            // This runs before the state check, so the boat/ship cooldown also expires while not
            // playing.
            if (LargeObjectTimer > 0) LargeObjectTimer--;
            // Outside state 'P' nothing spawns and the speed is frozen, but the loops below still
            // scroll existing objects.
            if (GamePtr.GameState == 'P')
            {

                // Going from -2 to -10 at 0.001 per frame takes 8000 playing frames. Because the
                // check comes before the subtraction, the value can end a hair past -10.
                if (SwimSpeed.X > -10.0f)
                    SwimSpeed.X -= 0.001f;
                // SwimDist falls faster as the speed grows, so spawn rounds come more often in
                // frames but at roughly the same spacing in scrolled pixels.
                SwimDist += SwimSpeed.X;
                if (SwimDist < 0)
                {
                    // Next(100) yields 0 to 99, so the next round is 150 to 249 pixels of
                    // scrolling away. Adding to the negative remainder keeps the leftover from
                    // being lost.
                    SwimDist += 150 + GamePtr.rand.Next(100);
                    // (int) truncates toward zero. At speed -2 the bound is 6+0, giving a roll of
                    // 1 to 6. With ObstacleCount 0 that adds -6, so a spawn happens only on the
                    // top roll. At 3 or more obstacles every round spawns. At -10 the bound is 3,
                    // and with 0 or 1 obstacles the sum stays negative, so nothing spawns.
                    if (GamePtr.rand.Next(6 + (int)(SwimSpeed.X*0.3f)) + 1 + (ObstacleCount - 3)*2 >= 0)
                    {
                        /// Out of Screen to the right
                        /// Randomizer Resulting in different Levels
                        SpawnObject();
                    }

                    int PlayerCount = 0;
                    foreach (Fish Player in PlayerList)
                    {
                        if (Player.PlayerID != 9999)
                            PlayerCount++;
                    }
                    // PlayerCount counts the fish in the race, 2 to 4; the menu fish left out
                    // carry ID 9999. With four fish, at speed -2 this is Next(12-4-1)=Next(7), and
                    // at speed -10 it is Next(12-4-5)=Next(3), so the bound stays above zero.
                    if (GamePtr.rand.Next(12 - PlayerCount + (int)(SwimSpeed.X * 0.5f)) == 0)
                    {
                        GameObject Object;
                        // Keeps making a fresh starfish at a new random height until SpaceClear
                        // finds no overlap. There is no limit on attempts.
                        do
                        {
                            Object = new Starfish(GamePtr);
                            // X is 100 px past the right edge. Y spans Top+25 to Top+Height-26, a
                            // band 25 px inside the title-safe top and bottom.
                            Object.position = new Vector2(GamePtr.viewportRect.Right + 100, GamePtr.rand.Next(GamePtr.titlesafeRect.Height - 50) + GamePtr.titlesafeRect.Top + 25);
                        } while (!SpaceClear(Object));

                        // Added straight to ObjectList because nothing is enumerating it at this
                        // point. Starfish do not change ObstacleCount.
                        ObjectList.AddFirst(Object);
                    }
                    // A 1 in 10 chance per spawn round, rolled independently of the starfish
                    // chance, so both can appear in one round.
                    if (GamePtr.rand.Next(10) == 0)
                    {
                        GameObject Object;
                        do
                        {
                            Object = new Powerup(GamePtr);
                            // Uses the same X and vertical band as starfish, and the same retry
                            // loop against SpaceClear.
                            Object.position = new Vector2(GamePtr.viewportRect.Right + 100, GamePtr.rand.Next(GamePtr.titlesafeRect.Height - 50) + 25 + GamePtr.titlesafeRect.Top);

                        } while (!SpaceClear(Object));
                        ObjectList.AddFirst(Object);
                    }
                }

                // A 1 in 500 chance per playing frame. The bubble goes through AddObject, so it
                // joins ObjectList in this same Update after the loops below.
                if (GamePtr.rand.Next(500) == 0)
                {
                    // Starts at a random X, 50 px below the viewport. Each velocity component is
                    // Next(80)*0.1-4, which ranges from -4.0 to 3.9.
                    AddObject(new Bubble(GamePtr,
                        new Vector2(GamePtr.rand.Next(GamePtr.viewportRect.Width), GamePtr.viewportRect.Height + 50),
                        new Vector2(GamePtr.rand.Next(80) * 0.1f - 4.0f, GamePtr.rand.Next(80) * 0.1f - 4.0f)));
                }

            }

            // Objects are scrolled before their own Update, so their velocity adds on top of the
            // swim speed. Fish are not scrolled here.
            foreach (GameObject Object in ObjectList)
            {
                Object.position += SwimSpeed;
                Object.Update();
            }
            // Fish update after every object has moved for this frame.
            foreach (Fish Player in PlayerList)
            {
                Player.Update();
            }
            // Queued objects were neither scrolled nor updated this frame; they start moving next
            // Update. Looping AddFirst over a list built with AddFirst restores the order in which
            // they were queued.
            foreach (GameObject Object in NewObjects)
            {
                ObjectList.AddFirst(Object);
            }
            // Clearing the queue stops the same objects from being added again next frame.
            NewObjects.Clear();

            /// Remove Dead Objects from ObjectList
            LinkedListNode<GameObject> Node = ObjectList.First;
            // This walks the nodes by hand because removing inside a foreach over ObjectList would
            // throw.
            while (Node != null)
            {
                if (!Node.Value.Alive)
                {
                    LinkedListNode<GameObject> Temp = Node;
                    // The pointer moves to the next node before the removal, since a removed node
                    // no longer links to its neighbour.
                    Node = Node.Next;
                    // Only obstacles, the objects with radius 0, count against ObstacleCount, as
                    // SpawnObject counts each obstacle it adds; starfish, powerups and bubbles
                    // have a nonzero radius.
                    if (Temp.Value.radius == 0)
                        ObstacleCount--;
                    ObjectList.Remove(Temp);
                }
                else
                    Node = Node.Next;
            }

        }

        /// <summary>
        /// Draws the world objects, then each fish with its starfish, power and death overlays. On
        /// Xbox it also tracks controller loss, so it changes game state as well as drawing.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Objects
            foreach (GameObject Object in ObjectList)
            {
                // The origin is Object.center, so position marks the sprite's centre. SpaceClear
                // relies on the same centre-based placement.
                spriteBatch.Draw(Object.sprite, Object.position, null, Color.White, Object.rotation, Object.center, Object.SpriteScale, SpriteEffects.None, Object.Depth);
            }


            // Player
            bool PauseForDisconnect = true;
            // PauseForDisconnect starts true each frame and is cleared by any fish whose
            // controller is lost.
            foreach (Fish Player in PlayerList)
            {

                // Starfish
                switch (Player.Starfish)
                {
                    // Starfish 1 to 5 picks one stacked overlay, and any other value draws none.
                    // Overlays are drawn even for dead fish, just in front of the fish's depth.
                    case 1:
                        spriteBatch.Draw(Stars1, Player.position, null, Color.White, Player.rotation, Player.center, Player.SpriteScale, SpriteEffects.None, Player.Depth + 0.001f);
                        break;
                    case 2:
                        spriteBatch.Draw(Stars2, Player.position, null, Color.White, Player.rotation, Player.center, Player.SpriteScale, SpriteEffects.None, Player.Depth + 0.001f);
                        break;
                    case 3:
                        spriteBatch.Draw(Stars3, Player.position, null, Color.White, Player.rotation, Player.center, Player.SpriteScale, SpriteEffects.None, Player.Depth + 0.001f);
                        break;
                    case 4:
                        spriteBatch.Draw(Stars4, Player.position, null, Color.White, Player.rotation, Player.center, Player.SpriteScale, SpriteEffects.None, Player.Depth + 0.001f);
                        break;
                    case 5:
                        spriteBatch.Draw(Stars5, Player.position, null, Color.White, Player.rotation, Player.center, Player.SpriteScale, SpriteEffects.None, Player.Depth + 0.001f);
                        break;
                }
                if (Player.Alive)
                {
                    spriteBatch.Draw(Player.sprite, Player.position, null, Color.White, Player.rotation, Player.center, Player.SpriteScale, SpriteEffects.None, Player.Depth);

                    // The front spike layer sits 0.01 above the fish and the back layer 0.01
                    // below, sandwiching it. Both are drawn 0.05 smaller than the fish.
                    if (Player.PowerType == 2)
                    {
                        spriteBatch.Draw(SpikesFront, Player.position, null, Color.White, Player.rotation, Player.center, Player.SpriteScale - 0.05f, SpriteEffects.None, Player.Depth + 0.01f);
                        spriteBatch.Draw(SpikesBack, Player.position, null, Color.White, Player.rotation, Player.center, Player.SpriteScale - 0.05f, SpriteEffects.None, Player.Depth - 0.01f);
                    }
                    else if (Player.PowerType == 3)
                    {
                        // With the timer at 150 the frame is BombTime3, at 90 it is BombTime2, and
                        // at 60 or below it is BombTime1. The countdown uses a fixed scale of 0.5,
                        // not the fish's scale.
                        if (Player.PowerTimer > 2.0f * 60)
                            spriteBatch.Draw(BombTime3, Player.position, null, Color.White, Player.rotation, BombTimeCenter, 0.5f, SpriteEffects.None, Player.Depth + 0.01f);
                        else if (Player.PowerTimer > 1.0f * 60)
                            spriteBatch.Draw(BombTime2, Player.position, null, Color.White, Player.rotation, BombTimeCenter, 0.5f, SpriteEffects.None, Player.Depth + 0.01f);
                        else
                            spriteBatch.Draw(BombTime1, Player.position, null, Color.White, Player.rotation, BombTimeCenter, 0.5f, SpriteEffects.None, Player.Depth + 0.01f);
                    }

                    // Controller checks run only on Xbox, so elsewhere PauseForDisconnect stays
                    // true and PauseGame ends each Draw as false.
                    if (GamePtr.IsXbox)
                    {
                        if (!Player.LostController)
                        {
                            // Only IDs 0 to 3 map to a gamepad. Menu fish with 9999 never reach
                            // GetPlayerIndex.
                            if (Player.PlayerID < 4)
                            {
                                PlayerIndex index = GamePtr.GetPlayerIndex(Player.PlayerID);
                                // On the first disconnected frame the fish is marked lost and the
                                // pause is raised.
                                if (!(GamePad.GetState(index).IsConnected))
                                {
                                    GamePtr.PauseGame = true;
                                    Player.LostController = true;
                                    PauseForDisconnect = false;
                                }
                            }
                        }
                        else
                        {
                            // A lost fish keeps the pause for this whole frame even if it
                            // reconnects just below. The pause lifts on the next Draw, once
                            // LostController is false.
                            PauseForDisconnect = false;
                            if (Player.PlayerID < 4)
                            {
                                PlayerIndex index = GamePtr.GetPlayerIndex(Player.PlayerID);
                                if (GamePad.GetState(index).IsConnected)
                                {
                                    // They reconnected, set to false now since their controller is connected again
                                    Player.LostController = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Dead race fish are drawn upside down. Dead menu fish are not drawn.
                    if (Player.PlayerID != 9999)// the main menu fish fake player ID
                        spriteBatch.Draw(Player.sprite, Player.position, null, Color.White, Player.rotation, Player.center, Player.SpriteScale, SpriteEffects.FlipVertically, Player.Depth);
                }

            }
            // PauseGame is overwritten on every Draw: true only if some alive fish had a lost
            // controller this frame, otherwise false, whatever else set it.
            GamePtr.PauseGame = !PauseForDisconnect;
            if (!PauseForDisconnect)
                spriteBatch.Draw(DisconnectMessage.sprite, DisconnectMessage.position, null, Color.White, DisconnectMessage.rotation, DisconnectMessage.center, DisconnectMessage.SpriteScale, SpriteEffects.None, DisconnectMessage.Depth);
        }

        /// <summary>
        /// Clears the world, restores the starting speed and returns all fish to the menu layout as
        /// menu fish. It leaves SwimDist, LargeObjectTimer and NewObjects untouched, so queued
        /// objects still arrive on the next Update.
        /// </summary>
        public void Reset()
        {
            ObjectList.Clear();
            SwimSpeed.X = -2.0f;
            ObstacleCount = 0;
            // Players
            Vector2 FishPos = new Vector2(700.0f, GamePtr.titlesafeRect.Center.Y*0.75f);
            foreach (Fish Player in PlayerList)
            {
                Player.Alive = true;
                // EndPower runs before the other fields are reset, so any power effect it touches
                // is cleared too.
                Player.EndPower();
                // 9999 is the menu marker that Update's player count and Draw's controller and
                // death checks test for.
                Player.PlayerID = 9999;
                // The spot is stored as both the current position and MenuPos.
                Player.position = Player.MenuPos = FishPos;
                Player.velocity = Vector2.Zero;
                Player.Depth = 0.9f;
                Player.Starfish = 0;
                Player.LostController = false;
                // The first four fish sit at X 700, 500, 300 and 100 on the row at 0.75 of the
                // centre height. The step to -100 drops below 100 and wraps to 700 on the 1.35
                // row, where the last four fish sit at the same X values.
                FishPos.X -= 200;
                if (FishPos.X < 100)
                    FishPos = new Vector2(700.0f, GamePtr.titlesafeRect.Center.Y * 1.35f);
                
            }
        }

        /// <summary>
        /// Picks one of three groups with equal odds: surface objects, midwater objects and seabed
        /// objects. It places the pick 200 px past the right edge (the ship 500 px) and adds it
        /// only if SpaceClear passes. Otherwise the object is dropped with no retry.
        /// </summary>
        public void SpawnObject()
        {

            GameObject Object1 = null;
            switch (GamePtr.rand.Next(3))
            {
                case 0:
                    switch (GamePtr.rand.Next(4))
                    {
                        case 0:
                            /// Mega Boat
                            if (LargeObjectTimer == 0)
                            {
                                // 600 frames must pass before another boat or ship can spawn.
                                // Update counts the timer down.
                                LargeObjectTimer = 600;
                                Object1 = new GameObject(ObjectSprites[0]);
                                // Y equal to center.Y puts the sprite's top edge on y=0. The
                                // iceberg cases lift it 100 or 50 px above the top.
                                Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, Object1.center.Y);
                            }
                            break;
                        case 1:
                            // Iceberg
                            Object1 = new GameObject(ObjectSprites[1]);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, Object1.center.Y - 100);
                            break;
                        case 2:
                            // Iceberg
                            Object1 = new GameObject(ObjectSprites[2]);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, Object1.center.Y);
                            break;
                        case 3:
                            // Iceberg
                            Object1 = new GameObject(ObjectSprites[3]);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, Object1.center.Y - 50);
                            break;
                    }
                    break;
                case 1:
                    // At speed -2 the bound is 4+1=5, so only roll 4 reaches the default hazards.
                    // At -10 it is 4+5=9, so rolls 4 to 8 do, which means more hazards as the race
                    // speeds up.
                    switch (GamePtr.rand.Next(4 - (int)(SwimSpeed.X * 0.5f)))
                    {
                        case 0:
                            Object1 = new Barrel(GamePtr);
                            // Next(Height-100)+50 gives a Y from 50 to Height-51.
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.rand.Next(GamePtr.viewportRect.Height - 100) + 50);
                            break;
                        case 1:
                            // Seahorse
                            Object1 = new AnimatedObject(GamePtr, SeaHorseSprites, 24);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.rand.Next(GamePtr.viewportRect.Height - 100) + 50);
                            // Roll ranges from 0 to 6.282 radians, close to a full circle, so the
                            // drift goes in a random direction at 0.5 px per frame. Roll is
                            // declared here and reused in case 3, because all switch sections
                            // share one scope.
                            float Roll = GamePtr.rand.Next(6283) * 0.001f;
                            Object1.velocity = new Vector2((float)Math.Cos(Roll), (float)Math.Sin(Roll)) * 0.5f;
                            break;
                        case 2:
                            // Jellyfish
                            Object1 = new Jellyfish(GamePtr, JellyfishSprites, 24);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.rand.Next(GamePtr.viewportRect.Height - 100) + 50);
                            break;
                        case 3:
                            // Seaweed
                            Object1 = new AnimatedObject(GamePtr, SeaWeed1Sprites, 12);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.rand.Next(GamePtr.viewportRect.Height - 100) + 50);
                            Roll = GamePtr.rand.Next(6283) * 0.001f;
                            // Seaweed drifts at half the seahorse speed and is turned a quarter
                            // circle.
                            Object1.velocity = new Vector2((float)Math.Cos(Roll), (float)Math.Sin(Roll)) * 0.25f;
                            Object1.rotation = (float)Math.PI/2.0f;
                            break;
                        default:
                            switch (GamePtr.rand.Next(5))
                            {
                                case 0:
                                    Object1 = new GameObject(ObjectSprites[4]);
                                    // Sea-Mine
                                    Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.rand.Next(GamePtr.viewportRect.Height - 100) + 50);
                                    break;
                                case 1:
                                    // Ghost
                                    Object1 = new AnimatedObject(GamePtr, GhostSprites, 24);
                                    // The ghost starts near the bottom, between 50 and 149 px
                                    // short of 50 px below it minus its half height. It rises at
                                    // 1.0 to 1.7 px per frame.
                                    Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom + 50 - (Object1.center.Y + GamePtr.rand.Next(100)));
                                    Object1.velocity.Y = -1.0f - GamePtr.rand.Next(8) * 0.1f;
                                    break;
                                case 2:
                                    // lifesaver
                                    Object1 = new GameObject(ObjectSprites[5]);
                                    // Y is center.Y plus -49 to 50, near the top. The lifesaver
                                    // sinks at 1.0 to 1.45 px per frame.
                                    Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, Object1.center.Y + (50 - GamePtr.rand.Next(100)));
                                    Object1.velocity.Y = 1.0f + GamePtr.rand.Next(10) * 0.05f;
                                    break;
                                case 3:
                                    // satlite
                                    Object1 = new BubbleSpawn(GamePtr, ObjectSprites[6], 15, 15.0f);
                                    // Y ranges from -249 to -150, fully above the screen. It falls
                                    // at 3.0 to 4.9 px per frame while spinning.
                                    Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, -200 + (50 - GamePtr.rand.Next(100)));
                                    Object1.velocity.Y = 3.0f + GamePtr.rand.Next(20) * 0.1f;
                                    Object1.spin = -0.025f;
                                    break;
                                case 4:
                                    // Submarine
                                    Object1 = new GameObject(ObjectSprites[7]);
                                    Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.rand.Next(GamePtr.viewportRect.Height - 100) + 50);
                                    // The submarine's own speed of -1 to -1.45 adds to the scroll,
                                    // so it overtakes the scenery.
                                    Object1.velocity.X = -1f - GamePtr.rand.Next(10) * 0.05f;
                                    break;
                            }
                            break;
                    }
                    break;
                case 2:
                    // The default branch needs (int)(SwimSpeed.X*0.5) of -2 or less. At -2 the
                    // bound is 8 and rolls only cover cases 0 to 7, so the diver, oyster, anchor
                    // and ship appear only once the speed reaches -4.
                    switch (GamePtr.rand.Next(7 - (int)(SwimSpeed.X * 0.5f)))
                    {
                        case 0:
                            Object1 = new GameObject(ObjectSprites[8]);
                            // The sprite's bottom edge sits 25 px above the viewport bottom. The
                            // anchor and ship below sit flush with it.
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y + 25));
                            break;
                        case 1:
                            Object1 = new GameObject(ObjectSprites[9]);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y+25));
                            break;
                        case 2:
                            Object1 = new GameObject(ObjectSprites[10]);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y+25));
                            break;
                        case 3:
                            Object1 = new GameObject(ObjectSprites[11]);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y+25));
                            break;
                        case 4:
                            Object1 = new GameObject(ObjectSprites[12]);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y + 25));
                            break;
                        case 5:
                            Object1 = new GameObject(ObjectSprites[13]);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y + 25));
                            break;
                        case 6:
                            Object1 = new GameObject(ObjectSprites[14]);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y + 25));
                            break;
                        case 7:
                            Object1 = new GameObject(ObjectSprites[15]);
                            Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y + 25));
                            break;
                        default:
                            switch (GamePtr.rand.Next(4))
                            {
                                    
                                case 0:
                                    // Diver
                                    Object1 = new BubbleSpawn(GamePtr, ObjectSprites[16], 120, 1.0f);
                                    Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y + 25));
                                    break;
                                case 1:
                                    // Giant Oyster
                                    Object1 = new BubbleSpawn(GamePtr, ObjectSprites[17], 60, 5.0f);
                                    Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y+25));
                                    break;
                                case 2:
                                    // Anchor
                                    Object1 = new GameObject(ObjectSprites[18]);
                                    Object1.position = new Vector2(GamePtr.viewportRect.Right + 200, GamePtr.viewportRect.Bottom - (Object1.center.Y));
                                    break;
                                case 3:
                                    // Ship
                                    if (LargeObjectTimer == 0)
                                    {
                                        LargeObjectTimer = 600;
                                        Object1 = new GameObject(ObjectSprites[19]);
                                        Object1.position = new Vector2(GamePtr.viewportRect.Right + 500, GamePtr.viewportRect.Bottom - (Object1.center.Y));
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
            }

            // Object1 stays null only when a boat or ship was blocked by the cooldown.
            if (Object1 != null)
            {

                // A pick that overlaps an existing object is discarded, and ObstacleCount only
                // grows for objects actually added.
                if (SpaceClear(Object1))
                {
                    ObjectList.AddFirst(Object1);
                    ObstacleCount++;
                }
            }
        }

        /// <summary>
        /// Tests the candidate against every object in ObjectList as axis-aligned boxes, using each
        /// centre as the half-width and half-height. It returns true on an empty list and ignores
        /// NewObjects and the fish.
        /// </summary>
        private bool SpaceClear(GameObject Object1)
        {
            foreach (GameObject Object2 in ObjectList)
            {
                // The four strict comparisons need overlap on both axes, so boxes that only touch
                // count as clear. For example, spans 950–1050 and 1040–1120 overlap on X, and the
                // Y tests then decide.
                if (Object1.position.X - Object1.center.X < Object2.position.X + Object2.center.X)
                {
                    if (Object1.position.Y - Object1.center.Y < Object2.position.Y + Object2.center.Y)
                    {
                        if (Object1.position.X + Object1.center.X > Object2.position.X - Object2.center.X)
                        {
                            if (Object1.position.Y + Object1.center.Y > Object2.position.Y - Object2.center.Y)
                            {
                                // Collision
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Queues the object instead of adding it to ObjectList, so the list is not changed while
        /// Update enumerates it. Update moves it in after the object and fish loops.
        /// </summary>
        public void AddObject(GameObject Newobject)
        {
            NewObjects.AddFirst(Newobject);
        }
    }


}
