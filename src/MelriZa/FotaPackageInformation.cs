/*
 * Mirrors a packed native record of three UTF-16 fixed buffers, 64, 64 and 28 characters, 312
 * bytes in all.
 */
using System.Runtime.InteropServices;

namespace MelriZa
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    public struct FotaPackageInformation
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string ic_name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string fw_name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 28)]
        public string version;
    };
}
