/*
 * Bubble emitter that counts frames and, when the count reaches BubbleRate, adds a Bubble at its
 * own position to the game's object manager with a random velocity scaled by BubbleSpeed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FishRacer
{
    class BubbleSpawn : GameObject
    {
        private int BubbleTime, BubbleRate;
        private float BubbleSpeed;

        private Game1 GamePtr;

        public BubbleSpawn(Game1 gamePtr, Texture2D loadedTexture, int BubbleRate, float BubbleSpeed)
        {
            GamePtr = gamePtr;
            this.BubbleRate = BubbleRate;
            this.BubbleSpeed = BubbleSpeed;
            BubbleTime = 0;

            rotation = 0;
            position = Vector2.Zero;
            sprite = loadedTexture;
            center = new Vector2(sprite.Width / 2, sprite.Height / 2);
            velocity = Vector2.Zero;
            Alive = true;
            radius = 0;
            SpriteScale = 1f;
            Depth = 0.5f + gamePtr.rand.Next(1000) * 0.0000001f;
            spin = 0;
        }


        public override void Update()
        {
            base.Update();
            BubbleTime++;
            if (BubbleTime >= BubbleRate)
            {
                // Each velocity component is 0.1 times a roll of 0 to 9, minus 0.5, so it ranges
                // from -0.5 to 0.4; rolls of 2 and 7 give (-0.3, 0.2).
                GamePtr.ObjManager.AddObject(new Bubble(GamePtr, position, new Vector2(GamePtr.rand.Next(10) * 0.1f - 0.5f, GamePtr.rand.Next(10) * 0.1f - 0.5f) * BubbleSpeed));
                // Restarting at a random count below half the rate varies the spacing; with
                // BubbleRate 20, the next bubble comes 11 to 20 frames later.
                BubbleTime = GamePtr.rand.Next((int)(BubbleRate * 0.5f));
            }
        }
    }
}
