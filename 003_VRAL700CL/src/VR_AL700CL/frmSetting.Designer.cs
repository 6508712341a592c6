using VR_AL700;

namespace VR_AL700CL
{
    partial class frmSetting
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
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
        /// デザイナー サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSetting));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpVersion = new System.Windows.Forms.GroupBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.txtPortAlarm = new System.Windows.Forms.TextBox();
            this.grpPort = new System.Windows.Forms.GroupBox();
            this.lblPortAlarmClient = new System.Windows.Forms.Label();
            this.lblPortAlarm400 = new System.Windows.Forms.Label();
            this.txtPortAlarm400 = new System.Windows.Forms.TextBox();
            this.txtPortAlarmClient = new System.Windows.Forms.TextBox();
            this.lblPortAlarm = new System.Windows.Forms.Label();
            this.lblMinute = new System.Windows.Forms.Label();
            this.grpLogSaveDay = new System.Windows.Forms.GroupBox();
            this.uudLogSaveDay = new UCUpDown();
            this.lblDay = new System.Windows.Forms.Label();
            this.lblLogSaveDay = new System.Windows.Forms.Label();
            this.lblRetry = new System.Windows.Forms.Label();
            this.grpAlarmCheck = new System.Windows.Forms.GroupBox();
            this.rdbtnBeepAlOnly = new System.Windows.Forms.RadioButton();
            this.rdbtnBeepAll = new System.Windows.Forms.RadioButton();
            this.chkAlarmOutput = new System.Windows.Forms.CheckBox();
            this.uudRetry = new UCUpDown();
            this.grpVersion.SuspendLayout();
            this.grpPort.SuspendLayout();
            this.grpLogSaveDay.SuspendLayout();
            this.grpAlarmCheck.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(112, 324);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 24);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(208, 324);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpVersion
            // 
            this.grpVersion.Controls.Add(this.lblVersion);
            this.grpVersion.Location = new System.Drawing.Point(12, 243);
            this.grpVersion.Name = "grpVersion";
            this.grpVersion.Size = new System.Drawing.Size(282, 72);
            this.grpVersion.TabIndex = 2;
            this.grpVersion.TabStop = false;
            this.grpVersion.Text = "バージョン情報";
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(29, 32);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(129, 12);
            this.lblVersion.TabIndex = 0;
            this.lblVersion.Text = "Ver, 1, 0, 0, 0 Build 0001";
            this.lblVersion.Click += new System.EventHandler(this.lblVersion_Click);
            // 
            // txtPortAlarm
            // 
            this.txtPortAlarm.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.txtPortAlarm.Location = new System.Drawing.Point(208, 47);
            this.txtPortAlarm.MaxLength = 5;
            this.txtPortAlarm.Name = "txtPortAlarm";
            this.txtPortAlarm.Size = new System.Drawing.Size(52, 19);
            this.txtPortAlarm.TabIndex = 0;
            this.txtPortAlarm.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPortAlarm_KeyPress);
            // 
            // grpPort
            // 
            this.grpPort.Controls.Add(this.lblPortAlarmClient);
            this.grpPort.Controls.Add(this.lblPortAlarm400);
            this.grpPort.Controls.Add(this.txtPortAlarm400);
            this.grpPort.Controls.Add(this.txtPortAlarm);
            this.grpPort.Controls.Add(this.txtPortAlarmClient);
            this.grpPort.Controls.Add(this.lblPortAlarm);
            this.grpPort.Location = new System.Drawing.Point(12, 124);
            this.grpPort.Name = "grpPort";
            this.grpPort.Size = new System.Drawing.Size(282, 113);
            this.grpPort.TabIndex = 1;
            this.grpPort.TabStop = false;
            this.grpPort.Text = "通信ポート";
            // 
            // lblPortAlarmClient
            // 
            this.lblPortAlarmClient.AutoSize = true;
            this.lblPortAlarmClient.Location = new System.Drawing.Point(28, 76);
            this.lblPortAlarmClient.Name = "lblPortAlarmClient";
            this.lblPortAlarmClient.Size = new System.Drawing.Size(118, 12);
            this.lblPortAlarmClient.TabIndex = 4;
            this.lblPortAlarmClient.Text = "システム監視クライアント";
            // 
            // lblPortAlarm400
            // 
            this.lblPortAlarm400.AutoSize = true;
            this.lblPortAlarm400.Location = new System.Drawing.Point(28, 50);
            this.lblPortAlarm400.Name = "lblPortAlarm400";
            this.lblPortAlarm400.Size = new System.Drawing.Size(97, 12);
            this.lblPortAlarm400.TabIndex = 2;
            this.lblPortAlarm400.Text = "システム監視サーバ";
            // 
            // txtPortAlarm400
            // 
            this.txtPortAlarm400.Location = new System.Drawing.Point(208, 24);
            this.txtPortAlarm400.MaxLength = 5;
            this.txtPortAlarm400.Name = "txtPortAlarm400";
            this.txtPortAlarm400.Size = new System.Drawing.Size(52, 19);
            this.txtPortAlarm400.TabIndex = 1;
            this.txtPortAlarm400.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPortAlarm_KeyPress);
            // 
            // txtPortAlarmClient
            // 
            this.txtPortAlarmClient.Location = new System.Drawing.Point(208, 72);
            this.txtPortAlarmClient.MaxLength = 5;
            this.txtPortAlarmClient.Name = "txtPortAlarmClient";
            this.txtPortAlarmClient.Size = new System.Drawing.Size(52, 19);
            this.txtPortAlarmClient.TabIndex = 2;
            this.txtPortAlarmClient.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPortAlarm_KeyPress);
            // 
            // lblPortAlarm
            // 
            this.lblPortAlarm.AutoSize = true;
            this.lblPortAlarm.Location = new System.Drawing.Point(28, 24);
            this.lblPortAlarm.Name = "lblPortAlarm";
            this.lblPortAlarm.Size = new System.Drawing.Size(77, 12);
            this.lblPortAlarm.TabIndex = 0;
            this.lblPortAlarm.Text = "通話録音装置";
            // 
            // lblMinute
            // 
            this.lblMinute.AutoSize = true;
            this.lblMinute.Location = new System.Drawing.Point(170, 155);
            this.lblMinute.Name = "lblMinute";
            this.lblMinute.Size = new System.Drawing.Size(17, 12);
            this.lblMinute.TabIndex = 3;
            this.lblMinute.Text = "分";
            // 
            // grpLogSaveDay
            // 
            this.grpLogSaveDay.Controls.Add(this.uudLogSaveDay);
            this.grpLogSaveDay.Controls.Add(this.lblDay);
            this.grpLogSaveDay.Controls.Add(this.lblLogSaveDay);
            this.grpLogSaveDay.Location = new System.Drawing.Point(30, 186);
            this.grpLogSaveDay.Name = "grpLogSaveDay";
            this.grpLogSaveDay.Size = new System.Drawing.Size(167, 57);
            this.grpLogSaveDay.TabIndex = 2;
            this.grpLogSaveDay.TabStop = false;
            this.grpLogSaveDay.Text = "ログファイル";
            // 
            // uudLogSaveDay
            // 
            this.uudLogSaveDay.Increment = 1;
            this.uudLogSaveDay.Location = new System.Drawing.Point(79, 24);
            this.uudLogSaveDay.Maximum = 31;
            this.uudLogSaveDay.MaxLength = 2;
            this.uudLogSaveDay.Minimum = 1;
            this.uudLogSaveDay.Name = "uudLogSaveDay";
            this.uudLogSaveDay.Size = new System.Drawing.Size(52, 19);
            this.uudLogSaveDay.TabIndex = 1;
            this.uudLogSaveDay.TabStop = false;
            this.uudLogSaveDay.Value = 1;
            this.uudLogSaveDay.Visible = false;
            // 
            // lblDay
            // 
            this.lblDay.AutoSize = true;
            this.lblDay.Location = new System.Drawing.Point(137, 29);
            this.lblDay.Name = "lblDay";
            this.lblDay.Size = new System.Drawing.Size(17, 12);
            this.lblDay.TabIndex = 2;
            this.lblDay.Text = "日";
            // 
            // lblLogSaveDay
            // 
            this.lblLogSaveDay.AutoSize = true;
            this.lblLogSaveDay.Location = new System.Drawing.Point(14, 27);
            this.lblLogSaveDay.Name = "lblLogSaveDay";
            this.lblLogSaveDay.Size = new System.Drawing.Size(53, 12);
            this.lblLogSaveDay.TabIndex = 0;
            this.lblLogSaveDay.Text = "保存期間";
            // 
            // lblRetry
            // 
            this.lblRetry.AutoSize = true;
            this.lblRetry.Location = new System.Drawing.Point(44, 155);
            this.lblRetry.Name = "lblRetry";
            this.lblRetry.Size = new System.Drawing.Size(65, 12);
            this.lblRetry.TabIndex = 1;
            this.lblRetry.Text = "再試行間隔";
            // 
            // grpAlarmCheck
            // 
            this.grpAlarmCheck.Controls.Add(this.rdbtnBeepAlOnly);
            this.grpAlarmCheck.Controls.Add(this.rdbtnBeepAll);
            this.grpAlarmCheck.Controls.Add(this.chkAlarmOutput);
            this.grpAlarmCheck.Controls.Add(this.uudRetry);
            this.grpAlarmCheck.Controls.Add(this.lblMinute);
            this.grpAlarmCheck.Controls.Add(this.lblRetry);
            this.grpAlarmCheck.Controls.Add(this.grpLogSaveDay);
            this.grpAlarmCheck.Location = new System.Drawing.Point(12, 12);
            this.grpAlarmCheck.Name = "grpAlarmCheck";
            this.grpAlarmCheck.Size = new System.Drawing.Size(282, 106);
            this.grpAlarmCheck.TabIndex = 0;
            this.grpAlarmCheck.TabStop = false;
            this.grpAlarmCheck.Text = "アラーム監視";
            // 
            // rdbtnBeepAlOnly
            // 
            this.rdbtnBeepAlOnly.AutoSize = true;
            this.rdbtnBeepAlOnly.Location = new System.Drawing.Point(47, 72);
            this.rdbtnBeepAlOnly.Name = "rdbtnBeepAlOnly";
            this.rdbtnBeepAlOnly.Size = new System.Drawing.Size(135, 16);
            this.rdbtnBeepAlOnly.TabIndex = 2;
            this.rdbtnBeepAlOnly.Text = "サーバ警告アラームのみ";
            this.rdbtnBeepAlOnly.UseVisualStyleBackColor = true;
            // 
            // rdbtnBeepAll
            // 
            this.rdbtnBeepAll.AutoSize = true;
            this.rdbtnBeepAll.Checked = true;
            this.rdbtnBeepAll.Location = new System.Drawing.Point(47, 50);
            this.rdbtnBeepAll.Name = "rdbtnBeepAll";
            this.rdbtnBeepAll.Size = new System.Drawing.Size(91, 16);
            this.rdbtnBeepAll.TabIndex = 1;
            this.rdbtnBeepAll.TabStop = true;
            this.rdbtnBeepAll.Text = "全てのアラーム";
            this.rdbtnBeepAll.UseVisualStyleBackColor = true;
            // 
            // chkAlarmOutput
            // 
            this.chkAlarmOutput.AutoSize = true;
            this.chkAlarmOutput.Location = new System.Drawing.Point(30, 28);
            this.chkAlarmOutput.Name = "chkAlarmOutput";
            this.chkAlarmOutput.Size = new System.Drawing.Size(125, 16);
            this.chkAlarmOutput.TabIndex = 0;
            this.chkAlarmOutput.Text = "アラーム音を出力する";
            this.chkAlarmOutput.UseVisualStyleBackColor = true;
            this.chkAlarmOutput.CheckedChanged += new System.EventHandler(this.chkAlarmOutput_CheckedChanged);
            // 
            // uudRetry
            // 
            this.uudRetry.Enabled = false;
            this.uudRetry.Increment = 1;
            this.uudRetry.Location = new System.Drawing.Point(112, 152);
            this.uudRetry.Maximum = 60;
            this.uudRetry.MaxLength = 2;
            this.uudRetry.Minimum = 1;
            this.uudRetry.Name = "uudRetry";
            this.uudRetry.Size = new System.Drawing.Size(52, 19);
            this.uudRetry.TabIndex = 2;
            this.uudRetry.TabStop = false;
            this.uudRetry.Value = 3;
            this.uudRetry.Visible = false;
            // 
            // frmSetting
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(306, 359);
            this.Controls.Add(this.grpAlarmCheck);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpVersion);
            this.Controls.Add(this.grpPort);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetting";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "設定";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmSetting_FormClosed);
            this.Load += new System.EventHandler(this.frmSetting_Load);
            this.grpVersion.ResumeLayout(false);
            this.grpVersion.PerformLayout();
            this.grpPort.ResumeLayout(false);
            this.grpPort.PerformLayout();
            this.grpLogSaveDay.ResumeLayout(false);
            this.grpLogSaveDay.PerformLayout();
            this.grpAlarmCheck.ResumeLayout(false);
            this.grpAlarmCheck.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpVersion;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.TextBox txtPortAlarm;
        private System.Windows.Forms.GroupBox grpPort;
        private UCUpDown uudRetry;
        private System.Windows.Forms.Label lblMinute;
        private System.Windows.Forms.GroupBox grpLogSaveDay;
        private UCUpDown uudLogSaveDay;
        private System.Windows.Forms.Label lblDay;
        private System.Windows.Forms.Label lblLogSaveDay;
        private System.Windows.Forms.Label lblRetry;
        private System.Windows.Forms.GroupBox grpAlarmCheck;
        private System.Windows.Forms.CheckBox chkAlarmOutput;
        private System.Windows.Forms.TextBox txtPortAlarm400;
        private System.Windows.Forms.Label lblPortAlarm400;
        private System.Windows.Forms.TextBox txtPortAlarmClient;
        private System.Windows.Forms.Label lblPortAlarm;
        private System.Windows.Forms.Label lblPortAlarmClient;
        private System.Windows.Forms.RadioButton rdbtnBeepAll;
        private System.Windows.Forms.RadioButton rdbtnBeepAlOnly;
    }
}
