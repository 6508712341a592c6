namespace VR_AL700CL
{
    partial class NotificationMailEditForm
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotificationMailEditForm));
            this.gp_Mail = new System.Windows.Forms.GroupBox();
            this.check_System = new System.Windows.Forms.CheckBox();
            this.tbox_MailAdr = new VR_AL700.CTextBox();
            this.check_Check = new System.Windows.Forms.CheckBox();
            this.check_Rec = new System.Windows.Forms.CheckBox();
            this.label_MailAdr = new System.Windows.Forms.Label();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.btn_OK = new System.Windows.Forms.Button();
            this.gp_Mail.SuspendLayout();
            this.SuspendLayout();
            // 
            // gp_Mail
            // 
            this.gp_Mail.Controls.Add(this.check_System);
            this.gp_Mail.Controls.Add(this.tbox_MailAdr);
            this.gp_Mail.Controls.Add(this.check_Check);
            this.gp_Mail.Controls.Add(this.check_Rec);
            this.gp_Mail.Controls.Add(this.label_MailAdr);
            this.gp_Mail.Location = new System.Drawing.Point(12, 12);
            this.gp_Mail.Name = "gp_Mail";
            this.gp_Mail.Size = new System.Drawing.Size(304, 71);
            this.gp_Mail.TabIndex = 1;
            this.gp_Mail.TabStop = false;
            this.gp_Mail.Text = "メール通報";
            // 
            // check_System
            // 
            this.check_System.Location = new System.Drawing.Point(92, 45);
            this.check_System.Name = "check_System";
            this.check_System.Size = new System.Drawing.Size(91, 16);
            this.check_System.TabIndex = 1;
            this.check_System.Text = "接続アラーム";
            // 
            // tbox_MailAdr
            // 
            this.tbox_MailAdr.Location = new System.Drawing.Point(93, 20);
            this.tbox_MailAdr.MaxLength = 20;
            this.tbox_MailAdr.Name = "tbox_MailAdr";
            this.tbox_MailAdr.Size = new System.Drawing.Size(192, 19);
            this.tbox_MailAdr.TabIndex = 0;
            // 
            // check_Check
            // 
            this.check_Check.Location = new System.Drawing.Point(199, 45);
            this.check_Check.Name = "check_Check";
            this.check_Check.Size = new System.Drawing.Size(74, 16);
            this.check_Check.TabIndex = 2;
            this.check_Check.Text = "状態報告";
            // 
            // check_Rec
            // 
            this.check_Rec.Enabled = false;
            this.check_Rec.Location = new System.Drawing.Point(93, 96);
            this.check_Rec.Name = "check_Rec";
            this.check_Rec.Size = new System.Drawing.Size(74, 16);
            this.check_Rec.TabIndex = 0;
            this.check_Rec.TabStop = false;
            this.check_Rec.Text = "装置監視";
            this.check_Rec.Visible = false;
            // 
            // label_MailAdr
            // 
            this.label_MailAdr.Location = new System.Drawing.Point(8, 23);
            this.label_MailAdr.Name = "label_MailAdr";
            this.label_MailAdr.Size = new System.Drawing.Size(80, 16);
            this.label_MailAdr.TabIndex = 0;
            this.label_MailAdr.Text = "メールアドレス";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(232, 96);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(84, 24);
            this.btn_Cancel.TabIndex = 3;
            this.btn_Cancel.Text = "キャンセル";
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // btn_OK
            // 
            this.btn_OK.Location = new System.Drawing.Point(136, 96);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(84, 24);
            this.btn_OK.TabIndex = 2;
            this.btn_OK.Text = "OK";
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // NotificationMailEditForm
            // 
            this.AcceptButton = this.btn_OK;
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new System.Drawing.Size(329, 129);
            this.Controls.Add(this.gp_Mail);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NotificationMailEditForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "通報先の編集";
            this.Load += new System.EventHandler(this.NotificationMail_Load);
            this.gp_Mail.ResumeLayout(false);
            this.gp_Mail.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox gp_Mail;
        private System.Windows.Forms.Label label_MailAdr;
        private System.Windows.Forms.Button btn_Cancel;
        private System.Windows.Forms.Button btn_OK;
        private System.Windows.Forms.CheckBox check_Check;
        private System.Windows.Forms.CheckBox check_Rec;
        private VR_AL700.CTextBox tbox_MailAdr;
        private System.Windows.Forms.CheckBox check_System;
    }
}
