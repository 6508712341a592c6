namespace VR_AL700CL
{
    /// <summary>
    /// アラーム監視 シミュレータメイン画面
    /// </summary>
    /// <remarks>
    /// アラーム監視 シミュレータメイン画面
    /// </remarks>
    partial class frmSessionMain
    {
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSessionMain));
            this.lblMessageView = new System.Windows.Forms.Label();
            this.btnAlarmSoundStop = new System.Windows.Forms.Button();
            this.btnStatusView = new System.Windows.Forms.Button();
            this.dgvSessionInfo = new System.Windows.Forms.DataGridView();
            this.btnClose = new System.Windows.Forms.Button();
            this.lblDebugView = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSessionInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMessageView
            // 
            this.lblMessageView.Location = new System.Drawing.Point(12, 212);
            this.lblMessageView.Name = "lblMessageView";
            this.lblMessageView.Size = new System.Drawing.Size(166, 18);
            this.lblMessageView.TabIndex = 16;
            this.lblMessageView.Text = "lblMessageView";
            this.lblMessageView.MouseLeave += new System.EventHandler(this.lblMessageView_MouseLeave);
            this.lblMessageView.DoubleClick += new System.EventHandler(this.lblMessageView_Click);
            this.lblMessageView.MouseHover += new System.EventHandler(this.lblMessageView_MouseHover);
            // 
            // btnAlarmSoundStop
            // 
            this.btnAlarmSoundStop.Location = new System.Drawing.Point(184, 204);
            this.btnAlarmSoundStop.Name = "btnAlarmSoundStop";
            this.btnAlarmSoundStop.Size = new System.Drawing.Size(92, 26);
            this.btnAlarmSoundStop.TabIndex = 1;
            this.btnAlarmSoundStop.Text = "アラーム音停止";
            this.btnAlarmSoundStop.UseVisualStyleBackColor = true;
            this.btnAlarmSoundStop.MouseLeave += new System.EventHandler(this.btnConfirm_MouseLeave);
            this.btnAlarmSoundStop.Click += new System.EventHandler(this.btnAlarmSoundStop_Click);
            this.btnAlarmSoundStop.MouseHover += new System.EventHandler(this.btnConfirm_MouseHover);
            // 
            // btnStatusView
            // 
            this.btnStatusView.Location = new System.Drawing.Point(282, 204);
            this.btnStatusView.Name = "btnStatusView";
            this.btnStatusView.Size = new System.Drawing.Size(92, 26);
            this.btnStatusView.TabIndex = 0;
            this.btnStatusView.Text = "詳細";
            this.btnStatusView.UseVisualStyleBackColor = true;
            this.btnStatusView.MouseLeave += new System.EventHandler(this.btnFormClose_MouseLeave);
            this.btnStatusView.Click += new System.EventHandler(this.btnStatusView_Click);
            this.btnStatusView.MouseHover += new System.EventHandler(this.btnFormClose_MouseHover);
            // 
            // dgvSessionInfo
            // 
            this.dgvSessionInfo.AllowUserToAddRows = false;
            this.dgvSessionInfo.AllowUserToDeleteRows = false;
            this.dgvSessionInfo.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvSessionInfo.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvSessionInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvSessionInfo.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvSessionInfo.Location = new System.Drawing.Point(12, 12);
            this.dgvSessionInfo.MultiSelect = false;
            this.dgvSessionInfo.Name = "dgvSessionInfo";
            this.dgvSessionInfo.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvSessionInfo.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvSessionInfo.RowHeadersVisible = false;
            this.dgvSessionInfo.RowHeadersWidth = 30;
            this.dgvSessionInfo.RowTemplate.Height = 21;
            this.dgvSessionInfo.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvSessionInfo.Size = new System.Drawing.Size(460, 182);
            this.dgvSessionInfo.StandardTab = true;
            this.dgvSessionInfo.TabIndex = 3;
            this.dgvSessionInfo.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvSessionInfo_CellMouseDoubleClick);
            this.dgvSessionInfo.CurrentCellChanged += new System.EventHandler(this.dgvSessionInfo_CurrentCellChanged);
            this.dgvSessionInfo.MouseHover += new System.EventHandler(this.dgvSessionInfo_MouseHover);
            this.dgvSessionInfo.MouseLeave += new System.EventHandler(this.dgvSessionInfo_MouseLeave);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(380, 204);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(92, 26);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.MouseLeave += new System.EventHandler(this.btnFormClose_MouseLeave);
            this.btnClose.Click += new System.EventHandler(this.btnFormClose_Click);
            this.btnClose.MouseHover += new System.EventHandler(this.btnFormClose_MouseHover);
            // 
            // lblDebugView
            // 
            this.lblDebugView.Location = new System.Drawing.Point(472, 226);
            this.lblDebugView.Name = "lblDebugView";
            this.lblDebugView.Size = new System.Drawing.Size(12, 12);
            this.lblDebugView.TabIndex = 17;
            this.lblDebugView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lblDebugView_MouseDoubleClick);
            // 
            // frmSessionMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 239);
            this.Controls.Add(this.lblDebugView);
            this.Controls.Add(this.lblMessageView);
            this.Controls.Add(this.btnAlarmSoundStop);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStatusView);
            this.Controls.Add(this.dgvSessionInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmSessionMain";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "VR システム監視";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSessionMain_FormClosing);
            this.Resize += new System.EventHandler(this.frmSessionMain_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSessionInfo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label lblMessageView;
        private System.Windows.Forms.Button btnAlarmSoundStop;
        private System.Windows.Forms.Button btnStatusView;
        private System.Windows.Forms.DataGridView dgvSessionInfo;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label lblDebugView;
    }
}
