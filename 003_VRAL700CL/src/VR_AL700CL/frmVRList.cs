/*
 * Dialog for editing the connection targets: the monitoring server IP and the list of directly
 * monitored recorders. On Load it copies the owner frmMain's settings into m_VRList. Add, Change
 * and Delete edit only that copy and redraw the list view. OK validates the server IP and checks
 * for changes. If the data changed, it asks for confirmation unless nothing is monitored yet, and
 * then stops monitoring, stores the list, saves the alarm settings, and restarts monitoring.
 * Non-admin users see the settings read-only, and OK just closes. The Owner must be a frmMain,
 * which every handler casts to.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

using VR_CM700CL;

namespace VR_AL700CL
{
    /// <summary>
    /// 接続先の設定：監視サーバのIPアドレスと、直接監視する通話録音装置の一覧
    /// </summary>
    public class frmVRList : Form
    {
        #region 定数
        const string CLASS_NAME = "FVRLIST";
        #endregion

        #region コントロール
        private TextBox txtCesIPaddress = new TextBox();
        private ListView lvVRList = new ListView();
        private TextBox txtName = new TextBox();
        private TextBox txtIP = new TextBox();
        private Button btnAdd = new Button();
        private Button btnChange = new Button();
        private Button btnDelete = new Button();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();
        #endregion

        /// <summary>
        /// 編集中の一覧（OKで親フォームの設定に書き込む）
        /// </summary>
        private ArrayList m_VRList = new ArrayList();

        #region Form Event

        /// <summary>
        /// Controls are created and placed in code. Labels are 136x20, and buttons are 76x28 spaced
        /// 80 px apart along y = 280.
        /// </summary>
        public frmVRList()
        {
            Text = "接続先";
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 330);

            prAddLabel("監視サーバ IPアドレス", 12, 15);
            prPlace(txtCesIPaddress, 150, 12, 150);
            txtCesIPaddress.MaxLength = 15;

            prPlace(lvVRList, 12, 44, 396, 160);
            lvVRList.View = View.Details;
            lvVRList.FullRowSelect = true;
            // Keeps the selected row highlighted while focus is in the text boxes, where the user
            // edits it.
            lvVRList.HideSelection = false;
            lvVRList.MultiSelect = false;
            lvVRList.Columns.Add("装置名", 200);
            lvVRList.Columns.Add("IPアドレス", 170);
            lvVRList.SelectedIndexChanged += new EventHandler(lvVRList_SelectedIndexChanged);

            prAddLabel("装置名", 12, 217);
            prPlace(txtName, 150, 214, 200);
            prAddLabel("IPアドレス", 12, 245);
            prPlace(txtIP, 150, 242, 200);
            txtIP.MaxLength = 15;

            prAddButton(btnAdd, "追加", 12, 280, btnAdd_Click);
            prAddButton(btnChange, "変更", 92, 280, btnChange_Click);
            prAddButton(btnDelete, "削除", 172, 280, btnDelete_Click);
            prAddButton(btnOK, "OK", 252, 280, btnOK_Click);
            prAddButton(btnCancel, "閉じる", 332, 280, btnCancel_Click);

            // Settings are read in Load, not in the constructor, because Owner is set only after
            // construction.
            Load += new EventHandler(frmVRList_Load);
            FormClosed += new FormClosedEventHandler(frmVRList_FormClosed);
        }

        private void frmVRList_Load(object sender, EventArgs e)
        {
            //親フォームから設定値をコピー
            frmMain mfrmMain = (frmMain)this.Owner;
            // m_VRList starts with the same VRInfo values as the settings. Edits replace its
            // elements and never change the settings list directly.
            txtCesIPaddress.Text = mfrmMain._Settings.SettingValue.CesIPaddress;
            foreach (CConsts.VRInfo vrInfo in mfrmMain._Settings.VRList)
            {
                m_VRList.Add(vrInfo);
            }
            prListView();

            //管理者かどうか
            if (CConsts.IsAdmin() == false)
            {
                // The OK button stays enabled for non-admins because btnOK_Click checks admin
                // rights itself and only closes.
                txtCesIPaddress.Enabled = false;
                btnAdd.Enabled = false;
                btnChange.Enabled = false;
                btnDelete.Enabled = false;
            }
        }

        private void lvVRList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Deselecting also raises this event with no selection. The text boxes then keep their
            // last values, so Add can reuse them.
            if (lvVRList.SelectedIndices.Count == 0)
            {
                return;
            }
            // List view rows match m_VRList one to one because prListView adds them in list order.
            CConsts.VRInfo vrInfo = (CConsts.VRInfo)m_VRList[lvVRList.SelectedIndices[0]];
            txtName.Text = vrInfo.Name;
            txtIP.Text = vrInfo.IP;
        }

        /// <summary>
        /// 追加ボタンクリック
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // -1 excludes no row from the duplicate check, so the new entry must differ in name
            // and IP from every row.
            if (CheckInput(-1) == true)
            {
                m_VRList.Add(prInputValue());
                prListView();
            }
        }

        /// <summary>
        /// 変更ボタンクリック
        /// </summary>
        private void btnChange_Click(object sender, EventArgs e)
        {
            // prSelectedIndex has already shown a message when it returns -1.
            int index = prSelectedIndex();
            if (index >= 0 && CheckInput(index) == true)
            {
                m_VRList[index] = prInputValue();
                prListView();
            }
        }

        /// <summary>
        /// 削除ボタンクリック
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            int index = prSelectedIndex();
            if (index >= 0)
            {
                // Removal takes effect in the settings only if OK is pressed later.
                m_VRList.RemoveAt(index);
                prListView();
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
                // Non-admin users cannot change settings, so anything typed is discarded.
                Close();
                return;
            }

            //監視サーバのIPアドレス（未入力は監視サーバなし）
            IPAddress address;
            // An empty box is allowed and means no monitoring server. IPAddress.TryParse also
            // accepts short forms such as "10.1".
            if (txtCesIPaddress.Text != "" && IPAddress.TryParse(txtCesIPaddress.Text, out address) == false)
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_IP_NOT_CORRECT);
                txtCesIPaddress.Focus();
                return;
            }

            try
            {
                frmMain mfrmMain = (frmMain)this.Owner;
                // If nothing changed, the dialog closes without restarting monitoring.
                if (IsDirty() == true)
                {
                    //監視対象がないか、リスト変更承認なら監視をやり直す
                    if (IsVRListNull() || CMessage.ShowMessage(CMessage.MessageString.QUESTION_VRLIST_CHANGED) == DialogResult.Yes)
                    {
                        // Monitoring is stopped before the settings change and restarted after
                        // saving, so prConnectStart reads the new values.
                        mfrmMain.prConnectEnd();
                        mfrmMain._Settings.SettingValue.CesIPaddress = txtCesIPaddress.Text;
                        // The settings now refer to this dialog's ArrayList object itself.
                        mfrmMain._Settings.VRList = m_VRList;
                        CSettingFile.Save(CConsts.AppType.Alarm, mfrmMain._Settings);
                        mfrmMain.prConnectStart();
                    }
                }
                // Also reached when the user declines the confirmation, which discards the edits.
                Close();
            }
            catch (System.Exception ex)
            {
                // On any exception the form stays open. Settings written before the failure remain
                // in memory.
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTING_CHENGE_ERROR);
                Program.WriteDebugLog(CLASS_NAME, string.Format("btnOK_Click_{0}", ex.Message));
            }
        }

        /// <summary>
        /// 閉じるボタンクリック
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// フォームクローズ
        /// </summary>
        private void frmVRList_FormClosed(object sender, FormClosedEventArgs e)
        {
            //親のフォームのメニュー使用可能
            ((frmMain)Owner).MenuEnabled(true);
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 入力値のチェック（index：変更する行、追加なら-1）
        /// </summary>
        private bool CheckInput(int index)
        {
            IPAddress address;
            // Checks run in order: empty name, empty IP, then IP format. Only the first failure is
            // reported, and focus moves to the box at fault.
            if (txtName.Text == "")
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_VRNAME_NOTHING);
                txtName.Focus();
                return false;
            }
            if (txtIP.Text == "")
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_IP_NOTHING);
                txtIP.Focus();
                return false;
            }
            if (IPAddress.TryParse(txtIP.Text, out address) == false)
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_IP_NOT_CORRECT);
                txtIP.Focus();
                return false;
            }
            for (int i = 0; i < m_VRList.Count; i++)
            {
                CConsts.VRInfo vrInfo = (CConsts.VRInfo)m_VRList[i];
                // Name and IP are compared as exact strings, so names that differ only in case are
                // treated as different.
                if (i != index && (vrInfo.Name == txtName.Text || vrInfo.IP == txtIP.Text))
                {
                    CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_VRNAME_OR_IP_EXISTS);
                    txtName.Focus();
                    return false;
                }
            }
            return true;
        }

        //選択行（なければメッセージを出して-1）
        private int prSelectedIndex()
        {
            // With MultiSelect off, at most one row is selected, so index 0 is the whole
            // selection.
            if (lvVRList.SelectedIndices.Count == 0)
            {
                CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_VR_NOSELECT);
                return -1;
            }
            return lvVRList.SelectedIndices[0];
        }

        private CConsts.VRInfo prInputValue()
        {
            // Builds a new value each time instead of changing the list element in place.
            CConsts.VRInfo vrInfo = new CConsts.VRInfo();
            vrInfo.Name = txtName.Text;
            vrInfo.IP = txtIP.Text;
            return vrInfo;
        }

        //一覧の表示
        private void prListView()
        {
            // Rebuilding the items clears the selection.
            lvVRList.Items.Clear();
            foreach (CConsts.VRInfo vrInfo in m_VRList)
            {
                lvVRList.Items.Add(new ListViewItem(new string[] { vrInfo.Name, vrInfo.IP }));
            }
        }

        //接続先の変更あり
        private bool IsDirty()
        {
            frmMain mfrmMain = (frmMain)this.Owner;
            // A null saved IP counts as empty, so an untouched empty box is not seen as a change.
            if (txtCesIPaddress.Text != (mfrmMain._Settings.SettingValue.CesIPaddress ?? ""))
            {
                return true;
            }
            // Entries are compared by position using VRInfo's Equals, so reordering the same
            // entries counts as a change.
            if (m_VRList.Count != mfrmMain._Settings.VRList.Count)
            {
                return true;
            }
            for (int i = 0; i < m_VRList.Count; i++)
            {
                if (!m_VRList[i].Equals(mfrmMain._Settings.VRList[i]))
                {
                    return true;
                }
            }
            return false;
        }

        //監視対象がない場合は承認なしに変更
        private bool IsVRListNull()
        {
            frmMain mfrmMain = (frmMain)this.Owner;
            // True only when the saved settings have no recorders and no server IP. In that case
            // no monitoring is running, and the change is applied without asking.
            return mfrmMain._Settings.VRList.Count == 0 && string.IsNullOrEmpty(mfrmMain._Settings.SettingValue.CesIPaddress);
        }

        /// <summary>
        /// Height defaults to 22, the single-line text box height used in this dialog.
        /// </summary>
        private void prPlace(Control control, int x, int y, int width, int height = 22)
        {
            control.SetBounds(x, y, width, height);
            Controls.Add(control);
        }

        private void prAddLabel(string text, int x, int y)
        {
            Label label = new Label();
            label.Text = text;
            prPlace(label, x, y, 136, 20);
        }

        /// <summary>
        /// Adds the click handler and places the button as one step, so each button is wired
        /// exactly once in the constructor.
        /// </summary>
        private void prAddButton(Button button, string text, int x, int y, EventHandler click)
        {
            button.Text = text;
            button.Click += click;
            prPlace(button, x, y, 76, 28);
        }
        #endregion
    }
}
