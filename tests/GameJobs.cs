/*
 * Drives the game through each of its jobs, from start-up to the trial's end, with one xUnit fact
 * per job. Each fact hands an iterator to Driver.Play. The iterator pokes pads, keys and fields
 * through the Driver, yields to let the game run, then asserts on what it finds. Wherever these
 * tests count updates, each yield of null counts as one. Driver.Get reads members by name from the
 * game, its background manager or its world, and states are compared as the characters the game
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FishRacer.Tests
{
    /// <summary>One test for each of the game's jobs, each in a game of its own.</summary>
    public class GameJobs
    {
        [Fact]
        public void StartShowsLoadingSplashAndMenu() => Driver.Play(Start);

        /// <summary>
        /// Follows the game from its very first update: state 'L' at once, then 'S' within 600
        /// updates, then counts the updates until 'S' gives way.
        /// </summary>
        static IEnumerable<object> Start(Driver d)
        {
            Assert.Equal('L', d.Game.GameState);
            yield return d.UntilState('S', 600);
            // Waited out, the splash shows three images and then gives way to the menu.
            List<string> shown = new List<string>();
            // The splash image is sampled once per update, so this count is also how many updates
            // the splash lasted.
            int updates = 0;
            for (; d.Game.GameState == 'S'; ++updates)
            {
                string image = Driver.Get<Texture2D>(d.Game, "SplashScreen").Name;
                // An image is recorded only when it differs from the last one, so a run of
                // identical frames counts once and three entries mean three distinct images in
                // turn.
                if (shown.Count == 0 || shown[shown.Count - 1] != image)
                    shown.Add(image);
                yield return null;
            }
            Assert.Equal(3, shown.Count);
            // Only the second and third images are checked by name; the first is whatever
            // SplashScreen held when 'S' began.
            Assert.Equal(new[] { "Sprites\\splash screen", "Sprites\\icon" }, shown.GetRange(1, 2));
            // The splash must last between 539 and 542 updates, a few either way of one length.
            Assert.InRange(updates, 539, 542);
            Assert.Equal('M', d.Game.GameState);

            Assert.Equal(new Rectangle(0, 0, 1280, 720), d.Game.viewportRect);
            // Fish f sits in column f % 4, at row 270 for the first four and 486 for the rest, so
            // fish 5 is at (500, 486). Every fish starts with PlayerID 9999, the value a fish
            // holds whenever no pad has claimed it.
            float[] columns = { 700, 500, 300, 100 };
            for (int f = 0; f < 8; ++f)
            {
                Assert.Equal(new Vector2(columns[f % 4], f < 4 ? 270 : 486), d.Fish[f].position);
                Assert.Equal(9999, d.Fish[f].PlayerID);
            }
        }

        [Fact]
        public void PadClaimsAFishWithAAndReleasesItWithB() => Driver.Play(JoinAndLeave);

        /// <summary>
        /// Touching Pad(0) brings pad 0 into play; until then its cursor stays dead, and afterwards
        /// it must show within 5 updates at (300, 300).
        /// </summary>
        static IEnumerable<object> JoinAndLeave(Driver d)
        {
            yield return d.ToMenu();
            GameObject cursor = d.Game.PlayerCursors[0];
            // One update runs first, so the dead cursor is checked after the menu has run with no
            // pad present.
            yield return null;
            Assert.False(cursor.Alive);
            d.Pad(0);
            yield return d.Until(() => cursor.Alive, 5, "showing the cursor of a pad plugged in");
            Assert.Equal(new Vector2(300, 300), cursor.position);

            // Ten updates at full right stick must move the cursor 40 to 60 px, about 4 to 6 px
            // per update, and leave Y at 300.
            d.Pad(0).SetLeftStick(1, 0);
            yield return d.Wait(10);
            d.Pad(0).SetLeftStick(0, 0);
            Assert.InRange(cursor.position.X, 340, 360);
            Assert.Equal(300, cursor.position.Y);

            Fish fish = d.Fish[1];
            // Claiming fish 1 with pad 0 readies one player and hides that pad's cursor.
            yield return d.Claim(0, 1);
            Assert.Equal(1, d.Game.PlayersReady);
            Assert.False(cursor.Alive);

            // B releases the fish: its PlayerID goes back to 9999, the ready count drops and the
            // fish returns to MenuPos. The cursor reappears only one update later.
            yield return d.Tap(0, Buttons.B);
            Assert.Equal(9999, fish.PlayerID);
            Assert.Equal(0, d.Game.PlayersReady);
            Assert.Equal(fish.MenuPos, fish.position);
            yield return null;
            Assert.True(cursor.Alive);
        }

        [Fact]
        public void AiButtonAndDPadCycleTheFreeSeats() => Driver.Play(AiSeats);

        /// <summary>
        /// NumAIPlayers is bounded by the seats left: with no human the most is 3, and with two
        /// humans the most is 2.
        /// </summary>
        static IEnumerable<object> AiSeats(Driver d)
        {
            yield return d.ToMenu();
            List<int> counts = new List<int>();
            // With no human yet, A on the AI button steps 1, 2, 3 and wraps to 0, never to 4.
            yield return d.MoveCursor(0, Driver.Get<GameObject>(d.Game, "AddAIButton").position);
            for (int i = 0; i < 4; ++i)
            {
                yield return d.Tap(0, Buttons.A);
                counts.Add(d.Game.NumAIPlayers);
                // Lets 31 updates pass before the next tap, as every repeated press in these tests
                // does.
                yield return d.Wait(31);
            }
            Assert.Equal(new[] { 1, 2, 3, 0 }, counts);
            // D-pad left from 0 steps back to 3, walking the same ring that the A button walks
            // forward.
            yield return d.Tap(0, Buttons.DPadLeft);
            Assert.Equal(3, d.Game.NumAIPlayers);

            // Two humans leave two seats: the count drops to fit, and the D-pad cycles 0 to 2.
            yield return d.Wait(31);
            // The first claim leaves the count at 3. The second drops it to 2, because two humans
            // and three AI would need five seats.
            yield return d.Claim(0, 2);
            Assert.Equal(3, d.Game.NumAIPlayers);
            yield return d.Claim(1, 1);
            Assert.Equal(2, d.Game.NumAIPlayers);
            counts.Clear();
            for (int i = 0; i < 4; ++i)
            {
                yield return d.Tap(1, Buttons.DPadRight);
                counts.Add(d.Game.NumAIPlayers);
                yield return d.Wait(31);
            }
            // D-pad right from 2 wraps to 0, then goes 1, 2, 0, since 2 is now the most allowed.
            Assert.Equal(new[] { 0, 1, 2, 0 }, counts);
            yield return d.Tap(1, Buttons.DPadLeft);
            Assert.Equal(2, d.Game.NumAIPlayers);
        }

        [Fact]
        public void HoldingYShowsTheInstructionsOverTheMenu() => Driver.Play(Instructions);

        /// <summary>
        /// Compares the pixel at (1000, 600) with each screen's colour as Driver.ColourOf gives it,
        /// so the two textures must differ there for the checks to tell them apart.
        /// </summary>
        static IEnumerable<object> Instructions(Driver d)
        {
            yield return d.ToMenu();
            d.PixelAt = new Point(1000, 600);
            Color instructions = Driver.ColourOf(Driver.Get<Texture2D>(d.Game.BackGndManager, "InstructionsScreen"));
            Color menu = Driver.ColourOf(Driver.Get<Texture2D>(d.Game.BackGndManager, "MainMenu"));
            yield return d.Wait(3);
            Assert.Equal(menu, d.Pixel);
            // The instructions show only while Y is held; releasing it brings the menu back within
            // 3 updates.
            d.Pad(0).SetButton(Buttons.Y, true);
            yield return d.Wait(3);
            Assert.Equal(instructions, d.Pixel);
            d.Pad(0).SetButton(Buttons.Y, false);
            yield return d.Wait(3);
            Assert.Equal(menu, d.Pixel);
        }

        [Fact]
        public void StartOrEnterBeginsARoundOfTwoOrMoreFish() => Driver.Play(StartRound);

        static IEnumerable<object> StartRound(Driver d)
        {
            yield return d.ToMenu();
            yield return d.Claim(0, 2);
            // One fish in all is no race.
            yield return d.Tap(0, Buttons.Start);
            // Two updates later the state is still 'M', because a lone human cannot start a round.
            yield return d.Wait(2);
            Assert.Equal('M', d.Game.GameState);

            // Adding one AI makes two fish, and Enter on the keyboard then starts the round just
            // as Start does on a pad.
            yield return d.Tap(0, Buttons.DPadRight);
            Assert.Equal(1, d.Game.NumAIPlayers);
            yield return d.Tap(Keys.Enter);
            Assert.Equal('I', d.Game.GameState);
            // The AI racer takes PlayerID 4 and the human keeps 0. The six unclaimed fish are left
            // dead, and every cursor is hidden.
            Assert.Equal(new[] { 4 }, d.Fish.Where(f => f.PlayerID >= 4 && f.PlayerID != 9999).Select(f => f.PlayerID));
            Assert.Equal(0, d.Fish[2].PlayerID);
            Assert.Equal(6, d.Fish.Count(f => f.PlayerID == 9999 && !f.Alive));
            Assert.All(d.Game.PlayerCursors, c => Assert.False(c.Alive));

            // Counts the updates spent in 'I' before 'P' arrives; there must be 420 to 422 of
            // them.
            int countdown = 0;
            for (; d.Game.GameState == 'I'; ++countdown)
                yield return null;
            Assert.Equal('P', d.Game.GameState);
            Assert.InRange(countdown, 420, 422);
        }

        [Fact]
        public void RaceSteersScrollsPlacesObjectsKillsAndBounces() => Driver.Play(Race);

        static IEnumerable<object> Race(Driver d)
        {
            yield return d.RaceOfTwo();
            d.Seed(1);
            Fish steered = d.Fish[2], other = d.Fish[1];

            // The stick steers the fish, and the screen's edge holds it.
            float x = steered.position.X;
            d.Pad(0).SetLeftStick(1, 0);
            yield return d.Wait(20);
            Assert.True(steered.position.X > x + 50, "the fish did not swim right");
            d.Pad(0).SetLeftStick(0, 1);
            // Stick up drives the fish to the top, where its centre is held one radius below the
            // edge; ten more updates prove it stays there.
            yield return d.Until(() => steered.position.Y == steered.radius, 200, "held at the top edge");
            yield return d.Wait(10);
            Assert.Equal(steered.radius, steered.position.Y);
            d.Pad(0).SetLeftStick(0, 0);

            // The world scrolls faster each update, each background layer at its own fraction.
            float speed = d.World.SwimSpeed.X;
            // SwimSpeed.X is negative and grows in size, losing 0.001 each update, so -3.000
            // becomes -3.001.
            List<GameObject> layers = Driver.Get<LinkedList<GameObject>>(d.Game.BackGndManager, "BackgroundList").ToList();
            List<float> before = layers.Select(l => l.position.X).ToList();
            yield return null;
            Assert.Equal(speed - 0.001f, d.World.SwimSpeed.X, 0.0001);
            // Each layer's radius serves as its scroll fraction: every layer moves by SwimSpeed.X
            // times that fraction per update, so at -3 a 0.5 layer moves -1.5 px.
            Assert.Superset(new HashSet<float>(new[] { 1f, 0.75f, 0.5f }), new HashSet<float>(layers.Select(l => l.radius)));
            for (int i = 0; i < layers.Count; ++i)
                Assert.Equal(d.World.SwimSpeed.X * layers[i].radius, layers[i].position.X - before[i], 0.01);

            // Obstacles, starfish and power-ups come in from the right.
            d.Drawing = false;
            // With drawing off, each update records the radius of every object past the right
            // edge. The three kinds show up as radii 0, 15 and 16, and RetireNearFish is called on
            // every one of up to 4000 updates.
            HashSet<float> placed = new HashSet<float>();
            yield return d.Until(() =>
            {
                foreach (GameObject o in d.World.ObjectList)
                    if (o.position.X > d.Game.viewportRect.Right)
                        placed.Add(o.radius);
                d.RetireNearFish();
                return placed.IsSupersetOf(new[] { 0f, 15f, 16f });
            }, 4000, "placing obstacles, starfish and power-ups");
            Assert.True(steered.Alive && other.Alive, "a fish died in the race");
            d.Drawing = true;

            // Fish that meet bounce apart.
            other.position = steered.position + new Vector2(40, 0);
            // Forty px apart, the fish overlap. One update must part them beyond 59 px, with
            // velocities pointing away from each other.
            yield return null;
            Assert.True(Vector2.Distance(steered.position, other.position) > 59, "the fish still overlap");
            Assert.True(other.velocity.X > 2 && steered.velocity.X < -2, "the fish did not bounce apart");

            // A fish that touches an obstacle dies.
            other.position = steered.position + new Vector2(200, 100);
            // The other fish is first moved 200 px right and 100 px down, so whatever Hit places
            // is far from the steered fish.
            d.Hit(other);
            yield return null;
            Assert.False(other.Alive);
            Assert.True(steered.Alive, "the fish that touched nothing died");
        }

        [Fact]
        public void StarfishLungeClingUpToFiveAndSlowTheFish() => Driver.Play(StarfishCling);

        static IEnumerable<object> StarfishCling(Driver d)
        {
            yield return d.RaceOfTwo();
            d.Calm();
            Fish fish = d.Fish[1], free = d.Fish[2];
            for (int n = 1; n <= 6; ++n)
            {
                // Each new starfish is put 250 px below the fish and first in ObjectList. After
                // one update it must already be moving up faster than 5 px per update.
                Starfish star = new Starfish(d.Game);
                star.position = fish.position + new Vector2(0, 250);
                d.World.ObjectList.AddFirst(star);
                yield return null;
                if (n <= 5)
                {
                    Assert.True(star.velocity.Y < -5, "the starfish did not lunge at the fish");
                    // A starfish that clings leaves play and adds one to fish.Starfish, so after
                    // the nth starfish the count reads n.
                    yield return d.Until(() => !star.Alive, 60, "clinging to the fish");
                    Assert.Equal(n, fish.Starfish);
                }
                else
                {
                    // A fish with five starfish draws no more.
                    yield return d.Wait(5);
                    Assert.True(star.Alive);
                    Assert.Equal(Vector2.Zero, star.velocity);
                    Assert.Equal(5, fish.Starfish);
                }
            }

            // Both fish start from rest; the one with five starfish swims far slower.
            float fishY = fish.position.Y, freeY = free.position.Y;
            // Stick Y of -1 moves a fish down the screen, the opposite of the +1 used in the race
            // test, and both fish get the same push.
            d.Pad(0).SetLeftStick(0, -1);
            d.Pad(1).SetLeftStick(0, -1);
            yield return d.Wait(10);
            // Over 10 updates, the fish carrying five starfish must cover under a quarter of the
            // free fish's distance.
            Assert.True(fish.position.Y - fishY < (free.position.Y - freeY) / 4, "the starfish did not slow the fish");
        }

        [Fact]
        public void EachPowerUpActsOnTheFishThatPicksItUp() => Driver.Play(PowerUps);

        static IEnumerable<object> PowerUps(Driver d)
        {
            yield return d.RaceOfTwo();
            d.Calm();
            Fish a = d.Fish[1], b = d.Fish[2];

            // Big Fish: bigger, and only the other fish is knocked back.
            d.Give(a, 1);
            // Power type 1 sets SpriteScale to 1 and radius to 40. At 60 px the other fish
            // overlaps it and is knocked left faster than 5 px per update, while the big fish
            // moves less than 0.5.
            yield return null;
            Assert.Equal(1, a.PowerType);
            Assert.Equal(1f, a.SpriteScale);
            Assert.Equal(40f, a.radius);
            b.position = a.position - new Vector2(60, 0);
            yield return null;
            Assert.True(b.velocity.X < -5, "the big fish did not knock the other back");
            Assert.True(a.velocity.Length() < 0.5f);

            // Time Bomb: ticks for 180 updates, then blasts the fish nearby away.
            d.Give(a, 3);
            // Type 3 puts the radius back to 30. The other fish waits at rest 100 px away and is
            // untouched after 60 updates. The bomb then goes off within 125 more, about 180 after
            // pickup, and PowerType returns to 0.
            yield return null;
            Assert.Equal(3, a.PowerType);
            Assert.Equal(30f, a.radius);
            b.position = a.position - new Vector2(100, 0);
            b.velocity = Vector2.Zero;
            yield return d.Wait(60);
            Assert.Equal(3, a.PowerType);
            Assert.Equal(Vector2.Zero, b.velocity);
            yield return d.Until(() => a.PowerType == 0, 125, "the bomb going off");
            Assert.True(b.velocity.X < -10, "the bomb did not blast the other fish away");

            // Starfish Repellent: the fish sheds its starfish one by one, and they let it be.
            b.position = new Vector2(1200, 600);
            // Parks the other fish far away at (1200, 600). Of the three starfish, one is shed on
            // the pickup update and one in each of the next two 60-update spans, and all three end
            // up as Starfish objects in ObjectList.
            b.velocity = Vector2.Zero;
            a.Starfish = 3;
            d.Give(a, 4);
            yield return null;
            Assert.Equal(4, a.PowerType);
            Assert.Equal(2, a.Starfish);
            yield return d.Wait(60);
            Assert.Equal(1, a.Starfish);
            yield return d.Wait(60);
            Assert.Equal(0, a.Starfish);
            Assert.Equal(3, d.World.ObjectList.OfType<Starfish>().Count());

            // Spikes: a fish that touches it dies.
            d.Give(a, 2);
            // With type 2, the other fish is put 50 px away, close enough to touch. It dies while
            // the spiked fish lives.
            yield return null;
            Assert.Equal(2, a.PowerType);
            b.position = a.position - new Vector2(50, 0);
            b.velocity = Vector2.Zero;
            yield return null;
            Assert.False(b.Alive);
            Assert.True(a.Alive);
        }

        [Fact]
        public void EndOfRoundShowsTheWinnerOrADrawPlaysTheClipAndReturnsToTheMenu() => Driver.Play(EndOfRound);

        static IEnumerable<object> EndOfRound(Driver d)
        {
            Texture2D[] messages = null;
            List<Texture2D> movies = null;
            // A round with a winner that is abandoned while its clip loads, the same round played
            // out, then one in which both fish die.
            foreach (int round in new[] { 0, 1, 2 })
            {
                // In rounds 0 and 1 only fish 1 is hit, and the expected WinnerFishID is 3. In
                // round 2 both fish are hit and the expected value is 0.
                int winner = round < 2 ? 3 : 0;
                if (round == 0)
                    yield return d.RaceOfTwo();
                else
                {
                    yield return d.Claim(0, 2);
                    yield return d.Claim(1, 1);
                    yield return d.StartRace();
                }
                d.Calm();
                messages = Driver.Get<Texture2D[]>(d.Game, "EndMessages");
                movies = Driver.Get<List<Texture2D>>(d.Game, "Movies");
                // Hit returns the object it places, and that object is set dead one update later,
                // once the hit has landed.
                GameObject mine = d.Hit(d.Fish[1]);
                if (winner == 0)
                    d.Hit(d.Fish[2]);
                yield return null;
                mine.Alive = false;
                yield return d.UntilState('E', 125);
                Assert.Equal(winner, Driver.Get<int>(d.Game, "WinnerFishID"));
                // The message at (640, 180) must match the EndMessages entry indexed by the winner
                // value.
                d.PixelAt = new Point(640, 180);
                yield return d.Wait(2);
                Assert.Equal(Driver.ColourOf(messages[winner]), d.Pixel);
                if (round == 0)
                {
                    // Back, then A, leaves for the menu; the next clip still loads from its start.
                    yield return d.Until(() => movies.Count >= 10, 100, "loading the clip");
                    // Round 0 leaves once ten frames have loaded; round 1 must then still find all
                    // 50.
                    yield return d.Tap(0, Buttons.Back);
                    yield return d.Wait(31);
                    yield return d.Tap(0, Buttons.A);
                    Assert.Equal('M', d.Game.GameState);
                    continue;
                }

                // The clip plays frame by frame, every 5 updates, then the menu is back.
                yield return d.Until(() => Driver.Get<int>(d.Game, "StateTimer") <= 600, 1000, "playing the clip");
                Assert.Equal(winner == 3 ? 50 : 41, movies.Count);
                d.PixelAt = new Point(640, 600);
                List<Color> frames = movies.Select(Driver.ColourOf).ToList();
                List<Color> shown = new List<Color>();
                // Samples the pixel at (640, 600) after every update while 'E' lasts, keeping a
                // colour only when it changes. The list must equal the clip's frames in order, so
                // every frame shows and no two neighbouring frames share a colour.
                while (d.Game.GameState == 'E')
                {
                    yield return null;
                    if (d.Game.GameState == 'E' && (shown.Count == 0 || shown[shown.Count - 1] != d.Pixel))
                        shown.Add(d.Pixel);
                }
                Assert.Equal(frames, shown);
                // Returning to the menu resets the round: nobody is ready, every fish is alive and
                // unclaimed, and cursor 0 is back at (300, 300).
                Assert.Equal('M', d.Game.GameState);
                Assert.Equal(0, d.Game.PlayersReady);
                Assert.All(d.Fish, f => Assert.True(f.Alive && f.PlayerID == 9999));
                Assert.Equal(new Vector2(300, 300), d.Game.PlayerCursors[0].position);
            }
        }

        [Fact]
        public void BackOrEscapeAsksBeforeQuittingOrAbandoningARace() => Driver.Play(ExitPrompt);

        static IEnumerable<object> ExitPrompt(Driver d)
        {
            // Reads IsExiting afresh on every call.
            Func<bool> asking = () => Driver.Get<bool>(d.Game, "IsExiting");
            d.Pad(0);
            yield return d.ToMenu();
            // Each way of asking is paired with a way of cancelling: Back with B, Escape with
            // LeftShift, and the exit button with B.
            yield return d.Tap(0, Buttons.Back);
            Assert.True(asking());
            yield return d.Wait(31);
            yield return d.Tap(0, Buttons.B);
            Assert.False(asking());
            yield return d.Tap(Keys.Escape);
            Assert.True(asking());
            yield return d.Wait(31);
            yield return d.Tap(Keys.LeftShift);
            Assert.False(asking());
            yield return d.MoveCursor(0, Driver.Get<GameObject>(d.Game, "ExitButton").position);
            yield return d.Tap(0, Buttons.A);
            Assert.True(asking());
            yield return d.Wait(31);
            yield return d.Tap(0, Buttons.B);
            Assert.False(asking());

            // In a race the prompt freezes the world, and A abandons the race to the menu.
            yield return d.Claim(0, 2);
            // One human plus one AI makes the race that the prompt then interrupts.
            yield return d.Tap(0, Buttons.DPadRight);
            yield return d.StartRace();
            yield return d.Tap(0, Buttons.Back);
            Assert.True(asking());
            // While the prompt shows, 31 updates leave SwimSpeed unchanged.
            float speed = d.World.SwimSpeed.X;
            yield return d.Wait(31);
            Assert.Equal(speed, d.World.SwimSpeed.X);
            // A confirms; during a race that leads to the menu, with the prompt gone and every
            // fish unclaimed.
            yield return d.Tap(0, Buttons.A);
            Assert.Equal('M', d.Game.GameState);
            Assert.False(asking());
            Assert.Equal(0, d.Game.PlayersReady);
            Assert.All(d.Fish, f => Assert.Equal(9999, f.PlayerID));

            // In the menu, confirming quits the game.
            yield return d.Tap(Keys.Escape);
            yield return d.Wait(31);
            // ExitExpected is raised before the confirming tap, since that tap ends the game;
            // LeftControl confirms from the keyboard.
            d.ExitExpected = true;
            yield return d.Tap(Keys.LeftControl);
            yield return d.ExpectQuit();
        }

        [Fact]
        public void UnpluggedPadPausesTheRaceUntilItIsBack() => Driver.Play(UnpluggedPad);

        static IEnumerable<object> UnpluggedPad(Driver d)
        {
            yield return d.RaceOfTwo();
            d.Calm();
            Color message = Driver.ColourOf(Driver.Get<GameObject>(d.World, "DisconnectMessage").sprite);
            // Unplugging the racing pad must pause the game within 5 updates. SwimSpeed then holds
            // for 30 updates, and the pixel shows the disconnect message's colour.
            d.Pad(0).Unplug();
            yield return d.Until(() => d.Game.PauseGame, 5, "paused");
            float speed = d.World.SwimSpeed.X;
            yield return d.Wait(30);
            Assert.Equal(speed, d.World.SwimSpeed.X);
            Assert.Equal(message, d.Pixel);

            // Plugging the pad back in resumes play, and two updates later the speed has grown
            // past its paused value.
            d.Pad(0).PlugIn();
            yield return d.Until(() => !d.Game.PauseGame, 5, "playing again");
            yield return d.Wait(2);
            Assert.True(d.World.SwimSpeed.X < speed);
            Assert.NotEqual(message, d.Pixel);

            // Back while paused abandons the race.
            d.Pad(0).Unplug();
            yield return d.Until(() => d.Game.PauseGame, 5, "paused again");
            // With pad 0 unplugged, Back on pad 1 leaves for the menu at once, and the pause is
            // cleared soon after.
            yield return d.Tap(1, Buttons.Back);
            Assert.Equal('M', d.Game.GameState);
            yield return d.Wait(2);
            Assert.False(d.Game.PauseGame);
        }

        [Fact]
        public void TrialEndsAfterThreeMinutesOfUpdatesAndCannotBeBought() => Driver.Play(Trial);

        static IEnumerable<object> Trial(Driver d)
        {
            // X skips the splash; still held in the menu it tries to buy, and nobody is signed in.
            d.Pad(0);
            // Pad 0 must be present before X can be held through the splash.
            yield return d.UntilState('S', 600);
            d.Pad(0).SetButton(Buttons.X, true);
            yield return d.UntilState('M', 3);
            yield return null;
            d.Pad(0).SetButton(Buttons.X, false);
            Assert.True(Driver.Get<bool>(d.Game, "CantBuy"));
            // Reaching the menu with X still held tries to buy at once, so CantBuy is set and
            // PauseInputTimer reads 300.
            Assert.Equal(300, d.Game.PauseInputTimer);

            // The banner changes every 180 updates.
            d.Drawing = false;
            Func<bool> banner = () => Driver.Get<bool>(d.Game, "MainBanner");
            // The banner toggles at each multiple of 180. It is read at a timer of 179, read again
            // at 359 after one toggle, and matches the first reading at 360 after a second toggle.
            yield return d.Until(() => d.Game.TrialTimer % 180 == 179, 180, "before a banner change");
            bool first = banner();
            yield return d.Wait(180);
            Assert.NotEqual(first, banner());
            yield return null;
            Assert.Equal(first, banner());

            // The trial runs out within 10800 updates, three minutes at 60 a second, and on
            // entering 'N' TrialTimer stands one past TrialTime.
            yield return d.UntilState('N', 10800);
            Assert.Equal(d.Game.TrialTime + 1, d.Game.TrialTimer);
            d.Drawing = true;
            // X on the trial-over screen only sets CantBuy and shows CannotBuyMsg.
            yield return d.Tap(0, Buttons.X);
            Assert.True(Driver.Get<bool>(d.Game, "CantBuy"));
            yield return d.Wait(2);
            Assert.Equal(Driver.ColourOf(Driver.Get<GameObject>(d.Game, "CannotBuyMsg").sprite), d.Pixel);

            // Left alone, the trial-over screen quits 15 seconds of updates later.
            d.Drawing = false;
            // The game quits once TrialTimer passes TrialTime plus 900, which is 15 seconds at 60
            // updates a second.
            yield return d.Until(() => d.Game.TrialTimer > d.Game.TrialTime + 60 * 15, 1000, "15 seconds on");
            yield return d.ExpectQuit();
        }
    }
}
