namespace WeldeLor
{
    partial class Form_Update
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Update));
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelUpdatefw = new System.Windows.Forms.Label();
            this.labelUpdateprogress = new System.Windows.Forms.Label();
            this.label_target_ver = new System.Windows.Forms.Label();
            this.label_cur_ver = new System.Windows.Forms.Label();
            this.labelPromptMessage = new System.Windows.Forms.Label();
            this.progressBarupdate = new CustomProgressBar.CustomProgressBar();
            this.labelStep2 = new System.Windows.Forms.Label();
            this.labelStep1 = new System.Windows.Forms.Label();
            this.labelPrompt1 = new System.Windows.Forms.Label();
            this.labelPrompt2 = new System.Windows.Forms.Label();
            this.backgroundWorker_update = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker_reconnect_timeout = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker_connect_device = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker_bs_mcu_update = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker_haptic_update = new System.ComponentModel.BackgroundWorker();
            this.buttonCancel = new CustomerFirmwareUpdater.MyButton();
            this.buttonNext = new CustomerFirmwareUpdater.MyButton();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.AutoSize = true;
            this.labelHeader.BackColor = System.Drawing.Color.Transparent;
            this.labelHeader.Font = new System.Drawing.Font("IxtelinF5", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHeader.ForeColor = System.Drawing.Color.LightGray;
            this.labelHeader.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelHeader.Location = new System.Drawing.Point(18, 7);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(268, 19);
            this.labelHeader.TabIndex = 50;
            this.labelHeader.Text = "IXTELIN TURRET FIRMWARE UPDATER";
            this.labelHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.labelHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // labelUpdatefw
            // 
            this.labelUpdatefw.BackColor = System.Drawing.Color.Transparent;
            this.labelUpdatefw.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUpdatefw.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelUpdatefw.Location = new System.Drawing.Point(32, 434);
            this.labelUpdatefw.Name = "labelUpdatefw";
            this.labelUpdatefw.Size = new System.Drawing.Size(101, 20);
            this.labelUpdatefw.TabIndex = 56;
            this.labelUpdatefw.Text = "Updating...";
            this.labelUpdatefw.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelUpdatefw.Visible = false;
            this.labelUpdatefw.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.labelUpdatefw.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // labelUpdateprogress
            // 
            this.labelUpdateprogress.BackColor = System.Drawing.Color.Transparent;
            this.labelUpdateprogress.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUpdateprogress.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelUpdateprogress.Location = new System.Drawing.Point(614, 434);
            this.labelUpdateprogress.Name = "labelUpdateprogress";
            this.labelUpdateprogress.Size = new System.Drawing.Size(69, 18);
            this.labelUpdateprogress.TabIndex = 55;
            this.labelUpdateprogress.Text = "0%";
            this.labelUpdateprogress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labelUpdateprogress.Visible = false;
            this.labelUpdateprogress.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.labelUpdateprogress.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // label_target_ver
            // 
            this.label_target_ver.BackColor = System.Drawing.Color.Transparent;
            this.label_target_ver.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_target_ver.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_target_ver.Location = new System.Drawing.Point(36, 540);
            this.label_target_ver.Name = "label_target_ver";
            this.label_target_ver.Size = new System.Drawing.Size(444, 30);
            this.label_target_ver.TabIndex = 54;
            this.label_target_ver.Text = "Latest Version:";
            this.label_target_ver.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_target_ver.Visible = false;
            this.label_target_ver.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.label_target_ver.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // label_cur_ver
            // 
            this.label_cur_ver.BackColor = System.Drawing.Color.Transparent;
            this.label_cur_ver.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_cur_ver.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_cur_ver.Location = new System.Drawing.Point(36, 505);
            this.label_cur_ver.Name = "label_cur_ver";
            this.label_cur_ver.Size = new System.Drawing.Size(444, 30);
            this.label_cur_ver.TabIndex = 53;
            this.label_cur_ver.Text = "Current Version:";
            this.label_cur_ver.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_cur_ver.Visible = false;
            this.label_cur_ver.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.label_cur_ver.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // labelPromptMessage
            // 
            this.labelPromptMessage.BackColor = System.Drawing.Color.Transparent;
            this.labelPromptMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPromptMessage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelPromptMessage.Location = new System.Drawing.Point(0, 395);
            this.labelPromptMessage.Name = "labelPromptMessage";
            this.labelPromptMessage.Size = new System.Drawing.Size(716, 23);
            this.labelPromptMessage.TabIndex = 52;
            this.labelPromptMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelPromptMessage.Visible = false;
            this.labelPromptMessage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.labelPromptMessage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // progressBarupdate
            // 
            this.progressBarupdate.BackColor = System.Drawing.Color.Transparent;
            this.progressBarupdate.IsIndeterminate = false;
            this.progressBarupdate.Location = new System.Drawing.Point(32, 458);
            this.progressBarupdate.Margin = new System.Windows.Forms.Padding(0);
            this.progressBarupdate.Maximum = 100;
            this.progressBarupdate.Minimum = 0;
            this.progressBarupdate.Name = "progressBarupdate";
            this.progressBarupdate.ProgressBarBorderColor = System.Drawing.Color.Transparent;
            this.progressBarupdate.ProgressBarColor = System.Drawing.Color.FromArgb(68, 214, 44);
            this.progressBarupdate.ProgressFont = new System.Drawing.Font("Arial", 10F);
            this.progressBarupdate.Size = new System.Drawing.Size(651, 22);
            this.progressBarupdate.TabIndex = 57;
            this.progressBarupdate.Value = 0;
            this.progressBarupdate.Visible = false;
            this.progressBarupdate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.progressBarupdate.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // labelStep2
            // 
            this.labelStep2.BackColor = System.Drawing.Color.Transparent;
            this.labelStep2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStep2.ForeColor = System.Drawing.Color.LightGray;
            this.labelStep2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelStep2.Location = new System.Drawing.Point(298, 243);
            this.labelStep2.Name = "labelStep2";
            this.labelStep2.Size = new System.Drawing.Size(348, 101);
            this.labelStep2.TabIndex = 59;
            this.labelStep2.Text = "Power on your device.";
            this.labelStep2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelStep2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.labelStep2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // labelStep1
            // 
            this.labelStep1.BackColor = System.Drawing.Color.Transparent;
            this.labelStep1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStep1.ForeColor = System.Drawing.Color.LightGray;
            this.labelStep1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelStep1.Location = new System.Drawing.Point(298, 73);
            this.labelStep1.Name = "labelStep1";
            this.labelStep1.Size = new System.Drawing.Size(348, 118);
            this.labelStep1.TabIndex = 60;
            this.labelStep1.Text = "Power on your device.";
            this.labelStep1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelStep1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.labelStep1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // labelPrompt1
            // 
            this.labelPrompt1.BackColor = System.Drawing.Color.Transparent;
            this.labelPrompt1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPrompt1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelPrompt1.Location = new System.Drawing.Point(76, 356);
            this.labelPrompt1.Name = "labelPrompt1";
            this.labelPrompt1.Size = new System.Drawing.Size(568, 23);
            this.labelPrompt1.TabIndex = 61;
            this.labelPrompt1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelPrompt1.Visible = false;
            this.labelPrompt1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.labelPrompt1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // labelPrompt2
            // 
            this.labelPrompt2.BackColor = System.Drawing.Color.Transparent;
            this.labelPrompt2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPrompt2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelPrompt2.Location = new System.Drawing.Point(76, 429);
            this.labelPrompt2.Name = "labelPrompt2";
            this.labelPrompt2.Size = new System.Drawing.Size(568, 23);
            this.labelPrompt2.TabIndex = 62;
            this.labelPrompt2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelPrompt2.Visible = false;
            this.labelPrompt2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.labelPrompt2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // backgroundWorker_update
            // 
            this.backgroundWorker_update.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_update_DoWork);
            this.backgroundWorker_update.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_update_RunWorkerCompleted);
            // 
            // backgroundWorker_reconnect_timeout
            // 
            this.backgroundWorker_reconnect_timeout.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_reconnect_timeout_DoWork);
            // 
            // backgroundWorker_connect_device
            // 
            this.backgroundWorker_connect_device.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_connect_device_DoWork);
            // 
            // backgroundWorker_bs_mcu_update
            // 
            this.backgroundWorker_bs_mcu_update.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_bs_mcu_update_DoWork);
            this.backgroundWorker_bs_mcu_update.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_bs_mcu_update_RunWorkerCompleted);
            // 
            // backgroundWorker_haptic_update
            // 
            this.backgroundWorker_haptic_update.WorkerReportsProgress = true;
            this.backgroundWorker_haptic_update.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_haptic_update_DoWork);
            this.backgroundWorker_haptic_update.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_haptic_update_ProgressChanged);
            this.backgroundWorker_haptic_update.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_haptic_update_RunWorkerCompleted);
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.BackColor = System.Drawing.Color.FromArgb(34, 34, 34);
            this.buttonCancel.BackgroundImage = global::WeldeLor.Properties.Resources.button_cancel_normal;
            this.buttonCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.buttonCancel.EnabledSet = true;
            this.buttonCancel.FlatAppearance.BorderSize = 0;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.2F);
            this.buttonCancel.ForeColor = System.Drawing.Color.Black;
            this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCancel.Location = new System.Drawing.Point(485, 547);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(0);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.ShowFocusRect = false;
            this.buttonCancel.Size = new System.Drawing.Size(90, 28);
            this.buttonCancel.TabIndex = 27;
            this.buttonCancel.TabStop = false;
            this.buttonCancel.Text = "CANCEL";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            this.buttonCancel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.buttonCancel.MouseEnter += new System.EventHandler(this.buttonCancel_MouseEnter);
            this.buttonCancel.MouseLeave += new System.EventHandler(this.buttonCancel_MouseLeave);
            this.buttonCancel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // buttonNext
            // 
            this.buttonNext.AutoSize = true;
            this.buttonNext.BackColor = System.Drawing.Color.FromArgb(34, 34, 34);
            this.buttonNext.BackgroundImage = global::WeldeLor.Properties.Resources.button_update_normal;
            this.buttonNext.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonNext.Cursor = System.Windows.Forms.Cursors.Default;
            this.buttonNext.EnabledSet = true;
            this.buttonNext.FlatAppearance.BorderSize = 0;
            this.buttonNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.2F);
            this.buttonNext.ForeColor = System.Drawing.Color.White;
            this.buttonNext.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonNext.Location = new System.Drawing.Point(598, 547);
            this.buttonNext.Margin = new System.Windows.Forms.Padding(0);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.ShowFocusRect = false;
            this.buttonNext.Size = new System.Drawing.Size(90, 28);
            this.buttonNext.TabIndex = 28;
            this.buttonNext.TabStop = false;
            this.buttonNext.Text = "UPDATE";
            this.buttonNext.UseVisualStyleBackColor = false;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            this.buttonNext.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.buttonNext.MouseEnter += new System.EventHandler(this.buttonNext_MouseEnter);
            this.buttonNext.MouseLeave += new System.EventHandler(this.buttonNext_MouseLeave);
            this.buttonNext.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            // 
            // Form_Update
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = global::WeldeLor.Properties.Resources.KrakenV4Pro_Billie_T1_Replug_Step1;
            this.ClientSize = new System.Drawing.Size(720, 600);
            this.Controls.Add(this.labelPrompt2);
            this.Controls.Add(this.labelPrompt1);
            this.Controls.Add(this.labelStep1);
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.labelStep2);
            this.Controls.Add(this.labelPromptMessage);
            this.Controls.Add(this.labelUpdatefw);
            this.Controls.Add(this.labelUpdateprogress);
            this.Controls.Add(this.progressBarupdate);
            this.Controls.Add(this.label_cur_ver);
            this.Controls.Add(this.label_target_ver);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNext);
            this.Font = new System.Drawing.Font("IxtelinF5", 8.249999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Update";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form_Update";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Update_FormClosing);
            this.Load += new System.EventHandler(this.Form_Update_Load);
            this.Shown += new System.EventHandler(this.Form_Update_Shown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Update_MouseMove);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CustomerFirmwareUpdater.MyButton buttonNext;
        private CustomerFirmwareUpdater.MyButton buttonCancel;
        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.Label labelUpdatefw;
        private System.Windows.Forms.Label labelUpdateprogress;
        private System.Windows.Forms.Label label_target_ver;
        private System.Windows.Forms.Label label_cur_ver;
        private System.Windows.Forms.Label labelPromptMessage;
        private CustomProgressBar.CustomProgressBar progressBarupdate;
        private System.Windows.Forms.Label labelStep2;
        private System.Windows.Forms.Label labelStep1;
        private System.Windows.Forms.Label labelPrompt1;
        private System.Windows.Forms.Label labelPrompt2;
        private System.ComponentModel.BackgroundWorker backgroundWorker_update;
        private System.ComponentModel.BackgroundWorker backgroundWorker_reconnect_timeout;
        private System.ComponentModel.BackgroundWorker backgroundWorker_connect_device;
        private System.ComponentModel.BackgroundWorker backgroundWorker_bs_mcu_update;
        private System.ComponentModel.BackgroundWorker backgroundWorker_haptic_update;
    }
}
