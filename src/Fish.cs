/*
 * Simulates one racing fish, driven either by a gamepad (PlayerID below 4) or by a simple steering
 * AI, and gives it animation, powerups and rumble. Each tick, Update turns input into velocity,
 * applies drag and moves the fish, runs the power timer, and resolves collisions: against other
 * fish by circle overlap, and against radius-0 objects by sampling texels of their sprites. It
 * then keeps the fish inside the title-safe rectangle. The powerup methods each call EndPower
 * first, so a held power is cleared, with its side effects, before the new one is set. Fish read
 * and change each other's velocity, position, Alive and RumbleTimer directly through the shared
 * PlayerList.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

///FISH!
namespace FishRacer
{
    /// <summary>
    /// A fish is unclaimed while PlayerID is 9999, and Update then skips movement, input and
    /// collisions, though the rumble and corpse steps still run.
    /// </summary>
    public class Fish : GameObject
    {
        /// <summary>
        /// Ticks left before rumble is switched off; while it is above zero, Update only counts it
        /// down.
        /// </summary>
        private int RumbleTimer;
        /// <summary>
        /// Ticks until the AI picks a new direction; AIPush holds the last choice in between.
        /// </summary>
        private int AITimer;
        private Vector2 AIPush;

        private Game1 GamePtr;
        public Vector2 MenuPos;
        /// <summary>
        /// Eight unit directions (four axes, four diagonals) used to pick rim points of the fish's
        /// circle for pixel collision tests.
        /// </summary>
        private Vector2[] CheckPoints;

        Texture2D[] SpriteFrames;
        int CurrentSprite;
        int SpriteTimer;
        /// <summary>
        /// Cooldown in ticks after a bounce sound, so repeated contacts don't stack sounds.
        /// </summary>
        int BounceSoundTime;

        public int PlayerID;
        public bool LostController;

        //POWERUP VARIABLES
        public int PowerType;
        /// <summary>
        /// Ticks left on the current power; UpdatePower calls EndPower when it reaches zero.
        /// </summary>
        public int PowerTimer;
        /// <summary>
        /// Number of starfish carried; each one lowers thrust, and the type 4 power drops them one
        /// at a time.
        /// </summary>
        public int Starfish;

        public Fish(string FishName, Game1 gamePtr)
        {
            GamePtr = gamePtr;
            rotation = 0.0f;
            position = Vector2.Zero;

            MenuPos = Vector2.Zero;

            // Frames are loaded as FishName followed by a digit 0 to 9, so ten assets must exist
            // per fish name.
            SpriteFrames = new Texture2D[10];
            for (int a = 0; a < 10; a++)
                SpriteFrames[a] = GamePtr.Content.Load<Texture2D>(FishName+a);
            // Next(9) gives a start frame of 0 to 8. SpriteTimer is set to frame times 6 so the
            // every-6-ticks frame change in Update stays in step with the chosen frame.
            CurrentSprite = GamePtr.rand.Next(9);
            sprite = SpriteFrames[CurrentSprite];
            SpriteTimer = CurrentSprite * 6;
            BounceSoundTime = 0;

            RumbleTimer = 0;

            LostController = false;

            center = new Vector2(sprite.Width / 2, sprite.Height / 2);
            radius = 30;
            velocity = Vector2.Zero;
            Alive = true;
            CheckPoints = new Vector2[8];
            // Entries 4 to 7 start at (1,1) normalized and turn it 90 degrees each time by mapping
            // (x,y) to (-y,x). This gives (0.707,0.707), (-0.707,0.707), (-0.707,-0.707) and
            // (0.707,-0.707).
            CheckPoints[0] = new Vector2(-1, 0);
            CheckPoints[1] = new Vector2(0, -1);
            CheckPoints[2] = new Vector2(1, 0);
            CheckPoints[3] = new Vector2(0, 1);
            Vector2 tVec = new Vector2(1, 1);
            float tempX = 0;
            tVec.Normalize();
            CheckPoints[4] = tVec;
            tempX = -tVec.Y;
            tVec.Y = tVec.X;
            tVec.X = tempX;

            CheckPoints[5] = tVec;
            tempX = -tVec.Y;
            tVec.Y = tVec.X;
            tVec.X = tempX;

            CheckPoints[6] = tVec;
            tempX = -tVec.Y;
            tVec.Y = tVec.X;
            tVec.X = tempX;

            CheckPoints[7] = tVec;
            spin = 0f;

            PlayerID = 9999;
            SpriteScale = 0.75f;

            AIPush = Vector2.Zero;
            AITimer = 0;

            PowerType = 0;
            PowerTimer = 0;
            Starfish = 0;

            // Adds at most 999 times 0.0000001 to 0.9, so each fish gets a slightly different
            // depth just above 0.9.
            Depth = 0.9f + gamePtr.rand.Next(1000) * 0.0000001f;
        }

        public override void Update()
        {
            //if this fish isn't claimed don't do anything
            if(PlayerID != 9999 && Alive)
            {
                if (Alive)
                {
                    SpriteTimer++;
                    // Frames advance every 6 ticks. After frame 9 both the frame and the timer go
                    // back to 0, so a full cycle is 60 ticks.
                    if (SpriteTimer % 6 == 0)
                    {
                        CurrentSprite++;
                        if (CurrentSprite > 9)
                        {
                            CurrentSprite = 0;
                            SpriteTimer = 0;
                        }

                        sprite = SpriteFrames[CurrentSprite];
                    }

                    if (BounceSoundTime > 0)
                        BounceSoundTime--;
                }

                
                
                
                Vector2 Ivec = Vector2.Zero;
                // Players 0 to 3 read the input vector gathered by the game; any other claimed ID
                // is steered by GetAIDir.
                if (PlayerID < 4)
                    Ivec = GamePtr.PlayerInput[PlayerID];
                else
                {
                    if (AITimer > 0)
                        AITimer--;
                    else
                    {
                        // Next(5) is 0 to 4, so the AI keeps a direction for 7 to 11 ticks before
                        // choosing again.
                        AITimer = 7 + GamePtr.rand.Next(5);
                        AIPush = GetAIDir();
                    }
                    Ivec = AIPush;
                }

                if (Ivec.LengthSquared() > 0)
                {
                    Ivec.Normalize();
                    // Input is normalized first, so thrust alone sets the push. With no starfish
                    // thrust is 0.4; with 2 it is 0.05 times 5, or 0.25. Spikes take a further 0.1
                    // off.
                    float thrust = 0.05f * (8 - Starfish * 1.5f);
                    if (PowerType == 2)
                        thrust -= 0.1f;
                    velocity += Ivec * thrust;
                }
                // Drag sets the top speed. At full thrust, speed levels off near 0.965*thrust/0.035,
                // about 27.6*thrust. For thrust = 0.4 that is about 11 pixels per tick.
                velocity *= 0.965f;

                position += velocity;
                UpdatePower();

                // In state 'M' fish neither bump each other nor hit objects. Object collisions run
                // only in state 'P'.
                if (GamePtr.GameState != 'M')
                {
                    FishCollisionCheck();

                    if (GamePtr.GameState == 'P')
                        ObjectCollisionCheck();
                }

                // These four clamps keep the whole circle of the given radius inside
                // titlesafeRect. Each zeroes only the velocity component that hit the edge.
                if (position.X < radius + GamePtr.titlesafeRect.Left)
                {
                    position.X = radius + GamePtr.titlesafeRect.Left;
                    velocity.X = 0;
                }
                if (position.X > GamePtr.titlesafeRect.Right - radius)
                {
                    position.X = GamePtr.titlesafeRect.Right - radius;
                    velocity.X = 0;
                }
                if (position.Y < radius + GamePtr.titlesafeRect.Top)
                {
                    position.Y = radius + GamePtr.titlesafeRect.Top;
                    velocity.Y = 0;
                }
                if (position.Y > GamePtr.titlesafeRect.Bottom - radius)
                {
                    position.Y = GamePtr.titlesafeRect.Bottom - radius;
                    velocity.Y = 0;
                }

                // In state 'M', B on this player's pad (after the game's input pause) releases the
                // fish. It revives the player's cursor, sends the fish back to MenuPos, re-rolls
                // its depth, marks it unclaimed and lowers the ready count.
                if (GamePtr.GameState == 'M' && GamePtr.PauseInputTimer < 1 &&  GamePad.GetState(GamePtr.GetPlayerIndex(PlayerID)).Buttons.B == ButtonState.Pressed)
                {
                    GamePtr.PlayerCursors[PlayerID].Alive = true;
                    GamePtr.PlayerCursors[PlayerID].Depth = 1f;
                    GamePtr.PlayerCursors[PlayerID].radius = 0;
                    position = MenuPos;
                    Depth = 0.9f + GamePtr.rand.Next(1000) * 0.0000001f;
                    PlayerID = 9999;
                    GamePtr.PlayersReady--;
                }
            }

            //Rumble Logic
            if (RumbleTimer > 0)
                RumbleTimer--;
            else
                GamePad.SetVibration(GamePtr.GetPlayerIndex(PlayerID), 0f, 0f);

            //CORPSE FISH
            if (Alive == false)
            {
                // A dead fish floats up 2.5 pixels per tick and drifts sideways with the object
                // manager's SwimSpeed.X.
                position.Y -= 2.5f;
                position.X += GamePtr.ObjManager.SwimSpeed.X;
            }
        }

        /// <summary>
        /// Tests the fish against every object whose radius is 0. Such objects are treated as
        /// pixel-shaped obstacles.
        /// </summary>
        private void ObjectCollisionCheck()
        {
            foreach (GameObject b in GamePtr.ObjManager.ObjectList)
            {
                if (b.radius == 0)
                {
                    // Cheap box test first, using each side's center as a half-size; texels are
                    // read only when the boxes overlap.
                    if ((position.X - center.X < b.position.X + b.center.X &&
                        position.Y - center.Y < b.position.Y + b.center.Y &&
                        position.X + center.X > b.position.X - b.center.X &&
                        position.Y + center.Y > b.position.Y - b.center.Y))
                    {
                        // Moves the fish position into the object's texture space: offset from the
                        // object, turn back by its rotation, then shift by its center so (0,0) is
                        // the sprite's top-left corner.
                        Vector2 tVec = position;
                        tVec -= b.position;
                        if (b.rotation != 0)
                        {
                            float tempX = (float)(Math.Cos(-b.rotation) * tVec.X - Math.Sin(-b.rotation) * tVec.Y);
                            float tempY = (float)(Math.Cos(-b.rotation) * tVec.Y + Math.Sin(-b.rotation) * tVec.X);
                            tVec.X = tempX;
                            tVec.Y = tempY;
                        }
                        tVec += b.center;

                        uint[] mydata = new uint[1];

                        foreach (Vector2 v in CheckPoints)
                        {
                            // Each of the eight rim points lies radius pixels from the fish
                            // center. Points outside the texture, or on its row 0 or column 0, are
                            // skipped.
                            Vector2 rimPoint = tVec + v * radius;

                            if (rimPoint.X > 0 && rimPoint.Y > 0 && rimPoint.X < b.sprite.Width && rimPoint.Y < b.sprite.Height)
                            {
                                Rectangle CollisionSquare = new Rectangle((int)rimPoint.X, (int)rimPoint.Y, 1, 1);
                                // Reads one texel per rim point into mydata, so up to eight
                                // single-pixel reads per overlapping object each tick.
                                b.sprite.GetData<uint>(0, CollisionSquare, mydata, 0, 1);
                                // The mask keeps only the alpha byte, shifted high. Any texel with
                                // alpha above zero counts as solid and kills the fish, once.
                                if (Alive && (mydata[0] & 0xFF000000) > 0x32)
                                {
                                    Alive = false;
                                    EndPower();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Circle test against every other living fish. Hits sum the two radii, for example 30 plus
        /// 30, or 70 when one is big.
        /// </summary>
        private void FishCollisionCheck()
        {
            foreach (Fish f in GamePtr.ObjManager.PlayerList)
            {
                float minDist = radius + f.radius;
                if (f.PlayerID != PlayerID && f.Alive)
                {
                    Vector2 dir = f.position - position;
                    if (dir.Length() < minDist)
                    {
                        // Spikes (type 2) kill on contact: spiked hits unspiked kills the other,
                        // and two spiked fish kill each other. EndPower then plays the death
                        // effects because Alive is already false.
                        if (PowerType == 2 && f.PowerType == 2)
                        {
                            f.Alive = false;
                            f.EndPower();
                            Alive = false;
                            EndPower();
                        }
                        else if (PowerType == 2)
                        {
                            f.Alive = false;
                            f.EndPower();
                        }
                        else if (f.PowerType == 2)
                        {
                            Alive = false;
                            EndPower();
                        }

                        // mag is the overlap depth. With radii 30 and 30 and a distance of 50 it
                        // is 10, and each fish is moved 5 apart further down.
                        float mag = minDist - dir.Length();
                        dir.Normalize();

                        // When exactly one fish is big (type 1), only the other fish is knocked
                        // back, at 6 per tick, and only it rumbles. Otherwise both are pushed
                        // apart by 3 and both rumble for 15 ticks.
                        if (PowerType == 1 ^ f.PowerType == 1)
                        {
                            if (PowerType == 1)
                            {
                                f.velocity += dir * 6f;
                                if (f.PlayerID < 4)
                                    GamePad.SetVibration(GamePtr.GetPlayerIndex(f.PlayerID), 0.3f, 0.3f);
                                f.RumbleTimer = 15;
                            }
                            else
                            {
                                velocity -= dir * 6f;
                                if (PlayerID < 4)
                                    GamePad.SetVibration(GamePtr.GetPlayerIndex(PlayerID), 0.3f, 0.3f);
                                RumbleTimer = 15;
                            }
                        }
                        else
                        {
                            velocity -= dir * 3f;
                            f.velocity += dir * 3f;
                            if (PlayerID < 4)
                                GamePad.SetVibration(GamePtr.GetPlayerIndex(PlayerID), 0.2f, 0.1f);
                            RumbleTimer = 15;
                            if (f.PlayerID < 4)
                                GamePad.SetVibration(GamePtr.GetPlayerIndex(f.PlayerID), 0.2f, 0.1f);
                            f.RumbleTimer = 15;
                        }

                        // Splits the overlap evenly so the fish end exactly touching, whatever the
                        // velocity changes above did.
                        dir *= mag * 0.5f;
                        position -= dir;
                        f.position += dir;

                        if (BounceSoundTime == 0)
                        {
                            BounceSoundTime = 10;

                            // Next(1, 3) returns 1 or 2, choosing one of two bounce sounds.
                            int n = GamePtr.rand.Next(1, 3);
                            SoundEffect s = GamePtr.Content.Load<SoundEffect>("Sounds\\fish_bounce_" + n);
                            s.Play();
                        }
                    }
                }
            }
        }

        //POWERUPS!

        public void BigFish()
        {
            // Bubble speeds from Next(80) times 0.1 minus 4 fall between -4.0 and 3.9 on each
            // axis.
            for (int a = 0; a < 2; a++)
                GamePtr.ObjManager.AddObject(new Bubble(GamePtr, position, new Vector2(GamePtr.rand.Next(80) * 0.1f - 4, GamePtr.rand.Next(80) * 0.1f - 4)));
            
            // EndPower resets scale to 0.75 and radius to 30, so the big values must be set after
            // it. If a time bomb was held, this call detonates it.
            EndPower();
            SpriteScale = 1f;
            radius = 40;
            PowerType = 1;
            // Big fish lasts 300 ticks with radius 40 and full scale.
            PowerTimer = 300;
            SoundEffect s = GamePtr.Content.Load<SoundEffect>("Sounds\\bigfish");
            s.Play();
        }

        public void Spikes()
        {
            for (int a = 0; a < 3; a++)
                GamePtr.ObjManager.AddObject(new Bubble(GamePtr, position, new Vector2(GamePtr.rand.Next(80)*0.1f - 4, GamePtr.rand.Next(80) * 0.1f - 4)));
            
            EndPower();
            // Spikes last 180 ticks.
            PowerTimer = 180;
            PowerType = 2;
            SoundEffect s = GamePtr.Content.Load<SoundEffect>("Sounds\\spikes");
            s.Play();
        }

        public void TimeBomb()
        {
            GamePtr.ObjManager.AddObject(new Bubble(GamePtr, position, new Vector2(GamePtr.rand.Next(80) * 0.1f - 4, GamePtr.rand.Next(80) * 0.1f - 4)));
            
            EndPower();
            // The bomb goes off when its 180 ticks run out, or sooner if another power is picked
            // up.
            PowerTimer = 180;
            PowerType = 3;
        }

        public void RemoveStars()
        {
            GamePtr.ObjManager.AddObject(new Bubble(GamePtr, position, new Vector2(GamePtr.rand.Next(80) * 0.1f - 4, GamePtr.rand.Next(80) * 0.1f - 4)));
            
            EndPower();
            // Type 4 runs for 300 ticks, during which UpdatePower sheds carried starfish.
            PowerTimer = 300;
            PowerType = 4;
            SoundEffect s = GamePtr.Content.Load<SoundEffect>("Sounds\\starfish_repellent");
            s.Play();
        }

        /// <summary>
        /// Clears the current power and plays its ending. A living fish detonates a type 3 bomb, or
        /// powers down from types 1 and 2. A dead fish gets the death effects.
        /// </summary>
        public void EndPower()
        {
            // Radius and scale are reset before anything else, so they are back to normal even on
            // death.
            SpriteScale = 0.75f;
            radius = 30;
            if (Alive)
            {
                if (PowerType == 3)
                {
                    if (PlayerID < 4)
                        GamePad.SetVibration(GamePtr.GetPlayerIndex(PlayerID), 1f, 1f);
                    RumbleTimer = 20;
                    // Pushes every other fish in PlayerList, dead or alive, away from the bomb.
                    // The push is 20 over (distance times 0.006), about 3333 over the distance:
                    // 16.7 at 200 pixels and 6.7 at 500.
                    foreach (Fish f in GamePtr.ObjManager.PlayerList)
                    {
                        if (f != this)
                        {
                            Vector2 vDir = f.position - position;
                            float mag = vDir.Length();
                            vDir = vDir / mag;
                            vDir *= (20f / (mag * 0.006f));
                            f.velocity += vDir;
                            if (f.PlayerID < 4)
                                GamePad.SetVibration(GamePtr.GetPlayerIndex(f.PlayerID), 1f / (mag * 0.05f), 1f / (mag * 0.05f));
                            f.RumbleTimer = 10;
                        }
                    }
                    // Blast bubbles spread faster than usual, from -10.0 to 9.9 on each axis.
                    for (int a = 0; a < 5; a++)
                        GamePtr.ObjManager.AddObject(new Bubble(GamePtr, position, new Vector2(GamePtr.rand.Next(200) * 0.1f - 10, GamePtr.rand.Next(200) * 0.1f - 10)));

                    Explosion tEffect = new Explosion(GamePtr.Content.Load<Texture2D>("Sprites\\ripple"));
                    tEffect.position = position;
                    GamePtr.BackGndManager.AddObject(tEffect);

                    SoundEffect s = GamePtr.Content.Load<SoundEffect>("Sounds\\bomb_explode");
                    s.Play();
                }
                else if (PowerType != 0 && PowerType != 4)
                {
                    for (int a = 0; a < 2; a++)
                        GamePtr.ObjManager.AddObject(new Bubble(GamePtr, position, new Vector2(GamePtr.rand.Next(80) * 0.1f - 4, GamePtr.rand.Next(80) * 0.1f - 4)));
                    
                    SoundEffect s = GamePtr.Content.Load<SoundEffect>("Sounds\\power_down");
                    s.Play();
                }
            }
            else
            {
                // Reached when the fish has just been killed.
                for (int a = 0; a < 5; a++)
                    GamePtr.ObjManager.AddObject(new Bubble(GamePtr, position, new Vector2(GamePtr.rand.Next(80) * 0.1f - 4, GamePtr.rand.Next(80) * 0.1f - 4)));
                
                SoundEffect s = GamePtr.Content.Load<SoundEffect>("Sounds\\fish_die");
                s.Play();
                if (PlayerID < 4)
                    GamePad.SetVibration(GamePtr.GetPlayerIndex(PlayerID), 0.8f, 0.8f);
                RumbleTimer = 30;
            }
            PowerType = 0;
            PowerTimer = 0;

            GamePad.SetVibration(GamePtr.GetPlayerIndex(PlayerID), 0f, 0f);
        }

        /// <summary>
        /// Runs once per Update. It checks before decrementing, so the timer takes values from its
        /// start down to 1.
        /// </summary>
        private void UpdatePower()
        {
            if (PowerTimer > 0)
            {
                // With 300 ticks the checks at 300, 240, 180, 120 and 60 drop up to five starfish.
                // Each is placed within 5 pixels of the fish and added to the front of ObjectList.
                if (PowerType == 4 && PowerTimer % 60 == 0 && Starfish > 0)
                {
                    Starfish--;
                    GameObject t = new Starfish(GamePtr);
                    t.position = new Vector2((GamePtr.rand.Next(1000) - 500) * 0.01f, (GamePtr.rand.Next(1000) - 500) * 0.01f) + position;
                    GamePtr.ObjManager.ObjectList.AddFirst(t);

                    SoundEffect s = GamePtr.Content.Load<SoundEffect>("Sounds\\starfish_leave");
                    s.Play();

                    GamePtr.ObjManager.AddObject(new Bubble(GamePtr, position, new Vector2(GamePtr.rand.Next(80) * 0.1f - 4, GamePtr.rand.Next(80) * 0.1f - 4)));
                }
                else if (PowerType == 3 && PowerTimer % 25 == 0)
                {
                    SoundEffect s = GamePtr.Content.Load<SoundEffect>("Sounds\\bomb_tick");
                    s.Play();
                }
                PowerTimer--;
                // Reaching zero ends the power, which for type 3 sets off the explosion.
                if (PowerTimer == 0)
                {
                    EndPower();
                }
            }
        }

        /// <summary>
        /// Builds a steering vector from weighted pushes and returns a unit vector, or zero when
        /// the sum is weak. Each push is a unit direction times (size term plus a constant) over
        /// the squared distance, and it counts only when that weight is above 1, so every push has
        /// a range.
        /// </summary>
        private Vector2 GetAIDir()
        {
            Vector2 tVec = Vector2.Zero;
            Vector2 dirVec = Vector2.Zero;
            float dist = 0;
            float halfWidthSq = 0;
            float halfHeightSq = 0;
            bool pullToCenter = true;

            foreach (GameObject o in GamePtr.ObjManager.ObjectList)
            {
                dirVec = position - o.position;
                // dist is the squared distance, matching the squared size terms in the weights.
                dist = dirVec.LengthSquared();
                dirVec.Normalize();
                halfWidthSq = o.sprite.Width * 0.5f;
                halfWidthSq *= halfWidthSq;
                halfHeightSq = o.sprite.Height * 0.5f;
                halfHeightSq *= halfHeightSq;
                if (o.radius == 0)
                {
                    // Obstacles repel. For a 200 by 100 sprite the weight is 62500 over dist
                    // squared, which passes 1 inside 250 pixels and reaches 4 at 125 pixels.
                    dirVec *= (halfWidthSq + halfHeightSq + 50000) / dist;
                    if (dirVec.LengthSquared() > 1)
                        tVec += dirVec;
                }
                if (o.radius == 15)//barnacle DEADEND
                {
                    // Objects of radius 15 repel within a shorter range and at a tenth of the
                    // strength.
                    dirVec *= (halfWidthSq + halfHeightSq + 40000) / dist;
                    if (dirVec.LengthSquared() > 1)
                        tVec += dirVec * 0.1f;
                }
                if (o.radius == 16)//STARFISH!
                {
                    // Only when the fish holds no power does it seek radius-16 objects. The huge
                    // constant makes the attraction reach almost any distance, and normalizing
                    // caps it at one unit. Within about 447 pixels the pull to center is turned
                    // off.
                    if (PowerType == 0)
                    {
                        if (dist < 200000)
                            pullToCenter = false;

                        dirVec *= (halfWidthSq + halfHeightSq + 100000000) / dist;
                        if (dirVec.LengthSquared() > 1)
                        {
                            dirVec.Normalize();

                            tVec -= dirVec;
                        }
                    }
                }
            }

            foreach (Fish f in GamePtr.ObjManager.PlayerList)
            {
                if (f.Alive)
                {
                    if (f != this)
                    {
                        float repel = 0;
                        // Other fish holding big fish, spikes or a bomb repel, spikes over the
                        // longest range. With radius 30 the spike weight reaches 1 at about 709
                        // pixels.
                        switch (f.PowerType)
                        {
                            case 1:
                                repel = 10000;//BIG FISH
                                break;
                            case 2:
                                repel = 500000f;//SPIKES
                                break;
                            case 3:
                                repel = 50000f;//TIME BOMB
                                break;
                        }

                        if (repel > 0)
                        {
                            dirVec = position - f.position;
                            dist = dirVec.LengthSquared();
                            dirVec.Normalize();
                            dirVec *= (f.radius * f.radius + repel) / dist;
                            if (dirVec.LengthSquared() > 1)
                                tVec += dirVec;
                        }
                        else if (repel < 500000)
                        {
                            // A fish without a repelling power is chased when this fish holds
                            // power 1, 2 or 3. The chase is capped at one unit like starfish
                            // seeking.
                            if (PowerType > 0 && PowerType < 4)
                            {
                                pullToCenter = false;
                                
                                dirVec = position - f.position;
                                dist = dirVec.LengthSquared();
                                dirVec.Normalize();
                                dirVec *= (f.radius * f.radius + 100000000) / dist;
                                if (dirVec.LengthSquared() > 1)
                                {
                                    dirVec.Normalize();

                                    tVec -= dirVec;
                                }
                            }
                        }
                    }
                }
            }

            if (pullToCenter)
            {
                // Pulls toward the center of the safe area at 0.01 of the offset. It counts only
                // when the fish is more than 100 pixels away.
                dirVec.X = GamePtr.titlesafeRect.Center.X - position.X;
                dirVec.Y = GamePtr.titlesafeRect.Center.Y - position.Y;
                dirVec *= 0.01f;
                if (dirVec.LengthSquared() > 1)
                    tVec += dirVec;
            }

            // When moving right faster than 2, steering is scaled down; at speed 10 it is halved.
            if (velocity.X > 2)
                tVec /= velocity.Length() * 0.1f + 1;

            // Sums with length under about 0.707 give zero, so the fish coasts until the next
            // choice.
            if(tVec.LengthSquared() > 0.5f)
                tVec.Normalize();
            else
                return Vector2.Zero;
            
            return tVec;
        }
    }
}
