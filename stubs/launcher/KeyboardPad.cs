// Stand-in launcher for machines with no gamepad: starts the game as Program.Main does and lets
// the keyboard drive a stand-in pad (VirtualGamePad) for player one. The keys are ones the game
// does not read itself:
//   arrow keys  left thumbstick      A  A        B  B        Z  X        Y  Y
//   Backspace   Back                 S  Start    Q  D-pad left           E  D-pad right
//   U           unplug the pad, or plug it back in
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace FishRacer
{
    class KeyboardPad : GameComponent
    {
        static readonly Keys[] ButtonKeys = { Keys.A, Keys.B, Keys.Z, Keys.Y, Keys.Back, Keys.S, Keys.Q, Keys.E };
        static readonly Buttons[] PadButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.Start, Buttons.DPadLeft, Buttons.DPadRight };

        VirtualGamePad Pad;
        bool UnplugKeyWasDown;

        public KeyboardPad(Game game) : base(game)
        {
            Pad = new VirtualGamePad();
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();

            bool unplugKeyDown = keys.IsKeyDown(Keys.U);
            if (unplugKeyDown && !UnplugKeyWasDown)
            {
                if (Pad.IsPluggedIn)
                    Pad.Unplug();
                else
                    Pad.PlugIn();
            }
            UnplugKeyWasDown = unplugKeyDown;

            if (Pad.IsPluggedIn)
            {
                float x = (keys.IsKeyDown(Keys.Right) ? 1f : 0f) - (keys.IsKeyDown(Keys.Left) ? 1f : 0f);
                float y = (keys.IsKeyDown(Keys.Up) ? 1f : 0f) - (keys.IsKeyDown(Keys.Down) ? 1f : 0f);
                Pad.SetLeftStick(x, y);
                for (int i = 0; i < ButtonKeys.Length; ++i)
                    Pad.SetButton(PadButtons[i], keys.IsKeyDown(ButtonKeys[i]));
            }
            base.Update(gameTime);
        }

        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Components.Add(new KeyboardPad(game));
                game.Run();
            }
        }
    }
}
