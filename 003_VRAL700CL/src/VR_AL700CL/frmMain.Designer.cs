namespace VR_AL700CL
{
    partial class frmMain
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

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.btnLifeMail = new System.Windows.Forms.Button();
            this.lblVersionInfo = new System.Windows.Forms.Label();
            this.lblDateTime = new System.Windows.Forms.Label();
            this.btnSessionReset = new System.Windows.Forms.Button();
            this.lblLogWriteBuffer = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnLifeMail
            // 
            this.btnLifeMail.Location = new System.Drawing.Point(131, 30);
            this.btnLifeMail.Name = "btnLifeMail";
            this.btnLifeMail.Size = new System.Drawing.Size(45, 21);
            this.btnLifeMail.TabIndex = 0;
            this.btnLifeMail.Text = "Life";
            this.btnLifeMail.UseVisualStyleBackColor = true;
            this.btnLifeMail.Click += new System.EventHandler(this.btnLifeMail_Click);
            // 
            // lblVersionInfo
            // 
            this.lblVersionInfo.AutoSize = true;
            this.lblVersionInfo.Location = new System.Drawing.Point(12, 12);
            this.lblVersionInfo.Name = "lblVersionInfo";
            this.lblVersionInfo.Size = new System.Drawing.Size(75, 12);
            this.lblVersionInfo.TabIndex = 1;
            this.lblVersionInfo.Text = "lblVersionInfo";
            // 
            // lblDateTime
            // 
            this.lblDateTime.AutoSize = true;
            this.lblDateTime.Location = new System.Drawing.Point(12, 34);
            this.lblDateTime.Name = "lblDateTime";
            this.lblDateTime.Size = new System.Drawing.Size(66, 12);
            this.lblDateTime.TabIndex = 1;
            this.lblDateTime.Text = "lblDateTime";
            // 
            // btnSessionReset
            // 
            this.btnSessionReset.Location = new System.Drawing.Point(179, 30);
            this.btnSessionReset.Name = "btnSessionReset";
            this.btnSessionReset.Size = new System.Drawing.Size(45, 21);
            this.btnSessionReset.TabIndex = 0;
            this.btnSessionReset.Text = "Reset";
            this.btnSessionReset.UseVisualStyleBackColor = true;
            this.btnSessionReset.Click += new System.EventHandler(this.btnSessionReset_Click);
            // 
            // lblLogWriteBuffer
            // 
            this.lblLogWriteBuffer.AutoSize = true;
            this.lblLogWriteBuffer.Location = new System.Drawing.Point(188, 12);
            this.lblLogWriteBuffer.Name = "lblLogWriteBuffer";
            this.lblLogWriteBuffer.Size = new System.Drawing.Size(23, 12);
            this.lblLogWriteBuffer.TabIndex = 2;
            this.lblLogWriteBuffer.Text = "Log";
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(233, 57);
            this.Controls.Add(this.lblLogWriteBuffer);
            this.Controls.Add(this.lblDateTime);
            this.Controls.Add(this.lblVersionInfo);
            this.Controls.Add(this.btnSessionReset);
            this.Controls.Add(this.btnLifeMail);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "VR システム監視";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnLifeMail;
        private System.Windows.Forms.Label lblVersionInfo;
        private System.Windows.Forms.Label lblDateTime;
        private System.Windows.Forms.Button btnSessionReset;
        private System.Windows.Forms.Label lblLogWriteBuffer;
    }
}
