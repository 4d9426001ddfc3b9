// Stand-in for the rating dialog (AppAdvisory.VSRATE.RateUsManager): logs what it was asked.
using UnityEngine;

namespace AppAdvisory.VSRATE
{
    public static class RateUsManager
    {
        public static void ShowRateUs(bool show) => EngineLoop.Log("RateUsManager.ShowRateUs(" + show + ")");
    }
}
