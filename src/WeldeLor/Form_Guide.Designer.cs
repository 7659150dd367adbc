namespace WeldeLor
{
    partial class Form_Guide
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelGuide = new System.Windows.Forms.Label();
            this.buttonCancel = new CustomerFirmwareUpdater.MyButton();
            this.buttonNext = new CustomerFirmwareUpdater.MyButton();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.AutoSize = true;
            this.labelHeader.BackColor = System.Drawing.Color.Transparent;
            this.labelHeader.Font = new System.Drawing.Font("IxtelinF5", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHeader.Location = new System.Drawing.Point(18, 7);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(268, 19);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Guide_MouseDown);
            this.labelHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Guide_MouseMove);
            // 
            // labelGuide
            // 
            this.labelGuide.BackColor = System.Drawing.Color.Transparent;
            this.labelGuide.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelGuide.Location = new System.Drawing.Point(40, 300);
            this.labelGuide.Name = "labelGuide";
            this.labelGuide.Size = new System.Drawing.Size(640, 220);
            this.labelGuide.TabIndex = 1;
            this.labelGuide.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelGuide.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Guide_MouseDown);
            this.labelGuide.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Guide_MouseMove);
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = System.Drawing.Color.FromArgb(34, 34, 34);
            this.buttonCancel.BackgroundImage = global::WeldeLor.Properties.Resources.button_cancel_normal;
            this.buttonCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonCancel.FlatAppearance.BorderSize = 0;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.2F);
            this.buttonCancel.Location = new System.Drawing.Point(485, 547);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.ShowFocusRect = false;
            this.buttonCancel.Size = new System.Drawing.Size(90, 28);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.TabStop = false;
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.BackColor = System.Drawing.Color.FromArgb(34, 34, 34);
            this.buttonNext.BackgroundImage = global::WeldeLor.Properties.Resources.button_update_normal;
            this.buttonNext.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonNext.FlatAppearance.BorderSize = 0;
            this.buttonNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.2F);
            this.buttonNext.Location = new System.Drawing.Point(598, 547);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.ShowFocusRect = false;
            this.buttonNext.Size = new System.Drawing.Size(90, 28);
            this.buttonNext.TabIndex = 3;
            this.buttonNext.TabStop = false;
            this.buttonNext.UseVisualStyleBackColor = false;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // Form_Guide
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = global::WeldeLor.Properties.Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_1;
            this.ClientSize = new System.Drawing.Size(720, 600);
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.labelGuide);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNext);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = global::WeldeLor.Properties.Resources.Firmware_Updater_2018;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Guide";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.Form_Guide_Load);
            this.Shown += new System.EventHandler(this.Form_Guide_Shown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Guide_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Guide_MouseMove);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelHeader;
        protected System.Windows.Forms.Label labelGuide;
        private CustomerFirmwareUpdater.MyButton buttonCancel;
        private CustomerFirmwareUpdater.MyButton buttonNext;
    }
}
