/*
 * Lets the user view and edit the alarm client's settings in a dialog owned by frmMain. On load it
 * copies the owner's current SettingValue into m_Settings, shows it in the controls and locks most
 * controls for non-administrators. OK validates the input with CheckInput and writes the controls
 * back into m_Settings. SaveSettingValue then compares those values with the owner's to decide
 * whether the connection must be stopped and restarted around the update. prSettingRenew pushes
 * changed alarm-sound options to frmSessionMain, stores m_Settings on the owner and saves them
 * through CSettingFile, and every close re-enables the owner's menu.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using VR_CM700CL;

namespace VR_AL700CL
{
    public partial class frmSetting : Form
    {
        #region 定数
        /// <summary>
        /// Class name passed to Program.WriteDebugLog so entries from this dialog can be told
        /// apart.
        /// </summary>
        const string CLASS_NAME = "FSETTING";

        //ポート番号の範囲
        const int MAX_PORT_NUN = 65535;
        /// <summary>
        /// Inclusive range that CheckInput applies to all three port boxes; 0 and 65536 both fail.
        /// </summary>
        const int MIN_PORT_NUN = 1;

        #endregion

        #region Form Event

        public frmSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Owner must be set to a frmMain before the form is shown, because this handler and every
        /// later one cast Owner to frmMain and use it.
        /// </summary>
        private void frmSetting_Load(object sender, EventArgs e)
        {
            //親フォームから設定値をコピー
            frmMain mfrmMain = (frmMain)this.Owner;
            // m_Settings is the working set this dialog edits; IsDirty and IsDirtyAlarmOut later
            // compare it field by field with the owner's SettingValue to find what the user
            // changed.
            m_Settings = mfrmMain._Settings.SettingValue;

            //アプリケーション名とバージョン情報表示
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            Version ver = myAssembly.GetName().Version;
            // Replaces the designer's placeholder with the manifest module name and the four
            // version parts, e.g. "Ver.1.2.3.4" for assembly version 1.2.3.4.
            lblVersion.Text = string.Format("{0} Ver.{1}.{2}.{3}.{4}", 
                myAssembly.ManifestModule, ver.Major, ver.Minor, ver.Build, ver.Revision);
                      
            // Must run before prAdminCheck: LoadSettingValue calls prChengeFormEnabled, which
            // re-enables the radio buttons whenever alarm output is checked, so the admin check
            // has to come last to keep them disabled.
            LoadSettingValue();

            //管理者かどうか
            prAdminCheck();
        }

        //管理者かどうか
        private void prAdminCheck()
        {
            // Only the alarm-sound and port controls are disabled; OK stays usable, but
            // btnOK_Click closes without saving for non-administrators.
            if (CConsts.IsAdmin() == false)
            {
                chkAlarmOutput.Enabled = false;
                txtPortAlarm.Enabled = false;
                txtPortAlarm400.Enabled = false;
                txtPortAlarmClient.Enabled = false;
                rdbtnBeepAll.Enabled = false;
                rdbtnBeepAlOnly.Enabled = false;
            }
        }

        private void txtPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case (char)Keys.Back:
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    break;
                default:
                    e.KeyChar = (char)0;
                    break;
            }
        }

        /// <summary>
        /// OKボタンクリック
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            //管理者かどうか
            if (CConsts.IsAdmin() == false)
            {
                // Non-administrators can open the dialog but never save, so OK behaves like Cancel
                // for them.
                Close();
                return;
            }

            //入力値のチェック
            if (CheckInput() == true)
            {
                SaveSettingValue();
                Close();
            }
            else
            {
                // CheckInput has already shown a message and focused a control, so the dialog
                // stays open for correction.
                return;
            }
        }

        /// <summary>
        /// キャンセルボタンクリック
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// フォームクローズ
        /// </summary>
        private void frmSetting_FormClosed(object sender, FormClosedEventArgs e)
        {
            //親のフォームのメニュー使用可能
            frmMain mfrmMain = (frmMain)this.Owner;
            // FormClosed fires however the dialog closes (OK, Cancel, Escape through CancelButton
            // or the title-bar close), so the owner's menu is not left disabled.
            mfrmMain.MenuEnabled(true);
        }
        #endregion

        #region メソッド
        #region 設定
        /// <summary>
        /// 設定値のメンバ、設定の決定ボタンが押された時など
        /// </summary>
        private CSetting.SettingStruct m_Settings;
        #endregion


        #region 初期表示時、画面表示用メソッド
        /// <summary>
        /// 設定値読み込み
        /// </summary>
        private void LoadSettingValue()
        {
            // If AlarmOutputKind matches neither value tested below, both radio buttons end up
            // unchecked, and SaveSettingValue then leaves the stored kind unchanged.
            chkAlarmOutput.Checked = m_Settings.AlarmOutput;

            //音種別
            rdbtnBeepAll.Checked = (m_Settings.AlarmOutputKind == eAlarmOutputKind.AllAlarm);
            rdbtnBeepAlOnly.Checked = (m_Settings.AlarmOutputKind == eAlarmOutputKind.ALAlarmOnly);
            // The sound-kind radios are enabled only while alarm output is on, the same rule
            // chkAlarmOutput_CheckedChanged applies later.
            prChengeFormEnabled();

            uudRetry.Value = m_Settings.AlarmInterval;
            uudLogSaveDay.Value = m_Settings.LogSaveDay;
            txtPortAlarm400.Text = m_Settings.PortAlarm400.ToString();
            txtPortAlarm.Text = m_Settings.PortAlarm.ToString();
            txtPortAlarmClient.Text = m_Settings.PortAlarmClient.ToString();
        }

        //画面の活性
        private void prChengeFormEnabled()
        {
            rdbtnBeepAll.Enabled = chkAlarmOutput.Checked;
            rdbtnBeepAlOnly.Enabled = chkAlarmOutput.Checked;
        }
        #endregion

        #region 設定の変更を保存用メソッド
        /// <summary>
        /// 設定値保存
        /// </summary>
        private void SaveSettingValue()
        {
            try
            {
                //値の取得
                m_Settings.AlarmOutput = chkAlarmOutput.Checked;

                //音種別
                if (rdbtnBeepAll.Checked == true)
                {
                    m_Settings.AlarmOutputKind = eAlarmOutputKind.AllAlarm;
                }
                if (rdbtnBeepAlOnly.Checked == true)
                {
                    m_Settings.AlarmOutputKind = eAlarmOutputKind.ALAlarmOnly;
                }

                m_Settings.AlarmInterval = uudRetry.Value;
                m_Settings.LogSaveDay = uudLogSaveDay.Value;
                // int.Parse does not fail here on accepted text because btnOK_Click calls this
                // only after CheckInput passed all three port boxes; any exception still lands in
                // the catch below.
                m_Settings.PortAlarm400 = int.Parse(txtPortAlarm400.Text);
                m_Settings.PortAlarm = int.Parse(txtPortAlarm.Text);
                m_Settings.PortAlarmClient = int.Parse(txtPortAlarmClient.Text);

                //iniファイルに書き込み
                frmMain mfrmMain = (frmMain)this.Owner;
                // IsDirty covers only the three ports and the retry interval; a change limited to
                // alarm sound or log days takes the else branch and is saved without reconnecting.
                if (IsDirty() == true)
                {
                    // The || short-circuits, so the confirmation question is asked only when at
                    // least one monitoring target exists; with an empty VRList the change is
                    // applied without asking.
                    if (IsVRListNull() || ShowChangeListMessage())  //監視対象がない（監視対象をまだ指定していない）か、リスト変更承認なら
                    {
                        // The connection is ended before prSettingRenew and started again after
                        // it, so it starts only once the owner holds the new values.
                        mfrmMain.prConnectEnd();                                  //ポート番号再設定に備え、リッスン（クライアント）を終了
                        prSettingRenew();                                           //設定を変更する
                        mfrmMain.prConnectStart();                                //リッスン（クライアント）を起動
                    }
                    else                                                        //監視対象が１つ以上あり、リスト変更承認していない場合
                    {
                        // When the user declines, only this text box is reset from the owner's
                        // value; prSettingRenew is not called, so nothing is stored or saved, and
                        // btnOK_Click still closes the dialog.
                        txtPortAlarm.Text = mfrmMain._Settings.SettingValue.PortAlarm.ToString();     //ポート番号を元に戻す
                    }
                }
                else
                {
                    //設定を変更する
                    prSettingRenew();
                }
            }
            catch (System.Exception ex)
            {
                // Any failure while reading the controls or applying the change is reported and
                // logged, and btnOK_Click still closes the dialog afterwards.
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_CHENGE_ERROR);
                Program.WriteDebugLog(CLASS_NAME, string.Format("SaveSettingValue_{0}", ex.Message));
            }
        }

        //設定変更
        private void prSettingRenew()
        {
            //親のフォームのメンバに値を書き込む
            frmMain mfrmMain = (frmMain)this.Owner;
            //アラーム音がかわったなら、サーバにも通知する
            if (IsDirtyAlarmOut() == true)
            {
                frmSessionMain.AlarmOut = m_Settings.AlarmOutput;       //アラーム音出力有無
                frmSessionMain.AlarmOutKind = m_Settings.AlarmOutputKind;     //アラーム音出力種別

                //アラーム音が変更されたならサーバに通知
                frmSessionMain.Instance.prChangeSetting();
            }
            // Must follow the IsDirtyAlarmOut check, which compares m_Settings with this very
            // value; assigning first would make it always report no change. The whole set, log
            // days included, is then written to the settings file for the alarm application type.
            mfrmMain._Settings.SettingValue = m_Settings;


            //設定値保存
            CSettingFile.Save(CConsts.AppType.Alarm, mfrmMain._Settings);

        }


        //変更承認
        private bool ShowChangeListMessage()
        {
            // Repeats IsDirty; when called from SaveSettingValue it is already true, so the result
            // is the user's answer, true only for Yes.
            if (IsDirty() == true)
            {
                //監視対象リストの変更確認
                if (CMessage.ShowMessage(CMessage.MessageString.QUESTION_VRLIST_CHANGED) == DialogResult.Yes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        //IniSetting値の変更あり
        private bool IsDirty()
        {
            // Returns true at the first field that differs; e.g. changing only PortAlarmClient
            // from 5000 to 5001 returns true at the second check.
            frmMain mfrmMain = (frmMain)this.Owner;

            if (m_Settings.PortAlarm400 != mfrmMain._Settings.SettingValue.PortAlarm400)
            {
                return true;
            }
            if (m_Settings.PortAlarmClient != mfrmMain._Settings.SettingValue.PortAlarmClient)
            {
                return true;
            }
            if (m_Settings.PortAlarm != mfrmMain._Settings.SettingValue.PortAlarm)
            {
                return true;
            }
            if (m_Settings.AlarmInterval != mfrmMain._Settings.SettingValue.AlarmInterval)
            {
                return true;
            }
            // LogSaveDay, AlarmOutput and AlarmOutputKind are not compared, so changing only those
            // returns false.
            return false;
        }

        //アラーム出力設定値の変更あり
        private bool IsDirtyAlarmOut()
        {
            frmMain mfrmMain = (frmMain)this.Owner;

            // A change to either the on/off flag or the sound kind counts as a change to push to
            // frmSessionMain.
            if ((m_Settings.AlarmOutput != mfrmMain._Settings.SettingValue.AlarmOutput)
                || (m_Settings.AlarmOutputKind != mfrmMain._Settings.SettingValue.AlarmOutputKind))
            {
                return true;
            }
            return false;
        }

        //監視対象がない場合は承認なしに変更
        private bool IsVRListNull()
        {
            frmMain mfrmMain = (frmMain)this.Owner;

            // An empty monitoring list means the port change needs no confirmation.
            if (mfrmMain._Settings.VRList.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region 入力値のチェック
        /// <summary>
        /// 入力値のチェック
        /// </summary>
        /// <returns>全項目OKならtrue</returns>
        private bool CheckInput()
        {
            //未入力チェック
            if (uudRetry.Text == "")
            {
                // CheckInput validates in a fixed order (retry interval, log save day, then the
                // ports) and stops at the first failure after showing its message and focusing a
                // control.
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_RETRY_NOTHING);
                uudRetry.Focus();   //フォーカス移動
                return false;
            }

            //数値チェック
            if (IsNumeric(uudRetry.Text) == false)
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_RETRY_NOT_CORRECT);
                uudRetry.Focus();
                return false;
            }

            //範囲チェック
            if (int.Parse(uudRetry.Text) < uudRetry.Minimum ||
                int.Parse(uudRetry.Text) > uudRetry.Maximum)
            {
                // IsNumeric accepts a sign, so text like "-5" or "0" gets this far and is rejected
                // against the designer's range of 1 to 60.
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_RETRY_NOT_CORRECT);
                uudRetry.Focus();
                return false;
            }

            //未入力チェック
            if (uudLogSaveDay.Text == "")
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_SAVEDAY_NOTHING);
                uudLogSaveDay.Focus();
                return false;
            }

            //数値チェック
            if (IsNumeric(uudLogSaveDay.Text) == false)
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_SAVEDAY_NOT_CORRECT);
                uudLogSaveDay.Focus();
                return false;
            }

            //範囲チェック
            if (int.Parse(uudLogSaveDay.Text) < uudLogSaveDay.Minimum ||
                int.Parse(uudLogSaveDay.Text) > uudLogSaveDay.Maximum)
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_SAVEDAY_NOT_CORRECT);
                uudLogSaveDay.Focus();
                return false;
            }

            //未入力チェック
            if (txtPortAlarm.Text == "" || txtPortAlarmClient.Text == "" || txtPortAlarm400.Text == "")
            {
                // Any empty port box fails, but focus always goes to txtPortAlarm whichever box
                // was empty.
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_PORT_NOTHING);
                txtPortAlarm.Focus();
                return false;
            }

            //数値チェック
            if (IsNumeric(txtPortAlarm.Text) == false
                || IsNumeric(txtPortAlarmClient.Text) == false
                || IsNumeric(txtPortAlarm400.Text) == false)
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_PORT_NOT_CORRECT);
                txtPortAlarm.Focus();
                return false;
            }
            //範囲チェック
            if (int.Parse(txtPortAlarm.Text) < MIN_PORT_NUN
                || int.Parse(txtPortAlarm.Text) > MAX_PORT_NUN
                || int.Parse(txtPortAlarmClient.Text) < MIN_PORT_NUN
                || int.Parse(txtPortAlarmClient.Text) > MAX_PORT_NUN
                || int.Parse(txtPortAlarm400.Text) < MIN_PORT_NUN
                || int.Parse(txtPortAlarm400.Text) > MAX_PORT_NUN)
            {
                // The boxes hold at most five digits, so int.Parse cannot overflow; e.g. "70000"
                // is above 65535 and "0" is below 1, and both are rejected here.
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_PORT_NOT_CORRECT);
                txtPortAlarm.Focus();
                return false;
            }
            
            // Reached only when every field passed, which lets btnOK_Click go on to
            // SaveSettingValue.
            return true;
        }

        /// <summary>
        /// ポート範囲チェック
        /// </summary>
        /// <returns></returns>
        private bool CheckPortRange(TextBox TargetTextBox, string TitleLabel)
        {
            //1024～65535
            if (int.Parse(TargetTextBox.Text) < 1024 || int.Parse(TargetTextBox.Text) > MAX_PORT_NUN)
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_PORT_NOT_CORRECT);
                TargetTextBox.Focus();
                return false;
            }

            return true;
        }


        #region 入力チェック
        /// <summary>
        /// 数値かどうかをチェック
        /// </summary>
        /// <param name="str">数値が格納されている文字列</param>
        /// <returns>数値ならTrue</returns>
        private bool IsNumeric(string str)
        {
            int n;
            // Int32.TryParse with default style allows surrounding whitespace and a leading sign,
            // so the range checks in CheckInput are still needed.
            return Int32.TryParse(str, out n);
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Shared KeyPress handler for the three port boxes: digits and Backspace pass through, and
        /// any other character is marked handled so it never reaches the box, e.g. typing 'a' or
        /// '-' does nothing.
        /// </summary>
        private void txtPortAlarm_KeyPress(object sender, KeyPressEventArgs e)
        {
            //数値以外は受け付けない
            if ((e.KeyChar < '0' || e.KeyChar > '9'))
            {
                //0～9 と Backspaceのみ受け付ける
                if (e.KeyChar != (char)Keys.Back)
                {
                    e.Handled = true;
                }
            }
        }

        private void lblVersion_Click(object sender, EventArgs e)
        {

        }

        private void chkAlarmOutput_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on every change of the checkbox, including when LoadSettingValue sets it, so
            // the radio enablement always follows the checkbox.
            prChengeFormEnabled();
        }

    }
}
