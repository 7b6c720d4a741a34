/*
 * Runs a four-player fish game as a state machine held in the single character GameState: 'L'
 * shows a loading screen, 'S' cycles splash images, 'M' is the menu where gamepad cursors claim
 * fish and an AI count is chosen, 'I' counts down, 'P' plays until fewer than two assigned fish
 * remain, 'E' loads and plays a result clip, and 'N' ends an expired trial. Update reads input,
 * advances timers, lets ObjectManager and BackgroundManager update and then calls CheckGameState
 * to move between states, while Draw renders one FrontToBack sprite batch chosen by the same
 * state. Init must run before any state but 'L', since it builds every sprite, the managers and
 * the shared lists, and Update calls it once after the loading pause. StateTimer and
 * PauseInputTimer are countdowns in updates whose meaning depends on the state, and clip frames
 * load through a second ContentManager so they can be released after each clip without touching
 * the main assets.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FishRacer
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;

        /// <summary>
        /// Counts updates spent outside the loading state while Guide.IsTrialMode is true; it keeps
        /// counting on the trial-over screen, where it also drives the automatic exit.
        /// </summary>
        public int TrialTimer;
        /// <summary>
        /// Trial length in updates, set in Init to 60 * 60 * 3 = 10800, which is three minutes at
        /// 60 updates per second.
        /// </summary>
        public int TrialTime;

        public ObjectManager ObjManager;
        public BackgroundManager BackGndManager;

        public System.Random rand;
        /// <summary>
        /// AI opponents chosen on the menu; the menu handlers keep it between 0 and the smaller of
        /// 3 and 4 minus PlayersReady, which DrawMainMenu relies on to index the four NumAISprites.
        /// </summary>
        public int NumAIPlayers;
        /// <summary>
        /// Human players who have claimed a fish with their cursor on this visit to the menu; it is
        /// zeroed each time the game returns to the menu.
        /// </summary>
        public int PlayersReady;

        GameObject AIWords, AddAIButton, Banner1, Banner2;
        /// <summary>
        /// Digit sprites for 0 to 3 AI players, indexed directly by NumAIPlayers.
        /// </summary>
        GameObject[] NumAISprites;
        GameObject StartMessage;

        Texture2D SplashScreen;

        public Rectangle viewportRect, titlesafeRect;

        /// <summary>
        /// Countdown in updates whose meaning depends on GameState: splash timing in 'S', the
        /// pre-race delay in 'I', the grace period in 'P' and the load-then-play clip sequence in
        /// 'E'.
        /// </summary>
        private int StateTimer;
        /// <summary>
        /// 0 means a draw; 1 to 8 is one more than the winning fish's index in
        /// ObjManager.PlayerList, and the same value indexes EndMessages and picks the clip in
        /// CheckGameState.
        /// </summary>
        private int WinnerFishID;

        /// <summary>
        /// Left-stick vectors for pads One to Four in that order, with Y flipped to screen space; a
        /// disconnected pad keeps its last stored value.
        /// </summary>
        public List<Vector2> PlayerInput;
        /// <summary>
        /// Multiplying a stick vector by (1, -1) turns stick-up, which is positive Y, into
        /// screen-up, which is negative Y.
        /// </summary>
        private Vector2 FlipY;
        /// <summary>
        /// One cursor per pad. Its radius works as a flag, 0.0 meaning the pad has not claimed a
        /// fish and 1.0 meaning it has, and its rotation works as an A-held flag set in
        /// PlayerInputUpdate.
        /// </summary>
        public GameObject[] PlayerCursors;

        private GameObject ExitButton, CannotBuyMsg, EndTrialMsg;

        /// <summary>
        /// Chooses between Banner1 and Banner2 on the menu; in trial mode Update flips it every 180
        /// updates.
        /// </summary>
        bool MainBanner;
        public bool IsXbox;
        /// <summary>
        /// Shows the cannot-buy message box; Update clears it once PauseInputTimer has reached
        /// zero.
        /// </summary>
        bool CantBuy;
        /// <summary>
        /// True while the exit prompt is open; the game world stops updating and cursors stay
        /// visible until the prompt is answered.
        /// </summary>
        bool IsExiting;
        /// <summary>
        /// While set, Update skips all normal input and game updates and only watches Back or
        /// Escape, which clears it and returns to the menu.
        /// </summary>
        public bool PauseGame;

        GameObject ExitYes, ExitNo, EndRound;

        /// <summary>
        /// Input debounce in updates: most actions set it to 30 and ignore repeats until it drops
        /// below 1, and a failed purchase sets it to 300 so the message stays up for five seconds.
        /// </summary>
        public int PauseInputTimer;

        /// <summary>
        /// Updates to wait in the loading state before Init runs, so Draw can put LoadScreen on
        /// screen first.
        /// </summary>
        private int LoadPause;
        private Texture2D LoadScreen;

        /// <summary>
        /// Number of the last clip frame loaded; frames are numbered from 2 upward because it is
        /// incremented before each load.
        /// </summary>
        private int loadFrame;
        /// <summary>
        /// Frames of the clip being played; MovieFrame walks this list, so it must not be changed
        /// while MovieFrame is in use.
        /// </summary>
        private List<Texture2D> Movies;
        /// <summary>
        /// The 41 frames of the draw clip, loaded through Content in Init so MovieLoader.Unload
        /// never releases them.
        /// </summary>
        private List<Texture2D> DrawMovie;
        /// <summary>
        /// List enumerator over Movies; it is taken again after Movies is filled, because a List
        /// enumerator becomes invalid once its list is modified.
        /// </summary>
        private List<Texture2D>.Enumerator MovieFrame;
        /// <summary>
        /// Second ContentManager for winner clips and their sounds, so calling Unload on it frees
        /// only those assets.
        /// </summary>
        private ContentManager MovieLoader;
        private Song Music;

        /// <summary>
        /// Index 0 is the draw message and 1 to 8 the winner messages, matching WinnerFishID.
        /// </summary>
        Texture2D[] EndMessages;

        /// <summary>
        /// 'L' loading, 'S' splash, 'M' menu, 'I' pre-race countdown, 'P' playing, 'E' end of
        /// round, 'N' trial over.
        /// </summary>
        public char GameState;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Create the GamerServicesComponent.
            Components.Add(new GamerServicesComponent(this));
            // Start in the loading state; Update switches to 'S' and calls Init once LoadPause has
            // run out.
            GameState = 'L';
            LoadPause = 10;
            // Built on the game's Services like Content, but unloaded on its own after each winner
            // clip.
            MovieLoader = new ContentManager(Services);
            MovieLoader.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.

            spriteBatch = new SpriteBatch(GraphicsDevice);


            // Only the loading screen is loaded here, so something can be drawn before the long
            // loads in Init.
            LoadScreen = Content.Load<Texture2D>("Sprites\\loading");

        }

        protected override void UnloadContent()
        {

            // Both managers own loaded assets, so both are unloaded.
            Content.Unload();
            MovieLoader.Unload();
        }

        /// <summary>
        /// Does the heavy setup in one call from Update. It sets a 1280x720 back buffer, lays out
        /// menu and prompt sprites against the title-safe area, loads or preloads every asset,
        /// resets the game values and creates ObjectManager and BackgroundManager. It also sets
        /// StateTimer to 540 for the splash sequence that follows.
        /// </summary>
        private void Init()
        {
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.ApplyChanges();

            // Create a new SpriteBatch, which can be used to draw textures. The one LoadContent
            // made is disposed first.
            spriteBatch.Dispose();
            spriteBatch = new SpriteBatch(GraphicsDevice);

            SplashScreen = Content.Load<Texture2D>("Sprites\\loading");

            // Draws the loading image with the new batch before the blocking loads below start.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
            spriteBatch.Draw(SplashScreen, Vector2.Zero, null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.51f);
            spriteBatch.End();

            base.Draw(new GameTime());


            viewportRect = new Rectangle(0, 0,
                graphics.GraphicsDevice.Viewport.Width,
                graphics.GraphicsDevice.Viewport.Height);
            // Menu sprites are placed inside the title-safe area so they stay visible on displays
            // that crop the edges.
            titlesafeRect = new Rectangle(graphics.GraphicsDevice.Viewport.TitleSafeArea.Left,
                graphics.GraphicsDevice.Viewport.TitleSafeArea.Top,
                graphics.GraphicsDevice.Viewport.TitleSafeArea.Width,
                graphics.GraphicsDevice.Viewport.TitleSafeArea.Height);

            Banner1 = new GameObject(Content.Load<Texture2D>("Sprites\\Menu\\banner-1"));
            // Shifts the banner by the safe area's centre X and by its top plus center.Y; since
            // center is the draw origin, its top edge lines up with the top of the safe area.
            Banner1.position.X += titlesafeRect.Center.X;
            Banner1.position.Y += titlesafeRect.Top + Banner1.center.Y;

            Banner2 = new GameObject(Content.Load<Texture2D>("Sprites\\Menu\\banner-2"));
            // Both banners share one position, so flipping MainBanner swaps them in place.
            Banner2.position = Banner1.position;

            AddAIButton = new GameObject(Content.Load<Texture2D>("Sprites\\Menu\\AI-button"));
            AIWords = new GameObject(Content.Load<Texture2D>("Sprites\\Menu\\Ai-words"));

            NumAISprites = new GameObject[4];
            for (int i = 0; i < 4; ++i)
            {
                // Loads the digit sprites named 0 to 3.
                NumAISprites[i] = new GameObject(Content.Load<Texture2D>("Sprites\\Menu\\" + i));
            }

            StartMessage = new GameObject(Content.Load<Texture2D>("Sprites\\Menu\\message-button"));


            // AIWords hangs below the banner position and AddAIButton below AIWords, each moved
            // down by center.Y amounts so they stack without overlapping.
            AIWords.position = Banner1.position;
            AIWords.position.Y += AIWords.center.Y;

            AddAIButton.position = AIWords.position;
            AddAIButton.position.Y += AddAIButton.center.Y + AIWords.center.Y;

            StartMessage.position.X = titlesafeRect.Center.X;
            StartMessage.position.Y = titlesafeRect.Center.Y + 15;

            ExitYes = new GameObject(Content.Load<Texture2D>("Sprites\\BackgroundSprites\\quitscreen_yes"));
            // Yes is shifted left and No right of the safe area's centre by their own center.X,
            // placing the two images side by side.
            ExitYes.position.X = (titlesafeRect.Center.X) - ExitYes.center.X;
            ExitYes.position.Y = titlesafeRect.Center.Y;

            ExitNo = new GameObject(Content.Load<Texture2D>("Sprites\\BackgroundSprites\\quitscreen_no"));
            ExitNo.position.X = (titlesafeRect.Center.X) + ExitNo.center.X;
            ExitNo.position.Y = titlesafeRect.Center.Y;

            EndRound = new GameObject(Content.Load<Texture2D>("Sprites\\roundsreen"));
            EndRound.position.X = titlesafeRect.Center.X;
            EndRound.position.Y = titlesafeRect.Center.Y;

            ExitButton = new GameObject(Content.Load<Texture2D>("Sprites\\BackgroundSprites\\exit"));
            // Since the button is drawn around center, starting from center and adding the safe
            // area's top-left puts its corner at that top-left.
            ExitButton.position = ExitButton.center;
            ExitButton.position.X += titlesafeRect.Left;
            ExitButton.position.Y += titlesafeRect.Top;

            CannotBuyMsg = new GameObject(Content.Load<Texture2D>("Sprites\\Menu\\messagebox"));
            CannotBuyMsg.position.X += titlesafeRect.Center.X;
            CannotBuyMsg.position.Y += titlesafeRect.Center.Y;
            CannotBuyMsg.SpriteScale = 1.5f;
            CantBuy = false;

            EndTrialMsg = new GameObject(Content.Load<Texture2D>("Sprites\\Menu\\quitmessage"));
            EndTrialMsg.position.X += titlesafeRect.Center.X;
            // The quit message sits a quarter of the way down to the safe area's bottom, plus its
            // center.Y.
            EndTrialMsg.position.Y += titlesafeRect.Bottom * 0.25f + EndTrialMsg.center.Y;

            font = Content.Load<SpriteFont>("Fonts\\GameFont");

            // Nine messages: index 0 is the draw result and 1 to 8 follow the fish order used by
            // WinnerFishID and the clip switch in CheckGameState.
            EndMessages = new Texture2D[9];
            EndMessages[0] = Content.Load<Texture2D>("Sprites\\EndMessages\\Draw");
            EndMessages[1] = Content.Load<Texture2D>("Sprites\\EndMessages\\NinjaWins");
            EndMessages[2] = Content.Load<Texture2D>("Sprites\\EndMessages\\LadyWins");
            EndMessages[3] = Content.Load<Texture2D>("Sprites\\EndMessages\\JasonWins");
            EndMessages[4] = Content.Load<Texture2D>("Sprites\\EndMessages\\FlyingWins");
            EndMessages[5] = Content.Load<Texture2D>("Sprites\\EndMessages\\ClownWins");
            EndMessages[6] = Content.Load<Texture2D>("Sprites\\EndMessages\\CatWins");
            EndMessages[7] = Content.Load<Texture2D>("Sprites\\EndMessages\\PirateWins");
            EndMessages[8] = Content.Load<Texture2D>("Sprites\\EndMessages\\BabyWins");



            // The results are discarded: ContentManager caches each loaded asset by name, so these
            // calls only make later loads of the same names return at once.
            Content.Load<Texture2D>("Sprites\\BombTime_1");
            Content.Load<Texture2D>("Sprites\\BombTime_2");
            Content.Load<Texture2D>("Sprites\\BombTime_3");
            Content.Load<Texture2D>("Sprites\\ripple");
            Content.Load<Texture2D>("Sprites\\starfish");
            Content.Load<Texture2D>("Sprites\\star_fish_attack");
            Content.Load<Texture2D>("Sprites\\spikes_behind_fish");
            Content.Load<Texture2D>("Sprites\\spikes_infront_of_fish");

            Content.Load<Texture2D>("Sprites\\Powerups\\BIG-Fish");
            Content.Load<Texture2D>("Sprites\\Powerups\\spikes");
            Content.Load<Texture2D>("Sprites\\Powerups\\starfish-repelent");
            Content.Load<Texture2D>("Sprites\\Powerups\\time-bomb");




            //loads these before anything because it takes way too long for them to load up

            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-1--01");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-1--02");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-1--03");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-2--01");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-2--02");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-2--03");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-3--01");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-3--02");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-3--03");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\ruin");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\seaweed");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\sponge");

            Content.Load<Texture2D>("Sprites\\Objects\\anchor");
            Content.Load<Texture2D>("Sprites\\Objects\\barrel");
            Content.Load<Texture2D>("Sprites\\Objects\\boat-bottom");
            Content.Load<Texture2D>("Sprites\\Objects\\bubble");
            Content.Load<Texture2D>("Sprites\\Objects\\coral");
            Content.Load<Texture2D>("Sprites\\Objects\\coral_02");
            Content.Load<Texture2D>("Sprites\\Objects\\deepseadiver");
            Content.Load<Texture2D>("Sprites\\Objects\\ghost");
            Content.Load<Texture2D>("Sprites\\Objects\\sea-mine");
            Content.Load<Texture2D>("Sprites\\Objects\\Giant-oyster");
            Content.Load<Texture2D>("Sprites\\Objects\\iceberg_00");
            Content.Load<Texture2D>("Sprites\\Objects\\iceberg_01");
            Content.Load<Texture2D>("Sprites\\Objects\\iceberg_02");
            Content.Load<Texture2D>("Sprites\\Objects\\jellyfish");
            Content.Load<Texture2D>("Sprites\\Objects\\Rock_00");
            Content.Load<Texture2D>("Sprites\\Objects\\Rock_01");
            Content.Load<Texture2D>("Sprites\\Objects\\Rock_02");
            Content.Load<Texture2D>("Sprites\\Objects\\satlite");
            Content.Load<Texture2D>("Sprites\\Objects\\sea-mine");
            Content.Load<Texture2D>("Sprites\\Objects\\seahorse");
            Content.Load<Texture2D>("Sprites\\Objects\\ship");
            Content.Load<Texture2D>("Sprites\\Objects\\Seaweed2");
            Content.Load<Texture2D>("Sprites\\Objects\\anemone");

            // Animation frames are named with a space and a number, 1 to 24 for ghost and
            // jellyfish and 1 to 12 for seaweed.
            for (int i = 1; i < 25; ++i)
            {
                Content.Load<Texture2D>("Sprites\\Objects\\Animations\\ghost " + i);
            }
            for (int i = 1; i < 25; ++i)
            {
                Content.Load<Texture2D>("Sprites\\Objects\\Animations\\Jellyfish " + i);
            }
            for (int i = 1; i < 13; ++i)
            {
                Content.Load<Texture2D>("Sprites\\Objects\\Animations\\Seaweed_1 " + i);
            }

            // These names were loaded above, so these calls return the cached textures.
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-1--02");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-1--03");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-2--01");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-2--02");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-2--03");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-3--01");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-3--02");
            Content.Load<Texture2D>("Sprites\\BackgroundSprites\\land-layer-3--03");


            Content.Load<SoundEffect>("Sounds\\bigfish");
            Content.Load<SoundEffect>("Sounds\\bomb_explode");
            Content.Load<SoundEffect>("Sounds\\bomb_tick");
            Content.Load<SoundEffect>("Sounds\\draw");
            Content.Load<SoundEffect>("Sounds\\fish_bounce_1");
            Content.Load<SoundEffect>("Sounds\\fish_bounce_1");
            Content.Load<SoundEffect>("Sounds\\fish_bounce_3");
            Content.Load<SoundEffect>("Sounds\\fish_die");
            Content.Load<SoundEffect>("Sounds\\power_down");
            Content.Load<SoundEffect>("Sounds\\spikes");
            Content.Load<SoundEffect>("Sounds\\starfish_hug");
            Content.Load<SoundEffect>("Sounds\\starfish_leave");
            Content.Load<SoundEffect>("Sounds\\starfish_repellent");
            Content.Load<SoundEffect>("Sounds\\victory");
            // Music is the only song; it is started again whenever the game returns to the menu.
            Music = Content.Load<Song>("Sounds\\Music");



            IsXbox = true;
            MainBanner = true;
            // 10800 updates of trial play.
            TrialTime = (60 * 60) * 3;
            TrialTimer = 0;
            IsExiting = false;
            PauseInputTimer = 0;
            rand = new System.Random();
            // 540 covers three splash images of 180 updates each; see the 'S' branch of Update.
            StateTimer = 540;
            WinnerFishID = 0;
            PauseGame = false;
            FlipY = new Vector2(1, -1);

            PlayerInput = new List<Vector2>();
            NumAIPlayers = 0;
            PlayersReady = 0;
            // Four slots, one per pad, so PlayerInputUpdate can write by index.
            for (int k = 0; k < 4; ++k)
            {
                PlayerInput.Add(new Vector2());

            }
            PlayerCursors = new GameObject[4];
            // Cursors start 100 pixels apart at (300, 300), (400, 300), (500, 300) and (600, 300);
            // each return to the menu uses the same layout.
            Vector2 Position = new Vector2(300, 300);

            for (int i = 0; i < 4; ++i)
            {
                GameObject temp;
                temp = new GameObject(Content.Load<Texture2D>("Sprites\\cursors\\Player" + (i + 1) + "Cursor"));
                temp.position = Position;
                // radius 0 marks the cursor as not yet assigned to a fish.
                temp.radius = 0.0f;
                temp.Alive = true;
                temp.Depth = 1.0f;
                Position.X += 100.0f;
                PlayerCursors[i] = temp;
            }



            // The managers receive this Game1 and are created only after all the public fields
            // above have values.
            ObjManager = new ObjectManager(this);
            ObjManager.Init();
            BackGndManager = new BackgroundManager(this);
            BackGndManager.Init();

            Movies = new List<Texture2D>();
            DrawMovie = new List<Texture2D>();
            // The number is appended without padding, so i = 1 gives draw001 and i = 12 gives
            // draw0012.
            for (int i = 1; i < 42; ++i)
            {
                DrawMovie.Add(Content.Load<Texture2D>("Movies\\draw00" + i));
            }


            // Movies is still empty here; the enumerator is replaced once a clip has been filled
            // in.
            MovieFrame = Movies.GetEnumerator();
            loadFrame = 1;

            MediaPlayer.IsRepeating = true;

            // The first splash image; the 'S' branch swaps it at StateTimer 360 and 180.
            SplashScreen = Content.Load<Texture2D>("Sprites\\Pelmetra_Logo");

        }
        /// <summary>
        /// Runs once per update. Outside 'L' it first handles the trial clock and the debounce
        /// timer, then either the normal per-state branch or, while PauseGame is set, only the
        /// return-to-menu check. In 'L' it waits out LoadPause and then calls Init.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (GameState != 'L')
            {
                // In trial mode the clock runs in every state but 'L', including the trial-over
                // screen.
                if (Guide.IsTrialMode == true)
                {

                    TrialTimer += 1;

                    // At TrialTimer 180, 360, 540 and so on the banner flips, so each banner shows
                    // for 180 updates.
                    if (TrialTimer % 180 == 0)
                        MainBanner = !MainBanner;

                    // Once past 10800 updates any state drops to 'N' and the music stops; the
                    // check repeats every update while trial mode lasts.
                    if (TrialTimer > TrialTime)
                    {
                        GameState = 'N';
                        MediaPlayer.Stop();
                    }
                }

                // Counts the debounce down by one per update; the cannot-buy message is cleared
                // only once it has reached zero, so a failed BuyGame keeps it up for 300 updates.
                if (PauseInputTimer > 0)
                    PauseInputTimer -= 1;
                else
                    CantBuy = false;

                if (!PauseGame) // unpaused
                {
                    // States 'M', 'I', 'P' and 'E' share this branch.
                    if (GameState != 'N' && GameState != 'S') //Main Game or Main Menu
                    {
                        {
                            // Input is read before the cursors move, so UpdateCursors sees this
                            // update's stick and A state.
                            PlayerInputUpdate();
                            if (GameState == 'M' && IsExiting == false)
                            {
                                UpdateCursors();
                                // While the menu is shown in trial mode, X on any pad, or the X
                                // key for pad One, opens the purchase flow.
                                if (Guide.IsTrialMode == true)
                                {
                                    if (!IsExiting)
                                    {
                                        if (GamePad.GetState(PlayerIndex.One).Buttons.X == ButtonState.Pressed)
                                            BuyGame(PlayerIndex.One);
                                        if (GamePad.GetState(PlayerIndex.Two).Buttons.X == ButtonState.Pressed)
                                            BuyGame(PlayerIndex.Two);
                                        if (GamePad.GetState(PlayerIndex.Three).Buttons.X == ButtonState.Pressed)
                                            BuyGame(PlayerIndex.Three);
                                        if (GamePad.GetState(PlayerIndex.Four).Buttons.X == ButtonState.Pressed)
                                            BuyGame(PlayerIndex.Four);
                                        if (Keyboard.GetState().IsKeyDown(Keys.X))
                                            BuyGame(PlayerIndex.One);
                                    }
                                }

                                // D-pad steps are debounced to one per 30 updates.
                                if (PauseInputTimer < 1)
                                {
                                    if (GamePad.GetState(PlayerIndex.One).DPad.Right == ButtonState.Pressed ||
                                        GamePad.GetState(PlayerIndex.Two).DPad.Right == ButtonState.Pressed ||
                                        GamePad.GetState(PlayerIndex.Three).DPad.Right == ButtonState.Pressed ||
                                        GamePad.GetState(PlayerIndex.Four).DPad.Right == ButtonState.Pressed)
                                    {
                                        NumAIPlayers += 1;
                                        // Right wraps to 0 past the limit: with PlayersReady 2 and
                                        // NumAIPlayers 2 the step gives 3, which exceeds 4 - 2, so
                                        // it becomes 0.
                                        if (NumAIPlayers > 4 - PlayersReady || NumAIPlayers > 3)
                                            NumAIPlayers = 0;
                                        PauseInputTimer = 30;
                                    }
                                    if (GamePad.GetState(PlayerIndex.One).DPad.Left == ButtonState.Pressed ||
                                        GamePad.GetState(PlayerIndex.Two).DPad.Left == ButtonState.Pressed ||
                                        GamePad.GetState(PlayerIndex.Three).DPad.Left == ButtonState.Pressed ||
                                        GamePad.GetState(PlayerIndex.Four).DPad.Left == ButtonState.Pressed)
                                    {
                                        NumAIPlayers -= 1;
                                        // Left wraps from 0 to the top of the range: with
                                        // PlayersReady 2 it gives 2; with PlayersReady 0 it gives
                                        // 4, which the next check cuts to 3.
                                        if (NumAIPlayers < 0)
                                            NumAIPlayers = 4 - PlayersReady;
                                        if (NumAIPlayers > 3)
                                            NumAIPlayers = 3;
                                        PauseInputTimer = 30;
                                    }
                                }


                                // Claiming a fish raises PlayersReady, so the AI count is cut down
                                // to the new limit on every update.
                                if (NumAIPlayers > 4 - PlayersReady)
                                    NumAIPlayers = 4 - PlayersReady;
                            }

                            // Back on any pad, or Escape, opens the exit prompt in any of these
                            // states, with a 30-update wait before it can be confirmed.
                            if (!IsExiting && (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Pressed ||
                                Keyboard.GetState().IsKeyDown(Keys.Escape)))
                            {
                                IsExiting = true;
                                PauseInputTimer = 30;
                            }


                            // B or Shift closes the prompt without the debounce check.
                            if (IsExiting &&
                                (GamePad.GetState(PlayerIndex.One).Buttons.B == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Two).Buttons.B == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Three).Buttons.B == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Four).Buttons.B == ButtonState.Pressed ||
                                Keyboard.GetState().IsKeyDown(Keys.RightShift) ||
                                Keyboard.GetState().IsKeyDown(Keys.LeftShift)))
                            {
                                IsExiting = false;
                                PauseInputTimer = 30;
                            }

                            // Escape only opens the prompt, as Back does; Ctrl confirms it, as A
                            // does. The debounce check at the end keeps the press that opened it
                            // from confirming it at once.
                            if (IsExiting &&
                                (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Two).Buttons.A == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Three).Buttons.A == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Four).Buttons.A == ButtonState.Pressed ||
                                Keyboard.GetState().IsKeyDown(Keys.LeftControl) ||
                                Keyboard.GetState().IsKeyDown(Keys.RightControl)) && PauseInputTimer < 1)
                            {
                                // On the menu, confirming quits the game; in 'I', 'P' or 'E' it
                                // abandons the round and returns to the menu.
                                if (GameState == 'M')
                                    Exit();
                                else
                                {
                                    GameState = 'M';
                                    ObjManager.Reset();

                                    // Movie frames are dropped from the list before their
                                    // ContentManager unloads them, and the next clip loads from
                                    // its first frame.
                                    Movies.Clear();
                                    MovieLoader.Unload();
                                    loadFrame = 1;
                                    StateTimer = 420;
                                    WinnerFishID = 0;
                                    // Cursors go back to the start layout with radius 0 so every
                                    // pad can claim a fish again; NumAIPlayers keeps its value.
                                    Vector2 Position = new Vector2(300, 300);
                                    for (int i = 0; i < 4; ++i)
                                    {
                                        PlayerCursors[i].Alive = true;
                                        PlayerCursors[i].radius = 0.0f;
                                        PlayerCursors[i].position = Position;
                                        Position.X += 100.0f;
                                    }

                                    // Collects garbage while no race runs, after the clip and the
                                    // round's objects were released.
                                    GC.Collect();

                                    MediaPlayer.Play(Music);
                                    MediaPlayer.IsRepeating = true;
                                    PlayersReady = 0;
                                    IsExiting = false;
                                    PauseInputTimer = 30;
                                }
                            }

                            // While the exit prompt is open the managers and state checks are
                            // skipped, freezing the game behind it.
                            if (!IsExiting)
                            {
                                ObjManager.Update();
                                BackGndManager.Update();
                                CheckGameState();
                            }
                        }

                    }
                    else if (GameState == 'S') //Splash Screen
                    {
                        // X or Right Shift skips the remaining splash time.
                        if (GamePad.GetState(PlayerIndex.One).Buttons.X == ButtonState.Pressed ||
                            GamePad.GetState(PlayerIndex.Two).Buttons.X == ButtonState.Pressed ||
                            GamePad.GetState(PlayerIndex.Three).Buttons.X == ButtonState.Pressed ||
                            GamePad.GetState(PlayerIndex.Four).Buttons.X == ButtonState.Pressed ||
                            Keyboard.GetState().IsKeyDown(Keys.RightShift))
                            StateTimer = 0;

                        if (StateTimer > 0)
                        {
                            StateTimer -= 1;
                            // With StateTimer starting at 540, each image lasts 180 updates: the
                            // first from 539 to 361, the splash screen from 360 to 181, and the
                            // icon from 180 down, when the music also starts.
                            if (StateTimer == 360)
                            {
                                SplashScreen = Content.Load<Texture2D>("Sprites\\splash screen");
                            }
                            else if (StateTimer == 180)
                            {
                                SplashScreen = Content.Load<Texture2D>("Sprites\\icon");
                                MediaPlayer.Play(Music);
                            }

                        }
                        else
                        {
                            GameState = 'M';

                            // Set here because 'I' counts StateTimer down without resetting it
                            // when a race starts.
                            StateTimer = 420;
                            // A skip can bypass the step at 180, so the music is started here if
                            // it is not already playing.
                            if (MediaPlayer.State != MediaState.Playing)
                                MediaPlayer.Play(Music);

                            SplashScreen = Content.Load<Texture2D>("Sprites\\exit");

                        }
                    }
                    else if (GameState == 'N') //Trial over
                    {
                        {
                            // On the trial-over screen X still opens the purchase flow.
                            if (GamePad.GetState(PlayerIndex.One).Buttons.X == ButtonState.Pressed)
                                BuyGame(PlayerIndex.One);
                            if (GamePad.GetState(PlayerIndex.Two).Buttons.X == ButtonState.Pressed)
                                BuyGame(PlayerIndex.Two);
                            if (GamePad.GetState(PlayerIndex.Three).Buttons.X == ButtonState.Pressed)
                                BuyGame(PlayerIndex.Three);
                            if (GamePad.GetState(PlayerIndex.Four).Buttons.X == ButtonState.Pressed)
                                BuyGame(PlayerIndex.Four);
                            if (Keyboard.GetState().IsKeyDown(Keys.X))
                                BuyGame(PlayerIndex.One);

                            // A, Back or Escape quits, and so does reaching 900 updates past the
                            // end of the trial.
                            if (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Two).Buttons.A == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Three).Buttons.A == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Four).Buttons.A == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Pressed ||
                                TrialTimer > TrialTime + (60 * 15) || //fifteen seconds after the trial ended
                                Keyboard.GetState().IsKeyDown(Keys.Escape)
                                )
                            {
                                Exit();
                            }
                        }
                    }

                }//end pause
                else
                {
                    // While paused only Back or Escape is read; it unpauses and performs the same
                    // return-to-menu reset as confirming the exit prompt, without asking.
                    if (!IsExiting && (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Pressed ||
                                GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Pressed ||
                                Keyboard.GetState().IsKeyDown(Keys.Escape)))
                    {
                        PauseGame = false;
                        ObjManager.Reset();
                        GameState = 'M';

                        GC.Collect();

                        MediaPlayer.Play(Music);
                        MediaPlayer.IsRepeating = true;
                        PlayersReady = 0;
                        StateTimer = 420;
                        WinnerFishID = 0;
                        Vector2 Position = new Vector2(300, 300);
                        for (int i = 0; i < 4; ++i)
                        {
                            PlayerCursors[i].Alive = true;
                            PlayerCursors[i].radius = 0.0f;
                            PlayerCursors[i].position = Position;
                            Position.X += 100.0f;
                        }
                        Movies.Clear();
                        MovieLoader.Unload();
                        loadFrame = 1;


                    }
                }
            }
            else //Loading
            {
                // Counts 10 updates during which Draw shows LoadScreen, then switches to 'S' and
                // runs Init inside this update; 'S' is set first, and Init sets the StateTimer
                // that 'S' needs.
                if (LoadPause > 0)
                {
                    LoadPause -= 1;
                }
                else
                {
                    GameState = 'S';
                    Init();
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws everything in one sprite batch sorted FrontToBack, so a larger layer depth is
        /// drawn later and lands on top: the prompts at 0.99999 and the message box at 1 cover the
        /// game, and visible cursors sit at a depth of about 1.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
            if (GameState != 'L')
            {
                if (GameState != 'N' && GameState != 'S')
                {
                    if (GameState == 'M')
                    {
                        DrawMainMenu();
                    }
                    {
                        // Cursors are drawn in every state of this branch while Alive, but hidden
                        // while the exit prompt is open.
                        foreach (GameObject cursor in PlayerCursors)
                        {
                            if (cursor.Alive && IsExiting == false)
                            {
                                spriteBatch.Draw(cursor.sprite, cursor.position, null, Color.White, cursor.rotation, cursor.center, cursor.SpriteScale, SpriteEffects.None, cursor.Depth - 0.00000001f);
                            }
                        }


                        ObjManager.Draw(spriteBatch);
                        BackGndManager.Draw(spriteBatch);


                        // Above StateTimer 600 the winner or draw message shows while the clip
                        // loads; from 600 down the current clip frame fills the screen at double
                        // scale and depth 0.99.
                        if (GameState == 'E')
                        {
                            if (StateTimer <= 600)
                            {
                                spriteBatch.Draw(MovieFrame.Current, Vector2.Zero, null, Color.White, 0, Vector2.Zero, 2.0f, SpriteEffects.None, 0.99f);
                            }
                            else
                            {
                                spriteBatch.Draw(EndMessages[WinnerFishID], new Vector2(titlesafeRect.Center.X, titlesafeRect.Center.Y * 0.5f), null, Color.White, 0.0f, new Vector2(EndMessages[WinnerFishID].Width, EndMessages[WinnerFishID].Height) * 0.5f, 1.0f, SpriteEffects.None, 1f);
                            }
                            // For a draw the message is drawn again at depth 1, so it stays over
                            // the draw clip.
                            if (WinnerFishID == 0)
                            {
                                spriteBatch.Draw(EndMessages[WinnerFishID], new Vector2(titlesafeRect.Center.X, titlesafeRect.Center.Y * 0.5f), null, Color.White, 0.0f, new Vector2(EndMessages[WinnerFishID].Width, EndMessages[WinnerFishID].Height) * 0.5f, 1.0f, SpriteEffects.None, 1f);
                            }
                        }
                        // On the menu the prompt is the yes and no pair; during a round it is the
                        // end-round image.
                        if (IsExiting == true)
                        {
                            if (GameState == 'M')
                            {
                                spriteBatch.Draw(ExitYes.sprite, ExitYes.position, null, Color.White, ExitYes.rotation, ExitYes.center, 1.0f, SpriteEffects.None, 0.99999f);
                                spriteBatch.Draw(ExitNo.sprite, ExitNo.position, null, Color.White, ExitNo.rotation, ExitNo.center, 1.0f, SpriteEffects.None, 0.99999f);
                            }
                            else
                                spriteBatch.Draw(EndRound.sprite, EndRound.position, null, Color.White, EndRound.rotation, EndRound.center, 1.0f, SpriteEffects.None, 0.99999f);
                        }

                    }

                }
                else if (GameState == 'S') //Splash Screen
                {
                    spriteBatch.Draw(SplashScreen, Vector2.Zero, null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.51f);
                }
                else //Trial over
                {
                    // Trial-over screen: the quit message, Banner2 and, after a failed purchase,
                    // the cannot-buy box.
                    spriteBatch.Draw(EndTrialMsg.sprite, EndTrialMsg.position, null, Color.White, EndTrialMsg.rotation, EndTrialMsg.center, 1.0f, SpriteEffects.None, 0.99999f);
                    spriteBatch.Draw(Banner2.sprite, Banner2.position, null, Color.White, Banner2.rotation, Banner2.center, Banner1.SpriteScale, SpriteEffects.None, 0.53f);
                    if (CantBuy == true)
                        spriteBatch.Draw(CannotBuyMsg.sprite, CannotBuyMsg.position, null, Color.White, CannotBuyMsg.rotation, CannotBuyMsg.center, CannotBuyMsg.SpriteScale, SpriteEffects.None, 1f);
                }
            }
            else //Loading
            {
                spriteBatch.Draw(LoadScreen, Vector2.Zero, null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.51f);
            }

            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Reads all four pads once per update and, for each connected pad, stores its flipped left
        /// stick in PlayerInput and decides whether its cursor shows. A cursor shows while it has
        /// not claimed a fish (radius 0) or while the exit prompt is open; otherwise, or when its
        /// pad is disconnected, it is marked not Alive and pushed to the lowest depth. The four
        /// blocks differ only in the pad and the index k.
        /// </summary>
        private void PlayerInputUpdate()
        {
            GamePadState One, Two, Three, Four;
            One = GamePad.GetState(PlayerIndex.One);
            Two = GamePad.GetState(PlayerIndex.Two);
            Three = GamePad.GetState(PlayerIndex.Three);
            Four = GamePad.GetState(PlayerIndex.Four);






            int k = 0;
            if (One.IsConnected)
            {
                // A stick pushed fully up reads (0, 1) and is stored as (0, -1), which moves the
                // cursor up the screen.
                PlayerInput[k] = One.ThumbSticks.Left * FlipY;

                if (PlayerCursors[k].radius == 0.0f || IsExiting == true)
                {
                    PlayerCursors[k].Depth = 1.0f;
                    PlayerCursors[k].Alive = true;
                    // Rotation doubles as the A flag: 2π draws the same as 0 but differs from it
                    // as a number, and UpdateCursors treats any non-zero rotation as A held.
                    if (One.IsButtonDown(Buttons.A))
                        PlayerCursors[k].rotation = 2.0f * (float)Math.PI;
                    else
                        PlayerCursors[k].rotation = 0.0f;
                }
                else
                {
                    PlayerCursors[k].Alive = false;
                    PlayerCursors[k].Depth = 0.00001f;
                }
            }
            else
            {
                PlayerCursors[k].Alive = false;
                PlayerCursors[k].Depth = 0.00001f;
            }

            ++k;

            if (Two.IsConnected)
            {
                PlayerInput[k] = Two.ThumbSticks.Left * FlipY;
                if (PlayerCursors[k].radius == 0.0f || IsExiting == true)
                {
                    PlayerCursors[k].Depth = 1.0f;
                    PlayerCursors[k].Alive = true;
                    if (Two.IsButtonDown(Buttons.A))
                        PlayerCursors[k].rotation = 2.0f * (float)Math.PI;
                    else
                        PlayerCursors[k].rotation = 0.0f;
                }
                else
                {
                    PlayerCursors[k].Alive = false;
                    PlayerCursors[k].Depth = 0.00001f;
                }
            }
            else
            {
                PlayerCursors[k].Alive = false;
                PlayerCursors[k].Depth = 0.00001f;
            }

            ++k;

            if (Three.IsConnected)
            {
                PlayerInput[k] = Three.ThumbSticks.Left * FlipY;
                if (PlayerCursors[k].radius == 0.0f || IsExiting == true)
                {
                    PlayerCursors[k].Depth = 1.0f;
                    PlayerCursors[k].Alive = true;
                    if (Three.IsButtonDown(Buttons.A))
                        PlayerCursors[k].rotation = 2.0f * (float)Math.PI;
                    else
                        PlayerCursors[k].rotation = 0.0f;
                }
                else
                {
                    PlayerCursors[k].Alive = false;
                    PlayerCursors[k].Depth = 0.00001f;
                }
            }
            else
            {
                PlayerCursors[k].Alive = false;
                PlayerCursors[k].Depth = 0.00001f;
            }

            ++k;

            if (Four.IsConnected)
            {
                PlayerInput[k] = Four.ThumbSticks.Left * FlipY;
                if (PlayerCursors[k].radius == 0.0f || IsExiting == true)
                {
                    PlayerCursors[k].Depth = 1.0f;
                    PlayerCursors[k].Alive = true;
                    if (Four.IsButtonDown(Buttons.A))
                        PlayerCursors[k].rotation = 2.0f * (float)Math.PI;
                    else
                        PlayerCursors[k].rotation = 0.0f;
                }
                else
                {
                    PlayerCursors[k].Alive = false;
                    PlayerCursors[k].Depth = 0.00001f;
                }
            }
            else
            {
                PlayerCursors[k].Alive = false;
                PlayerCursors[k].Depth = 0.00001f;
            }

            ++k;
        }

        /// <summary>
        /// Moves each visible cursor by its stored stick input, keeps it inside the title-safe area
        /// and, while A is held, tests it against unclaimed fish, the exit button and the add-AI
        /// button. Update calls it only on the menu with the exit prompt closed, right after
        /// PlayerInputUpdate.
        /// </summary>
        private void UpdateCursors()
        {
            for (int i = 0; i < PlayerInput.Count; ++i)
            {
                if (PlayerCursors[i].Alive == true || IsExiting == true)
                {
                    PlayerInput[i].Normalize();
                    // The step is the stored stick vector times 5 pixels per update.
                    PlayerCursors[i].position += PlayerInput[i] * 5.0f;

                    // Clamp to the safe area: with a Left of 64, for example, an X of 50 becomes
                    // 64.
                    if (PlayerCursors[i].position.X < titlesafeRect.Left)
                        PlayerCursors[i].position.X = titlesafeRect.Left;
                    if (PlayerCursors[i].position.Y < titlesafeRect.Top)
                        PlayerCursors[i].position.Y = titlesafeRect.Top;
                    if (PlayerCursors[i].position.X > titlesafeRect.Right)
                        PlayerCursors[i].position.X = titlesafeRect.Right;
                    if (PlayerCursors[i].position.Y > titlesafeRect.Bottom)
                        PlayerCursors[i].position.Y = titlesafeRect.Bottom;

                    if (PlayerCursors[i].rotation != 0.0f) //A pressed
                    {
                        if (IsExiting == true)
                        {

                        }
                        else
                        {
                            foreach (Fish fish in ObjManager.PlayerList)
                            {//check if cursor hits unassigned fish
                                // 9999 marks a fish that no player or AI owns.
                                if (fish.PlayerID == 9999)
                                {
                                    Vector2 difference = fish.position - PlayerCursors[i].position;
                                    // The hit test is a circle: the cursor must be closer to the
                                    // fish's centre than the fish's radius.
                                    if (difference.Length() < fish.radius)
                                    {
                                        // Claiming hides the cursor, sets radius 1 so
                                        // PlayerInputUpdate keeps it hidden, gives the fish the
                                        // pad index 0 to 3 as PlayerID and raises the fish to
                                        // depth 0.91.
                                        PlayerCursors[i].Alive = false;
                                        PlayerCursors[i].rotation = 0.0f;
                                        PlayerCursors[i].radius = 1.0f;
                                        fish.PlayerID = i;
                                        fish.Depth = 0.91f;
                                        ++PlayersReady;
                                    }
                                }
                            }

                            //check if hit exit button
                            Vector2 Pos = ExitButton.position;
                            // Axis-aligned box test that uses center as the half extents around
                            // the button's position.
                            if (PlayerCursors[i].position.X > Pos.X - ExitButton.center.X &&
                                PlayerCursors[i].position.Y > Pos.Y - ExitButton.center.Y &&
                                PlayerCursors[i].position.X < Pos.X + ExitButton.center.X &&
                                PlayerCursors[i].position.Y < Pos.Y + ExitButton.center.Y)
                            {
                                // The 30-update wait stops the same held A from confirming the
                                // prompt straight away in Update.
                                IsExiting = true;
                                PauseInputTimer = 30;
                            }

                            //check if hit add AI button
                            if (PauseInputTimer < 1)
                            {
                                // The add-AI button cycles the AI count like D-pad Right,
                                // including the wrap to 0, and is debounced by the same timer.
                                Pos = AddAIButton.position;
                                if (PlayerCursors[i].position.X > Pos.X - AddAIButton.center.X &&
                                    PlayerCursors[i].position.Y > Pos.Y - AddAIButton.center.Y &&
                                    PlayerCursors[i].position.X < Pos.X + AddAIButton.center.X &&
                                    PlayerCursors[i].position.Y < Pos.Y + AddAIButton.center.Y)
                                {
                                    NumAIPlayers += 1;
                                    if (NumAIPlayers > 4 - PlayersReady || NumAIPlayers > 3)
                                        NumAIPlayers = 0;
                                    PauseInputTimer = 30;
                                }
                            }
                        }


                    }

                    // Applies the limit again, since PlayersReady may have grown during this
                    // update.
                    if (NumAIPlayers > 4 - PlayersReady)
                        NumAIPlayers = 4 - PlayersReady;
                }

            }


        }
        /// <summary>
        /// Draws the menu widgets at depths 0.52 and 0.53: the banner chosen by MainBanner, the AI
        /// button with the digit for NumAIPlayers over it, the AI label, the exit button and, after
        /// a failed purchase, the cannot-buy box at depth 1. The start message shows only under the
        /// same player-count condition CheckGameState uses to allow a start.
        /// </summary>
        private void DrawMainMenu()
        {
            if (MainBanner)
                spriteBatch.Draw(Banner1.sprite, Banner1.position, null, Color.White, 0.0f, Banner1.center, 1, SpriteEffects.None, 0.52f);
            else
                spriteBatch.Draw(Banner2.sprite, Banner2.position, null, Color.White, 0.0f, Banner2.center, 1, SpriteEffects.None, 0.52f);

            spriteBatch.Draw(AddAIButton.sprite, AddAIButton.position, null, Color.White, 0.0f, AddAIButton.center, 1f, SpriteEffects.None, 0.52f);
            spriteBatch.Draw(NumAISprites[NumAIPlayers].sprite, AddAIButton.position, null, Color.White, 0.0f, NumAISprites[NumAIPlayers].center, 1f, SpriteEffects.None, 0.53f);

            spriteBatch.Draw(AIWords.sprite, AIWords.position, null, Color.White, 0.0f, AIWords.center, 1f, SpriteEffects.None, 0.52f);
            if (PlayersReady + NumAIPlayers > 1 && PlayersReady > 0)
                spriteBatch.Draw(StartMessage.sprite, StartMessage.position, null, Color.White, 0.0f, StartMessage.center, StartMessage.SpriteScale, SpriteEffects.None, 0.52f);

            spriteBatch.Draw(ExitButton.sprite, ExitButton.position, null, Color.White, ExitButton.rotation, ExitButton.center, ExitButton.SpriteScale, SpriteEffects.None, 0.52f);

            if (CantBuy == true)
                spriteBatch.Draw(CannotBuyMsg.sprite, CannotBuyMsg.position, null, Color.White, CannotBuyMsg.rotation, CannotBuyMsg.center, CannotBuyMsg.SpriteScale, SpriteEffects.None, 1f);
        }

        /// <summary>
        /// Advances the round states after the managers have updated: it starts a race from 'M',
        /// counts down 'I', watches for a finish in 'P' and runs the load-then-play clip sequence
        /// in 'E' before returning to 'M'.
        /// </summary>
        private void CheckGameState()
        {
            if (GameState == 'M')
            {
                // Needs at least one human and at least two entrants in total, for example one
                // human plus one AI.
                if (PlayersReady + NumAIPlayers > 1 && PlayersReady > 0) //at least Two players
                {
                    if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed ||
                        GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed ||
                        GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed ||
                        GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed ||
                        Keyboard.GetState().IsKeyDown(Keys.Enter))
                    {
                        GameState = 'I';
                        // AI owners get PlayerID 4, 5, 6 and 7, after the pad IDs 0 to 3.
                        int PlayerNum = 4;
                        int NumAIs = NumAIPlayers;
                        while (NumAIs > 0) //randomly assign fish until all are activated
                        {
                            // Picks among the first eight fish; the loop keeps drawing until it
                            // has found NumAIs unassigned ones, so it relies on at least that many
                            // being left.
                            int slot = rand.Next(8);
                            if (ObjManager.PlayerList[slot].PlayerID == 9999)
                            {
                                --NumAIs;
                                ObjManager.PlayerList[slot].PlayerID = PlayerNum; //set AI id to cause input to be skipped later
                                PlayerNum += 1;
                            }
                        }

                        //Deactivate all unassigned fish
                        foreach (Fish fish in ObjManager.PlayerList)
                        {
                            // Fish nobody claimed are taken out of the race.
                            if (fish.PlayerID == 9999)
                            {
                                fish.Alive = false;
                            }
                        }
                        //deactive all cursors
                        foreach (GameObject cursor in PlayerCursors)
                        {
                            // Cursors are hidden and marked as assigned, so PlayerInputUpdate
                            // keeps them hidden during the race.
                            cursor.Alive = false;
                            cursor.radius = 1.0f;
                            cursor.rotation = 0.0f;
                        }
                    }

                }//skip if not at least Two players


            }//into game
            else if (GameState == 'I')
            {
                // StateTimer holds 420 on entry, so the countdown lasts 420 updates before play;
                // 'P' then starts with 120.
                if (StateTimer > 0)
                {
                    StateTimer -= 1;
                }
                else
                {
                    StateTimer = 120;
                    GameState = 'P';
                }
            }
            else if (GameState == 'P')
            {
                int AlivePlayerID = 0;
                int AlivePlayers = 0;
                // j is one more than the fish's index, so PlayerList[0] gives 1; with at most one
                // survivor WinnerFishID names that fish, and it stays 0 if none survive.
                int j = 1;
                foreach (Fish fish in ObjManager.PlayerList)
                {
                    if (fish.Alive == true && fish.PlayerID != 9999)
                    {
                        ++AlivePlayers;
                        AlivePlayerID = j;
                    }
                    ++j;
                }

                // The 120 left from 'I' is counted down only on updates with fewer than two
                // assigned fish alive; when it runs out, whoever is alive then decides the result.
                if (AlivePlayers < 2)
                {
                    if (StateTimer > 0)
                    {
                        StateTimer -= 1;
                    }
                    else
                    {
                        MediaPlayer.Stop();
                        WinnerFishID = AlivePlayerID;
                        // 1500 starts the end sequence: loading runs from 1500 down to 600 and the
                        // clip plays from 600 down.
                        StateTimer = 1500;
                        GameState = 'E';
                        if (WinnerFishID > 0)
                        {
                            SoundEffect effect = Content.Load<SoundEffect>("Sounds\\victory");
                            effect.Play();
                        }
                        else
                        {
                            SoundEffect effect = Content.Load<SoundEffect>("Sounds\\draw");
                            effect.Play();
                        }
                    }
                }
            }
            else if (GameState == 'E')
            {

                StateTimer -= 1;

                // Loading phase, one frame every 5 updates. For WinnerFishID 3, loadFrame goes
                // from 2 to 51, so 50 frames named Jasonfish002 to Jasonfish0051 load at
                // StateTimer 1495 down to 1250; at 1245 the limit is hit and StateTimer jumps to
                // 600.
                if (StateTimer >= 600) //manage movies now
                {
                    if (StateTimer % 5 == 0)
                    {
                        switch (WinnerFishID)
                        {
                            case 0:
                                // For a draw nothing loads here; the timer jumps to 780, so the
                                // draw message shows for 180 updates before the draw clip starts
                                // at 600.
                                if (StateTimer > 780)
                                    StateTimer = 780;
                                break;
                            case 1:
                                if (loadFrame < 68)
                                {
                                    loadFrame += 1;
                                    Movies.Add(MovieLoader.Load<Texture2D>("Movies\\ninjafish00" + loadFrame));
                                }
                                else
                                    StateTimer = 600;
                                break;
                            case 2:
                                if (loadFrame < 65)
                                {
                                    loadFrame += 1;
                                    Movies.Add(MovieLoader.Load<Texture2D>("Movies\\lady fish00" + loadFrame));
                                }
                                else
                                    StateTimer = 600;
                                break;
                            case 3:
                                if (loadFrame < 51)
                                {
                                    loadFrame += 1;
                                    Movies.Add(MovieLoader.Load<Texture2D>("Movies\\Jasonfish00" + loadFrame));
                                }
                                else
                                    StateTimer = 600;
                                break;
                            case 4:
                                if (loadFrame < 80)
                                {
                                    loadFrame += 1;
                                    Movies.Add(MovieLoader.Load<Texture2D>("Movies\\flyingfish00" + loadFrame));
                                }
                                else
                                    StateTimer = 600;
                                break;
                            case 5:
                                if (loadFrame < 53)
                                {
                                    loadFrame += 1;
                                    Movies.Add(MovieLoader.Load<Texture2D>("Movies\\clownfish00" + loadFrame));
                                }
                                else
                                    StateTimer = 600;
                                break;
                            case 6:
                                if (loadFrame < 61)
                                {
                                    loadFrame += 1;
                                    Movies.Add(MovieLoader.Load<Texture2D>("Movies\\catfish00" + loadFrame));
                                }
                                else
                                    StateTimer = 600;
                                break;
                            case 7:
                                if (loadFrame < 60)
                                {
                                    loadFrame += 1;
                                    Movies.Add(MovieLoader.Load<Texture2D>("Movies\\piratefish00" + loadFrame));
                                }
                                else
                                    StateTimer = 600;
                                break;
                            case 8:
                                if (loadFrame < 59)
                                {
                                    loadFrame += 1;
                                    Movies.Add(MovieLoader.Load<Texture2D>("Movies\\babyfish00" + loadFrame));
                                }
                                else
                                    StateTimer = 600;
                                break;
                        }
                    }
                }
                else if (StateTimer > 0) //playing movies
                {

                    // Playback advances one frame every 5 updates; once the enumerator runs out,
                    // the clip and its assets are released and the game returns to the menu.
                    if (StateTimer % 5 == 0)
                    {
                        // For example, the 41-frame draw clip is on its first frame at 600,
                        // reaches its last frame at 400, and MoveNext fails at 395.
                        if (!MovieFrame.MoveNext())
                        {
                            Movies.Clear();
                            MovieLoader.Unload();
                            // 420 is the countdown the 'I' state uses before play starts.
                            StateTimer = 420;
                            WinnerFishID = 0;
                            Vector2 Position = new Vector2(300, 300);
                            for (int i = 0; i < 4; ++i)
                            {
                                PlayerCursors[i].Alive = true;
                                PlayerCursors[i].radius = 0.0f;
                                PlayerCursors[i].position = Position;
                                Position.X += 100.0f;
                            }
                            GameState = 'M';

                            GC.Collect();

                            MediaPlayer.Play(Music);
                            MediaPlayer.IsRepeating = true;
                            PlayersReady = 0;
                        }
                    }
                }

                // Runs on the one update where StateTimer reaches 600, whether by a jump or by
                // counting down: it clears the race objects and starts the clip.
                if (StateTimer == 600)
                {
                    loadFrame = 1;
                    ObjManager.Reset();
                    if (WinnerFishID > 0)
                    {
                        // Loaded first so effect always holds a sound; each winner case then
                        // replaces it with that fish's clip sound from MovieLoader.
                        SoundEffect effect = Content.Load<SoundEffect>("Movies\\Clownfish");
                        switch (WinnerFishID)
                        {
                            case 1:
                                effect = MovieLoader.Load<SoundEffect>("Movies\\Ninja fish");
                                break;
                            case 2:
                                effect = MovieLoader.Load<SoundEffect>("Movies\\Lady fish");
                                break;
                            case 3:
                                effect = MovieLoader.Load<SoundEffect>("Movies\\Sword fish");
                                break;
                            case 4:
                                effect = MovieLoader.Load<SoundEffect>("Movies\\Flying fish");
                                break;
                            case 5:
                                effect = MovieLoader.Load<SoundEffect>("Movies\\Clownfish");
                                break;
                            case 6:
                                effect = MovieLoader.Load<SoundEffect>("Movies\\Cat fish");
                                break;
                            case 7:
                                effect = MovieLoader.Load<SoundEffect>("Movies\\Pirate fish");
                                break;
                            case 8:
                                effect = MovieLoader.Load<SoundEffect>("Movies\\Baby fish");
                                break;
                        }
                        // The enumerator is taken only now, after loading filled Movies, and moved
                        // onto the first frame so Draw has a Current frame from 600 down.
                        MovieFrame = Movies.GetEnumerator();
                        MovieFrame.MoveNext();
                        effect.Play();
                    }
                    else
                    {
                        // A draw plays the preloaded DrawMovie frames copied into Movies; since
                        // Content owns them, they survive the MovieLoader.Unload at the end of
                        // playback.
                        Movies.Clear();
                        foreach (Texture2D frame in DrawMovie)
                        {
                            Movies.Add(frame);
                        }
                        MovieFrame = Movies.GetEnumerator();
                        MovieFrame.MoveNext();
                    }
                }

                // 80 updates into the draw clip an extra sound plays.
                if ((StateTimer == 520) && WinnerFishID == 0)
                {
                    SoundEffect effect = Content.Load<SoundEffect>("Movies\\EVERYBODY WINS");
                    effect.Play();
                }

            }

        }




        /// <summary>
        /// Reports whether the gamer signed in on the given pad may buy: false when no gamer is
        /// signed in there, false when that gamer is not signed in to Live, and otherwise the
        /// gamer's purchase privilege.
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            if (gamer == null)
                return false;

            if (!gamer.IsSignedInToLive)
                return false;

            return gamer.Privileges.AllowPurchaseContent;
        }

        /// <summary>
        /// Maps pad IDs 0 to 3 to PlayerIndex One to Four; any other value, such as an AI ID of 4
        /// or more or the unassigned 9999, falls back to One.
        /// </summary>
        public PlayerIndex GetPlayerIndex(int PlayerID)
        {
            switch (PlayerID)
            {
                case 0:
                    return PlayerIndex.One;
                case 1:
                    return PlayerIndex.Two;
                case 2:
                    return PlayerIndex.Three;
                case 3:
                    return PlayerIndex.Four;
            }
            return PlayerIndex.One;

        }

        /// <summary>
        /// Applies the same checks as CanPlayerBuyGame but records the outcome in CantBuy. On
        /// failure it sets a 300-update debounce, which keeps the message box up and blocks
        /// debounced input for that time; on success it shows Banner1 and opens the marketplace for
        /// that pad. It returns true when the marketplace was opened.
        /// </summary>
        public bool BuyGame(PlayerIndex Player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[Player];
            if (gamer == null)
                CantBuy = true;
            else if (!gamer.IsSignedInToLive)
                CantBuy = true;
            else
                CantBuy = !gamer.Privileges.AllowPurchaseContent;

            if (CantBuy == true)
            {
                PauseInputTimer = 300;
            }
            else
            {
                MainBanner = true;
                Guide.ShowMarketplace(Player);
            }
            return !CantBuy;
        }
    }


}
