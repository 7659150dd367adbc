using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CustomerFirmwareUpdater
{
    /// <summary>
    /// A USB device by its hex VID and PID, with the connection state the listener last saw.
    /// </summary>
    public class VidPid
    {
        public readonly string Vid;
        public readonly string Pid;
        public bool Connected;

        public VidPid(string vid, string pid, bool connected)
        {
            Vid = vid;
            Pid = pid;
            Connected = connected;
        }
    }

    public class DeviceListenerEvent : EventArgs
    {
        private readonly VidPid vidPid;

        public DeviceListenerEvent(VidPid vidPid)
        {
            this.vidPid = vidPid;
        }

        public VidPid GetVidPid()
        {
            return vidPid;
        }

        public bool IsConnected()
        {
            return vidPid.Connected;
        }
    }

    /// <summary>
    /// Registers a window for HID device-interface notifications and turns the WM_DEVICECHANGE
    /// messages its WndProc hands to Process into events for the devices that were added.
    /// </summary>
    public class DeviceListener
    {
        public const int WM_DESTROY = 0x0002;
        public const int WM_DEVICECHANGE = 0x0219;
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        public const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        private static readonly Guid GUID_DEVINTERFACE_HID = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public short dbcc_name;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "RegisterDeviceNotificationW")]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE filter, int flags);

        [DllImport("user32.dll")]
        private static extern bool UnregisterDeviceNotification(IntPtr handle);

        private readonly List<VidPid> devices = new List<VidPid>();
        private IntPtr notificationHandle = IntPtr.Zero;

        public event EventHandler<DeviceListenerEvent> RaiseDeviceEvent;

        public void AddDevice(VidPid vidPid)
        {
            devices.Add(vidPid);
        }

        public void Start(IntPtr windowHandle)
        {
            if (notificationHandle != IntPtr.Zero)
            {
                UnregisterDeviceNotification(notificationHandle);
            }
            DEV_BROADCAST_DEVICEINTERFACE filter = new DEV_BROADCAST_DEVICEINTERFACE();
            filter.dbcc_size = Marshal.SizeOf(filter);
            filter.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            filter.dbcc_classguid = GUID_DEVINTERFACE_HID;
            notificationHandle = RegisterDeviceNotification(windowHandle, ref filter, DEVICE_NOTIFY_WINDOW_HANDLE);
        }

        public void Process(ref Message m)
        {
            if (m.Msg == WM_DESTROY && notificationHandle != IntPtr.Zero)
            {
                UnregisterDeviceNotification(notificationHandle);
                notificationHandle = IntPtr.Zero;
            }
            int change = (int)m.WParam;
            if (m.Msg != WM_DEVICECHANGE || (change != DBT_DEVICEARRIVAL && change != DBT_DEVICEREMOVECOMPLETE)
                || m.LParam == IntPtr.Zero || Marshal.ReadInt32(m.LParam, 4) != DBT_DEVTYP_DEVICEINTERFACE)
            {
                return;
            }
            string path = Marshal.PtrToStringUni(m.LParam + 28);
            Match match = Regex.Match(path, "VID_([0-9A-F]{4})&PID_([0-9A-F]{4})", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return;
            }
            int vid = Convert.ToInt32(match.Groups[1].Value, 16);
            int pid = Convert.ToInt32(match.Groups[2].Value, 16);
            foreach (VidPid device in devices)
            {
                if (Convert.ToInt32(device.Vid, 16) == vid && Convert.ToInt32(device.Pid, 16) == pid)
                {
                    device.Connected = change == DBT_DEVICEARRIVAL;
                    RaiseDeviceEvent?.Invoke(this, new DeviceListenerEvent(device));
                }
            }
        }
    }
}
