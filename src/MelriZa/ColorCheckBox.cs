/*
 * Draws a custom check box with a text label and toggles it on mouse click. OnPaint draws either a
 * 20×20 checked image or a rounded outline in the current box colour, then the label at x=30. The
 * 30-pixel offset matches the width AdjustSize adds to the text. Mouse enter and leave switch the
 * outline colour between green and gray. Each property setter calls Refresh, so every change shows
 * at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeldeLor.Properties;

namespace MelriZa
{
    /// <summary>
    /// Makes CheckedChanged the event the designer hooks up on double-click.
    /// </summary>
    [DefaultEvent("CheckedChanged")]
    public class ColorCheckBox : UserControl
    {
        private IContainer components;

        // 颜色 - Properties
        private System.Drawing.Color checkBoxColor;
        [Description("选框颜色")]
        [Category("自定义")]
        public Color CheckBoxColor
        {
            get { return checkBoxColor; }
            // Refresh repaints right away, so the colour changes made by the hover handlers show
            // without waiting for another paint.
            set { checkBoxColor = value; this.Refresh(); }
        }

        /// <summary>
        /// Green is the starting and hover outline colour; gray is the outline colour after the
        /// mouse leaves and also the label colour.
        /// </summary>
        Color ixtelinGreen = Color.FromArgb(68, 214, 44);
        Color ixtelinGray = Color.FromArgb(204, 204, 204);
        /// <summary>
        /// 是否选中
        /// </summary>
        private bool mchecked;
        [Description("是否选中")]
        [Category("自定义")]
        public bool Checked
        { get { return mchecked; }
            // The event fires on every set, even when the value does not change, and passes null
            // rather than EventArgs.Empty, so handlers must not rely on the args.
            set
            {
                mchecked = value;
                Refresh();
                //触发事件
                if (CheckedChanged != null)
                    CheckedChanged(this, null);
            }
        }
        /// <summary>
        /// 选项旁边文本
        /// </summary>
        private string mText;
        [Description("文本内容")]
        [Category("自定义")]
        public string Texts
        {
            get { return mText; }
            // Resizes before repainting so the repaint uses the new width.
            set {
                mText = value;
                AdjustSize();
                Refresh();
            }
        }

        //CheckChanged事件
        [Description("选中改变事件")]
        [Category("自定义")]
        public event EventHandler CheckedChanged;
        public ColorCheckBox() {
            InitializeComponent();
            // These styles let the control paint itself with double buffering, redraw when
            // resized, take focus and accept a transparent back colour.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);

            this.MouseDown += ColorCheckBox_MouseDown;
            this.MouseEnter += ColorCheckBox_MouseEnter;
            this.MouseLeave += ColorCheckBox_MouseLeave;

            // These assignments go through the property setters, so each one triggers a Refresh;
            // Checked = false also raises CheckedChanged, though nothing is subscribed yet.
            CheckBoxColor = ixtelinGreen;
            Checked = false;
            Texts = "CheckBox";
        }
        void ColorCheckBox_MouseLeave(object sender, EventArgs e)
        {
            CheckBoxColor = ixtelinGray;
            this.Cursor = Cursors.Default;
        }

        void ColorCheckBox_MouseEnter(object sender, EventArgs e)
        {
            CheckBoxColor = ixtelinGreen;
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Any mouse button toggles the state, since the button is not checked.
        /// </summary>
        void ColorCheckBox_MouseDown(object sender, MouseEventArgs e)
        {
            Checked = !Checked;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // The checked image is scaled into the same 20×20 square that the unchecked outline
            // uses.
            if (Checked)
                g.DrawImage(Resources.CB_Checked, 0, 0, 20, 20);
            else
            {
                using (Pen pen = new Pen(checkBoxColor))
                {
                    DrawRounded(g, pen, 0, 0, 20, 20, 6);
                }
            }
            using (Font font = new Font("Arial", 14f, FontStyle.Regular, GraphicsUnit.Pixel))
            using (SolidBrush brush = new SolidBrush(ixtelinGray))
            {
                // Text starts at x=30, leaving a 10-pixel gap after the 20-pixel box.
                g.DrawString(Texts, font, brush, 30f, 2f);
            }

        }
        /// <summary>
        /// The radius argument is used as the size of each corner's bounding square, so 6 gives 6×6
        /// arcs. For a 20×20 box the right-hand arcs start at x = 0 + 20 - 6 = 14. CloseFigure
        /// joins the four arcs with straight sides.
        /// </summary>
        private void DrawRounded(Graphics graphics, Pen pen, int x, int y, int width, int height, int radius)
        {
            GraphicsPath gp = new GraphicsPath();
            //左上角
            gp.AddArc(x, y, radius, radius, 180, 90);
            //右上角
            gp.AddArc(x + width - radius, y, radius, radius, 270, 90);
            //右下角
            gp.AddArc(x + width - radius, y + height - radius, radius, radius, 0, 90);
            //左下角
            gp.AddArc(x, y + height - radius, radius, radius, 90, 90);

            gp.CloseFigure();
            graphics.DrawPath(pen, gp);
            gp.Dispose();
        }

        //自动调整大小以适应文本
        private void AdjustSize()
        {
            // With AutoSize off, the width set in the designer stays as it is.
            if (this.AutoSize)
            {
                // 根据文本宽度和最小宽度调整控件大小
                int textWidth = TextRenderer.MeasureText(Texts, this.Font).Width;
                // For example, text 70 pixels wide gives a width of 100, which leaves room for the
                // box and the gap before the label.
                int minWidth = Math.Max(30, textWidth + 30); // 文本宽度加上复选框宽度

                // 设置控件的大小
                int height = this.Height; // 保持高度不变
                this.Size = new Size(minWidth, height);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

    }
}
