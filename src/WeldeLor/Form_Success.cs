/*
 * Shows the updater's last page after a successful update. On load it fills the header, version
 * labels and result text from the shared Common.updateInfo, and picks a background image by the
 * headset PID. When shown, it sets Common.NextPage to Close, shrinks the header font to fit beside
 * the logo and pins the button to the bottom right. The form has no border, so MouseDown on the
 * form or any label stores lastPoint, and MouseMove drags the window from it. The button closes
 * the form and, if the checkbox is checked, starts the executable found in the registry.
 */
using MelriZa;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using CustomerFirmwareUpdater;
using Microsoft.Win32;

namespace WeldeLor
{
    public partial class Form_Success : Form
    {
        public Form_Success()
        {
            InitializeComponent();
        }

        private void Form_Success_Load(object sender, EventArgs e)
        {
            // do the method SetStyle so the code will smooth
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // The form caption and the header get the same formatted title, but the DUMMY and
            // DEBUG suffixes below are added only to the header. Both can stack, giving "...
            // (DUMMY) (DEBUG)".
            labelHeader.Text = this.Text = String.Format(Localization.ResourceStr.Title, Common.updateInfo.product_name.ToUpper());
            labelHeader.ForeColor = Common.greendarktheme;
            if (Common.fordummy)
            {
                labelHeader.Text = labelHeader.Text + " (DUMMY)";
            }
            if (Common.fordebug)
            {
                labelHeader.Text = labelHeader.Text + " (DEBUG)";
            }

            // The style of the Button
            buttonNext.Text = Localization.ResourceStr.close;
            buttonNext.ForeColor = Common.btnfontcolor;

            // Any PID not listed falls through to the final else, which uses the same image as the
            // designer default.
            if (Common.updateInfo.headset_PID == "056E")
            {
                BackgroundImage = Properties.Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_1;
            }
            else if (Common.updateInfo.headset_PID == "056B")
            {
                BackgroundImage = Properties.Resources.Kraken_V4__Billie_T2_;
            }
            else if (Common.updateInfo.headset_PID == "0567")
            {
                BackgroundImage = Properties.Resources.Kraken_V4_Pro___Billie_T1_;
            }
            else if (Common.updateInfo.headset_PID == "0573")
            {
                BackgroundImage = Properties.Resources.BarracudaXChroma_Mabel_T3C_;
            }
            else if (Common.updateInfo.headset_PID == "0576")
            {
                BackgroundImage = Properties.Resources.Valkyrie_T1_PC_firmware_updater_v0_1;
            }
            else if (Common.updateInfo.headset_PID == "0A4E")
            {
                BackgroundImage = Properties.Resources.ValkyrieT1XBOX_HomePage;
            }
            else if (Common.updateInfo.headset_PID == "101C")
            {
                BackgroundImage = Properties.Resources.Valkyrie_T1_PS_firmware_updater_v0_1;
            }
            else if (Common.updateInfo.headset_PID == "0579")
            {
                BackgroundImage = Properties.Resources.Valkyrie_T2_PC_firmware_updater_v0_1;
            }
            else if (Common.updateInfo.headset_PID == "0A51")
            {
                BackgroundImage = Properties.Resources.Valkyrie_T2_xbox_firmware_updater_v0_1;
            }
            else if (Common.updateInfo.headset_PID == "101F")
            {
                BackgroundImage = Properties.Resources.Valkyrie_T2_PS_firmware_updater_v0_1;
            }
            else if (Common.updateInfo.headset_PID == "0587")
            {
                BackgroundImage = Properties.Resources.Kraken_Kitty_V3_Pro__Bastet_;
            }
            else
            {
                BackgroundImage = Properties.Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_1;
            }
            // For PID 0567 each label joins two targets with a dash. For example, headset 1.2 and
            // haptic 0.5 give "<headsetversion> 1.2-0.5".
            if (Common.updateInfo.headset_PID == "0567")
            {
                label_hs_ver.Text = Localization.ResourceStr.headsetversion + " " + Common.updateInfo.headset_target_version + "-" + Common.updateInfo.haptic_target_version;
                label_dg_ver.Text = Localization.ResourceStr.dongleversion + " " + Common.updateInfo.dongle_target_version + "-" + Common.updateInfo.basestation_target_version;
            }
            else
            {
                label_hs_ver.Text = Localization.ResourceStr.headsetversion + " " + Common.updateInfo.headset_target_version;
                label_dg_ver.Text = Localization.ResourceStr.dongleversion + " " + Common.updateInfo.dongle_target_version;
            }
            label_hs_ver.ForeColor = Common.lightgray;
            label_dg_ver.ForeColor = Common.lightgray;
            labelResult.Text = Localization.ResourceStr.congratulations;
            labelResult.ForeColor = Common.greendarktheme;
            if (Common.updateInfo.headset_PID == "0567")
            {
                labelPromptMessage.Text = Localization.ResourceStr.controlhubheadsetupdated;
            }
            else
            {
                labelPromptMessage.Text = Localization.ResourceStr.headsetalreadyupdate;
            }
            labelPromptMessage.ForeColor = Common.lightgray;
            // checkbox control
            checkBoxlaunchsynapse.Texts = Localization.ResourceStr.launchSynapse;
            // The checkbox is unchecked and hidden here, overriding the designer's Checked = true.
            // The launch branch in buttonNext_Click runs only if other code sets it again.
            checkBoxlaunchsynapse.Checked = false;
            checkBoxlaunchsynapse.Visible = false;
        }

        private void Form_Success_MouseDown(object sender, MouseEventArgs e)
        {
            Trace.WriteLine(String.Format("MouseDown at: {0},{1}.", e.X, e.Y));
            // The point is in the coordinates of the control that got the press. MouseMove events
            // come from that same control, so the offsets in MouseMove stay consistent.
            lastPoint = new Point(e.X, e.Y);
        }

        private void Form_Success_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The window moves by the cursor's offset from the press point, so the grabbed
                // spot stays under the cursor. For example, a press at (10,5) and a move to (14,3)
                // add 4 to Left and -2 to Top.
                Left += e.X - lastPoint.X;
                Top += e.Y - lastPoint.Y;
            }
        }

        private void Form_Success_Shown(object sender, EventArgs e)
        {
            Common.NextPage = PageIndex.Close;
            // Scale is the form width relative to 730. At the designer width of 720 it is about
            // 0.986, and it scales the logo width that the header must clear.
            float scale = Width / 730f;
            // The header is AutoSize, so its Width is measured again after each 1-point font
            // reduction. The loop stops once the header fits left of the scaled logo plus a
            // 50-pixel margin.
            while (labelHeader.Width > (Width - Common.logowidth * scale - 50))
            {
                labelHeader.Font = new Font(labelHeader.Font.FontFamily, labelHeader.Font.Size - 1);
            }
            // The button sits 40 pixels from the right edge and Common.hspacebtnbottom pixels
            // above the bottom edge.
            buttonNext.Location = new Point(Size.Width - buttonNext.Width - 40, Size.Height - buttonNext.Height - Common.hspacebtnbottom);
        }

        #region Button Next event
        void buttonNext_MouseDown(object sender, MouseEventArgs e)
        {
            // Sets the normal image on press, replacing the hover image from MouseEnter. It also
            // records lastPoint, but the button's MouseDown is not wired to the drag handler.
            buttonNext.BackgroundImage = Properties.Resources.button_update_normal;
            Trace.WriteLine(String.Format("MouseDown at: {0},{1}.", e.X, e.Y));
            lastPoint = new Point(e.X, e.Y);
        }

        private void buttonNext_MouseEnter(object sender, EventArgs e)
        {
            buttonNext.BackgroundImage = Properties.Resources.button_update_hover;
        }

        private void buttonNext_MouseLeave(object sender, EventArgs e)
        {
            buttonNext.BackgroundImage = Properties.Resources.button_update_normal;
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            Common.NextPage = PageIndex.Close;
            Close();
            if (checkBoxlaunchsynapse.Checked)
            {
                string path = GetSynapseInstallPath();
                // An empty path means the registry key or value was missing or could not be read,
                // so no process starts. Common.OpenAnne is still called whenever the box is
                // checked.
                if (path != "")
                {
                    Process p = new Process();
                    ProcessStartInfo info = new ProcessStartInfo(path);
                    p.StartInfo = info;
                    // With UseShellExecute false, the path must name an executable file directly
                    // rather than a document or URL.
                    p.StartInfo.UseShellExecute = false;
                    p.Start();
                }
                Common.OpenAnne();
            }
        }
        #endregion
        #region Get Synapse Path
        private String GetSynapseInstallPath()
        {
            try
            {
                string path = "";
                // Opens registryKey under HKEY_LOCAL_MACHINE read-only. It yields null when the
                // key does not exist.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(registryKey);
                if (key != null)
                {
                    // The "" default covers a missing registryName value. Any exception from
                    // opening or reading falls to the catch, which also returns "".
                    path = key.GetValue(registryName, "").ToString();
                }

                return path;
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
    #endregion
}
