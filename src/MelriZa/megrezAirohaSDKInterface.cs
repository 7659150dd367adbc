/*
 * Declares the packed initialization record passed to the native library, the packed record handed
 * to the result callback, and product category codes 10 to 16.
 */
using System.Runtime.InteropServices;
namespace MelriZa
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    public struct INIT_PARAM
    {
        public ushort vid;
        public ushort pid;
        public int conn_dev_type;
        public int target_dev_type;
        public AirohaDFUInterface.SDK_LogCallback log_cb;
        public AirohaDFUInterface.SDK_ApiResultCallback result_cb;
    };

    public enum AirohaProductCategory
    {
        AB1565_ULL2_DONGLE = 10,
        AB1585_dual_chip_BT = 11,
        AB1585_dual_chip_ULL2_USB = 12,
        AB1565_Earbuds = 13,
        AB1568_Earbuds = 14,
        AB1568_ULL2_DONGLE = 15,
        UNKNOWN = 16,
    };
    /// <summary>
    /// With Pack = 1 the fields sit at offsets 0, 4, 8, 16 and 24, for 536 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    public struct Result
    {
        public int msgID;
        public int statusCode;
        public double extra1;
        public double extra2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] extra3;
    };
}
