using MelriZa;
using System;
using System.Drawing;
using System.Windows.Forms;
using WeldeLor.Localization;

namespace WeldeLor
{
    /// <summary>
    /// The first page: what to prepare before the update. Next opens the updater page, Cancel
    /// ends the program.
    /// </summary>
    public partial class Form_Guide : Form
    {
        private Point lastPoint;

        public Form_Guide()
        {
            InitializeComponent();
            labelGuide.Text = ResourceStr.welcomenote + "\n\n" + ResourceStr.laptoppower + "\n\n" + ResourceStr.shutdownrazerapps + "\n\n" + ResourceStr.systemrequires;
        }

        private void Form_Guide_Load(object sender, EventArgs e)
        {
            labelHeader.Text = Text = string.Format(ResourceStr.Title, Common.updateInfo.product_name.ToUpper());
            labelHeader.ForeColor = Common.greendarktheme;
            if (Common.fordummy)
            {
                labelHeader.Text = labelHeader.Text + " (DUMMY)";
            }
            if (Common.fordebug)
            {
                labelHeader.Text = labelHeader.Text + " (DEBUG)";
            }
            labelGuide.ForeColor = Common.lightgray;
            buttonNext.Text = ResourceStr.next;
            buttonCancel.Text = ResourceStr.cancel;
            buttonNext.ForeColor = buttonCancel.ForeColor = Common.btnfontcolor;
        }

        private void Form_Guide_Shown(object sender, EventArgs e)
        {
            float scale = Width / 730f;
            while (labelHeader.Width > (Width - Common.logowidth * scale - 50))
            {
                labelHeader.Font = new Font(labelHeader.Font.FontFamily, labelHeader.Font.Size - 1);
            }
            buttonNext.Location = new Point(Size.Width - buttonNext.Width - 40, Size.Height - buttonNext.Height - Common.hspacebtnbottom);
            buttonCancel.Location = new Point(buttonNext.Location.X - Common.wspacebutton - buttonCancel.Width, buttonNext.Location.Y);
        }

        private void Form_Guide_MouseDown(object sender, MouseEventArgs e)
        {
            lastPoint = new Point(e.X, e.Y);
        }

        private void Form_Guide_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Left += e.X - lastPoint.X;
                Top += e.Y - lastPoint.Y;
            }
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            Common.NextPage = PageIndex.FormUpdater;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Common.NextPage = PageIndex.Close;
            Close();
        }
    }
}
