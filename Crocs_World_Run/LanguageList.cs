using System;
using System.Globalization;

namespace Crocs_World_Run
{
    public static class LanguageList
    {
        //the index 0 is always the system language and is intentionally empty. Do not use it for anything. For all indexes sync order with the one used in the FileLocalizationManager class!
        private static String[] name = {"",            "Chinese",   "English",   "French",    "German",    "Italian",   "Japanese",  "Portuguese", "Spanish" };
        private static String[] locale={ "", "zh-CN", "en", "fr", "de", "it", "ja", "pt", "es" };
        private static int current = 0;

        /// <summary>
        /// Fills index 0 with the system culture's name and two-letter code. Until this runs, index
        /// 0 returns empty strings.
        /// </summary>
        public static void Init()
        {
            name[0] = CultureInfo.CurrentCulture.EnglishName;
            locale[0] = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }

        public static String getCurrentLanguage()
        {
            return name[current];
        }

        public static String getCurrentLocale()
        {
            return locale[current];
        }

        /// <summary>
        /// Steps to the next language and wraps after the last entry (index 8) back to 0, the
        /// system language.
        /// </summary>
        public static void setNextLanguage()
        {
            current++;

            if (current > name.Length - 1)
            {
                current = 0;
            }
        }

        public static int getCurrentIndex()
        {
            return current;
        }

        /// <summary>
        /// Goes through setNextLanguage so that the upper bound wraps. For example, index 9 becomes
        /// 8, then 9, and wraps to 0.
        /// </summary>
        public static void setLanguageIndex(int index)
        {
            current = index - 1;
            setNextLanguage();
        }

    }
}
