namespace VR_AL700CL
{
    partial class PleaseWaitForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PleaseWaitForm));
            this.PleaseWaitMes2 = new System.Windows.Forms.Label();
            this.WatchTimer = new System.Windows.Forms.Timer(this.components);
            this.PleaseWaitMes = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // PleaseWaitMes2
            // 
            this.PleaseWaitMes2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.PleaseWaitMes2.Location = new System.Drawing.Point(12, 50);
            this.PleaseWaitMes2.Name = "PleaseWaitMes2";
            this.PleaseWaitMes2.Size = new System.Drawing.Size(268, 16);
            this.PleaseWaitMes2.TabIndex = 27;
            this.PleaseWaitMes2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // WatchTimer
            // 
            this.WatchTimer.Tick += new System.EventHandler(this.WatchTimer_Tick);
            // 
            // PleaseWaitMes
            // 
            this.PleaseWaitMes.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.PleaseWaitMes.Location = new System.Drawing.Point(12, 26);
            this.PleaseWaitMes.Name = "PleaseWaitMes";
            this.PleaseWaitMes.Size = new System.Drawing.Size(268, 16);
            this.PleaseWaitMes.TabIndex = 28;
            this.PleaseWaitMes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PleaseWaitForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 86);
            this.ControlBox = false;
            this.Controls.Add(this.PleaseWaitMes);
            this.Controls.Add(this.PleaseWaitMes2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PleaseWaitForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label PleaseWaitMes2;
        private System.Windows.Forms.Timer WatchTimer;
        private System.Windows.Forms.Label PleaseWaitMes;
    }
}
