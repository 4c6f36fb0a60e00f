/*
 * Holds one progress snapshot published by the updater and turns it into display text, translating
 * StatusName as a language key and adding UpdateResult in a form that depends on Status.
 */
using Infrastructure;
using Languages;

namespace Galtenix.Client
{
    internal class AppUpdaterProgressMessageEvent
    {
        public AppUpdaterProgress Status { get; set; }
        public string StatusName { get; set; }
        public int ProgressPercent { get; set; }
        public string UpdateResult { get; set; }

        /// <summary>
        /// With translated text T: Disabled gives T (reason), or just T when there is no reason;
        /// NewVersionAvailable gives T, 2.1.0; Error gives T: message; the three running phases
        /// give Update: T, 40%. Any other status prints its raw enum name.
        /// </summary>
        public string FormatForDisplay()
        {
            switch (Status)
            {
                case AppUpdaterProgress.Disabled:
                    var result = Language.GetLang(StatusName);
                    if (!string.IsNullOrEmpty(UpdateResult))
                    {
                        result = result + " (" + UpdateResult + ")";
                    }

                    return result;
                case AppUpdaterProgress.LatestVersion:
                    return Language.GetLang(StatusName);
                case AppUpdaterProgress.NewVersionAvailable:
                    return Language.GetLang(StatusName) + ", " + UpdateResult;
                case AppUpdaterProgress.Error:
                    return Language.GetLang(StatusName) + ": " + UpdateResult;
                case AppUpdaterProgress.Checking:
                case AppUpdaterProgress.Downloading:
                case AppUpdaterProgress.Installing:
                    return $"Update: {Language.GetLang(StatusName)}, {ProgressPercent}%";
                default:
                    return $"Update status: {Status} {UpdateResult ?? string.Empty}";
            }
        }
    }
}
