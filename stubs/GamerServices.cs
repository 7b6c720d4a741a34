// Stand-in for XNA's Xbox LIVE services (sign-in, marketplace, trial), which MonoGame does not
// have. It is a plain stand-in, not a working service: it answers unpaid. The game is always in
// trial mode, nobody is ever signed in, and the marketplace never opens.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        public static bool IsTrialMode
        {
            get { return true; }
        }

        public static void ShowMarketplace(PlayerIndex player) { }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public GamerPrivileges Privileges
        {
            get { return new GamerPrivileges(); }
        }
    }

    public class SignedInGamerCollection
    {
        // No gamer is signed in on any pad.
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers
        {
            get { return new SignedInGamerCollection(); }
        }
    }
}
