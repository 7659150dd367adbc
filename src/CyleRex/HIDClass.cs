using System;
using System.Runtime.InteropServices;

namespace CyleRex
{
    /// <summary>
    /// The Windows HID calls the STM32 boot protocol uses; the handle comes from HeadsetDll's
    /// OpenDevice through DeviceInterface.
    /// </summary>
    public static class HIDClass
    {
        private const int HidP_Output = 1;

        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_SetOutputReport(IntPtr HidDeviceObject, byte[] lpReportBuffer, int ReportBufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_GetInputReport(IntPtr HidDeviceObject, byte[] lpReportBuffer, int ReportBufferLength);

        // "kernel32" without ".dll": Mono maps kernel32.dll itself, so only this name reaches the stand-in.
        [DllImport("kernel32", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        public static IntPtr OpenDevice(string VID, string PID, int OutputRptLen, int InputRptLen)
        {
            return new DeviceInterface().OpenDev(Convert.ToUInt32(VID, 16), Convert.ToUInt32(PID, 16), HidP_Output, 0, InputRptLen, OutputRptLen);
        }
    }
}
