/*
 * Checks the finer rules beneath a race: per-pixel hits, spikes meeting spikes, AI avoidance,
 * spawns with no room, the obstacle count and play at top speed. As in the job tests, each fact
 * passes an iterator to Driver.Play, which runs the game between yields. Most start with RaceOfTwo
 * and Calm, then plant objects or move fish by hand and watch a few updates.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FishRacer.Tests
{
    /// <summary>The rules the race rests on, each in a game of its own.</summary>
    public class GameRules
    {
        [Fact]
        public void OnlyOpaquePixelsOfAnObstacleKill() => Driver.Play(PerPixelCollision);

        static IEnumerable<object> PerPixelCollision(Driver d)
        {
            yield return d.RaceOfTwo();
            d.Calm();
            Fish fish = d.Fish[1];
            // Art whose left half is clear and whose right half is opaque.
            Texture2D art = new Texture2D(d.Game.GraphicsDevice, 200, 100);
            Color[] pixels = new Color[200 * 100];
            // Index i lies in column i % 200, so columns 0 to 99 are clear and columns 100 to 199
            // are opaque.
            for (int i = 0; i < pixels.Length; ++i)
                pixels[i] = i % 200 < 100 ? Color.Transparent : Color.White;
            art.SetData(pixels);

            // The fish's rim, 30 px around it, lies on clear pixels only.
            GameObject obstacle = d.Obstacle(art, fish.position + new Vector2(60, 0));
            yield return d.Wait(5);
            Assert.True(fish.Alive);
            // Now it reaches the opaque half.
            obstacle.position = fish.position + new Vector2(20, 0);
            yield return null;
            Assert.False(fish.Alive);
        }

        [Fact]
        public void TwoSpikedFishThatMeetBothDie() => Driver.Play(SpikesAgainstSpikes);

        static IEnumerable<object> SpikesAgainstSpikes(Driver d)
        {
            yield return d.RaceOfTwo();
            d.Calm();
            Fish a = d.Fish[1], b = d.Fish[2];
            d.Give(a, 2);
            d.Give(b, 2);
            yield return null;
            Assert.Equal(2, a.PowerType);
            Assert.Equal(2, b.PowerType);
            // Forty px apart, the two spiked fish touch, and both die in the same update.
            b.position = a.position - new Vector2(40, 0);
            yield return null;
            Assert.False(a.Alive);
            Assert.False(b.Alive);
        }

        [Fact]
        public void AiFishSteersAwayFromAnObstacleInItsPath() => Driver.Play(AiSteersAway);

        static IEnumerable<object> AiSteersAway(Driver d)
        {
            yield return d.ToMenu();
            yield return d.Claim(0, 2);
            yield return d.Tap(0, Buttons.DPadRight);
            yield return d.StartRace();
            d.Calm();
            // The single fish with PlayerID 4 is the AI added by DPadRight.
            Fish ai = d.Fish.Single(f => f.PlayerID == 4);
            ai.position = new Vector2(640, 360);
            ai.velocity = Vector2.Zero;
            // Sprite 4 of ObjectSprites is put 150 px straight ahead. Within 13 updates AIPush.X
            // must fall below -0.9, and 20 updates later the fish must be swimming left faster
            // than 2 px per update and still be alive.
            d.Obstacle(Driver.Get<Texture2D[]>(d.World, "ObjectSprites")[4], ai.position + new Vector2(150, 0));
            yield return d.Until(() => Driver.Get<Vector2>(ai, "AIPush").X < -0.9f, 13, "steering away from the obstacle");
            yield return d.Wait(20);
            Assert.True(ai.velocity.X < -2);
            Assert.True(ai.Alive);
        }

        [Fact]
        public void ASpawnWithNoRoomIsDropped() => Driver.Play(BlockedSpawn);

        static IEnumerable<object> BlockedSpawn(Driver d)
        {
            yield return d.RaceOfTwo();
            d.Calm();
            // Something fills the whole band right of the screen where objects are placed.
            GameObject wall = d.Obstacle(new Texture2D(d.Game.GraphicsDevice, 1000, 1400), new Vector2(d.Game.viewportRect.Right + 500, 360));
            int before = d.World.ObjectList.Count;
            for (int i = 0; i < 50; ++i)
                d.World.SpawnObject();
            Assert.Equal(before, d.World.ObjectList.Count);
            Assert.Equal(0, Driver.Get<int>(d.World, "ObstacleCount"));

            // With the wall gone, the list is one short. Spawning until it is full again adds
            // exactly one object, and ObstacleCount becomes 1.
            d.World.ObjectList.Remove(wall);
            for (int i = 0; i < 50 && d.World.ObjectList.Count < before; ++i)
                d.World.SpawnObject();
            Assert.Equal(before, d.World.ObjectList.Count);
            Assert.Equal(1, Driver.Get<int>(d.World, "ObstacleCount"));
        }

        [Fact]
        public void ObstaclesKeepComingAfterPickupsAndBubblesLeave() => Driver.Play(ObstaclesKeepComing);

        static IEnumerable<object> ObstaclesKeepComing(Driver d)
        {
            yield return d.RaceOfTwo();
            d.Seed(1);
            d.Drawing = false;
            // Each update, ObstacleCount must match the obstacles in the world, whatever else
            // comes and goes.
            bool counted = true;
            // Obstacles are the objects of radius 0. On every update a wait evaluates, this helper
            // checks ObstacleCount against the list and folds the result into counted, which stays
            // false once a single check fails.
            bool Obstacles(System.Func<bool> condition)
            {
                d.RetireNearFish();
                counted &= d.World.ObjectList.Count(o => o.radius == 0) == Driver.Get<int>(d.World, "ObstacleCount");
                return condition();
            }
            yield return d.Until(() => Obstacles(() => d.World.ObjectList.Any(o => o.radius == 0)), 1200, "placing an obstacle");

            // Power type 1 releases bubbles. Once they have all left ObjectList, a fresh obstacle
            // must still arrive within 1000 updates.
            d.Give(d.Fish[1], 1);
            yield return null;
            List<GameObject> bubbles = d.World.ObjectList.Where(o => o is Bubble).ToList();
            Assert.NotEmpty(bubbles);
            yield return d.Until(() => Obstacles(() => !bubbles.Any(d.World.ObjectList.Contains)), 300, "rid of the bubbles");

            HashSet<GameObject> seen = new HashSet<GameObject>(d.World.ObjectList);
            yield return d.Until(() => Obstacles(() => d.World.ObjectList.Any(o => o.radius == 0 && !seen.Contains(o))), 1000, "placing another obstacle");
            Assert.True(counted, "ObstacleCount lost step with the obstacles");
        }

        [Fact]
        public void ARaceAtTopSpeedKeepsGoing() => Driver.Play(TopSpeed);

        static IEnumerable<object> TopSpeed(Driver d)
        {
            yield return d.RaceOfTwo();
            d.Seed(1);
            d.Drawing = false;
            // Starting at -9.9 and losing 0.001 per update, the speed reaches -10 after about 100
            // updates, well inside the 200 allowed.
            d.World.SwimSpeed.X = -9.9f;
            yield return d.Until(() => { d.RetireNearFish(); return d.World.SwimSpeed.X <= -10; }, 200, "at top speed");
            HashSet<GameObject> seen = new HashSet<GameObject>(d.World.ObjectList);
            int placed = 0;
            yield return d.Until(() =>
            {
                d.RetireNearFish();
                // seen.Add is true only for an object not met before, so each newcomer past the
                // right edge counts once. Five are needed, and the state must still be 'P'
                // afterwards.
                placed += d.World.ObjectList.Count(o => o.position.X > d.Game.viewportRect.Right && seen.Add(o));
                return placed >= 5;
            }, 1000, "placing starfish and power-ups at top speed");
            Assert.Equal('P', d.Game.GameState);
        }
    }
}
