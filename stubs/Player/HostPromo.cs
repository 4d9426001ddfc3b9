// Stand-in for the world outside the player: the studio's promotion server (stubs/PromoServer) runs while
// GAME_PROMO_SERVER=1 at a launch; it outlives the launches of one process, as a real server would.
using System;

public partial class Host
{
    static PromoServer promoServer;

    partial void StartServices()
    {
        bool on = Environment.GetEnvironmentVariable("GAME_PROMO_SERVER") == "1";
        if (on && promoServer == null) promoServer = new PromoServer();
        else if (!on && promoServer != null) { promoServer.Stop(); promoServer = null; }
    }
}
