// Stand-in for the world outside the player: the studio's promotion server (stubs/PromoServer) runs while
// GAME_PROMO_SERVER=1 at a launch and outlives the launches of one process, as a real server would. The
// promotion address in the LoadingOnce view follows GAME_PROMO_URL, as the title data's addresses do.
using System;
using System.Reflection;
using TelneDor.Services.Promotion;
using UnityEngine;

public partial class Host
{
    static PromoServer promoServer;

    partial void StartServices()
    {
        bool on = Environment.GetEnvironmentVariable("GAME_PROMO_SERVER") == "1";
        if (promoServer != null && (!on || promoServer.Address != PromoServer.Url)) { promoServer.Stop(); promoServer = null; }
        if (on && promoServer == null) promoServer = new PromoServer();
        var manager = Resources.Load<GameObject>("LoadingOnce/LoadingOnce").transform.Find("PromotionManager").GetComponent<PromotionManager>();
        FieldInfo address = typeof(PromotionManager).GetField("serverUrl", BindingFlags.Instance | BindingFlags.NonPublic);
        address.SetValue(manager, PromoServer.Url + new Uri((string)address.GetValue(manager)).PathAndQuery);
    }
}
