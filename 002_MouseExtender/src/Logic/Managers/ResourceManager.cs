using System.Globalization;
using System.Threading;
using MouseExtender.Logic.Entities;
using MouseExtender.Resources;

namespace MouseExtender.Logic.Managers
{
    /// <summary>
    /// The UI languages the program ships, and the choice among them.
    /// </summary>
    public static class ResourceManager
    {
        /// <summary>
        /// English, the neutral resources, and Russian, the satellite ones.
        /// </summary>
        public static readonly CultureInfo[] Cultures = { new CultureInfo("en"), new CultureInfo("ru") };

        public static bool IsCurrentCulture(CultureInfo cultureInfo)
        {
            return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == cultureInfo.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Texts read from now on are in this culture, and it is saved for the next start; windows
        /// already open keep their texts.
        /// </summary>
        public static void SetCulture(CultureInfo cultureInfo)
        {
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            UIResources.Culture = cultureInfo;
            Messages.Culture = cultureInfo;

            UserSettings settings = SettingsManager.CurrentSettings;
            settings.UICulture = cultureInfo.Name;
            settings.SettingChanged();
        }
    }
}
