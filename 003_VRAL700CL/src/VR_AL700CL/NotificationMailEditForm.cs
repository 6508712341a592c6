/*
 * A dialog that edits one row of the mail notification table. The constructor clones the caller's
 * array, Load copies the selected row into the address box and checkboxes, and OK validates,
 * writes the row back and hands the whole array to the owning Notification form through
 * AddMailData before closing. Validation runs in a fixed order: empty address, address format, at
 * least one report type, then duplicate address in other rows. It stops at the first failure with
 * a warning box. Cancel closes without calling AddMailData.
 */
using System;
using System.Net.Mail;
using System.Windows.Forms;

using static VR_AL700CL.CCesSetting;
using VR_AL700;

namespace VR_AL700CL
{
    public partial class NotificationMailEditForm : Form
    {
        #region 定数宣言

        /// <summary>
        /// Warning texts for CheckValue, one per validation step, listed in the order the checks
        /// run.
        /// </summary>
        private const string MSG_NO_NOTICEMAIL = "通報先が入力されていません。";
        private const string MSG_NO_GOOD_NOTICEMAIL = "通報先アドレスが無効です。";
        private const string MSG_NO_NOTIFICATION = "通報内容が選択されていません。";
        private const string MSG_MAILADDRESS_REPETITION_ERR = "メールアドレスが重複しています。";

        #endregion


        /// <summary>
        /// Receives the edited array from btn_OK_Click, so it must be set before OK can succeed.
        /// </summary>
        private Notification NotificatiomForm;

        //編集対象通報先データクラス宣言 
        private int nEditNoticeMailRow;
        /// <summary>
        /// The five-element initial array is replaced in the constructor, so the working length is
        /// whatever the caller passed.
        /// </summary>
        private TABLE_INFO_T_ALARM_REPORT_MAIL[] t_Edit_Alarm_Report_Mail = new TABLE_INFO_T_ALARM_REPORT_MAIL[5];

        /// <summary>
        /// nNoticeMailRow is the index of the row to edit; Load and OK use it directly as an array
        /// index.
        /// </summary>
        public NotificationMailEditForm(Notification NForm, TABLE_INFO_T_ALARM_REPORT_MAIL[] t_AlarmMail, int nNoticeMailRow)
        {
            // この呼び出しはデザイナーに必要です。
            InitializeComponent();
            // Runs after InitializeComponent so its values override the designer's, e.g. the
            // address limit becomes 63 characters instead of 20.
            InitTextBoxType();
            NotificatiomForm = NForm;

            nEditNoticeMailRow = 0;
            t_Edit_Alarm_Report_Mail = (TABLE_INFO_T_ALARM_REPORT_MAIL[])t_AlarmMail.Clone();
            nEditNoticeMailRow = nNoticeMailRow;
        }

        //テキストボックスの種類設定 
        private void InitTextBoxType()
        {
            //通知先名称 
            tbox_MailAdr.MaxLength = 63;
            tbox_MailAdr.TextBox_Type_State = TextBoxType.ALPHA_NUMERIC;
            check_System.Visible = true;
            // The recording box stays hidden and is disabled in the designer, so OK writes back
            // exactly the RecordReport value that Load read.
            check_Rec.Visible = false;
            check_Check.Visible = true;
        }

        /// <summary>
        /// Returns true only when every check passes; each failure shows its warning and returns
        /// false at once, leaving the dialog open for correction.
        /// </summary>
        private bool CheckValue()
        {
            int nCnt = 0;

            if (tbox_MailAdr.Text.Length <= 0)
            {
                MessageBox.Show(MSG_NO_NOTICEMAIL, "システムメッセージ  ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            try
            {
                // Building a MailMessage with the text as both sender and recipient is the format
                // check: the constructor throws on an address it cannot parse, the catch turns any
                // exception into the invalid-address warning, and the message itself is discarded.
                MailMessage msg = new System.Net.Mail.MailMessage(tbox_MailAdr.Text, tbox_MailAdr.Text, "TestSubject", "check");
            }
            catch
            {
                MessageBox.Show(MSG_NO_GOOD_NOTICEMAIL, "システムメッセージ  ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // At least one of the two visible report types must be ticked; the hidden recording
            // flag does not count.
            if (!check_System.Checked)
            {
                if (!check_Check.Checked)
                {
                    MessageBox.Show(MSG_NO_NOTIFICATION, "システムメッセージ  ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // Skipping the edited row lets a row be saved again with its own address.
            for (nCnt = 0; nCnt < 10; nCnt++)
            {
                if (nCnt != nEditNoticeMailRow)
                {
                    if (t_Edit_Alarm_Report_Mail[nCnt].MailAdr == tbox_MailAdr.Text)
                    {
                        MessageBox.Show(MSG_MAILADDRESS_REPETITION_ERR, "システムメッセージ  ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }

            return true;
        }

        //画面を表示するとき 
        private void NotificationMail_Load(object sender, System.EventArgs e)
        {
            tbox_MailAdr.Text = t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].MailAdr;

            if (t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].SystemReport == SelectFlag.On)
            {
                this.check_System.Checked = true;
            }
            else
            {
                this.check_System.Checked = false;
            }

            if (t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].RecordReport == SelectFlag.On)
            {
                this.check_Rec.Checked = true;
            }
            else
            {
                this.check_Rec.Checked = false;
            }

            if (t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].CheckReport == SelectFlag.On)
            {
                this.check_Check.Checked = true;
            }
            else
            {
                this.check_Check.Checked = false;
            }
        }

        //OKボタンのクリック処理 
        private void btn_OK_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                //'入力チェック 
                if (!CheckValue())
                {
                    return;
                }
                // Reached only after CheckValue succeeded, so the stored address is non-empty,
                // parseable and unlike the other rows' addresses.
                t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].MailAdr = tbox_MailAdr.Text;
                if (this.check_System.Checked == true)
                {
                    t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].SystemReport = SelectFlag.On;
                }
                else
                {
                    t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].SystemReport = SelectFlag.Off;
                }
                // The backup flag cannot be edited here and is always written as Off, whatever the
                // row held before.
                t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].BackupReport = SelectFlag.Off;
                if (check_Rec.Checked == true)
                {
                    t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].RecordReport = SelectFlag.On;
                }
                else
                {
                    t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].RecordReport = SelectFlag.Off;
                }
                if (this.check_Check.Checked == true)
                {
                    t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].CheckReport = SelectFlag.On;
                }
                else
                {
                    t_Edit_Alarm_Report_Mail[nEditNoticeMailRow].CheckReport = SelectFlag.Off;
                }
                NotificatiomForm.AddMailData(t_Edit_Alarm_Report_Mail);
                // btn_OK has no DialogResult in the designer, so the dialog is closed explicitly;
                // Enter also reaches this handler through AcceptButton.
                this.Close();
            }
            catch
            {
                MessageBox.Show("処理中にエラーが発生しました。", "システムメッセージ  ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        //Cancelボタンのクリック処理 
        private void btn_Cancel_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                // btn_Cancel is also the CancelButton, so Escape ends here as well.
                this.Close();
            }
            catch
            {

                MessageBox.Show("処理中にエラーが発生しました。", "システムメッセージ  ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
