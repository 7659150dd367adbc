/*
 * Exposes a native protocol library that opens a device by numeric vendor and product IDs and runs
 * an MCU firmware upgrade on it. Settings such as the remote target flag, USB report type and
 * length, the display flag and the command delay take no handle, so they are not tied to any
 * opened device. Queries and upgrade steps take an IntPtr device handle and return an int result.
 * Upgrade progress can arrive through a registered callback. Nothing on the managed side checks a
 * handle or a result.
 */
using System;
using System.Runtime.InteropServices;

namespace MelriZa
{
    public static class ProtocolInterface
    {
        #region Enumerators
        /// <summary>
        /// error code
        /// </summary>
        public enum ERROR_CODE
        {
            /// <summary>
            /// Later members are numbered implicitly from here, so E_VERIFY_FAILED is 1 and
            /// MCU_NEED_POWER_OFF is 10; inserting a member shifts every later value.
            /// </summary>
            E_SUCCESSFUL = 0x00,
            E_VERIFY_FAILED,
            E_WAIT_TIMEOUT,
            E_CMD_EXECUTE_ERROR,
            E_CMD_SIZE_ERROR,
            E_CMD_FW_SIZE_ERROR,
            FAIL_UNDEFINE,
            FAIL_ERROR_NO_READ,
            FAIL_TIMEOUT,
            MCU_UPGRADE_ERROR,
            MCU_NEED_POWER_OFF
        };
        #endregion

        #region DLLConnectionAPIs
        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr OpenDevice(UInt16 vid, UInt16 pid);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseDevice(IntPtr hHandle);

        /// <summary>
        /// bool parameters are marshalled as 4-byte Win32 BOOL values by default.
        /// </summary>
        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetTargetDeviceType(bool bRemote);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetUSBCommunicationType(bool bFeatureReportType);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetUSBReportLength(int length);

        /// <summary>
        /// mode, and check_result further down, are passed by reference so native code writes its
        /// answer into the caller's byte.
        /// </summary>
        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetMCUOTAMode(IntPtr hHandle, ref byte mode);

        /// <summary>
        /// Version buffers are blittable byte arrays pinned for the call, so native writes land in
        /// the caller's array; no length is passed, so the caller must allocate enough room.
        /// </summary>
        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetBootloaderVersion(IntPtr hHandle, byte[] version);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetMCUImageVersion(IntPtr hHandle, byte[] version);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMCUOTAMode(IntPtr hHandle);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StartMCUOTAProcess(IntPtr hHandle);

        /// <summary>
        /// pkt_index and length are single bytes, so one call can describe at most 255 bytes and
        /// index values from 0 to 255.
        /// </summary>
        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMCUOTAData(IntPtr hHandle, byte pkt_index, byte[] data, byte length);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetMCUOTAFinish(IntPtr hHandle, byte[] file_checksum, ref byte check_result);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IsOledOpenDevice(bool isOled);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetCommandDelayTime(uint delay_time);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetBasestationVersion(IntPtr hHandle, byte[] version);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int McuUpgradeStartStep1(IntPtr hHandle);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int McuUpgradeStartStep2(IntPtr hHandle);

        /// <summary>
        /// Here length is a uint, so unlike SetMCUOTAData the signature does not cap a packet at
        /// 255 bytes.
        /// </summary>
        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int McuUpgradeSendPacket(IntPtr hHandle, byte[] packet, uint length);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int McuUpgradeSendPktComplete(IntPtr hHandle);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int McuUpgradeExecute(IntPtr hHandle);

       /// <summary>
       /// Marshalled as a cdecl function pointer; the caller must keep the delegate referenced
       /// after McuUpgradeProcessStatus returns, because the runtime does not keep it alive for
       /// later native calls.
       /// </summary>
       [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
       public delegate void CALLBACK_UPGRADE_PROGRESS(int nProgress);

        [DllImport("BillieProjectProtocolInterface.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void McuUpgradeProcessStatus(CALLBACK_UPGRADE_PROGRESS _callback_func);
        #endregion
    }
}
