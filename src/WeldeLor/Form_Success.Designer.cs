using MelriZa;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WeldeLor
{
    partial class Form_Success
    {
        private Point lastPoint;
        private const string registryKey = "SOFTWARE\\Wow6432Node\\Ixtelin\\Synapse3\\IxtelinSynapse";
        private const string registryName = "UIExePath";
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Success));
            this.labelHeader = new System.Windows.Forms.Label();
            this.label_hs_ver = new System.Windows.Forms.Label();
            this.labelResult = new System.Windows.Forms.Label();
            this.labelPromptMessage = new System.Windows.Forms.Label();
            this.label_dg_ver = new System.Windows.Forms.Label();
            this.checkBoxlaunchsynapse = new MelriZa.ColorCheckBox();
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
            this.labelHeader.TabIndex = 55;
            this.labelHeader.Text = "IXTELIN TURRET FIRMWARE UPDATER";
            this.labelHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelHeader.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseDown);
            this.labelHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseMove);
            // 
            // label_hs_ver
            // 
            this.label_hs_ver.BackColor = System.Drawing.Color.Transparent;
            this.label_hs_ver.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_hs_ver.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_hs_ver.Location = new System.Drawing.Point(32, 545);
            this.label_hs_ver.Name = "label_hs_ver";
            this.label_hs_ver.Size = new System.Drawing.Size(268, 30);
            this.label_hs_ver.TabIndex = 56;
            this.label_hs_ver.Text = "Device Version:";
            this.label_hs_ver.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_hs_ver.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseDown);
            this.label_hs_ver.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseMove);
            // 
            // labelResult
            // 
            this.labelResult.BackColor = System.Drawing.Color.Transparent;
            this.labelResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelResult.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelResult.Location = new System.Drawing.Point(40, 375);
            this.labelResult.Name = "labelResult";
            this.labelResult.Size = new System.Drawing.Size(651, 29);
            this.labelResult.TabIndex = 58;
            this.labelResult.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelResult.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseDown);
            this.labelResult.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseMove);
            // 
            // labelPromptMessage
            // 
            this.labelPromptMessage.BackColor = System.Drawing.Color.Transparent;
            this.labelPromptMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPromptMessage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelPromptMessage.Location = new System.Drawing.Point(40, 409);
            this.labelPromptMessage.Name = "labelPromptMessage";
            this.labelPromptMessage.Size = new System.Drawing.Size(651, 23);
            this.labelPromptMessage.TabIndex = 57;
            this.labelPromptMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelPromptMessage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseDown);
            this.labelPromptMessage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseMove);
            // 
            // label_dg_ver
            // 
            this.label_dg_ver.BackColor = System.Drawing.Color.Transparent;
            this.label_dg_ver.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_dg_ver.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_dg_ver.Location = new System.Drawing.Point(306, 545);
            this.label_dg_ver.Name = "label_dg_ver";
            this.label_dg_ver.Size = new System.Drawing.Size(268, 30);
            this.label_dg_ver.TabIndex = 59;
            this.label_dg_ver.Text = "Device Version:";
            this.label_dg_ver.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_dg_ver.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseDown);
            this.label_dg_ver.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseMove);
            // 
            // checkBoxlaunchsynapse
            // 
            this.checkBoxlaunchsynapse.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxlaunchsynapse.CheckBoxColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.checkBoxlaunchsynapse.Checked = true;
            this.checkBoxlaunchsynapse.Location = new System.Drawing.Point(35, 485);
            this.checkBoxlaunchsynapse.Name = "checkBoxlaunchsynapse";
            this.checkBoxlaunchsynapse.Size = new System.Drawing.Size(571, 21);
            this.checkBoxlaunchsynapse.TabIndex = 38;
            this.checkBoxlaunchsynapse.Texts = "Launch Synapse on exit.";
            this.checkBoxlaunchsynapse.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseDown);
            this.checkBoxlaunchsynapse.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseMove);
            // 
            // buttonNext
            // 
            this.buttonNext.AutoSize = true;
            this.buttonNext.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34))))); 
            this.buttonNext.BackgroundImage = global::WeldeLor.Properties.Resources.button_update_normal;
            this.buttonNext.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonNext.Cursor = System.Windows.Forms.Cursors.Default;
            this.buttonNext.EnabledSet = true;
            this.buttonNext.FlatAppearance.BorderSize = 0;
            this.buttonNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonNext.Font = new System.Drawing.Font("IxtelinF5 SemiBold", 11.2F);
            this.buttonNext.ForeColor = System.Drawing.Color.White;
            this.buttonNext.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonNext.Location = new System.Drawing.Point(593, 545);
            this.buttonNext.Margin = new System.Windows.Forms.Padding(0);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.ShowFocusRect = false;
            this.buttonNext.Size = new System.Drawing.Size(90, 28);
            this.buttonNext.TabIndex = 54;
            this.buttonNext.TabStop = false;
            this.buttonNext.Text = "NEXT";
            this.buttonNext.UseVisualStyleBackColor = false;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            this.buttonNext.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonNext_MouseDown);
            this.buttonNext.MouseEnter += new System.EventHandler(this.buttonNext_MouseEnter);
            this.buttonNext.MouseLeave += new System.EventHandler(this.buttonNext_MouseLeave);
            this.buttonNext.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseMove);
            // 
            // Form_Success
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = global::WeldeLor.Properties.Resources.BlackShark_V2_HyperSpeed__Odessa_T2W_1;
            this.ClientSize = new System.Drawing.Size(720, 600);
            this.Controls.Add(this.checkBoxlaunchsynapse);
            this.Controls.Add(this.label_dg_ver);
            this.Controls.Add(this.labelResult);
            this.Controls.Add(this.labelPromptMessage);
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.label_hs_ver);
            this.Controls.Add(this.buttonNext);
            this.Font = new System.Drawing.Font("IxtelinF5", 8.249999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Success";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form_Success";
            this.Load += new System.EventHandler(this.Form_Success_Load);
            this.Shown += new System.EventHandler(this.Form_Success_Shown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Success_MouseMove);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Label labelHeader;
        private Label label_hs_ver;
        private CustomerFirmwareUpdater.MyButton buttonNext;
        private Label labelResult;
        private Label labelPromptMessage;
        private Label label_dg_ver;
        private ColorCheckBox checkBoxlaunchsynapse;
    }
}
