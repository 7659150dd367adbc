using System;
using System.Drawing;

namespace MelriZa
{
    /// <summary>
    /// What the pages share: the package and its UpdateInfo, the next page, the build flags, the
    /// theme colours and the layout numbers.
    /// </summary>
    public static class Common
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

        public static Color greendarktheme = Color.FromArgb(68, 214, 44);
        public static Color lightgray = Color.FromArgb(204, 204, 204);
        public static Color btnfontcolor = Color.White;

        public static int logowidth = 150;
        public static int hspacebtnbottom = 25;
        public static int wspacebutton = 23;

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
