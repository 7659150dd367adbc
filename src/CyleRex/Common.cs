using System;

namespace CyleRex
{
    /// <summary>
    /// What FormUpdateFW and FormCongratulation share: the package and its UpdateInfo, the next
    /// page, the device state, the STM32 transfer's check value, beside the theme both programs use.
    /// </summary>
    public class Common : CustomerFirmwareUpdater.UpdaterTheme
    {
        public static UpdateInfo updateInfo;
        public static PageIndex NextPage;
        public static string resfile = AppDomain.CurrentDomain.BaseDirectory + "FWPackage.resources";

        // Header suffixes, set by UpdateInfo from the package.
        public static bool fordummy;
        public static bool retailfw;

        public static bool deviceconnected;
        public static bool romdevconnected;
        // The audio chip's hardware id: 0 until it is read (as for the old chipset), 128 for the
        // new chipset, -1 once three reads in one check have failed.
        public static int devhwid = 0;
        public static int devedition = 0;
        public static bool CXFWNeedUpdate = true;
        public static bool STM32FWNeedUpdate;

        // Bytes 4..35 of the 37-byte 0x86 report.
        public const int PACKLEN = 32;
        public static ushort FWCRC;

        /// <summary>
        /// Adds the chunk to FWCRC, a 16-bit sum of every byte sent, wrapping at 0xFFFF.
        /// </summary>
        public static void CalculateCheckSum(byte[] data)
        {
            foreach (byte b in data)
            {
                FWCRC = (ushort)(FWCRC + b);
            }
        }

        public class VidPid : CustomerFirmwareUpdater.VidPid
        {
            public VidPid(string vid, string pid, bool connected) : base(vid, pid, connected)
            {
            }
        }
    }
}
