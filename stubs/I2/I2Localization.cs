// Stand-in for I2 Localization (I2.Loc): the LanguageSource component and LocalizationManager.CurrentLanguage.
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSource : MonoBehaviour { }

    public static class LocalizationManager
    {
        static string current = "";

        public static string CurrentLanguage
        {
            get => current;
            // Only stores and logs; I2 relocalizes every text here.
            set
            {
                if (current == value) return;
                current = value;
                EngineLoop.Log("I2 Localization: current language " + value);
            }
        }
    }
}
