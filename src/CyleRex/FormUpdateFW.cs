/*
 * Runs a firmware update for the device described in Common.updateInfo. It covers an audio-chip
 * image flashed through DeviceInterface.UpdateCXFW and, when UpdateSTM32 is set, a second image
 * streamed over HID reports. On load it detects the normal or ROM VID/PID, and a chain of
 * BackgroundWorkers carries control: version check, then the CX update on its own thread, then the
 * enter-mode, DFU-check, start, program and end commands, with each RunWorkerCompleted handler
 * starting the next worker. The curstate field, the Common flags and updateInfo, and the shared
 * result field tell each completion handler which step it is closing. Every failed step goes to
 * processupdatefail, whose Retry restarts at buttonUpdate_Click, and a confirmed version closes
 * the form toward the congratulation page.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CyleRex.Properties;
using System.Resources;
using System.Text;
using System.IO;
using System.Threading;
using CustomerFirmwareUpdater;

namespace CyleRex
{
    public partial class FormUpdateFW : Form
    {
        uint m_uAddressBegin;
        uint m_uAddressEnd;
        bool m_fAddressBeginSet;
        ushort m_uPageSize = Common.updateInfo.PageSize;
        ushort m_uDataPacketSize = Common.updateInfo.DataPacketSize;

        const byte COMMAND_WRITE = 0x81;
        const byte COMMAND_ERASE = 0x82;
        const byte COMMAND_CHECKSUM = 0x83;
        const byte COMMAND_EXITBL = 0x84;
        const byte COMMAND_VERIFY = 0x87;
        const byte COMMAND_STATUS = 0x8F;

        string m_strFormattedData = "";
        /// <summary>
        /// Used for presence checks, audio-firmware reads and the CX update; its progress counter
        /// is reset on each Update click and polled by backgroundWorkerUpdateCXFW_DoWork.
        /// </summary>
        DeviceInterface device = new DeviceInterface();
        NXPDeviceInterface nxpdevice = new NXPDeviceInterface();
        /// <summary>
        /// Watches the normal and ROM VID/PID pairs; WndProc hands it every window message before
        /// default handling.
        /// </summary>
        DeviceListener deviceListener = new DeviceListener();
        /// <summary>
        /// Keys that HandleDeviceListenerEvent compares against each event; romdevVidPid is
        /// assigned only when both ROMVID and ROMPID are non-empty.
        /// </summary>
        Common.VidPid deviceVidPid;
        Common.VidPid romdevVidPid;
        /// <summary>
        /// The update step that every completion handler branches on; comparisons such as curstate
        /// &lt; STATE_STM32UPDATING rely on the declared order of eState.
        /// </summary>
        eState curstate;
        bool retryclose = false;
        /// <summary>
        /// True while processupdatefail shows its Retry/Cancel dialog, so a reconnect event during
        /// that time does not start a version check.
        /// </summary>
        public bool checkingretry = false;
        bool devreconnect = false;
        /// <summary>
        /// Written by ProgramCXFW on its own thread and read by
        /// backgroundWorkerUpdateCXFW_RunWorkerCompleted after that thread ends; when neither
        /// device is present ProgramCXFW leaves it unchanged.
        /// </summary>
        bool result = false;
        /// <summary>
        /// Last CX progress value reported, used to filter a reading that jumps by more than 99
        /// points.
        /// </summary>
        int lastprogress = 0;
        /// <summary>
        /// Mouse-down point in the coordinates of the control that was pressed, used as the anchor
        /// for dragging the borderless form.
        /// </summary>
        Point lastPoint = Point.Empty;

        public FormUpdateFW()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the localized title, detects which device is present and starts the device
        /// listener. It then lays out the bottom row and either starts a version check or shows
        /// that an update is required.
        /// </summary>
        private void FormUpdateFW_Load(object sender, EventArgs e)
        {
            this.DoubleBuffered = true;
       
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

            labelUpdateprogress.ForeColor = Common.lightgray;
            buttonCancel.Text = Properties.Resources.cancel;
            buttonUpdate.Text = Properties.Resources.update;
            buttonCancel.Visible = true;
            buttonCancel.Enabled = true;
            buttonCancel.BackgroundImage = Properties.Resources.button_cancel_normal;
            // Dummy and retail builds add a suffix and use ProductName. Otherwise a zh-CN UI
            // culture switches to CHSProductName, and the format string itself is upper-cased too.
            if (Common.fordummy)
            {
                labelHeader.Text = String.Format(Resources.Title, Common.updateInfo.ProductName.ToUpper()) + " (DUMMY)";
            }
            else if (Common.retailfw)
            {
                labelHeader.Text = String.Format(Resources.Title, Common.updateInfo.ProductName.ToUpper()) + " (RETAIL)";
            }
            else
            {
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "zh-CN")
                {
                    labelHeader.Text = String.Format(Properties.Resources.Title.ToUpper(), Common.updateInfo.CHSProductName.ToUpper());
                }
                else
                {
                    labelHeader.Text = String.Format(Properties.Resources.Title.ToUpper(), Common.updateInfo.ProductName.ToUpper());
                }
            }

            this.Text = labelHeader.Text;

            labelHeader.ForeColor = Common.greendarktheme;

            // VID and PID are hex strings, so "0521" parses to 0x521, which is 1313. The ROM pair
            // is checked only when the normal device is absent, so at most one of the two flags is
            // set true here.
            if (device.IsExist(Convert.ToUInt32(Common.updateInfo.VID, 16), Convert.ToUInt32(Common.updateInfo.PID, 16)))
            {
                Common.deviceconnected = true;
            }
            else
            {
                Common.deviceconnected = false;
                if (device.IsExist(Convert.ToUInt32(Common.updateInfo.ROMVID, 16), Convert.ToUInt32(Common.updateInfo.ROMPID, 16)))
                {
                    Common.romdevconnected = true;
                }
                else
                {
                    Common.romdevconnected = false;
                }
            }

            // Light gray dims the plug-in prompt once either device is present; the theme green
            // highlights it when neither is.
            if (Common.deviceconnected || Common.romdevconnected)
            {
                labelpluginDevice.ForeColor = Common.lightgray;
            }
            else
            {
                labelpluginDevice.ForeColor = Common.greendarktheme;
            }

            deviceVidPid = new Common.VidPid(Common.updateInfo.VID, Common.updateInfo.PID, false);
            deviceListener.AddDevice(deviceVidPid);
            if ((Common.updateInfo.ROMVID != "") && (Common.updateInfo.ROMPID != ""))
            {
                romdevVidPid = new Common.VidPid(Common.updateInfo.ROMVID, Common.updateInfo.ROMPID, false);
                deviceListener.AddDevice(romdevVidPid);
            }
            // Listening starts on this window's handle and the event handler is attached right
            // after; WndProc keeps forwarding messages to the listener from then on.
            deviceListener.Start(this.Handle);
            deviceListener.RaiseDeviceEvent += new EventHandler<DeviceListenerEvent>(HandleDeviceListenerEvent);

            labelpluginDevice.Text = Properties.Resources.pluginheadset;
            this.BackgroundImage = Properties.Resources.PlugInHeadset1;
            // Pins the version labels and buttons to the bottom of the client area. With a
            // 617-pixel client height and 20-pixel labels, labeltargetver lands at Y 565 and
            // labelCurFWver at Y 537. With the designer's 90x27 buttons and a 720 width, Update
            // sits at X 590, Y 560 and Cancel at X 490. FormUpdateFW_Shown moves the buttons
            // again.
            labelCurFWver.Location = new Point(labelCurFWver.Location.X, ClientSize.Height - 40 - labeltargetver.Height - labelCurFWver.Height);
            labeltargetver.Location = new Point(labeltargetver.Location.X, ClientSize.Height - 32 - labeltargetver.Height);
            buttonUpdate.Location = new Point(ClientSize.Width - 40 - buttonUpdate.Width, ClientSize.Height - 30 - buttonUpdate.Size.Height);
            buttonCancel.Location = new Point(ClientSize.Width - 50 - buttonUpdate.Width - buttonCancel.Width, ClientSize.Height - 30 - buttonCancel.Size.Height);
            BringToFront();

            // A normal device needs a version check before any decision. A ROM device has no
            // readable version, so the update-required state is shown at once and Update is
            // enabled.
            if (Common.deviceconnected)
            {
                if (!backgroundWorkerCheckVer.IsBusy)
                    backgroundWorkerCheckVer.RunWorkerAsync();
            }
            else if (Common.romdevconnected)
            {
                labelCurFWver.ForeColor = Common.lightgray;
                labelCurFWver.Visible = true;
                labelCurFWver.Text = Properties.Resources.devicever;
                labeltargetver.Visible = true;
                labeltargetver.Text = Properties.Resources.newver + Common.updateInfo.TargetFWVer.ToString();
                labeltargetver.ForeColor = Common.greendarktheme;
                buttonUpdate.BackgroundImage = Properties.Resources.button_update_normal;
                buttonUpdate.Enabled = true;
                labelPromptMessage.Visible = true;
                labelPromptMessage.Text = Properties.Resources.anupdaterequired;
                labelPromptMessage.ForeColor = Common.greendarktheme;
            }

        }

        /// <summary>
        /// Hands every window message to deviceListener.Process before the normal handling; the
        /// listener was started on this window's handle in FormUpdateFW_Load.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            deviceListener.Process(ref m);
            base.WndProc(ref m);
        }


        /// <summary>
        /// Updates the connection flags and the screen when either watched device comes or goes. A
        /// normal-device connect starts a version check unless the retry dialog is open. A
        /// ROM-device connect shows the update-required state, but only in STATE_NULL or
        /// STATE_DEVRESET. A disconnect in STATE_NULL hides the version and progress labels and
        /// disables Update; in later states the screen is left to the running step.
        /// </summary>
        void HandleDeviceListenerEvent(object sender, DeviceListenerEvent e)
        {
            if (deviceVidPid == e.GetVidPid())
            {
                if (e.IsConnected()){
                    Common.deviceconnected = true;
                    labelpluginDevice.ForeColor = Common.lightgray;
                    // For these four PIDs in STATE_DEVRESET, the remove-then-reconnect label turns
                    // white when the device returns.
                    if ((Common.updateInfo.PID == "0521") || (Common.updateInfo.PID == "0526") || (Common.updateInfo.PID == "0527") || (Common.updateInfo.PID == "0529"))
                    {
                        if (curstate == eState.STATE_DEVRESET)
                        {
                            labelremovethenconn.ForeColor = System.Drawing.Color.White;
                        }
                    }

                    labelPromptMessage.ForeColor = Common.greendarktheme;

                    // processupdatefail decides what happens while its dialog is up, so no check
                    // is started from here.
                    if (checkingretry)
                        return;

                    // Pauses 2000 ms, then starts the version check only if the device is still
                    // marked connected and no check is already running.
                    System.Threading.Thread.Sleep(2000);
                    if (Common.deviceconnected)
                        if (!backgroundWorkerCheckVer.IsBusy)
                            backgroundWorkerCheckVer.RunWorkerAsync();
                }
                else
                {
                    Common.deviceconnected = false;
                    // For the four listed PIDs in STATE_DEVRESET, the plug-in label keeps its
                    // color on disconnect; in every other case it turns green.
                    if ((curstate != eState.STATE_DEVRESET) || ((Common.updateInfo.PID != "0521") && (Common.updateInfo.PID != "0526") && (Common.updateInfo.PID != "0527") && (Common.updateInfo.PID != "0529")))
                        labelpluginDevice.ForeColor = Common.greendarktheme;

                    if (curstate == eState.STATE_NULL)
                    {
                        labelCurFWver.Visible = false;
                        labeltargetver.Visible = false;
                        labelPromptMessage.Visible = false;
                        labelUpdateInfor.Visible = false;
                        labelUpdateprogress.Visible = false;
                        buttonUpdate.Enabled = false;
                        buttonUpdate.BackgroundImage = Properties.Resources.button_update_disabled;
                    }
                }
            }
            else if (romdevVidPid == e.GetVidPid())
            {
                if (e.IsConnected())
                {
                    Common.romdevconnected = true;
                    labelpluginDevice.ForeColor = Common.lightgray;

                    labelPromptMessage.ForeColor = Common.greendarktheme;
                    // In other states the running update steps own the screen, so only the flag
                    // and colors change.
                    if ((curstate == eState.STATE_NULL) || (curstate == eState.STATE_DEVRESET))
                    {
                        System.Threading.Thread.Sleep(2000);
                        labelCurFWver.ForeColor = Common.lightgray;
                        labelCurFWver.Visible = true;
                        labelCurFWver.Text = Properties.Resources.devicever;
                        labeltargetver.Visible = true;
                        labeltargetver.Text = Properties.Resources.newver + Common.updateInfo.TargetFWVer.ToString();
                        labeltargetver.ForeColor = Common.greendarktheme;
                        buttonUpdate.BackgroundImage = Properties.Resources.button_update_normal;
                        buttonUpdate.Enabled = true;
                        labelPromptMessage.Visible = true;
                        labelPromptMessage.Text = Properties.Resources.anupdaterequired;
                        labelPromptMessage.ForeColor = Common.greendarktheme;
                    }

                }
                else
                {
                    Common.romdevconnected = false;
                    labelpluginDevice.ForeColor = Common.greendarktheme;
                    if (curstate == eState.STATE_NULL)
                    {
                        labelCurFWver.Visible = false;
                        labeltargetver.Visible = false;
                        labelPromptMessage.Visible = false;
                        labelUpdateInfor.Visible = false;
                        labelUpdateprogress.Visible = false;
                        buttonUpdate.Enabled = false;
                        buttonUpdate.BackgroundImage = Properties.Resources.button_update_disabled;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the next page as Close before closing; FormUpdateFW_FormClosing may also set it.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Common.NextPage = PageIndex.Close;
            this.Close();
        }

        /// <summary>
        /// Reads the hardware ID, the STM32 version and the audio-firmware version, stores them in
        /// Common, and decides VerSame and STM32FWNeedUpdate. e.Result becomes 1 only when the
        /// audio version read succeeds. Every early return and the ROM-device path leave 0, and
        /// then the completion handler changes nothing.
        /// </summary>
        private void backgroundWorkerCheckVer_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            int i = 0;

            e.Result = 0; //False

            IntPtr mydevice = device.OpenAudio(Common.updateInfo.VID, Common.updateInfo.PID);
            // No audio handle while the device is marked connected ends the check with result 0.
            if ((mydevice == IntPtr.Zero) && Common.deviceconnected)
                return;
            if (Common.deviceconnected)
            {

                i = 0;
                while (i < 3)
                {
                    i++;
                    // The hardware ID is read, up to three times, only when Update2Chip is set or
                    // the PID is 0537 or 0560; otherwise the loop does nothing and devhwid keeps
                    // its earlier value.
                    if ((Common.updateInfo.Update2Chip) || (Common.updateInfo.PID == "0537") || (Common.updateInfo.PID == "0560"))
                    {
                        Byte retdata = 0;
                        if (device.GetHwID(mydevice, ref retdata))
                        {
                            Common.devhwid = retdata;
                            break;
                        }
                        else
                        {
                            Common.devhwid = -1;
                        }
                    }
                }
                // A failed read leaves -1, which ends the check with result 0.
                if (Common.devhwid == -1)
                {
                    return;
                }
                // For PIDs 0537 and 0560, a hardware ID of 0 selects the old-chipset image and
                // target, and 128 clears that choice; any other ID leaves the flag as it was.
                if (((Common.updateInfo.PID == "0537") && (Common.devhwid == 0)) || ((Common.updateInfo.PID == "0560") && (Common.devhwid == 0)))
                {
                    Common.updateInfo.is_old_chipset_detect = true;
                } else if (((Common.updateInfo.PID == "0537") && (Common.devhwid == 128)) || ((Common.updateInfo.PID == "0560") && (Common.devhwid == 128)))
                {
                    Common.updateInfo.is_old_chipset_detect = false;
                }
                i = 0;
                while (i < 3)
                {
                    i++;
                    if (Common.updateInfo.UpdateSTM32)
                    {
                        byte[] inreport = new byte[37];
                        string stm32ver;
                        // Command 0x81 on report 0x60. The reply counts only when byte 1 echoes
                        // 0x81 and byte 2 is 0x01; otherwise the next of three tries runs.
                        if (STM32CmdSend(0x60, 0x81, 0, null, inreport))
                        {
                            if (inreport[1] == 0x81 && inreport[2] == 0x01)
                            {
                                // Formats the version as major.MM.mm with two-digit minor fields,
                                // for example bytes 1, 2, 15 give "1.02.15". The update decision
                                // compares the fields as numbers.
                                stm32ver = String.Format("{0}.{1:d2}.{2:d2}", inreport[3], inreport[4], inreport[5]);
                            }
                            else
                            {
                                continue;
                            }
                            
                            // A reading of 0.00.00 is treated like no reading and tried again.
                            // Version parses "1.02.15" as 1.2.15, so against a target of "1.3.0"
                            // CompareTo is negative and the STM32 image is marked for update,
                            // while an equal or newer version clears the mark. Hardware ID 128
                            // compares with SecondSTM32NewVer instead of STM32NewVer.
                            if (stm32ver != "" && stm32ver != "0.00.00")
                            {
                                Common.updateInfo.ActSTM32FWVer = stm32ver;
                                if (Common.devhwid == 128)
                                {
                                    Common.updateInfo.STM32VerSame = new Version(stm32ver).CompareTo(new Version(Common.updateInfo.SecondSTM32NewVer));
                                }
                                else
                                {
                                    Common.updateInfo.STM32VerSame = new Version(stm32ver).CompareTo(new Version(Common.updateInfo.STM32NewVer));
                                }
                                if (Common.updateInfo.STM32VerSame < 0)
                                {
                                    Common.STM32FWNeedUpdate = true;
                                    break;
                                }
                                else
                                {
                                    Common.STM32FWNeedUpdate = false;
                                    break;
                                }
                            }
                        }
                    }
                }

                // When no version was read in three tries, the STM32 image is marked for update
                // and 0.00.00 is stored for display.
                if ((Common.updateInfo.ActSTM32FWVer == null) || (Common.updateInfo.ActSTM32FWVer == ""))
                {
                    Common.STM32FWNeedUpdate = true;
                    Common.updateInfo.ActSTM32FWVer = "0.00.00";
                }


                i = 0;
                // Up to ten reads, one second apart. Since && binds tighter than ||, a zero
                // reading is accepted only in retail mode.
                while (i < 10)
                {
                    
                    i++;
                    Common.updateInfo.ActFWVer = device.GetAudioFirmwareVersion(mydevice);
                    if (Common.updateInfo.ActFWVer != 0 || Common.retailfw && Common.updateInfo.ActFWVer == 0)
                    {
                        e.Result = 1;   // success
                        if (Common.updateInfo.is_old_chipset_detect)
                        {
                            // With an old chipset, a target whose first hex digit is 2 or more
                            // marks the versions as equal. For example 0x2105 gives "2105", whose
                            // leading digit is 2, so VerSame is true. Otherwise the old-chip
                            // target is compared numerically with the device value.
                            if (Convert.ToInt32(Common.updateInfo.TargeOldChipFWVer.ToString("X4").Substring(0, 1), 16) >= 2)
                            {
                                Common.updateInfo.VerSame = true;
                            }
                            else
                            {
                                Common.updateInfo.VerSame = (Common.updateInfo.TargeOldChipFWVer <= Common.updateInfo.ActFWVer);
                            }
                        }
                        else
                        {
                            Common.updateInfo.VerSame = (Common.updateInfo.TargetFWVer <= Common.updateInfo.ActFWVer);
                        }
                        break;
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            }
            else if (Common.romdevconnected)
            {
                // A ROM device has no version to read, so it is reported as needing the update;
                // e.Result stays 0 here.
                Common.updateInfo.VerSame = false;
                Common.updateInfo.ActFWVer = 0;
            }
        }

        /// <summary>
        /// Sums bytes 1 through datalen-2, skipping the report ID at byte 0 and the checksum slot
        /// at the end, and returns 0x100 minus the low byte of the sum. For a sum of 0x1F3 the low
        /// byte is 0xF3 and the checksum is 0x0D, so the covered bytes plus the checksum total a
        /// multiple of 256. A low byte of 0 gives 0x100, which the byte cast turns into 0.
        /// </summary>
        public byte checksum(int datalen, byte[] data)
        {
            int sum = 0;
            for (int j = 1; j < datalen - 1; j++)
            {
                sum += data[j];
            }
            byte[] tmpdata;
            tmpdata = BitConverter.GetBytes(sum);
            byte checksum = (byte)(0x100 - tmpdata[0]);
            return (checksum);
        }

        /// <summary>
        /// Sends one command on report ID rptid and polls input report 0x61 until byte 1 echoes
        /// controlid. It makes up to 10 reads with 100 ms between misses. The device handle is
        /// opened and closed on every call. It returns true only when an echo arrives, so a failed
        /// set-report followed by a matching echo still counts as success, and ten reads without
        /// one count as failure.
        /// </summary>
        private bool STM32CmdSend(byte rptid, byte controlid, byte datalen, byte[] data, byte[] retdata)
        {
            bool ret = false;
            IntPtr hwStmDevice = HIDClass.OpenDevice(Common.updateInfo.VID, Common.updateInfo.PID, Common.updateInfo.OutputRptLen, Common.updateInfo.InputRptLen);
            if (hwStmDevice != IntPtr.Zero)
            {
                byte[] outreport = new byte[37];

                Array.Clear(outreport, 0, outreport.Length);
                outreport[0] = rptid;
                outreport[1] = controlid;
                if (datalen != 0)
                {
                    // data must hold at least datalen bytes. The payload starts at byte 2, so a
                    // datalen above 34 would reach the checksum byte at 36.
                    Array.Copy(data, 0, outreport, 2, datalen);
                }
                // The checksum fills the last of the 37 bytes and covers bytes 1 to 35, including
                // any copied payload.
                outreport[36] = checksum(outreport.Length, outreport);
                ret = HIDClass.HidD_SetOutputReport(hwStmDevice, outreport, outreport.Length);
                System.Threading.Thread.Sleep(20);
       
                int trycount = 0;
                while (trycount < 10)
                {
                    // Byte 0 is set to the input report ID 0x61 before each read, and retdata must
                    // hold at least two bytes for the echo check.
                    Array.Clear(retdata, 0, retdata.Length);
                    retdata[0] = 0x61;
                    HIDClass.HidD_GetInputReport(hwStmDevice, retdata, retdata.Length);

                    trycount++;
                    if (retdata[1] != controlid)
                    {
                        ret = false;
                        System.Threading.Thread.Sleep(100);
                        continue;
                    }
                    else
                    {
                        ret = true;
                        break;
                    }
                    
                }
                HIDClass.CloseHandle(hwStmDevice);
            }
            return ret;
        }

        /// <summary>
        /// Shows the versions found by the check and picks the next step from VerSame and curstate.
        /// It does nothing when the check returned 0.
        /// </summary>
        private void backgroundWorkerCheckVer_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (Convert.ToInt32(e.Result) == 1)
            {
                labelCurFWver.ForeColor = Common.lightgray;
                
                string strSTMFWver = "";
                if (Common.updateInfo.UpdateSTM32)
                {
                    if (Common.updateInfo.ActSTM32FWVer != "")
                    {
                        strSTMFWver = Common.updateInfo.ActSTM32FWVer + ".";
                    }
                    else
                    {
                        strSTMFWver = "0.";
                    }
                }

                // The STM32 target is shown with the raw four hex digits of TargetFWVer, while the
                // other forms go through FwVersionTranslate.
                if (Common.updateInfo.UpdateSTM32)
                {
                    if (Common.devhwid == 128)
                    {
                        labeltargetver.Text = Properties.Resources.newver + Common.updateInfo.SecondSTM32NewVer + "." + Common.updateInfo.TargetFWVer.ToString("X4");
                    }
                    else
                    {
                        labeltargetver.Text = Properties.Resources.newver + Common.updateInfo.STM32NewVer + "." + Common.updateInfo.TargetFWVer.ToString("X4");
                    }
                }
                else if (Common.updateInfo.is_old_chipset_detect)
                {
                    string oldFWVersion = FwVersionTranslate(Common.updateInfo.TargeOldChipFWVer.ToString("X4"));
                    labeltargetver.Text = Properties.Resources.newver + oldFWVersion ;
                }
                else
                {
                    string FWVersion = FwVersionTranslate(Common.updateInfo.TargetFWVer.ToString("X4"));
                    labeltargetver.Text = Properties.Resources.newver + FWVersion;
                }

                if (Common.updateInfo.ActFWVer != 0)
                {
                    labelCurFWver.Text = Properties.Resources.devicever + strSTMFWver + FwVersionTranslate(Common.updateInfo.ActFWVer.ToString("X4"));
                }
                else if (Common.updateInfo.UpdateSTM32 && (Common.updateInfo.ActSTM32FWVer != ""))
                {
                    labelCurFWver.Text = Properties.Resources.devicever + strSTMFWver + "0";
                }
                else
                {
                    labelCurFWver.Text = Properties.Resources.devicever + FwVersionTranslate(Common.updateInfo.ActFWVer.ToString("X4"));
                }

                if (Common.updateInfo.VerSame)
                {
                    // Covers every state before STATE_STM32ENDUPDATE in eState order, plus
                    // STATE_FAILED; only STATE_NULL and STATE_DEVRESET act here.
                    if ((curstate < eState.STATE_STM32ENDUPDATE) || (curstate == eState.STATE_FAILED))
                    {
                        // First check after load or reconnect. Update stays disabled unless the
                        // STM32 image is older; in that case VerSame is forced false and the
                        // update-required screen is shown.
                        if (curstate == eState.STATE_NULL)
                        {
                            labelCurFWver.Visible = true;
                            labeltargetver.Visible = true;
                            buttonUpdate.BackgroundImage = Properties.Resources.button_update_disabled;
                            buttonUpdate.Enabled = false;

                            if ((Common.updateInfo.UpdateSTM32) && (Common.STM32FWNeedUpdate))
                            {
                                labelCurFWver.Visible = true;
                                labeltargetver.Visible = true;
                                // to make update button available 
                                Common.updateInfo.VerSame = false;
                                labeltargetver.ForeColor = Common.greendarktheme;
                                labelCurFWver.Visible = true;
                                labelPromptMessage.Visible = true;
                                labelUpdateInfor.Visible = false;
                                labelUpdateprogress.Visible = false;
                                progressBarupdate.Visible = false;
                                labelPromptMessage.ForeColor = Common.greendarktheme;
                                labelPromptMessage.Text = Properties.Resources.anupdaterequired;
                                buttonUpdate.BackgroundImage = Properties.Resources.button_update_normal;
                                buttonUpdate.Enabled = true;
                                return;
                            }
                            else
                            {
                                labeltargetver.ForeColor = Common.lightgray;
                                labelPromptMessage.Visible = true;
                                labelPromptMessage.Text = Properties.Resources.noupdaterequired;
                                labelPromptMessage.ForeColor = Common.greendarktheme;
                            }
                        }
                        else if (curstate == eState.STATE_DEVRESET)
                        {
                            // Check after the CX update reset the device: continue with the STM32
                            // sequence if that image is older, otherwise finish.
                            if ((Common.updateInfo.UpdateSTM32) && (Common.STM32FWNeedUpdate))
                            {
                                curstate = eState.STATE_STM32UPDATING;
                                if (!backgroundWorkerenterfwumode.IsBusy)
                                    backgroundWorkerenterfwumode.RunWorkerAsync();
                            }
                            else
                            {
                                labeltargetver.ForeColor = Common.lightgray;
                                labelCurFWver.Visible = true;
                                labeltargetver.Visible = true;
                                // The close is posted with BeginInvoke, so it runs after this
                                // handler returns.
                                this.BeginInvoke(new Action(() =>
                                {
                                    Common.NextPage = PageIndex.FormCongratulation;
                                    Close();
                                }));
                            }
                        }
                    }
                    else if (curstate == eState.STATE_STM32FAILED)
                    {
                        // The audio firmware matches after an STM32 failure, so the STM32 sequence
                        // starts again from the enter-mode step.
                        curstate = eState.STATE_STM32UPDATING;
                        if (!backgroundWorkerenterfwumode.IsBusy)
                            backgroundWorkerenterfwumode.RunWorkerAsync();
                    }
                    else
                    {
                        // Reached in STATE_STM32ENDUPDATE or a later state. The update is
                        // confirmed, so the form closes toward the congratulation page after a
                        // one-second pause; DoEvents lets the labels paint first.
                        labeltargetver.ForeColor = Common.lightgray;
                        labelCurFWver.Visible = true;
                        labeltargetver.Visible = true;
                        Common.NextPage = PageIndex.FormCongratulation;
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1000);
                        this.Close();
                    }
                }
                else
                {
                    // The versions differ, so the update-required screen is shown and Update is
                    // enabled.
                    labeltargetver.Visible = true;
                    labeltargetver.ForeColor = Common.greendarktheme;
                    labelCurFWver.Visible = true;
                    labelPromptMessage.Visible = true;
                    labelUpdateInfor.Visible = false;
                    labelUpdateprogress.Visible = false;
                    progressBarupdate.Visible = false;
                    labelPromptMessage.ForeColor = Common.greendarktheme;
                    labelPromptMessage.Text = Properties.Resources.anupdaterequired;
                    buttonUpdate.BackgroundImage = Properties.Resources.button_update_normal;
                    buttonUpdate.Enabled = true;
                }

            }
        }

        private string FwVersionTranslate(string version)
        {
            string result = string.Empty;
            for (Int32 x = 0; x < 4; x++)
            {
                string vernumber = version.Substring(x, 1);
                if (x != 0)
                {
                    result = result + "." + Convert.ToInt16(vernumber, 16).ToString();
                }
                else
                {
                    result = result + Convert.ToInt16(vernumber, 16).ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Hover images for the two buttons; each MouseLeave handler restores the normal image.
        /// </summary>
        private void buttonCancel_MouseEnter(object sender, EventArgs e)
        {
            buttonCancel.BackgroundImage = Properties.Resources.button_cancel_hover;
        }

        private void buttonCancel_MouseLeave(object sender, EventArgs e)
        {
            buttonCancel.BackgroundImage = Properties.Resources.button_cancel_normal;
        }

        private void buttonUpdate_MouseEnter(object sender, EventArgs e)
        {
            buttonUpdate.BackgroundImage = Properties.Resources.button_update_hover;
        }

        private void buttonUpdate_MouseLeave(object sender, EventArgs e)
        {
            buttonUpdate.BackgroundImage = Properties.Resources.button_update_normal;
        }

        /// <summary>
        /// Starts the update by locking both buttons, showing the progress row at 0% and resetting
        /// the CX progress counter. The CX step runs first when Common.CXFWNeedUpdate is set;
        /// otherwise the STM32 sequence starts directly. processupdatefail also calls this with
        /// null arguments to retry.
        /// </summary>
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            buttonCancel.Enabled = false;
            buttonUpdate.Enabled = false;
            buttonUpdate.BackgroundImage = Properties.Resources.button_update_disabled;
            buttonCancel.BackgroundImage = Properties.Resources.button_cancel_disabled;


            labelUpdateInfor.Visible = true;
            labelUpdateprogress.Visible = true;
            labelUpdateprogress.ForeColor = Common.lightgray;
            progressBarupdate.Visible = true;
            progressBarupdate.Value = 0;
            labelUpdateprogress.Text = "0%";



            device.ResetCXFWProgress();
            if (Common.CXFWNeedUpdate)
            {
                labelPromptMessage.Text = Properties.Resources.Nounplug;
                labelPromptMessage.ForeColor = Common.greendarktheme;
                if (!backgroundWorkerUpdateCXFW.IsBusy)
                    backgroundWorkerUpdateCXFW.RunWorkerAsync();
            }
            else
            {
                curstate = eState.STATE_STM32UPDATING;
                if (!backgroundWorkerenterfwumode.IsBusy)
                    backgroundWorkerenterfwumode.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on a thread started by backgroundWorkerUpdateCXFW_DoWork and reports only through
        /// the result field. It picks the image file and extracts it from Common.resfile into the
        /// application folder if it is missing. It then calls UpdateCXFW on the normal device, or
        /// on the ROM device when only that one is present. verifyonly arrives as object through
        /// ParameterizedThreadStart and must hold a bool.
        /// </summary>
        public void ProgramCXFW(object verifyonly)
        {
            string filename;
            // The PTC type always uses CXFW.ptc; otherwise an old chipset uses OldCXFW.ptc and
            // everything else uses CXFW.sfs.
            if (Common.updateInfo.is_old_chipset_detect)
            {
                filename = "OldCXFW.ptc";
            }
            else
            {
                filename = "CXFW.sfs";
            }
            string fname = "";
            if (Common.updateInfo.FWType == FWFileType.PTC)
            {
                fname = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "CXFW.ptc";
            }
            else
            {
                fname = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + filename;
            }
            // An existing file is used as it is; extraction happens only when the file is absent.
            if (!System.IO.File.Exists(fname))
            {
                if (Common.updateInfo.FWType == FWFileType.PTC)
                {
                    System.IO.FileStream fs = new System.IO.FileStream(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "CXFW.ptc", FileMode.Create);
                    System.IO.StreamWriter wfile = new System.IO.StreamWriter(fs);
                    System.Resources.ResourceSet resourceset = new System.Resources.ResourceSet(Common.resfile);
                    string curline;

                    // PTC images are stored as CXFWLineNum text lines keyed CXFWLine0, CXFWLine1
                    // and so on, and each line is trimmed and written with CRLF.
                    long linenum = Convert.ToInt64(resourceset.GetObject("CXFWLineNum"));
                    for (long j = 0; j < linenum; j++)
                    {
                        curline = resourceset.GetObject("CXFWLine" + j.ToString()).ToString().Trim();
                        wfile.Write(curline);
                        wfile.Write("\r\n");
                    }
                    wfile.Close();
                    fs.Close();
                    resourceset.Close();
                } else if (Common.updateInfo.is_old_chipset_detect && Common.updateInfo.IncludeOldChipFW)
                { 
                    System.IO.FileStream fs = new System.IO.FileStream(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + filename, FileMode.Create);
                    System.IO.StreamWriter wfile = new System.IO.StreamWriter(fs);
                    System.Resources.ResourceSet resourceset = new System.Resources.ResourceSet(Common.resfile);
                    string curline;

                    // Old-chip images use the same line layout under the CXOldFWLineNum and
                    // CXOldFWLine keys, and are extracted only when IncludeOldChipFW is set.
                    long linenum = Convert.ToInt64(resourceset.GetObject("CXOldFWLineNum"));
                    for (long j = 0; j < linenum; j++)
                    {
                        curline = resourceset.GetObject("CXOldFWLine" + j.ToString()).ToString().Trim();
                        wfile.Write(curline);
                        wfile.Write("\r\n");
                    }
                    wfile.Close();
                    fs.Close();
                    resourceset.Close();
                }
                else
                {
                    System.IO.FileStream fs = new System.IO.FileStream(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + filename, FileMode.Create);
                    System.IO.BinaryWriter wfile = new System.IO.BinaryWriter(fs);
                    System.Resources.ResourceSet resourceset = new System.Resources.ResourceSet(Common.resfile);
                    byte[] cursector;
                    // Binary images are written sector by sector from CXFWSector0 upward until the
                    // bytes written reach or pass CXFileSize, so the last sector is always written
                    // whole. An old chipset without IncludeOldChipFW also takes this path, under
                    // the name OldCXFW.ptc.
                    long filesize = Convert.ToInt64(resourceset.GetObject("CXFileSize"));
                    long cursize = 0;
                    int i = 0;

                    while (cursize < filesize)
                    {
                        cursector = (byte[])resourceset.GetObject("CXFWSector" + i++.ToString());
                        cursize = cursize + cursector.Length;
                        wfile.Write(cursector);
                    }
                    wfile.Close();
                    fs.Close();
                    resourceset.Close();
                }
            }
            if (device.IsExist(Convert.ToUInt32(Common.updateInfo.VID, 16), Convert.ToUInt32(Common.updateInfo.PID, 16)))
            {
                // For an old chipset, the device is opened and SetwpPinDiretion(false) is called
                // before flashing. If either of these fails, result is false and nothing is
                // flashed.
                if (Common.updateInfo.is_old_chipset_detect == true)
                {
                    IntPtr control = device.OpenDev(Convert.ToUInt32(Common.updateInfo.VID, 16), Convert.ToUInt32(Common.updateInfo.PID, 16), 2, 0, 0x00, 37);
                    result = control != IntPtr.Zero;
                    if (!result)
                    {
                        return;
                    }

                    result = device.SetwpPinDiretion(control, false);
                    HIDClass.CloseHandle(control);
                    if (!result)
                    {
                        return;
                    }                                 
                }

                // result carries the outcome of the flash or verify to the completion handler.
                result = device.UpdateCXFW(Common.updateInfo.VID, Common.updateInfo.PID, (bool)verifyonly, fname);
            }
            else if (device.IsExist(Convert.ToUInt32(Common.updateInfo.ROMVID, 16), Convert.ToUInt32(Common.updateInfo.ROMPID, 16)))
            {
                result = device.UpdateCXFW(Common.updateInfo.ROMVID, Common.updateInfo.ROMPID, (bool)verifyonly, fname);
            }
        }

        /// <summary>
        /// Starts ProgramCXFW on a background thread and polls the device's progress counter about
        /// every millisecond until that thread ends, passing each reading to the UI through
        /// ReportProgress. The argument "VERIFYONLY" runs a verify without setting the write state
        /// and is echoed in e.Result; anything else sets STATE_UPDATEING and writes.
        /// </summary>
        private void backgroundWorkerUpdateCXFW_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            lastprogress = 0;
            Thread t1 = new Thread(new ParameterizedThreadStart(ProgramCXFW));
            t1.IsBackground = true;
            if ((e.Argument != null) && (e.Argument.ToString() == "VERIFYONLY"))
            {
                t1.Start(true);
                e.Result = "VERIFYONLY";
            }
            else
            {
                curstate = eState.STATE_UPDATEING;
                t1.Start(false);
                e.Result = "";
            }
            while (t1.IsAlive)
            {
                System.Threading.Thread.Sleep(1);
                int progress = device.GetCXFWupdateProgress();
                // A rise of more than 99 points since the last reading is reported as 0. For
                // example, 0 followed by 100 reports 0, and lastprogress becomes 0.
                if (progress - lastprogress > 99)
                {
                    progress = 0;
                }
                lastprogress = progress;
                backgroundWorkerUpdateCXFW.ReportProgress(progress);
             
            }
        }

        /// <summary>
        /// Maps CX progress onto the overall bar. With an STM32 update pending, writing fills 0 to
        /// 20 and verifying 20 to 40, leaving 40 to 100 for the STM32 image, so 50% of writing
        /// shows 10%. Without it, writing fills 0 to 100 directly and verifying shows 50 plus half,
        /// so 50% shows 75%. Any other state shows 0.
        /// </summary>
        private void backgroundWorkerUpdateCXFW_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            int trued_percentage = 0;

            // A reading of 0 also resets the status text to the update message.
            if (e.ProgressPercentage == 0)
            {
                labelUpdateInfor.Text = Properties.Resources.updatefw;
                labelUpdateInfor.ForeColor = Common.lightgray;
            }
            
            if ((Common.updateInfo.UpdateSTM32) && (Common.STM32FWNeedUpdate))
            {
                if (curstate == eState.STATE_UPDATEING)
                {
                    trued_percentage = (int)(e.ProgressPercentage * 0.2);
                }
                else if (curstate == eState.STATE_VERIFY)
                {
                    trued_percentage = 20 + (int)(e.ProgressPercentage * 0.2);
                }
            }
            else
            {
                if (curstate == eState.STATE_UPDATEING)
                {
                    if (Common.updateInfo.PID == "0549")
                    {
                        trued_percentage = e.ProgressPercentage;
                    }
                    else
                        trued_percentage = e.ProgressPercentage;
                }
                else if (curstate == eState.STATE_VERIFY)
                {
                    trued_percentage =  50 + (e.ProgressPercentage / 2);
                }
            }
           
            labelUpdateprogress.Text = trued_percentage.ToString() + "%";
            labelUpdateprogress.ForeColor = Common.lightgray;
            progressBarupdate.Value = trued_percentage;
        }


        /// <summary>
        /// Acts on the shared result after the CX thread ends. A passing verify updates the labels
        /// and moves on, and a passing write sets STATE_DEVRESET and waits for the device to come
        /// back. A failing verify marks the CX image as needing an update; any other failure goes
        /// to processupdatefail.
        /// </summary>
        private void backgroundWorkerUpdateCXFW_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (result)
            {
                if ((e.Result != null) && (e.Result.ToString() == "VERIFYONLY"))
                {
                    string strSTMFWver = "";
                    if (Common.updateInfo.UpdateSTM32)
                    {
                        if (Common.updateInfo.ActSTM32FWVer != "")
                        {
                            strSTMFWver = Common.updateInfo.ActSTM32FWVer + ".";
                        }
                        else
                        {
                            strSTMFWver = "0.";
                        }
                    }
                    if (Common.updateInfo.ActFWVer != 0)
                    {
                        labelCurFWver.Text = Properties.Resources.devicever + strSTMFWver + FwVersionTranslate(Common.updateInfo.ActFWVer.ToString("X4"));
                    }
                    else if (Common.updateInfo.UpdateSTM32 && (Common.updateInfo.ActSTM32FWVer != ""))
                    {
                        labelCurFWver.Text = Properties.Resources.devicever + strSTMFWver + "0";
                    }
                    else
                    {
                        labelCurFWver.Text = Properties.Resources.devicever;
                    }
                    // DoEvents lets the new label text paint before the changes that follow.
                    System.Windows.Forms.Application.DoEvents();
                    labelCurFWver.Visible = true;
                    labeltargetver.Visible = true;
                    buttonUpdate.BackgroundImage = Properties.Resources.button_update_disabled;
                    buttonUpdate.Enabled = false;
                    
                    // In STATE_CHECKFW, a passing verify means the CX image already matches, so
                    // CXFWNeedUpdate is cleared; the STM32 image alone can still require the
                    // update.
                    if (curstate == eState.STATE_CHECKFW)
                    {
                        Common.CXFWNeedUpdate = false;
                        if ((Common.updateInfo.UpdateSTM32) && (Common.STM32FWNeedUpdate))
                        {
                            labelCurFWver.Visible = true;
                            labeltargetver.Visible = true;
                            // to make update button available 
                            Common.updateInfo.VerSame = false;
                            labeltargetver.ForeColor = Common.greendarktheme;
                            labelCurFWver.Visible = true;
                            labelPromptMessage.Visible = true;
                            labelUpdateInfor.Visible = false;
                            labelUpdateprogress.Visible = false;
                            progressBarupdate.Visible = false;
                            labelPromptMessage.ForeColor = Common.greendarktheme;
                            labelPromptMessage.Text = Properties.Resources.anupdaterequired;
                            buttonUpdate.BackgroundImage = Properties.Resources.button_update_normal;
                            buttonUpdate.Enabled = true;
                            return;
                        }
                        else
                        {
                            labeltargetver.ForeColor = Common.lightgray;
                            labelPromptMessage.Visible = true;
                            labelPromptMessage.Text = Properties.Resources.noupdaterequired;
                            labelPromptMessage.ForeColor = Common.greendarktheme;
                        }
                    }
                    else if (curstate == eState.STATE_VERIFY)
                    {
                        // In STATE_VERIFY, a passing verify ends the CX part: continue with the
                        // STM32 sequence or close toward the congratulation page.
                        if ((Common.updateInfo.UpdateSTM32) && (Common.STM32FWNeedUpdate))
                        {

                            curstate = eState.STATE_STM32UPDATING;
                            if (!backgroundWorkerenterfwumode.IsBusy)
                                backgroundWorkerenterfwumode.RunWorkerAsync();
                        }
                        else
                        {
                            labeltargetver.ForeColor = Common.lightgray;
                            labelCurFWver.Visible = true;
                            labeltargetver.Visible = true;
                            Common.NextPage = PageIndex.FormCongratulation;
                            Application.DoEvents();
                            System.Threading.Thread.Sleep(1000);
                            this.Close();
                        }
                    }
                }
                else
                {
                    // After a write the device resets. An old chipset is checked again here after
                    // 500 ms; otherwise HandleDeviceListenerEvent starts the check when the device
                    // connects again, since checkingretry is now false.
                    progressBarupdate.Value = 100;
                    curstate = eState.STATE_DEVRESET;
                    checkingretry = false;
                    if (Common.updateInfo.is_old_chipset_detect)
                    {
                        System.Threading.Thread.Sleep(500);
                        if (!backgroundWorkerCheckVer.IsBusy)
                            backgroundWorkerCheckVer.RunWorkerAsync();
                    }
                    
                }
            }
            else
            {
                if (e.Result != null)
                {
                    // A failed verify means the CX image differs, so the update-required screen is
                    // shown instead of the failure dialog.
                    if (e.Result.ToString() == "VERIFYONLY")
                    {
                        Common.CXFWNeedUpdate = true;
                        labelCurFWver.Visible = true;
                        labeltargetver.Visible = true;
                        // to make update button available 
                        Common.updateInfo.VerSame = false;
                        labeltargetver.ForeColor = Common.greendarktheme;
                        labelCurFWver.Visible = true;
                        labelPromptMessage.Visible = true;
                        labelUpdateInfor.Visible = false;
                        labelUpdateprogress.Visible = false;
                        progressBarupdate.Visible = false;
                        labelPromptMessage.ForeColor = Common.greendarktheme;
                        labelPromptMessage.Text = Properties.Resources.anupdaterequired;
                        buttonUpdate.BackgroundImage = Properties.Resources.button_update_normal;
                        buttonUpdate.Enabled = true;
                        return;
                    }
                }

                processupdatefail();
                  
                return;
            }
          
        }

        /// <summary>
        /// Every label and button also routes MouseDown and MouseMove here, so dragging on any of
        /// them moves the borderless form.
        /// </summary>
        private void FormUpdateFW_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (lastPoint.IsEmpty)
                {
                    lastPoint = new Point(e.X, e.Y);
                }
                else
                {
                    lastPoint.X = e.X;
                    lastPoint.Y = e.Y;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// While the left button is held, moves the form by the pointer's offset from the
        /// mouse-down point. Both points are in the same control's coordinates, so the offset is
        /// the drag distance: a move of 12 right and 5 down shifts Left by 12 and Top by 5.
        /// </summary>
        private void FormUpdateFW_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Left += e.X - lastPoint.X;
                this.Top += e.Y - lastPoint.Y;
            }
        }

        /// <summary>
        /// A failed CX update closes the program instead of going on to another page, replacing any
        /// page set before Close.
        /// </summary>
        private void FormUpdateFW_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (curstate == eState.STATE_FAILED)
            {
                Common.NextPage = PageIndex.Close;
            }
        }

        private void FormUpdateFW_Shown(object sender, EventArgs e)
        {
            // The form stays top-most only until it first appears.
            TopMost = false;

            // Shrinks the header font one point at a time until the header fits beside the logo.
            // For a 730-pixel-wide form the scale is 1 and the limit is 680 minus
            // Common.logowidth, while a 1460-pixel form doubles the logo's share. The header is
            // AutoSize, so its width follows each new font.
            float scaleWidth = this.Width / 730f;
            while (labelHeader.Width > this.Width - (Common.logowidth) * scaleWidth - 50)
            {
                labelHeader.Font = new Font(labelHeader.Font.FontFamily, labelHeader.Font.Size - 1);
            }

            // Places Update 40 pixels from the right and Common.hspacebtnbottom above the bottom
            // edge of the whole form, with Cancel Common.wspacebutton to its left on the same row.
            buttonUpdate.Location = new Point(this.Size.Width - buttonUpdate.Width - 40, this.Size.Height - buttonUpdate.Height - Common.hspacebtnbottom);
            buttonCancel.Location = new Point(buttonUpdate.Location.X - Common.wspacebutton - buttonCancel.Width, buttonUpdate.Location.Y);
        }

        /// <summary>
        /// Takes a substring with clamping: a start past the end becomes the length, and a length
        /// past the end is cut short. Mid("abcdef", 4, 5) gives "ef", and Mid("abc", 5, 2) gives an
        /// empty string. A negative start or length throws from Substring.
        /// </summary>
        static string Mid(string strSource, int iStart, int iLength)
        {
            int iOffset;
            int fMidIndex;
            int iTotalLen;

            if (iStart > strSource.Length)
            {
                iOffset = strSource.Length;
            }
            else
            {
                iOffset = iStart;
            }

            fMidIndex = iOffset;
            iTotalLen = iOffset + iLength;

            if (iTotalLen > strSource.Length)
            {
                return strSource.Substring(fMidIndex, strSource.Length - iOffset);
            }
            return strSource.Substring(fMidIndex, iLength);
        }

        /// <summary>
        /// Sets every byte of the array to 0xFF.
        /// </summary>
        static void DataDefault(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = 0xFF;
            }
        }
        
        /// <summary>
        /// Handles any failed step. It sets STATE_FAILED for failures before the STM32 sequence and
        /// STATE_STM32FAILED for later ones, then shows a Retry/Cancel dialog while checkingretry
        /// holds off reconnect checks. Cancel leaves a red notice and re-enables Cancel. Retry
        /// restarts at buttonUpdate_Click if the device is connected, and when STM32 updates are on
        /// both the normal and ROM flags must be set; otherwise the screen returns to the plug-in
        /// prompt.
        /// </summary>
        private void processupdatefail()
        {
            if (curstate < eState.STATE_STM32UPDATING)
            {
                curstate = eState.STATE_FAILED;
            }
            else
            {
                curstate = eState.STATE_STM32FAILED;
            }

            checkingretry = true;
            do
            {
                if (MessageBox.Show(Resources.updatefail,
                                        this.labelHeader.Text,
                                        MessageBoxButtons.RetryCancel,
                                        MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button1) != DialogResult.Retry)
                {
                    labelUpdateInfor.Text = Resources.updatefailnoretry;
                    labelUpdateInfor.ForeColor = Color.Red;
                    buttonCancel.BackgroundImage = Properties.Resources.button_cancel_normal;
                    buttonCancel.Visible = true;
                    buttonCancel.Enabled = true;
                    checkingretry = false;
                    return;
                }

                if (Common.updateInfo.UpdateSTM32)
                {
                    devreconnect = (Common.deviceconnected && Common.romdevconnected);
                }
                else
                {
                    devreconnect = Common.deviceconnected;
                }

                // checkingretry is cleared before the retry so that later reconnect events start
                // checks again.
                if (devreconnect)
                {
                    checkingretry = false;
                    buttonUpdate_Click(null, null);
                    return;
                }
            }
            while (Common.deviceconnected && Common.romdevconnected);

            // No device is available to retry with, so the progress row is cleared and the plug-in
            // prompt highlighted; the next connect is then handled by HandleDeviceListenerEvent.
            checkingretry = false;
            progressBarupdate.Value = 0;
            labelUpdateprogress.Text = "0%";
            labelUpdateInfor.Text = "";
            labelPromptMessage.Visible = false;
            labelUpdateInfor.Visible = false;
            labelUpdateprogress.Visible = false;
            progressBarupdate.Visible = false;
            labelpluginDevice.ForeColor = Common.greendarktheme;
        }

        /// <summary>
        /// Returns true only for equal lengths and equal bytes at every index, so two empty arrays
        /// compare equal.
        /// </summary>
        private bool ArrayCompare(byte[] array1, byte[] array2)
        {
            if (array1.Length != array2.Length)
            {
                return false;
            }
            for(int i=0; i<array1.Length; i++)
            {
                if (array1[i] != array2[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends command 0x83 and gives 1 when the reply's status byte 2 is 0x01; no reply or any
        /// other status gives 0.
        /// </summary>
        private void backgroundWorkerenterfwumode_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            e.Result = 0; //False
            byte[] inreport = new byte[37];
            if (STM32CmdSend(0x60, 0x83, 0, null, inreport))
            {
                if (inreport[2] == 0x01)
                {
                    e.Result = 1;
                }
            }
        }

        /// <summary>
        /// A confirmed switch moves on to the DFU check; anything else fails the update.
        /// </summary>
        private void backgroundWorkerenterfwumode_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (Convert.ToInt32(e.Result) == 1)
            {
                if (!backgroundWorkerCheckDFU.IsBusy)
                    backgroundWorkerCheckDFU.RunWorkerAsync();
            }
            else
            {
                processupdatefail();
            }
        }

        /// <summary>
        /// Waits 200 ms, then sends command 0x84. A reply whose status byte 2 is 0x01 gives 1 when
        /// byte 3 is 0x01 and 2 otherwise.
        /// </summary>
        private void backgroundWorkerCheckDFU_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            e.Result = 0; //0 = i2c/spi, 1 = DFU mode, 2 = Failed
            System.Threading.Thread.Sleep(200);
            byte[] inreport = new byte[37];
            
            if (STM32CmdSend(0x60, 0x84, 0, null, inreport))
            {
                if (inreport[2] == 0x01)
                {
                    if (inreport[3] == 0x01)
                    {
                        e.Result = 1;
                    }
                    else
                    {
                        e.Result = 2;
                    }
                }
            }
   
        }

        private void backgroundWorkerCheckDFU_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            int retval = Convert.ToInt32(e.Result);
            // Both 0 and 1 continue to the start command, so a missing reply still proceeds; only
            // 2 fails the update.
            if ((retval == 1) || (retval == 0))
            {
                if (!backgroundWorkerFWUStart.IsBusy)
                    backgroundWorkerFWUStart.RunWorkerAsync();
            }
            else if (retval == 2)
            {
                processupdatefail();
            }
            
        }

        /// <summary>
        /// Sends command 0x85 and gives 1 only for a status byte of 0x01.
        /// </summary>
        private void backgroundWorkerFWUStart_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            e.Result = 0; //False
            byte[] inreport = new byte[37];
            if (STM32CmdSend(0x60, 0x85, 0, null, inreport))
            {
                if (inreport[2] == 0x01)
                {
                    e.Result = 1;
                }
            }

        }

        /// <summary>
        /// 1 starts the image transfer and 0 fails the update.
        /// </summary>
        private void backgroundWorkerFWUStart_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            int retval = Convert.ToInt32(e.Result);
            if (retval == 1)
            {
                if (!backgroundWorkerProgram.IsBusy)
                    backgroundWorkerProgram.RunWorkerAsync();
            }
            else if (retval == 0)
            {
                processupdatefail();
                return;
            }
        }

        /// <summary>
        /// Streams STM32.bin, or SecondSTM32.bin when the hardware ID is 128, in Common.PACKLEN
        /// chunks as report 0x60/0x86. Each packet is retried up to 10 times, and each try polls up
        /// to 100 reads for an ack that matches the command, a status of 0x01 and the packet id.
        /// After 10 failed tries, or once the device is gone, the result becomes 0 and the loop
        /// stops.
        /// </summary>
        private void backgroundWorkerProgram_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // One handle is held for the whole transfer and is closed after the loop.
            IntPtr hwStmDevice = HIDClass.OpenDevice(Common.updateInfo.VID, Common.updateInfo.PID, Common.updateInfo.OutputRptLen, Common.updateInfo.InputRptLen);
            if (hwStmDevice == IntPtr.Zero)
            {
                e.Result = 0;   // fail
                return;
            }
            string fname;

            // Hardware ID 128 selects SecondSTM32.bin, matching the check that compares against
            // SecondSTM32NewVer.
            if (Common.devhwid == 128)
            {
                fname = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "SecondSTM32.bin";
            }
            else
            {
                fname = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "STM32.bin";
            }
            System.IO.FileStream fs = System.IO.File.OpenRead(fname);
            System.IO.BinaryReader file = new System.IO.BinaryReader(fs);

            float percentage = 0;
            e.Result = 1;
            // FWCRC starts at 0 for this transfer and is sent by backgroundWorkerEndFWU_DoWork
            // once every chunk is acknowledged; each chunk passes through Common.CalculateCheckSum
            // first.
            Common.FWCRC = 0;

            byte mypacketid = 0;
            while (file.BaseStream.Position < file.BaseStream.Length)
            {
                // Progress is taken before each chunk from the bytes already sent, using long
                // arithmetic: 3200 of 10000 bytes gives 32. 100 is reported only after the loop
                // succeeds.
                percentage = (file.BaseStream.Position * 100) / file.BaseStream.Length;
                
                backgroundWorkerProgram.ReportProgress((int)percentage);
                byte[] data;
                data = file.ReadBytes(Common.PACKLEN);
                int curcount = 0;
                Common.CalculateCheckSum(data);
                byte[] inreport = new byte[37];
                Array.Clear(inreport, 0, inreport.Length);
                inreport[0] = 0x60;
                inreport[1] = 0x86;
                // Byte 2 holds the chunk length, which can be shorter only for the final chunk.
                // Byte 3 holds a packet ID that wraps from 255 back to 0.
                inreport[2] = (byte)(data.Length);
                inreport[3] = mypacketid++;
                byte checkid = inreport[3];
                // Data fills bytes 4 upward and the checksum takes byte 36, so a Common.PACKLEN
                // above 32 would reach the checksum slot.
                Array.Copy(data, 0, inreport, 4, data.Length);
                inreport[36] = checksum(inreport.Length, inreport);

                
                while (curcount < 10)
                {
                    // A disconnect leaves the retry loops early, and the packet then counts as
                    // failed.
                    if (!Common.deviceconnected)
                        break;
                    HIDClass.HidD_SetOutputReport(hwStmDevice, inreport, inreport.Length);
                    byte[] retdata = new byte[37];
                    // Waits SendAndGetDelay after sending, then polls up to 100 input reports with
                    // RetryDelay between misses.
                    device.Delay(Common.updateInfo.SendAndGetDelay);
                    int readcount = 0;
                    while (readcount < 100)
                    {
                        if (!Common.deviceconnected)
                            break;
                        Array.Clear(retdata, 0, retdata.Length);
                        retdata[0] = 0x61;
                        HIDClass.HidD_GetInputReport(hwStmDevice, retdata, retdata.Length);

                        readcount++;
                        if ((retdata[1] == 0x86) && (retdata[2] == 0x01) && (retdata[3] == checkid))
                            break;
                        else
                            device.Delay(Common.updateInfo.RetryDelay);

                    }
                    
                    // The ack is tested again here because the inner loop can also end through its
                    // count or a disconnect.
                    if ((retdata[1] == 0x86) && (retdata[2] == 0x01) && (retdata[3] == checkid))
                        break;
                    curcount++;

                    device.Delay(Common.updateInfo.RetryDelay);
                }
                            
                // Ten unacknowledged tries or a lost device marks the transfer failed and stops
                // sending.
                if ((curcount >= 10) || !Common.deviceconnected)
                {
                    e.Result = 0;
                    break;
                }
            }// while
            file.Close();
            fs.Close();
            HIDClass.CloseHandle(hwStmDevice);
            if (Convert.ToInt32(e.Result) == 1) // if ok
            {
                backgroundWorkerProgram.ReportProgress(100);
            }

        }

        /// <summary>
        /// A complete transfer goes on to the end command; a failed one goes to processupdatefail.
        /// </summary>
        private void backgroundWorkerProgram_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (Convert.ToInt32(e.Result) == 1)
            {
                // FW U Complete
                if (!backgroundWorkerEndFWU.IsBusy)
                    backgroundWorkerEndFWU.RunWorkerAsync();
            }
            else
            {
                processupdatefail();
                return;
            }
        }

        /// <summary>
        /// Maps the STM32 transfer onto the overall bar. After a CX update it fills 40 to 100, so
        /// 50% shows 70%; otherwise it fills 0 to 100.
        /// </summary>
        private void backgroundWorkerProgram_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            int trued_percentage = 0;

            if (e.ProgressPercentage == 0)
            {
                labelUpdateInfor.Text = Properties.Resources.updatefw;
                labelUpdateInfor.ForeColor = Common.lightgray;
            }

            if (Common.CXFWNeedUpdate)
            {
                trued_percentage = 40 + (int)(e.ProgressPercentage * 0.6);
            }
            else
            {
                trued_percentage = e.ProgressPercentage;
            }

            labelUpdateprogress.Text = trued_percentage.ToString() + "%";
            labelUpdateprogress.ForeColor = Common.lightgray;
            progressBarupdate.Value = trued_percentage;
        }

        /// <summary>
        /// Sends command 0x87 with two bytes of FWCRC and gives 1 only when both status byte 2 and
        /// byte 3 are 0x01.
        /// </summary>
        private void backgroundWorkerEndFWU_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            e.Result = 0;
            
            byte [] data = new byte[35];
            // The low two bytes of FWCRC are sent high byte first on a little-endian host: 0x3A7C
            // goes out as 0x3A, then 0x7C.
            byte[] crc = BitConverter.GetBytes(Common.FWCRC);
            data[0] = crc[1];
            data[1] = crc[0];

            byte[] inreport = new byte[37];
            if (STM32CmdSend(0x60, 0x87, 0x02, data, inreport))
            {
                if ((inreport[2] == 0x01) && (inreport[3] == 0x01))
                {
                    e.Result = 1;
                }
            }

        }

        /// <summary>
        /// After a confirmed end, waits 100 ms, sets STATE_STM32ENDUPDATE and runs the version
        /// check. That check's completion closes the form toward the congratulation page when the
        /// versions match, and shows the update-required screen when they do not.
        /// </summary>
        private void backgroundWorkerEndFWU_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (Convert.ToInt32(e.Result) == 1)
            {
                System.Threading.Thread.Sleep(100);
                curstate = eState.STATE_STM32ENDUPDATE;
                if (!backgroundWorkerCheckVer.IsBusy)
                    backgroundWorkerCheckVer.RunWorkerAsync();
            }
            else
            {
                processupdatefail();
                return;
            }
        }

        private void FormUpdateFW_FormClosed(object sender, FormClosedEventArgs e)
        {

        }

        
    }
}
