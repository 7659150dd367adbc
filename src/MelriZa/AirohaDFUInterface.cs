/*
 * Declares the managed entry points into two native libraries used to set up a device, load update
 * images and drive a firmware update over HID. Callers register callback delegates, set values
 * such as the target device, battery level and the two image file paths, then start, apply or stop
 * the transfer; a second library opens, powers off or resets a device by vendor and product IDs.
 * Many operations come in pairs: one form carries no handle, and an Ex form takes an int handle as
 * its first argument. Every member is a static P/Invoke, so no state is kept on the managed side.
 */
using System;

using System.Runtime.InteropServices;

namespace MelriZa
{
    public static class AirohaDFUInterface
    {
        /// <summary>
        /// Marshalled as a stdcall function pointer whose string argument arrives as an ANSI C
        /// string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void SDK_LogCallback(int log_level, string log);
        /// <summary>
        /// This delegate has no UnmanagedFunctionPointer attribute, so it is marshalled with the
        /// platform default convention rather than the explicit settings of the delegate above.
        /// </summary>
        public delegate void SDK_ResultCallback(int statusCode, int msgID, string msg);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "setConnectedDeviceType", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetConnectedDeviceType(byte type);

        /// <summary>
        /// GetDeviceHandleEx and InitializeAirohaSDKEx receive INIT_PARAM by value, so native code
        /// gets a packed copy of the IDs, type codes and two callback pointers; the delegates
        /// inside must stay referenced for as long as native code may call them.
        /// </summary>
        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "GetDeviceHandleEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDeviceHandleEx(INIT_PARAM init_param);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "initializeAirohaSDK", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitializeDevice(UInt16 vid, UInt16 pid);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "InitializeAirohaSDKEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InitializeAirohaSDKEx(INIT_PARAM init_param);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "close", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Close();

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "CloseAirohaSDKEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CloseAirohaSDKEx();

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "ClearResourceEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ClearResourceEx(int handle);

        /// <summary>
        /// The runtime keeps a delegate alive only for the duration of this call, so a delegate
        /// held only by this argument can be collected while native code still calls it; the caller
        /// must keep its own reference.
        /// </summary>
        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "registerSetLogEnqueueCallback", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterSetLogEnqueueCallback(SDK_LogCallback log);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "registerUpdateResultCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterUpdateResultCallback(SDK_ResultCallback cb);

        /// <summary>
        /// Result holds a fixed 512-byte array, so each callback receives a managed copy built from
        /// the native struct rather than a view of native memory.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void SDK_ApiResultCallback(Result result);

        /// <summary>
        /// This entry is imported with stdcall, unlike the cdecl imports around it, so any change
        /// to its declaration must keep that convention.
        /// </summary>
        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "registerUpdateApiResultCallback", CallingConvention = CallingConvention.StdCall)]
        public static extern void registerUpdateApiResultCallback(SDK_ApiResultCallback cb);

        /// <summary>
        /// With no CharSet set, file_name goes out as an ANSI string, while the struct comes back
        /// as UTF-16 text in fixed buffers of 64, 64 and 28 characters; ref lets native code write
        /// those fields into the caller's variable.
        /// </summary>
        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "getDfuBinPackageInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDfuBinPackageInfo(string file_name, ref FotaPackageInformation pkgInfo);


        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "GetDfuBinPackageInfoEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDfuBinPackageInfoEx(int handle, string file_name, ref FotaPackageInformation pkgInfo);


        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "getProductCategory", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetProductCategory();


        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "GetProductCategoryEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetProductCategoryEx(int handle);


        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "requestDFUInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RequestDFUInfo();

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "RequestDFUInfoEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RequestDFUInfoEx(int handle);

        /// <summary>
        /// Target, battery level and the two file paths each have a handle-less form and an Ex form
        /// whose first argument is the int handle; paths are marshalled as ANSI strings.
        /// </summary>
        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "setTargetDevice", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetTargetDevice(byte target);


        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "SetTargetDeviceEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetTargetDeviceEx(int handle, byte target);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "setBatteryLevel", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetBatteryLevel(int level);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "SetBatteryLevelEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetBatteryLevelEx(int handle, int level);


        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "setDfuAgentFilepath", CallingConvention = CallingConvention.Cdecl)]
        public static extern void setDfuAgentFilepath(string path);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "SetDfuAgentFilepathEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetDfuAgentFilepathEx(int handle, string path);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "setDfuPartnerFilepath", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetDfuPartnerFilepath(string path);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "SetDfuPartnerFilepathEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetDfuPartnerFilepathEx(int handle, string path);


        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "startDataTransfer", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StartDataTransfer();

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "StartDataTransferEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StartDataTransferEx(int handle);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "applyNewFirmware", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ApplyNewFirmware(int battery_level);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "ApplyNewFirmwareEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ApplyNewFirmwareEx(int handle, int battery_level);

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "StopDataTransfer", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StopDataTransfer();

        [DllImport("AirohaHidCoreDll.dll", EntryPoint = "StopDataTransferEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern void StopDataTransferEx(int handle);

        /// <summary>
        /// VID and PID go out here as ANSI strings, whereas PowerOffDevice and ResetDevice take
        /// numeric IDs; the IntPtr result is opaque to managed code.
        /// </summary>
        [DllImport("AirohaCommandLib.dll", EntryPoint = "Open", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr OpenDevice(string VID, string PID);

        /// <summary>
        /// The bool return uses default marshalling as a 4-byte Win32 BOOL, so any nonzero native
        /// value reads as true.
        /// </summary>
        [DllImport("AirohaCommandLib.dll", EntryPoint = "PowerOffDevice", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PowerOffDevice(UInt16 vid, UInt16 pid);

        [DllImport("AirohaCommandLib.dll", EntryPoint = "ResetDevice", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ResetDevice(UInt16 vid, UInt16 pid);
    }
}
