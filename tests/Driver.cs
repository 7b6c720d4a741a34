using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FishRacer.Tests
{
    /// <summary>
    /// Plays one scenario in a game of its own: the game is started as Program.Main starts it, in
    /// a process of its own, and the scenario runs one step for each of the game's updates, driving
    /// it with the stand-in pads and the keyboard. A step that yields another sequence of steps
    /// runs that sequence first.
    /// </summary>
    public class Driver : DrawableGameComponent
    {
        public new readonly Game1 Game;
        public bool ExitExpected;
        /// <summary>Off, the game skips its Draw calls, which long waits don't need.</summary>
        public bool Drawing = true;
        /// <summary>The back buffer's colour at PixelAt, read after each Draw.</summary>
        public Color Pixel;
        public Point PixelAt = new Point(640, 360);

        readonly List<VirtualGamePad> Pads = new List<VirtualGamePad>();
        readonly Stack<IEnumerator<object>> Steps = new Stack<IEnumerator<object>>();
        readonly Color[] PixelData = new Color[1];
        string Failure;
        bool Finished;

        Driver(Game1 game, Func<Driver, IEnumerable<object>> scenario) : base(game)
        {
            Game = game;
            Steps.Push(scenario(this).GetEnumerator());
        }

        public ObjectManager World { get { return Game.ObjManager; } }
        public List<Fish> Fish { get { return Game.ObjManager.PlayerList; } }

        /// <summary>Starts a scenario of the tests in a process of its own and checks that it passed.</summary>
        public static void Play(Func<Driver, IEnumerable<object>> scenario)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add("exec");
            start.ArgumentList.Add(typeof(Driver).Assembly.Location);
            start.ArgumentList.Add(scenario.Method.DeclaringType.FullName);
            start.ArgumentList.Add(scenario.Method.Name);
            using (Process child = Process.Start(start))
            {
                var output = child.StandardOutput.ReadToEndAsync();
                var error = child.StandardError.ReadToEndAsync();
                bool ended = child.WaitForExit(180000);
                if (!ended)
                    child.Kill(true);
                Assert.True(ended && child.ExitCode == 0, scenario.Method.Name + (ended ? " failed:\n" : " did not end in 3 minutes:\n") + output.Result + error.Result);
            }
        }

        static int Main(string[] args)
        {
            MethodInfo method = Type.GetType(args[0]).GetMethod(args[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            Driver driver;
            using (Game1 game = new Game1())
            {
                // The game counts updates, not seconds, so it may run as fast as it can.
                game.IsFixedTimeStep = false;
                game.InactiveSleepTime = TimeSpan.Zero;
                driver = new Driver(game, d => (IEnumerable<object>)method.Invoke(null, new object[] { d }));
                game.Components.Add(driver);
                try
                {
                    game.Run();
                }
                catch (Exception e)
                {
                    Console.WriteLine("The game failed: " + e);
                    return 1;
                }
            }
            if (driver.Failure != null)
                Console.WriteLine(driver.Failure);
            else if (!driver.Finished && !driver.ExitExpected)
                Console.WriteLine("The game quit before the scenario ended.");
            else
                return 0;
            return 1;
        }

        public override void Update(GameTime gameTime)
        {
            if (!Drawing)
                Game.SuppressDraw();
            try
            {
                while (Steps.Count > 0)
                {
                    if (!Steps.Peek().MoveNext())
                        Steps.Pop();
                    else if (Steps.Peek().Current is IEnumerable<object> inner)
                        Steps.Push(inner.GetEnumerator());
                    else
                        break;
                }
                if (Steps.Count == 0)
                {
                    Finished = true;
                    Game.Exit();
                }
            }
            catch (Exception e)
            {
                Failure = e.ToString();
                Steps.Clear();
                Game.Exit();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.GetBackBufferData(new Rectangle(PixelAt.X, PixelAt.Y, 1, 1), PixelData, 0, 1);
            Pixel = PixelData[0];
        }

        // ---- Input ----

        /// <summary>Stand-in pad number i (0 is PlayerIndex.One), plugged in on first use.</summary>
        public VirtualGamePad Pad(int i)
        {
            while (Pads.Count <= i)
                Pads.Add(new VirtualGamePad());
            return Pads[i];
        }

        /// <summary>MonoGame's list of the keys held, which the window's key events fill.</summary>
        static List<Keys> KeysDown
        {
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
        }

        /// <summary>Holds the key for one of the game's updates.</summary>
        public IEnumerable<object> Tap(Keys key)
        {
            KeysDown.Add(key);
            yield return null;
            KeysDown.Remove(key);
        }

        /// <summary>Holds the button of pad i for one of the game's updates.</summary>
        public IEnumerable<object> Tap(int i, Buttons button)
        {
            Pad(i).SetButton(button, true);
            yield return null;
            Pad(i).SetButton(button, false);
        }

        // ---- Waiting ----

        public IEnumerable<object> Wait(int updates)
        {
            for (int i = 0; i < updates; ++i)
                yield return null;
        }

        /// <summary>Waits until the condition holds; fails after at most the given updates.</summary>
        public IEnumerable<object> Until(Func<bool> condition, int updates, string what)
        {
            for (int i = 0; !condition(); ++i)
            {
                if (i >= updates)
                    throw new Exception("Still not " + what + " after " + updates + " updates.");
                yield return null;
            }
        }

        public IEnumerable<object> UntilState(char state, int updates)
        {
            return Until(() => Game.GameState == state, updates, "in state " + state);
        }

        /// <summary>Fails unless the game quits within a few updates.</summary>
        public IEnumerable<object> ExpectQuit()
        {
            ExitExpected = true;
            yield return Wait(5);
            throw new Exception("The game did not quit.");
        }

        // ---- The game's private state ----

        public static T Get<T>(object owner, string field)
        {
            return (T)Member(owner, field).GetValue(owner);
        }

        public static void Set(object owner, string field, object value)
        {
            Member(owner, field).SetValue(owner, value);
        }

        static FieldInfo Member(object owner, string field)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                    return info;
            }
            throw new ArgumentException(owner.GetType().Name + " has no field " + field);
        }

        public static Color ColourOf(Texture2D texture)
        {
            Color[] colour = new Color[1];
            texture.GetData(0, new Rectangle(0, 0, 1, 1), colour, 0, 1);
            return colour[0];
        }

        // ---- The world ----

        /// <summary>Seeds the game's random numbers, so a scenario plays out the same each time.</summary>
        public void Seed(int seed)
        {
            Game.rand = new Random(seed);
        }

        /// <summary>Places an obstacle (radius 0, as SpawnObject makes them) at the position.</summary>
        public GameObject Obstacle(Texture2D texture, Vector2 position)
        {
            GameObject obstacle = new GameObject(texture);
            obstacle.position = position;
            World.ObjectList.AddFirst(obstacle);
            return obstacle;
        }

        /// <summary>Places an obstacle of opaque art on the fish.</summary>
        public GameObject Hit(Fish fish)
        {
            return Obstacle(Get<Texture2D[]>(World, "ObjectSprites")[4], fish.position);
        }

        /// <summary>Places a power-up of the type (1 to 4) on the fish, which picks it up next update.</summary>
        public void Give(Fish fish, int type)
        {
            Powerup powerup = new Powerup(Game);
            Set(powerup, "PowerType", type);
            powerup.position = fish.position;
            World.ObjectList.AddFirst(powerup);
        }

        /// <summary>
        /// Objects but bubbles that come within 80 px of a racing fish leave the world, as they
        /// do at the screen's edge, so the fish live on through a long race.
        /// </summary>
        public void RetireNearFish()
        {
            foreach (GameObject o in World.ObjectList)
                foreach (Fish f in Fish)
                    if (f.Alive && f.PlayerID != 9999 && !(o is Bubble) &&
                        Math.Abs(o.position.X - f.position.X) < o.center.X + 80 && Math.Abs(o.position.Y - f.position.Y) < o.center.Y + 80)
                        o.Alive = false;
        }

        /// <summary>No more objects are placed: the distance to the next spawn roll is made endless.</summary>
        public void Calm()
        {
            Set(World, "SwimDist", float.MaxValue);
        }

        // ---- Steps the jobs share ----

        /// <summary>Skips the splash with Right Shift and waits for the menu.</summary>
        public IEnumerable<object> ToMenu()
        {
            yield return UntilState('S', 600);
            yield return Tap(Keys.RightShift);
            yield return UntilState('M', 5);
        }

        /// <summary>Steers pad i's cursor with the stick until it is within 5 px of the target on each axis.</summary>
        public IEnumerable<object> MoveCursor(int i, Vector2 target)
        {
            GameObject cursor = Game.PlayerCursors[i];
            for (int n = 0; Math.Abs(cursor.position.X - target.X) >= 5 || Math.Abs(cursor.position.Y - target.Y) >= 5; ++n)
            {
                if (n > 400)
                    throw new Exception("Cursor " + i + " did not reach " + target + "; it is at " + cursor.position);
                Vector2 way = target - cursor.position;
                Pad(i).SetLeftStick(Math.Abs(way.X) < 5 ? 0 : Math.Sign(way.X), Math.Abs(way.Y) < 5 ? 0 : -Math.Sign(way.Y));
                yield return null;
            }
            Pad(i).SetLeftStick(0, 0);
            yield return Wait(2);
        }

        /// <summary>Pad i moves its cursor onto menu fish f and claims it with A.</summary>
        public IEnumerable<object> Claim(int i, int f)
        {
            yield return MoveCursor(i, Fish[f].position);
            yield return Tap(i, Buttons.A);
            yield return Until(() => Fish[f].PlayerID == i, 3, "fish " + f + " claimed by pad " + i);
        }

        /// <summary>Starts a round with Start and waits out the 420-update countdown.</summary>
        public IEnumerable<object> StartRace()
        {
            yield return Tap(0, Buttons.Start);
            yield return UntilState('I', 3);
            yield return UntilState('P', 425);
        }

        /// <summary>From the start: menu, fish 2 for pad 0 and fish 1 for pad 1, and a race.</summary>
        public IEnumerable<object> RaceOfTwo()
        {
            yield return ToMenu();
            yield return Claim(0, 2);
            yield return Claim(1, 1);
            yield return StartRace();
        }
    }
}
