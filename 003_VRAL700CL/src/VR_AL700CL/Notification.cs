/*
 * A modal dialog for editing the alarm mail notification settings: whether a notification time
 * window applies and its start and end, a send time for the status report, and five mail
 * destination rows. The constructor copies the shared destination array from CCesSetting.m_Setting
 * into t_Alarm_Report_Mail, and every list action works on that copy only. Notification_Load fills
 * the pickers and list from the shared settings and then locks the inputs for non-admins. The edit
 * form receives the working copy and the selected row. Only btn_OK_Click writes the pickers and a
 * clone of the working copy back to the shared settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace VR_AL700CL
{
    /// <summary>
    /// 通報先登録
    /// </summary>
    public class Notification : System.Windows.Forms.Form
    {
        #region クラス内フィールド

        /// <summary>
        /// Text shown in the connection alarm and status report columns when the flag is On; any
        /// other value shows LIST_NO_NOTICE.
        /// </summary>
        private const string LIST_USE_NOTICE = "通報";
        private const string LIST_NO_NOTICE = "-----";

        /// <summary>
        /// Warning texts shown in a message box when no row is selected or when a row without an
        /// address is checked.
        /// </summary>
        private const string MSG_NO_SELECTED_MAIL = "通報先が選択されていません。";
        private const string MSG_NO_NOTICEMAIL = "通報先が登録されていません。";
        private const string MSG_NOTICETIME_ERR = "開始時刻が終了時刻より小さくなるように設定してください。";
        /// <summary>
        /// Working copy of the destination rows; index i is list row i, and the list code reads
        /// exactly five entries, so the array must hold at least five.
        /// </summary>
        private CCesSetting.TABLE_INFO_T_ALARM_REPORT_MAIL[] t_Alarm_Report_Mail;

        #endregion // クラス内フィールド

        #region Windows Form Designer generated fields and methods
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gp_NotificationMail;
        private System.Windows.Forms.GroupBox gp_Mail_Use;
        public System.Windows.Forms.DateTimePicker dTP_NotificationEndTime;
        private System.Windows.Forms.DateTimePicker dTP_NotificationStartTime;
        private System.Windows.Forms.Label label_Mail_Use_;
        private System.Windows.Forms.CheckBox check_Use;
        private System.Windows.Forms.GroupBox gp_Notification;
        private System.Windows.Forms.ListView list_NoticeMail;
        private System.Windows.Forms.Button btn_MaidAdd;
        private System.Windows.Forms.Button btn_MailDelete;
        private System.Windows.Forms.Button btn_MailEdit;
        private System.Windows.Forms.GroupBox gp_LivingCheck;
        private System.Windows.Forms.Label label_Chek;
        private System.Windows.Forms.DateTimePicker dTP_CheckSendTime;
        private System.Windows.Forms.Button btn_Cancel;
        private System.Windows.Forms.Button btn_OK;
        private System.Windows.Forms.ColumnHeader colCheck;
        private System.Windows.Forms.ColumnHeader colMailAddress;
        private System.Windows.Forms.ColumnHeader colConnAlarm;
        private System.Windows.Forms.ColumnHeader colStatusAlarm;
        /// <summary> 
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Notification));
            this.gp_NotificationMail = new System.Windows.Forms.GroupBox();
            this.gp_Mail_Use = new System.Windows.Forms.GroupBox();
            this.dTP_NotificationEndTime = new System.Windows.Forms.DateTimePicker();
            this.dTP_NotificationStartTime = new System.Windows.Forms.DateTimePicker();
            this.label_Mail_Use_ = new System.Windows.Forms.Label();
            this.check_Use = new System.Windows.Forms.CheckBox();
            this.gp_Notification = new System.Windows.Forms.GroupBox();
            this.list_NoticeMail = new System.Windows.Forms.ListView();
            this.colCheck = new System.Windows.Forms.ColumnHeader();
            this.colMailAddress = new System.Windows.Forms.ColumnHeader();
            this.colConnAlarm = new System.Windows.Forms.ColumnHeader();
            this.colStatusAlarm = new System.Windows.Forms.ColumnHeader();
            this.btn_MaidAdd = new System.Windows.Forms.Button();
            this.btn_MailDelete = new System.Windows.Forms.Button();
            this.btn_MailEdit = new System.Windows.Forms.Button();
            this.gp_LivingCheck = new System.Windows.Forms.GroupBox();
            this.label_Chek = new System.Windows.Forms.Label();
            this.dTP_CheckSendTime = new System.Windows.Forms.DateTimePicker();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.btn_OK = new System.Windows.Forms.Button();
            this.gp_NotificationMail.SuspendLayout();
            this.gp_Mail_Use.SuspendLayout();
            this.gp_Notification.SuspendLayout();
            this.gp_LivingCheck.SuspendLayout();
            this.SuspendLayout();
            // 
            // gp_NotificationMail
            // 
            this.gp_NotificationMail.Controls.Add(this.gp_Mail_Use);
            this.gp_NotificationMail.Controls.Add(this.gp_Notification);
            this.gp_NotificationMail.Controls.Add(this.gp_LivingCheck);
            this.gp_NotificationMail.Location = new System.Drawing.Point(12, 12);
            this.gp_NotificationMail.Name = "gp_NotificationMail";
            this.gp_NotificationMail.Size = new System.Drawing.Size(467, 356);
            this.gp_NotificationMail.TabIndex = 0;
            this.gp_NotificationMail.TabStop = false;
            this.gp_NotificationMail.Text = "メール通報";
            // 
            // gp_Mail_Use
            // 
            this.gp_Mail_Use.Controls.Add(this.dTP_NotificationEndTime);
            this.gp_Mail_Use.Controls.Add(this.dTP_NotificationStartTime);
            this.gp_Mail_Use.Controls.Add(this.label_Mail_Use_);
            this.gp_Mail_Use.Controls.Add(this.check_Use);
            this.gp_Mail_Use.Location = new System.Drawing.Point(12, 24);
            this.gp_Mail_Use.Name = "gp_Mail_Use";
            this.gp_Mail_Use.Size = new System.Drawing.Size(444, 48);
            this.gp_Mail_Use.TabIndex = 0;
            this.gp_Mail_Use.TabStop = false;
            this.gp_Mail_Use.Text = "通報時刻";
            // 
            // dTP_NotificationEndTime
            // 
            this.dTP_NotificationEndTime.CustomFormat = "HH時mm分";
            this.dTP_NotificationEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dTP_NotificationEndTime.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.dTP_NotificationEndTime.Location = new System.Drawing.Point(216, 20);
            this.dTP_NotificationEndTime.Name = "dTP_NotificationEndTime";
            this.dTP_NotificationEndTime.ShowUpDown = true;
            this.dTP_NotificationEndTime.Size = new System.Drawing.Size(96, 19);
            this.dTP_NotificationEndTime.TabIndex = 2;
            // 
            // dTP_NotificationStartTime
            // 
            this.dTP_NotificationStartTime.CustomFormat = "HH時mm分";
            this.dTP_NotificationStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dTP_NotificationStartTime.Location = new System.Drawing.Point(92, 20);
            this.dTP_NotificationStartTime.Name = "dTP_NotificationStartTime";
            this.dTP_NotificationStartTime.RightToLeftLayout = true;
            this.dTP_NotificationStartTime.ShowUpDown = true;
            this.dTP_NotificationStartTime.Size = new System.Drawing.Size(96, 19);
            this.dTP_NotificationStartTime.TabIndex = 1;
            // 
            // label_Mail_Use_
            // 
            this.label_Mail_Use_.AutoSize = true;
            this.label_Mail_Use_.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_Mail_Use_.Location = new System.Drawing.Point(192, 24);
            this.label_Mail_Use_.Name = "label_Mail_Use_";
            this.label_Mail_Use_.Size = new System.Drawing.Size(17, 12);
            this.label_Mail_Use_.TabIndex = 2;
            this.label_Mail_Use_.Text = "～";
            // 
            // check_Use
            // 
            this.check_Use.AutoSize = true;
            this.check_Use.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.check_Use.Location = new System.Drawing.Point(12, 20);
            this.check_Use.Name = "check_Use";
            this.check_Use.Size = new System.Drawing.Size(67, 16);
            this.check_Use.TabIndex = 0;
            this.check_Use.Text = "設定する";
            this.check_Use.CheckedChanged += new System.EventHandler(this.check_Use_CheckedChanged);
            // 
            // gp_Notification
            // 
            this.gp_Notification.Controls.Add(this.list_NoticeMail);
            this.gp_Notification.Controls.Add(this.btn_MaidAdd);
            this.gp_Notification.Controls.Add(this.btn_MailDelete);
            this.gp_Notification.Controls.Add(this.btn_MailEdit);
            this.gp_Notification.Location = new System.Drawing.Point(12, 148);
            this.gp_Notification.Name = "gp_Notification";
            this.gp_Notification.Size = new System.Drawing.Size(444, 192);
            this.gp_Notification.TabIndex = 2;
            this.gp_Notification.TabStop = false;
            this.gp_Notification.Text = "通報先";
            // 
            // list_NoticeMail
            // 
            this.list_NoticeMail.CheckBoxes = true;
            this.list_NoticeMail.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCheck,
            this.colMailAddress,
            this.colConnAlarm,
            this.colStatusAlarm});
            this.list_NoticeMail.FullRowSelect = true;
            this.list_NoticeMail.HideSelection = false;
            this.list_NoticeMail.Location = new System.Drawing.Point(10, 18);
            this.list_NoticeMail.MultiSelect = false;
            this.list_NoticeMail.Name = "list_NoticeMail";
            this.list_NoticeMail.Size = new System.Drawing.Size(422, 129);
            this.list_NoticeMail.TabIndex = 0;
            this.list_NoticeMail.UseCompatibleStateImageBehavior = false;
            this.list_NoticeMail.View = System.Windows.Forms.View.Details;
            this.list_NoticeMail.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.list_NoticeMail_ItemCheck);
            // 
            // colCheck
            // 
            this.colCheck.Text = "";
            this.colCheck.Width = 40;
            // 
            // colMailAddress
            // 
            this.colMailAddress.Text = "メールアドレス";
            this.colMailAddress.Width = 218;
            // 
            // colConnAlarm
            // 
            this.colConnAlarm.Text = "接続アラーム";
            this.colConnAlarm.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colConnAlarm.Width = 80;
            // 
            // colStatusAlarm
            // 
            this.colStatusAlarm.Text = "状態報告";
            this.colStatusAlarm.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colStatusAlarm.Width = 80;
            // 
            // btn_MaidAdd
            // 
            this.btn_MaidAdd.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btn_MaidAdd.Location = new System.Drawing.Point(188, 160);
            this.btn_MaidAdd.Name = "btn_MaidAdd";
            this.btn_MaidAdd.Size = new System.Drawing.Size(76, 24);
            this.btn_MaidAdd.TabIndex = 1;
            this.btn_MaidAdd.Text = "追加";
            this.btn_MaidAdd.Visible = false;
            // 
            // btn_MailDelete
            // 
            this.btn_MailDelete.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btn_MailDelete.Location = new System.Drawing.Point(356, 160);
            this.btn_MailDelete.Name = "btn_MailDelete";
            this.btn_MailDelete.Size = new System.Drawing.Size(76, 24);
            this.btn_MailDelete.TabIndex = 3;
            this.btn_MailDelete.Text = "削除";
            this.btn_MailDelete.Click += new System.EventHandler(this.btn_MailDelete_Click);
            // 
            // btn_MailEdit
            // 
            this.btn_MailEdit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btn_MailEdit.Location = new System.Drawing.Point(272, 160);
            this.btn_MailEdit.Name = "btn_MailEdit";
            this.btn_MailEdit.Size = new System.Drawing.Size(76, 24);
            this.btn_MailEdit.TabIndex = 2;
            this.btn_MailEdit.Text = "編集";
            this.btn_MailEdit.Click += new System.EventHandler(this.btn_MailEdit_Click);
            // 
            // gp_LivingCheck
            // 
            this.gp_LivingCheck.Controls.Add(this.label_Chek);
            this.gp_LivingCheck.Controls.Add(this.dTP_CheckSendTime);
            this.gp_LivingCheck.Location = new System.Drawing.Point(12, 84);
            this.gp_LivingCheck.Name = "gp_LivingCheck";
            this.gp_LivingCheck.Size = new System.Drawing.Size(444, 52);
            this.gp_LivingCheck.TabIndex = 1;
            this.gp_LivingCheck.TabStop = false;
            this.gp_LivingCheck.Text = "状態報告";
            // 
            // label_Chek
            // 
            this.label_Chek.AutoSize = true;
            this.label_Chek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label_Chek.Location = new System.Drawing.Point(16, 24);
            this.label_Chek.Name = "label_Chek";
            this.label_Chek.Size = new System.Drawing.Size(53, 12);
            this.label_Chek.TabIndex = 0;
            this.label_Chek.Text = "通報時刻";
            // 
            // dTP_CheckSendTime
            // 
            this.dTP_CheckSendTime.CustomFormat = "HH時mm分";
            this.dTP_CheckSendTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dTP_CheckSendTime.Location = new System.Drawing.Point(92, 20);
            this.dTP_CheckSendTime.Name = "dTP_CheckSendTime";
            this.dTP_CheckSendTime.RightToLeftLayout = true;
            this.dTP_CheckSendTime.ShowUpDown = true;
            this.dTP_CheckSendTime.Size = new System.Drawing.Size(96, 19);
            this.dTP_CheckSendTime.TabIndex = 1;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(396, 380);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(84, 24);
            this.btn_Cancel.TabIndex = 2;
            this.btn_Cancel.Text = "キャンセル";
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // btn_OK
            // 
            this.btn_OK.Location = new System.Drawing.Point(300, 380);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(84, 24);
            this.btn_OK.TabIndex = 1;
            this.btn_OK.Text = "OK";
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // Notification
            // 
            this.AcceptButton = this.btn_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new System.Drawing.Size(491, 417);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.gp_NotificationMail);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Notification";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "通報先登録";
            this.Load += new System.EventHandler(this.Notification_Load);
            this.gp_NotificationMail.ResumeLayout(false);
            this.gp_Mail_Use.ResumeLayout(false);
            this.gp_Mail_Use.PerformLayout();
            this.gp_Notification.ResumeLayout(false);
            this.gp_LivingCheck.ResumeLayout(false);
            this.gp_LivingCheck.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region 初期化
        /// <summary>
        /// InitializeComponent Method Call
        /// </summary>
        public Notification()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();

            //リストの初期化
            t_Alarm_Report_Mail = new CCesSetting.TABLE_INFO_T_ALARM_REPORT_MAIL[5];
            // Replaces the array allocated just above with a clone of the shared settings, so
            // edits stay local until OK copies them back.
            t_Alarm_Report_Mail = (CCesSetting.TABLE_INFO_T_ALARM_REPORT_MAIL[])CCesSetting.m_Setting.Alarm_Report_Mail.Clone();
        }

        /// <summary>
        /// 管理者以外はキャンセルのみ可。
        /// </summary>
        private void prAdminCheck()
        {
            // 管理者以外
            if (!VR_CM700CL.CConsts.IsAdmin())
            {
                // Runs after the load settings, so for non-admins it overrides the Enabled states
                // set there and by check_Use.
                btn_MaidAdd.Enabled = false;
                btn_MailDelete.Enabled = false;
                btn_MailEdit.Enabled = false;
                check_Use.Enabled = false;
                dTP_NotificationStartTime.Enabled = false;
                dTP_NotificationEndTime.Enabled = false;
                dTP_CheckSendTime.Enabled = false;
                list_NoticeMail.Enabled = false;
            }
        }

        /// <summary>
        /// 通報先の通報情報を更新
        /// </summary>
        private void NoticeMailUpdate()
        {
            // Copies the list check boxes into each row's Report flag; it needs the five items
            // built by ViewNotificationMail, or Items[i] throws.
            int i = 0;

            for (i = 0; i < 5; i++)
            {
                // A flag changes only when it disagrees with the check box; a Report value other
                // than On or Off is left as is.
                if ( (list_NoticeMail.Items[i].Checked == true) && (t_Alarm_Report_Mail[i].Report == SelectFlag.Off) )
                {//通報する
                    t_Alarm_Report_Mail[i].Report = SelectFlag.On;
                }
                else if ((list_NoticeMail.Items[i].Checked == false) && (t_Alarm_Report_Mail[i].Report == SelectFlag.On))
                {//通報しない
                    t_Alarm_Report_Mail[i].Report = SelectFlag.Off;
                }
            }
        }

        /// <summary>
        /// 通報先を表示
        /// </summary>
        public void ViewNotificationMail()
        {
            // Rebuilds all five rows from the working array, so the list always mirrors
            // t_Alarm_Report_Mail rather than the previous list state.
            int i = 0;

            //リストの初期化
            list_NoticeMail.Items.Clear();

            for (i = 0; i < 5; i++)
            {
                System.Windows.Forms.ListViewItem lvis = null;

                // 番号
                lvis = list_NoticeMail.Items.Add(Convert.ToString(i + 1));

                //メールアドレスと通報種別の表示
                lvis.SubItems.Add(t_Alarm_Report_Mail[i].MailAdr);
                lvis.SubItems.Add(SelectFlagString(t_Alarm_Report_Mail[i].SystemReport));
                lvis.SubItems.Add(SelectFlagString(t_Alarm_Report_Mail[i].CheckReport));
                // Set after the address sub-item is added, because changing Checked raises
                // ItemCheck, which reads SubItems[1] to refuse rows with an empty address.
                lvis.Checked = (SelectFlag.On == t_Alarm_Report_Mail[i].Report);
            }
            
        }

        /// <summary>
        /// 通報有無の表示文字列
        /// </summary>
        /// <param name="selStatus">判断項目</param>
        /// <returns>On：通報、それ以外："-----"</returns>
        private string SelectFlagString(SelectFlag selStatus)
        {
            if (selStatus == SelectFlag.On)
            {
                return LIST_USE_NOTICE;
            }
            else
            {
                return LIST_NO_NOTICE;
            }
        }

        /// <summary>
        /// The passed array becomes the working copy itself, not a clone, and the list is redrawn
        /// from it.
        /// </summary>
        public void AddMailData(CCesSetting.TABLE_INFO_T_ALARM_REPORT_MAIL[] t_EditAlarmReportMail)
        {
            t_Alarm_Report_Mail = t_EditAlarmReportMail;
            ViewNotificationMail();
        }

        #endregion // 初期化

        #region EventHandle

        private void Notification_Load(object sender, System.EventArgs e)
        {
            // Setting check_Use.Checked also raises check_Use_CheckedChanged, which applies the
            // same Enabled values to the two pickers.
            if (CCesSetting.m_Setting.Alarm_Report.TimeSetting == SelectFlag.On)
            {
                dTP_NotificationStartTime.Enabled = true;
                dTP_NotificationEndTime.Enabled = true;
                check_Use.Checked = true;

            }
            else
            {
                dTP_NotificationStartTime.Enabled = false;
                dTP_NotificationEndTime.Enabled = false;
                check_Use.Checked = false;
            }

            //通報時刻
            dTP_NotificationStartTime.Value = DateTime.Parse( string.Format(
                "{0}:{1}", CCesSetting.m_Setting.Alarm_Report.StartTime_Hour, CCesSetting.m_Setting.Alarm_Report.StartTime_Minute));
            // Builds "hour:minute" text and parses it; for example, hour 9 and minute 30 give
            // "9:30", which becomes today's date at 09:30. Only Hour and Minute are read back on
            // OK.
            dTP_NotificationEndTime.Value = DateTime.Parse( string.Format(
                "{0}:{1}", CCesSetting.m_Setting.Alarm_Report.EndTime_Hour, CCesSetting.m_Setting.Alarm_Report.EndTime_Minute));
            
            //状態報告通報時刻
            dTP_CheckSendTime.Value = DateTime.Parse( string.Format(
                "{0}:{1}", CCesSetting.m_Setting.Alarm_Report.CheckSendTime_Hour, CCesSetting.m_Setting.Alarm_Report.CheckSendTime_Minute));


            //通報先を表示する
            ViewNotificationMail();

            // ADMIN以外は入力項目を無効に
            prAdminCheck();
        }

        /// <summary>
        /// 通報する設定
        /// </summary>
        private void check_Use_CheckedChanged(object sender, System.EventArgs e)
        {
            // The time window pickers are editable only while the time setting box is checked.
            if (check_Use.Checked)
            {
                dTP_NotificationStartTime.Enabled = true;
                dTP_NotificationEndTime.Enabled = true;
            }
            else
            {
                dTP_NotificationStartTime.Enabled = false;
                dTP_NotificationEndTime.Enabled = false;
            }
        }

        /// <summary>
        /// 通報先にメールアドレスが登録されていない場合、通報リストをクリックしても無効とする。
        /// </summary>
        private void list_NoticeMail_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // Sub-item 1 is the mail address column; an empty address shows a warning and forces
            // the new state to unchecked, so such a row can never be marked for notification.
            if (list_NoticeMail.Items[e.Index].SubItems[1].Text.Length <= 0)
            {
                MessageBox.Show(MSG_NO_NOTICEMAIL, "システムメッセージ  ",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                e.NewValue = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// 通報先を編集するボタンが押されたときの処理
        /// </summary>
        private void btn_MailEdit_Click(object sender, System.EventArgs e)
        {
            NotificationMailEditForm notificationMailEditForm = null;
            // Row index in the list, which equals the index in t_Alarm_Report_Mail because the
            // list is built in array order.
            int iSelect = 0;          // 選択行

            // 通報先が選択されていない
            if (list_NoticeMail.SelectedItems.Count == 0)
            {
                MessageBox.Show(MSG_NO_SELECTED_MAIL, "システムメッセージ  ",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // 通報する状態を更新
            NoticeMailUpdate();

            // 通報先インスタンス生成
            iSelect = list_NoticeMail.SelectedIndices[0];
            // Called after NoticeMailUpdate so the array passed in carries the current check
            // boxes. MultiSelect is off, so SelectedIndices[0] is the only selected row.
            notificationMailEditForm = new NotificationMailEditForm(this, t_Alarm_Report_Mail, iSelect);

            //通報先編集画面表示
            try
            {
                // Any exception from the edit dialog is reported as a generic error, and finally
                // disposes the form on both paths.
                notificationMailEditForm.ShowDialog(this);
            }
            catch
            {
                MessageBox.Show("処理中にエラーが発生しました。", "システムメッセージ  ",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                notificationMailEditForm.Dispose();
            }
        }

        /// <summary>
        /// 通報先を削除するボタンが押された時の処理
        /// </summary>
        private void btn_MailDelete_Click(object sender, System.EventArgs e)
        {
            // Deleting clears the selected row with Reset rather than removing it, so the list
            // always keeps five rows.
            int i = 0;              // 選択位置

            // 通報先が選択されていない
            if (list_NoticeMail.SelectedItems.Count == 0)
            {
                MessageBox.Show(MSG_NO_SELECTED_MAIL, "システムメッセージ  ",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            //通報先の初期化
            i = list_NoticeMail.SelectedIndices[0];
            // The redraw takes check states from the array, so check box changes not yet stored by
            // NoticeMailUpdate are replaced by the stored flags.
            t_Alarm_Report_Mail[i].Reset();

            //再読み込み
            ViewNotificationMail();
        }

        /// <summary>
        /// Writes the time window flag, the start, end and status report times, and the destination
        /// rows into the shared settings, then closes the dialog.
        /// </summary>
        private void btn_OK_Click(object sender, System.EventArgs e)
        {
        
            //OKボタンが押されると設定得情報を登録して終了する
            try
            {
                //通報時間設定
                if (check_Use.Checked == true)
                {
                    CCesSetting.m_Setting.Alarm_Report.TimeSetting = SelectFlag.On;
                }
                else
                {
                    CCesSetting.m_Setting.Alarm_Report.TimeSetting = SelectFlag.Off;
                }

                //通報時刻
                CCesSetting.m_Setting.Alarm_Report.StartTime_Hour = dTP_NotificationStartTime.Value.Hour;
                // Only hour and minute are stored; the date part the pickers carry is dropped.
                CCesSetting.m_Setting.Alarm_Report.StartTime_Minute = dTP_NotificationStartTime.Value.Minute;
                CCesSetting.m_Setting.Alarm_Report.EndTime_Hour = dTP_NotificationEndTime.Value.Hour;
                CCesSetting.m_Setting.Alarm_Report.EndTime_Minute = dTP_NotificationEndTime.Value.Minute;

                //状態報告通報時刻
                CCesSetting.m_Setting.Alarm_Report.CheckSendTime_Hour = dTP_CheckSendTime.Value.Hour;
                CCesSetting.m_Setting.Alarm_Report.CheckSendTime_Minute = dTP_CheckSendTime.Value.Minute;

                //通報先の通報状態を更新
                NoticeMailUpdate();
                // Stores a clone so later changes to the working copy in this form do not reach
                // the shared settings.
                CCesSetting.m_Setting.Alarm_Report_Mail = (CCesSetting.TABLE_INFO_T_ALARM_REPORT_MAIL[])t_Alarm_Report_Mail.Clone();
                
                
                // Reached only if every assignment succeeded; on an exception a message is shown
                // and the dialog stays open, although the assignments made before the failure
                // remain in the shared settings.
                Close();
            }
            catch
            {
                MessageBox.Show("処理中にエラーが発生しました。", "システムメッセージ  ",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Nothing is written back, so the working copy is discarded. btn_Cancel also has
        /// DialogResult Cancel, which closes a modal dialog without Close.
        /// </summary>
        private void btn_Cancel_Click(object sender, System.EventArgs e)
        {
            try
            {
                Close();
            }
            catch
            {
                MessageBox.Show("処理中にエラーが発生しました。", "システムメッセージ  ",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion EventHandle
    }
}
