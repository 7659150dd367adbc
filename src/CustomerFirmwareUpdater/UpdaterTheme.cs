using System.Drawing;

namespace CustomerFirmwareUpdater
{
    /// <summary>
    /// The colours and layout numbers both programs' pages use; each program's Common derives
    /// from it, so the pages read them as Common.greendarktheme and so on.
    /// </summary>
    public class UpdaterTheme
    {
        public static Color greendarktheme = Color.FromArgb(68, 214, 44);
        public static Color lightgray = Color.FromArgb(204, 204, 204);
        public static Color btnfontcolor = Color.White;

        public static int logowidth = 150;
        public static int hspacebtnbottom = 25;
        public static int wspacebutton = 23;
    }
}
