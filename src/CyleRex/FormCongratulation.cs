/*
 * A borderless WinForms window shown after an update completes, reporting the device's new version
 * and closing the updater. Load picks a background image by Common.updateInfo.PID, builds the
 * header and version text, places the labels and button, and deletes the CXFW, STM32.bin and
 * SecondSTM32.bin files from the application folder. Shown then shrinks the header font until it
 * fits and sets the button's final position. Every label, the button and the form share one
 * MouseDown/MouseMove pair and the lastPoint field, so dragging any of them moves the window.
 */
using CustomerFirmwareUpdater;
using CyleRex.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace CyleRex
{
    public class FormCongratulation : Form
    {
        public FormCongratulation()
        {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Each PID case with a matching resource gets its own background image, and any other PID
        /// gets Resources.blank. That replaces the image set in InitializeComponent. For "0521",
        /// Common.devedition picks between two images: 0 gives the first, any other value gives the
        /// second.
        /// </summary>
        private void FormCongratulation_Load(object sender, EventArgs e)
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            switch (Common.updateInfo.PID)
            {
                case "0520":
                    BackgroundImage = Resources.Kraken_TE_USB;
                    break;
                case "0527":
                    BackgroundImage = Resources.Kraken_Ult;
                    break;
                case "0526":
                    BackgroundImage = Resources.Kraken_X_USB;
                    break;
                case "0521":
                    if (Common.devedition == 0)
                    {
                        BackgroundImage = Resources.Kraken_Kitty_black;
                    }
                    else
                    {
                        BackgroundImage = Resources.Kraken_Kitty_quartz;
                    }
                    break;
                case "0529":
                    BackgroundImage = Resources.odessat2;
                    break;
                case "0533":
                    BackgroundImage = Resources.Dravadex_T2_Hypersense;
                    break;
                case "0549":
                    BackgroundImage = Resources.Dravadex_T2C;
                    break;
                case "0557":
                    BackgroundImage = Resources.OdessaT3_Black_Shark_V2_X;
                    break;
                case "0537":
                    BackgroundImage = Resources.Kraken_V3_X__2024__Guide;
                    break;
                case "056D":
                    BackgroundImage = Resources.Kraken_V4_X_Guide;
                    break;
                case "0560":
                    BackgroundImage = Resources.Kraken_Kitty_V2__2024__Guide;
                    break;
                default:
                    BackgroundImage = Resources.blank;
                    break;
            }
            labelCongratulation.Text = Resources.congratulations;
            labelCongratulation.ForeColor = Common.greendarktheme;
            label1.ForeColor = Common.greendarktheme;
            label1.Text = Resources.devicewithnewver;
            labelDevFWver.ForeColor = Common.lightgray;
            // Dummy takes precedence over retail, and both take precedence over the zh-CN check.
            // In the dummy and retail branches only the product name is upper-cased, not the Title
            // format.
            if (Common.fordummy)
            {
                labelHeader.Text = string.Format(Resources.Title, Common.updateInfo.ProductName.ToUpper()) + " (DUMMY)";
            }
            else if (Common.retailfw)
            {
                labelHeader.Text = string.Format(Resources.Title, Common.updateInfo.ProductName.ToUpper()) + " (RETAIL)";
            }
            else if (Thread.CurrentThread.CurrentUICulture.Name == "zh-CN")
            {
                labelHeader.Text = string.Format(Resources.Title.ToUpper(), Common.updateInfo.CHSProductName.ToUpper());
            }
            else
            {
                labelHeader.Text = string.Format(Resources.Title.ToUpper(), Common.updateInfo.ProductName.ToUpper());
            }
            labelHeader.ForeColor = Common.greendarktheme;
            Text = labelHeader.Text;
            if (Common.updateInfo.PID == "0514")
            {
                labelCongratulation.Location = new Point(labelCongratulation.Location.X, labelCongratulation.Location.Y + 20);
                label1.Location = new Point(label1.Location.X, label1.Location.Y + 10);
            }
            // With UpdateSTM32 set, the text is the raw ActSTM32FWVer, a dot, then ActFWVer as
            // four hex digits. For example, 0x1A03 appears as "1A03". The other two branches
            // decode the four digits through FwVersionTranslate instead.
            if (Common.updateInfo.UpdateSTM32)
            {
                labelDevFWver.Text = Resources.devicever + Common.updateInfo.ActSTM32FWVer + "." + Common.updateInfo.ActFWVer.ToString("X4");
            }
            else if (Common.updateInfo.is_old_chipset_detect)
            {
                labelDevFWver.Text = Resources.devicever + FwVersionTranslate(Common.updateInfo.TargeOldChipFWVer.ToString("X4"));
            }
            else
            {
                labelDevFWver.Text = Resources.devicever + FwVersionTranslate(Common.updateInfo.TargetFWVer.ToString("X4"));
            }
            buttonClose.BackgroundImage = Resources.button_update_normal;
            buttonClose.Text = Resources.close;
            // These positions are measured from the bottom-right of the client area. Shown sets
            // the button again using Size and Common.hspacebtnbottom, so the button's final place
            // comes from there.
            labelDevFWver.Location = new Point(labelDevFWver.Location.X, ClientSize.Height - 32 - labelDevFWver.Height);
            buttonClose.Location = new Point(ClientSize.Width - 40 - buttonClose.Width, ClientSize.Height - 30 - buttonClose.Size.Height);
            buttonClose.ForeColor = Common.btnfontcolor;
            // The update files are removed once this page loads. Only the CXFW file whose
            // extension matches FWType is targeted; both STM32 images are deleted whenever they
            // exist.
            string cxfwPath;
            if (Common.updateInfo.FWType == FWFileType.PTC)
            {
                cxfwPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "CXFW.ptc";
            }
            else
            {
                cxfwPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "CXFW.sfs";
            }
            if (File.Exists(cxfwPath))
            {
                File.Delete(cxfwPath);
            }
            if (File.Exists(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "STM32.bin"))
            {
                File.Delete(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "STM32.bin");
            }
            if (File.Exists(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "SecondSTM32.bin"))
            {
                File.Delete(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "SecondSTM32.bin");
            }
        }
        
        private string FwVersionTranslate(string version)
        {
            string result = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                if (i != 0)
                {
                    result = result + "." + Convert.ToInt16(version.Substring(i, 1), 16).ToString();
                }
                else
                {
                    result += Convert.ToInt16(version.Substring(i, 1), 16).ToString();
                }
            }
            return result;
        }
        
        private void buttonClose_MouseEnter(object sender, EventArgs e)
        {
            buttonClose.Cursor = Cursors.Hand;
            buttonClose.BackgroundImage = Resources.button_update_hover;
        }
        
        private void buttonClose_MouseLeave(object sender, EventArgs e)
        {
            buttonClose.Cursor = Cursors.Default;
            buttonClose.BackgroundImage = Resources.button_update_normal;
        }
        
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Common.NextPage = PageIndex.Close;
            buttonClose.BackgroundImage = Resources.button_update_click;
            Close();
        }
        
        /// <summary>
        /// Stores the cursor offset within whichever control was pressed. lastPoint is one field
        /// shared by every control wired to this handler, so each press resets the drag origin.
        /// </summary>
        private void labelDevFWver_MouseDown(object sender, MouseEventArgs e)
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
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// While the left button is held, the window moves by the cursor's offset from the stored
        /// press point. For example, a press at (10,10) followed by a move event at (15,12) shifts
        /// the window by 5 right and 2 down. The cursor then sits at the same control offset again,
        /// so the next delta is measured from there.
        /// </summary>
        private void labelDevFWver_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Left += e.X - lastPoint.X;
                Top += e.Y - lastPoint.Y;
            }
        }
        
        /// <summary>
        /// InitializeComponent makes the window TopMost. Clearing that here lets other windows
        /// cover it once it has appeared.
        /// </summary>
        private void FormCongratulation_Shown(object sender, EventArgs e)
        {
            TopMost = false;
            Common.NextPage = PageIndex.Close;
            // The available width is scaled from a 720-pixel reference. For example, a window 1080
            // wide gives a scale of 1.5, so Common.logowidth takes 1.5 times its value and another
            // 50 pixels are reserved. The header font drops one point per pass until the label
            // fits in what remains.
            float scale = Width / 720f;
            while (labelHeader.Width > Width - Common.logowidth * scale - 50f)
            {
                labelHeader.Font = new Font(labelHeader.Font.FontFamily, labelHeader.Font.Size - 1f);
            }
            buttonClose.Location = new Point(Size.Width - buttonClose.Width - 40, Size.Height - buttonClose.Height - Common.hspacebtnbottom);
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Every label, the button and the form itself are wired to the same MouseDown and
        /// MouseMove handlers, which is what makes the whole window draggable. The ForeColor and
        /// BackgroundImage set here are defaults that Load overwrites.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormCongratulation));
            labelHeader = new Label();
            labelDevFWver = new Label();
            label1 = new Label();
            labelCongratulation = new Label();
            buttonClose = new MyButton();
            SuspendLayout();
            resources.ApplyResources(labelHeader, "labelHeader");
            labelHeader.BackColor = Color.Transparent;
            labelHeader.ForeColor = Color.FromArgb(68, 214, 44);
            labelHeader.Name = "labelHeader";
            labelHeader.MouseDown += labelDevFWver_MouseDown;
            labelHeader.MouseMove += labelDevFWver_MouseMove;
            resources.ApplyResources(labelDevFWver, "labelDevFWver");
            labelDevFWver.BackColor = Color.Transparent;
            labelDevFWver.Name = "labelDevFWver";
            labelDevFWver.MouseDown += labelDevFWver_MouseDown;
            labelDevFWver.MouseMove += labelDevFWver_MouseMove;
            label1.BackColor = Color.Transparent;
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            label1.MouseDown += labelDevFWver_MouseDown;
            label1.MouseMove += labelDevFWver_MouseMove;
            labelCongratulation.BackColor = Color.Transparent;
            resources.ApplyResources(labelCongratulation, "labelCongratulation");
            labelCongratulation.Name = "labelCongratulation";
            labelCongratulation.MouseDown += labelDevFWver_MouseDown;
            labelCongratulation.MouseMove += labelDevFWver_MouseMove;
            buttonClose.BackColor = Color.Transparent;
            resources.ApplyResources(buttonClose, "buttonClose");
            buttonClose.Cursor = Cursors.Default;
            buttonClose.EnabledSet = true;
            buttonClose.FlatAppearance.BorderSize = 0;
            buttonClose.ForeColor = Color.White;
            buttonClose.Name = "buttonClose";
            buttonClose.TabStop = false;
            buttonClose.UseVisualStyleBackColor = false;
            buttonClose.Click += buttonClose_Click;
            buttonClose.MouseDown += labelDevFWver_MouseDown;
            buttonClose.MouseEnter += buttonClose_MouseEnter;
            buttonClose.MouseLeave += buttonClose_MouseLeave;
            buttonClose.MouseMove += labelDevFWver_MouseMove;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoValidate = AutoValidate.Disable;
            BackgroundImage = Resources.Kraken_V4_X_Guide;
            Controls.Add(buttonClose);
            Controls.Add(labelDevFWver);
            Controls.Add(label1);
            Controls.Add(labelCongratulation);
            Controls.Add(labelHeader);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            Name = "FormCongratulation";
            TopMost = true;
            Load += FormCongratulation_Load;
            Shown += FormCongratulation_Shown;
            MouseDown += labelDevFWver_MouseDown;
            MouseMove += labelDevFWver_MouseMove;
            ResumeLayout(false);
            PerformLayout();
        }
        
        private IContainer components;
        
        private Label labelHeader;
        
        private Label labelDevFWver;
        
        private Label label1;
        
        private Label labelCongratulation;
        
        private MyButton buttonClose;
        
        /// <summary>
        /// Point.Empty is (0,0). A MouseMove with the left button held before any MouseDown is
        /// therefore measured from the control's top-left corner.
        /// </summary>
        private Point lastPoint = Point.Empty;
    }
}
