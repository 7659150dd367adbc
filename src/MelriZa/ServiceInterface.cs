/*
 * Wraps two cdecl exports of a native updater DLL: one stops a named service, and the other
 * reports Bluetooth state through three flags.
 */
using System.Runtime.InteropServices;

namespace MelriZa
{
    public class ServiceInterface
    {
        [DllImport("FWUpdaterDLL.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DoStopSvc")]
        internal static extern bool DoStopSvc(string servicename);

        /// <summary>
        /// Each bool is marshalled by reference as the default 4-byte Win32 BOOL, and the native
        /// code writes its results into the caller's variables.
        /// </summary>
        [DllImport("FWUpdaterDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "HaveBT")]
        internal static extern void HaveBT(ref bool havebt, ref bool bton, ref bool supportble);
        public bool StopSvc(string servicename)
        {
            return DoStopSvc(servicename);
        }
        public void haveBT(ref bool havebt, ref bool bton, ref bool supportble)
        {
            HaveBT(ref havebt, ref bton, ref supportble);
        }
    }
}
