/*
 * Checks two shared controls without showing a window. A progress bar is painted into a bitmap and
 * its pixels are sampled. A device listener is fed hand-built device-change messages through
 * Process, and the events it raises are counted and inspected.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CustomerFirmwareUpdater;
using Xunit;

namespace Tests
{
    public class SharedControlsTests
    {
        private class PaintedBar : CustomProgressBar.CustomProgressBar
        {
            public Bitmap PaintToBitmap()
            {
                Bitmap bitmap = new Bitmap(Width, Height);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // A black background means any pixel the bar does not paint stays black, which
                    // the fill test relies on.
                    g.Clear(Color.Black);
                    // Calling OnPaint directly draws the bar onto the bitmap's Graphics with no
                    // visible window.
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                }
                return bitmap;
            }
        }

        [Fact]
        public void ProgressBarFillsUpToValue()
        {
            PaintedBar bar = new PaintedBar { Size = new Size(200, 10), PercentageVisible = false, ProgressBarColor = Color.FromArgb(68, 214, 44), Minimum = 0, Maximum = 100 };
            bar.Value = 40;
            using (Bitmap bitmap = bar.PaintToBitmap())
            {
                // Value 40 of 0 to 100 is 40% of the 200 pixel width, which is 80, so x = 78 is
                // checked as filled and x = 82 as empty.
                Assert.Equal(Color.FromArgb(68, 214, 44).ToArgb(), bitmap.GetPixel(78, 5).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(82, 5).ToArgb());
            }
        }

        /// <summary>
        /// A WM_DEVICECHANGE as Windows sends it: the device path in a
        /// DEV_BROADCAST_DEVICEINTERFACE that LParam points to.
        /// </summary>
        private static Message DeviceChange(int change, string path)
        {
            // The buffer is the 28-byte header (size, device type, reserved, then a 16-byte class
            // GUID) followed by the path in UTF-16 with its terminator. A 10-character path gives
            // 28 + 2 × 11 = 50 bytes.
            IntPtr broadcast = Marshal.AllocHGlobal(28 + 2 * (path.Length + 1));
            Marshal.WriteInt32(broadcast, 0, 28 + 2 * (path.Length + 1));
            Marshal.WriteInt32(broadcast, 4, DeviceListener.DBT_DEVTYP_DEVICEINTERFACE);
            Marshal.WriteInt32(broadcast, 8, 0);
            // The device name starts right after the header, at offset 28.
            Marshal.Copy((path + "\0").ToCharArray(), 0, broadcast + 28, path.Length + 1);
            return Message.Create(IntPtr.Zero, DeviceListener.WM_DEVICECHANGE, (IntPtr)change, broadcast);
        }

        [Fact]
        public void ListenerRaisesArrivalAndRemovalOfAddedDevicesOnly()
        {
            DeviceListener listener = new DeviceListener();
            VidPid dongle = new VidPid("1A2B", "0568", false);
            VidPid headset = new VidPid("1a2b", "056e", false);
            listener.AddDevice(dongle);
            listener.AddDevice(headset);
            DeviceListenerEvent seen = null;
            int events = 0;
            listener.RaiseDeviceEvent += (sender, e) => { seen = e; events++; };

            // The lower-case vid and upper-case PID still match the headset added as 1a2b/056e, so
            // matching ignores case. Assert.Same shows the event carries the very instance that
            // was added.
            Message arrival = DeviceChange(DeviceListener.DBT_DEVICEARRIVAL, @"\\?\HID#vid_1a2b&pid_056E#7&1&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}");
            listener.Process(ref arrival);
            Assert.Same(headset, seen.GetVidPid());
            Assert.True(seen.IsConnected());

            Message removal = DeviceChange(DeviceListener.DBT_DEVICEREMOVECOMPLETE, @"\\?\HID#VID_1A2B&PID_0568#7&1&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}");
            listener.Process(ref removal);
            Assert.Same(dongle, seen.GetVidPid());
            Assert.False(seen.IsConnected());

            // PID 0567 was never added, so no event is raised and the count stays at the two
            // above.
            Message other = DeviceChange(DeviceListener.DBT_DEVICEARRIVAL, @"\\?\HID#VID_1A2B&PID_0567#7&1&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}");
            listener.Process(ref other);
            Assert.Equal(2, events);
        }
    }
}
