using System;

namespace MelriZa
{
    /// <summary>
    /// What the pages share: the package and its UpdateInfo, the next page and the build flags,
    /// beside the theme both programs use.
    /// </summary>
    public class Common : CustomerFirmwareUpdater.UpdaterTheme
    {
        public static UpdateInfo updateInfo;
        public static PageIndex NextPage;
        public static string resfile = AppDomain.CurrentDomain.BaseDirectory + "FWPackage.resources";

        // Set by UpdateInfo from the package's "Is Dummy Release".
        public static bool fordummy;
#if DEBUG
        public static bool fordebug = true;
#else
        public static bool fordebug = false;
#endif
        public static bool englishver = false;

        /// <summary>
        /// Called after the companion program is started from the success page; these files give
        /// it nothing more to do.
        /// </summary>
        public static void OpenAnne()
        {
        }

        public class VidPid : CustomerFirmwareUpdater.VidPid
        {
            public VidPid(string vid, string pid) : base(vid, pid, false)
            {
            }
        }
    }
}
