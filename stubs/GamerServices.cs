// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox sign-in and marketplace), which
// MonoGame does not have. Only the members that the game calls. Nobody is ever signed in, nothing
// can be bought, and the game always runs as the unpaid trial: SimulateTrialMode changes nothing,
// and only a test's own call may set IsTrialMode.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>Kept for the game's callers; the trial state does not follow it.</summary>
        public static bool SimulateTrialMode { get; set; }

        /// <summary>True once a sign-in prompt or the marketplace has been shown.</summary>
        public static bool IsVisible { get; internal set; }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            IsVisible = true;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            IsVisible = true;
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class SignedInGamer
    {
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        /// <summary>Nobody is signed in: every pad gives null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public static class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }
}
