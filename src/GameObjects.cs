/*
 * Moves sprite objects each frame by velocity and spin, flagging them dead once they leave the
 * play area. Bubble reuses the base fields but loads its own texture, takes a random scale and
 * depth from the game's random source, subtracts the manager's swim speed from its start velocity
 * and replaces the base motion with damped rising.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;




namespace FishRacer
{
    public class GameObject
    {
        public Texture2D sprite;
        public Vector2 position;
        public float spin;
        public float rotation;
        public float radius;
        public Vector2 center;
        public Vector2 velocity;
        public bool Alive;
        public float SpriteScale;
        public float Depth;

        protected GameObject() { }

        public GameObject(Texture2D loadedTexture)
        {
            rotation = 0.0f;
            position = Vector2.Zero;
            sprite = loadedTexture;
            // Integer halving, so a 65x40 texture gives (32, 20).
            center = new Vector2(sprite.Width / 2, sprite.Height / 2);
            velocity = Vector2.Zero;
            Alive = true;
            radius = 0;
            SpriteScale = 1.0f;
            Depth = 0.5f;
            spin = 0.0f;
        }

        public virtual void Update()
        {
            rotation += spin;
            position += velocity;
            // There is no right-edge test, so objects die only past the left edge, the top or
            // below y 1000, each with a half-size margin.
            if (position.X < -center.X || position.Y < -center.Y || position.Y > 1000 + center.Y)
                Alive = false;
        }
    }

    class Bubble : GameObject
    {
        public Bubble(Game1 GamePtr, Vector2 SetPosition, Vector2 SetVelocity)
        {
            position = SetPosition;
            sprite = GamePtr.Content.Load<Texture2D>("Sprites\\Objects\\bubble");
            rotation = 0.0f;
            center = new Vector2(sprite.Width / 2, sprite.Height / 2);
            velocity = SetVelocity;
            velocity -= GamePtr.ObjManager.SwimSpeed;
            Alive = true;
            radius = -100000;
            // Next(50) yields 0 to 49, so the scale runs from 0.5 to 0.99.
            SpriteScale = GamePtr.rand.Next(50) * 0.01f + 0.5f;
            Depth = 0.51f + GamePtr.rand.Next(1000) * 0.0000001f;
            spin = 0;
        }

        public override void Update()
        {
            // Bigger bubbles rise faster: from rest at scale 0.5, vy becomes -0.25, then -0.225
            // after damping.
            velocity.Y -= 0.5f * SpriteScale;
            velocity *= 0.9f;
            position += velocity;
            if (position.X < -100 || position.Y < -100)
                Alive = false;
        }
    }
}
