/*
 * Hosts the monitoring client from the system tray: the constructor loads the alarm settings file,
 * or writes a default one when the file is missing or fails to load, then builds the tray menu and
 * starts two Windows Forms timers. The first tick of the one-second watch timer calls
 * prConnectStart, which copies _Settings into the static fields of frmSessionMain and starts its
 * sessions. After that, each change of minute can send a keep-alive mail on a background thread,
 * flush the mail queue and restart the sessions. The 256 ms log timer flushes the buffered log,
 * and prFormClose flushes it one last time before Application.Exit. Menu actions that replace
 * _Settings always call prConnectEnd before the swap and prConnectStart after it, and MenuEnabled
 * followed by prAdminCheck decides which items can be clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO.Ports;
using System.Net.NetworkInformation;
using VR_CM700CL;
using VR_AL700;
using System.Reflection;
using System.Threading;

namespace VR_AL700CL
{
    /// <summary>
    /// メイン画面
    /// </summary>
    public partial class frmMain : System.Windows.Forms.Form
    {
        // MSG ---------------------------------------------------------------------
        /// <summary>クラスID(ログデータに使用)</summary>
        private const string CLASS_NAME = "MAIN";

        /// <summary>フィルタダイアログに表示する内容（ファイルの指定）</summary>
        private const string FILTER_DIALOG = "設定ファイル(*.ini)|*.ini";

        /// <summary>ログ文言(アプリケーション起動)</summary>
        private const string LOGTEXT_APP_LOAD = "アプリケーション起動";

        /// <summary>ログ文言(アプリケーション終了)</summary>
        private const string LOGTEXT_APP_EXIT = "アプリケーション終了({0})";

        /// <summary>メッセージ(アプリケーション終了確認)</summary>
        private const string MSG_EXIT_QUESTION = "終了するとアラームを監視することができなくなります。\r\nアプリケーションを終了しますか？";

        /// <summary>メッセージ(udpポート使用中)</summary>
        private const string MSG_UDP_PORT_CHECK_NG = "システム監視クライアント用ポート({0})を別のプロセス使用中のため\r\nVR-700シリーズとの通信を開始できません。\r\nポート番号を変更するか、別プロセスを確認してください。";

        /// <summary>ログ出力タイマーの処理間隔 ※ｍｓ </summary>
        private const int TIMER_INTERVAL_LOGFILEOUT = 256;     // msec

        // SRV-AL700 --------------------------
        /// <summary>設定情報</summary>
        public CSetting _Settings;
        /// <summary>
        /// Holds the last value of frmSessionMain.bNewAlarmOnAll seen by prWatchMain; it is copied
        /// on the ticks where the two differ, and within this class it is only written.
        /// </summary>
        private bool _OldNewAlarmOnAll;

        /// <summary>監視初回設定</summary>
        private bool _isFirst;

        /// <summary>終了処理中(2重終了防止)</summary>
        private bool _isClosed;

        // 通報 -------------------------------
        private System.Threading.Thread _ThreadSendKeepAlive;

        // メニュー ----------------------------
        public NotifyIcon _notifyIcon = new NotifyIcon();

        /// <summary>タスクトレイメニュー</summary>
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();

        /// <summary>メニュー:接続確認</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemConnectStateMain;

        /// <summary>メニュー:Udp確認</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemConnectStateUdp;

        /// <summary>メニュー:Tcp確認</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemConnectStateTcp;

        /// <summary>メニュー:設定</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemSetting;

        /// <summary>メニュー:接続先</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemVRList;

        /// <summary>メニュー:メール通報</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemMailSetting;

        /// <summary>メニュー:区切り線</summary>
        private System.Windows.Forms.ToolStripSeparator menuItemBar1;

        /// <summary>メニュー:登録値</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemReg;

        /// <summary>メニュー:初期化</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemInit;

        /// <summary>メニュー:インポート</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemImport;

        /// <summary>メニュー:エクスポート</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemExport;

        /// <summary>メニュー:区切り線</summary>
        private System.Windows.Forms.ToolStripSeparator menuItemBar2;

        /// <summary>メニュー:閉じる</summary>
        private System.Windows.Forms.ToolStripMenuItem menuItemExit;

        // 監視 --------------------------------
        /// <summary>システムタイマー</summary>
        private System.Windows.Forms.Timer tmrWatchMain = new System.Windows.Forms.Timer();

        /// <summary>チェック時(時)</summary>
        private int _LastCheckedTimeHour;

        /// <summary>チェック時分(分)</summary>
        private int _LastCheckedTimeMinute;

        /// <summary>システムタイマー</summary>
        private System.Windows.Forms.Timer tmrLogFileOut = new System.Windows.Forms.Timer();

        /// <summary>ログファイル出力クラス</summary>
        private VR_AL700.CLogFile _CLogFile = new VR_AL700.CLogFile();

        // コンストラクタ ----------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public frmMain()
        {
            // Must come first because the steps below write to lblVersionInfo and lblDateTime and
            // copy this.Icon and this.Text into the tray icon, and all of these exist only after
            // InitializeComponent.
            InitializeComponent();

            // The start entry is written before settings are loaded, so it appears even if loading
            // fails.
            Program.WriteEventLog(CLASS_NAME, LogType.Information, (int)LogCategory.AlarmServer, LogCode.APP, "", LOGTEXT_APP_LOAD);

            #region VersionInfo
            // 取り出した情報をテキストボックスに設定
            Assembly Asm = System.Reflection.Assembly.GetExecutingAssembly();
            Version ver = Asm.GetName().Version;
            string appInfo = String.Format("{0} Ver.{1}.{2}.{3}.{4}", Asm.ManifestModule, ver.Major, ver.Minor, ver.Build, ver.Revision);

            // VersionInfo表示
            if (Program.DebugMode)
            {
                // Only in debug mode is the version shown on the form and the form made visible;
                // otherwise the version text goes to the debug log alone.
                lblVersionInfo.Text = appInfo;
                Program.WriteDebugLog(CLASS_NAME, string.Format("{0} _Option Debug:{1}, MailSleep:{2}, TcpPollingInterval:{3}", appInfo, Program.DebugMode, Program.MailSleep, Program.TcpPollingInterval));
                Visible = true;
            }
            else
            {
                Program.WriteDebugLog(CLASS_NAME, string.Format("{0}", appInfo));
            }
            #endregion

            #region 右下に配置
            // The working area leaves out the taskbar, so the form sits just above or beside it;
            // with a 1920x1040 working area and a form of width W and height H, the top-left
            // corner is (1920-W, 1040-H).
            Location = new Point(Screen.PrimaryScreen.WorkingArea.Width - Width, Screen.PrimaryScreen.WorkingArea.Height - Height);
            #endregion

            #region 管理者権限
            // 管理者だったら文字色を変える
            if (CConsts.IsAdmin())
            {
                // The clock label colour is the only sign on the form of whether the process runs
                // with administrator rights: green for admin, orange otherwise.
                lblDateTime.ForeColor = Color.Green;
            }
            else
            {
                lblDateTime.ForeColor = Color.Orange;
            }
            #endregion

            #region メニュー選択
            // This new icon replaces the instance created by the field initializer, and it takes
            // the icon that InitializeComponent loaded from the resources.
            _notifyIcon = new System.Windows.Forms.NotifyIcon();
            _notifyIcon.Icon = this.Icon;

            // タスクトレイアイコンのタスクヒントに表示する内容を設定
            _notifyIcon.Text = this.Text;
            // A double-click on the tray icon opens the session monitor in the same way as the
            // first menu item.
            _notifyIcon.DoubleClick += new EventHandler(_notifyIcon_DoubleClick);

            // タスクトレイメニュー作成
            _notifyIcon.ContextMenuStrip = MainContextMenu();
            // The tray icon and the form share one ContextMenuStrip, so a right-click on either
            // one shows the same items in the same enabled state.
            this.ContextMenuStrip = _contextMenuStrip;

            // タスクトレイアイコンを表示
            _notifyIcon.Visible = true;
            _notifyIcon.Text = this.Text;
            #endregion

            #region SRV-AL700
            // Defaults stay in effect when the file is missing, when Load yields null, or when
            // Load or the cast throws.
            _Settings = new CSetting();
            if (System.IO.File.Exists(CConsts.GetSettingFilePath(CConsts.AppType.Alarm)))
            {
                try
                {
                    object MySettings = null;
                    // Load returns the object through a ref parameter; a null result leaves the
                    // defaults in place without an error.
                    CSettingFile.Load(CConsts.AppType.Alarm, ref MySettings);
                    if (MySettings != null)
                    {
                        _Settings = (CSetting)MySettings;
                    }
                    if (!VR_AL700CL.Program.DebugMode)
                    {
                        // Outside debug mode the CES connection mode is forced on in memory,
                        // whatever the file says, so prConnectStart takes the CES branch and a
                        // later export saves true.
                        _Settings.SettingValue.CesConnectMode = true;
                    }
                }
                catch
                {
                    // Any exception from Load or from the cast to CSetting overwrites the settings
                    // file with the current _Settings, which are the defaults unless the cast
                    // already succeeded.
                    CSettingFile.Save(CConsts.AppType.Alarm, _Settings);
                }
            }
            else
            {
                // A missing file is created with default values, so the next start finds one.
                CSettingFile.Save(CConsts.AppType.Alarm, _Settings);
            }
            #endregion

            #region システムタイマー設定（監視用）
            // Both timers stay disabled until the constructor ends, so no tick can run before the
            // settings and the menu exist.
            tmrWatchMain.Interval = 1000;        // 処理間隔設定(msec)
            tmrWatchMain.Enabled = false;        // 処理動作中はタイマー停止
            tmrWatchMain.Tick += new EventHandler(tmrWatchMain_Tick);
            #endregion

            #region システムタイマー設定（ログ出力用）
            tmrLogFileOut.Interval = TIMER_INTERVAL_LOGFILEOUT;        // 処理間隔設定(msec)
            tmrLogFileOut.Enabled = false;        // 処理動作中はタイマー停止
            tmrLogFileOut.Tick += new EventHandler(tmrLogFileOut_Tick);
            #endregion

            // 監視画面ハンドル生成
            frmSessionMain.Instance.CreateControl();
            // The UDP and TCP monitor forms are created here even though the menu shows them only
            // in debug mode.
            frmConnectUdp.Instance.CreateControl();
            frmConnectTcp.Instance.CreateControl();
            frmAlarmStatusCesClient.Instance.CreateControl();

            // 監視開始
            _isFirst = true;

            // The log flusher is started before the watch timer, so entries logged by the first
            // watch tick are flushed by the running log timer.
            tmrLogFileOut.Enabled = true;
            // Monitoring is not started in the constructor: _isFirst makes the first watch tick,
            // about one second after the message loop starts, call prConnectStart.
            tmrWatchMain.Enabled = true;

            // Must run after MainContextMenu has created the menu items, because it dereferences
            // menuItemReg and the other admin-only items.
            prAdminCheck();
        }

        /// <summary>
        /// Disables the four settings-file items for non-admin users; MenuEnabled calls it at the
        /// end, so MenuEnabled(true) never re-enables them for such users.
        /// </summary>
        private void prAdminCheck()
        {
            if (!CConsts.IsAdmin())
            {
                menuItemReg.Enabled = false;
                menuItemExport.Enabled = false;
                menuItemImport.Enabled = false;
                menuItemInit.Enabled = false;
            }
        }

        // メニュー ----------------------------------------------------------------
        private System.Windows.Forms.ContextMenuStrip MainContextMenu()
        {
            // The items are stored in fields so that MenuEnabled and prAdminCheck can toggle them
            // later; the text after & is the access key.
            this.menuItemConnectStateMain = new System.Windows.Forms.ToolStripMenuItem("システム監視(&W)");
            this.menuItemConnectStateUdp = new System.Windows.Forms.ToolStripMenuItem("UDP通信モニタ(&U)");
            this.menuItemConnectStateTcp = new System.Windows.Forms.ToolStripMenuItem("TCP通信モニタ(&T)");

            this.menuItemSetting = new System.Windows.Forms.ToolStripMenuItem("設定(&S)");
            this.menuItemVRList = new System.Windows.Forms.ToolStripMenuItem("接続先(&C)");
            this.menuItemMailSetting = new System.Windows.Forms.ToolStripMenuItem("メール通報(&M)");

            this.menuItemBar1 = new System.Windows.Forms.ToolStripSeparator();

            this.menuItemReg = new System.Windows.Forms.ToolStripMenuItem("登録値(&D)");
            this.menuItemInit = new System.Windows.Forms.ToolStripMenuItem("初期化(&R)");
            this.menuItemImport = new System.Windows.Forms.ToolStripMenuItem("インポート(&I)");
            this.menuItemExport = new System.Windows.Forms.ToolStripMenuItem("エクスポート(&E)");
            // Export, import and initialize are placed in a submenu under the registered-values
            // item, so when menuItemReg is disabled the whole submenu cannot be reached.
            menuItemReg.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.menuItemExport,
                this.menuItemImport,
                this.menuItemInit
            });

            this.menuItemBar2 = new System.Windows.Forms.ToolStripSeparator();

            this.menuItemExit = new System.Windows.Forms.ToolStripMenuItem("終了(&X)");

            // タスクトレイメニュー作成
            if (VR_AL700CL.Program.DebugMode)
            {
                // Debug mode adds the UDP and TCP monitor items; in both modes the remaining items
                // keep the same order.
                _contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.menuItemConnectStateMain,
                this.menuItemConnectStateUdp,
                this.menuItemConnectStateTcp,
                this.menuItemBar1,
                this.menuItemSetting,
                this.menuItemVRList,
                this.menuItemMailSetting,
                this.menuItemReg,
                this.menuItemBar2,
                this.menuItemExit});
            }
            else
            {
                _contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.menuItemConnectStateMain,
                this.menuItemBar1,
                this.menuItemSetting,
                this.menuItemVRList,
                this.menuItemMailSetting,
                this.menuItemReg,
                this.menuItemBar2,
                this.menuItemExit});
            }

            this._contextMenuStrip.Size = new System.Drawing.Size(196, 54);

            // システム監視
            this.menuItemConnectStateMain.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuItemConnectStateMain.Click += new EventHandler(delegate(System.Object o, EventArgs a)
            {
                // Setting TopMost to true and back to false brings the form to the front without
                // leaving it always on top.
                frmSessionMain.Instance.Show();
                frmSessionMain.Instance.TopMost = true;
                frmSessionMain.Instance.TopMost = false;
            }
            );

            // 送受信状態
            this.menuItemConnectStateUdp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuItemConnectStateUdp.Click += new EventHandler(delegate(System.Object o, EventArgs a)
            {
                frmConnectUdp.Instance.Show();
                frmConnectUdp.Instance.TopMost = true;
                frmConnectUdp.Instance.TopMost = false;
            }
            );

            // TCP受信状況
            this.menuItemConnectStateTcp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuItemConnectStateTcp.Click += new EventHandler(delegate(System.Object o, EventArgs a)
            {
                frmConnectTcp.Instance.Show();
                frmConnectTcp.Instance.TopMost = true;
                frmConnectTcp.Instance.TopMost = false;
            }
            );

            // 設定基本
            this.menuItemSetting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // frmSetting is shown modeless with this form as its owner, so the handler returns at
            // once and the menu stays disabled; MenuEnabled(true) must be called again before the
            // items come back.
            this.menuItemSetting.Click += new EventHandler(delegate (System.Object o, EventArgs a)
            {
                MenuEnabled(false);
                VR_AL700CL.frmSetting frm = new VR_AL700CL.frmSetting();
                frm.Show(this);
            }
            );

            // 設定接続先
            this.menuItemVRList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuItemVRList.Click += new EventHandler(delegate (System.Object o, EventArgs a)
            {
                MenuEnabled(false);
                VR_AL700CL.frmVRList frm = new VR_AL700CL.frmVRList();
                frm.Show(this);
            }
            );

            // 設定メール通報
            this.menuItemMailSetting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // Here the dialog is modal and is disposed by the using block, yet nothing in this
            // handler re-enables the menu after ShowDialog returns.
            this.menuItemMailSetting.Click += new EventHandler(delegate (System.Object o, EventArgs a)
            {
                MenuEnabled(false);
                using (var w = new VR_AL700CL.SettingForm(this))
                {
                    w.ShowDialog(this);
                }
            }
            );

            // 設定初期化
            this.menuItemInit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuItemInit.Click += new EventHandler(delegate(System.Object o, EventArgs a)
            {
                // Init, import and export are run by the private methods below, which handle
                // confirmation, dialogs and errors themselves.
                prSettingInit();
            }
            );

            // 設定ファイル取込
            this.menuItemImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuItemImport.Click += new EventHandler(delegate(System.Object o, EventArgs a)
            {
                prSettingImport();
            }
            );

            // 設定ファイル保存
            this.menuItemExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuItemExport.Click += new EventHandler(delegate (System.Object o, EventArgs a)
            {
                prSettingExport();
            }
            );

            // 終了
            this.menuItemExit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuItemExit.Click += new EventHandler(delegate(System.Object o, EventArgs a)
            {
                // A menu exit asks for confirmation, whereas a close that comes through
                // FormClosing does not.
                prFormClose(true, "MenuClose");
            }
            );

            return _contextMenuStrip;
        }

        /// <summary>
        /// Leaves the three monitor-view items untouched, so they stay usable while settings forms
        /// are open; for a non-admin user, MenuEnabled(true) still ends with Reg, Init, Import and
        /// Export disabled because prAdminCheck runs last.
        /// </summary>
        public void MenuEnabled(bool Enabled)
        {
            menuItemSetting.Enabled = Enabled;
            menuItemVRList.Enabled = Enabled;
            menuItemExit.Enabled = Enabled;
            menuItemReg.Enabled = Enabled;
            menuItemMailSetting.Enabled = Enabled;
            menuItemInit.Enabled = Enabled;
            menuItemImport.Enabled = Enabled;
            menuItemExport.Enabled = Enabled;

            prAdminCheck();
        }

        private void prSettingInit()
        {
            // The menu is disabled during the confirmation and the reset, and is enabled again at
            // the end whether the user declines, the work succeeds or an exception is logged.
            MenuEnabled(false);
            try
            {
                if (CMessage.ShowMessage(CMessage.MessageString.QUESTION_SETTING_INIT) == DialogResult.Yes)
                {
                    // Sessions are closed before _Settings is replaced, so nothing keeps running
                    // with the old values; if a later step throws, the remaining steps are skipped
                    // and the error is only logged.
                    prConnectEnd();

                    // 初期化
                    CSetting Settings = new CSetting();
                    // The new defaults are applied in memory first and then written to the
                    // standard alarm settings file.
                    _Settings = Settings;

                    // 設定ファイル保存
                    CSettingFile.Save(CConsts.AppType.Alarm, _Settings);

                    // 監視開始
                    prConnectStart();
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSettingInit[ 099 ] ({0})", ex.Message));
            }

            MenuEnabled(true);
        }

        /// <summary>
        /// A cancelled dialog returns "" and nothing happens. A null load result leaves the current
        /// sessions running unchanged, and an exception shows a load-failure message. A successful
        /// import replaces _Settings and restarts sessions, but this method does not write the
        /// values to the standard settings file.
        /// </summary>
        private void prSettingImport()
        {
            // ファイル選択ダイアログを開く
            string GetFileName = ShowFileOpenDialog();
            if (GetFileName != "")
            {
                // 設定ファイル取込
                try
                {
                    object MySettings = null;
                    // This overload reads the file path chosen by the user, not the standard
                    // settings path.
                    CSettingFile.Load(CConsts.AppType.Alarm, GetFileName, ref MySettings);

                    if (MySettings != null)
                    {
                        // 監視停止
                        prConnectEnd();

                        // 設定ファイル設定値保存
                        _Settings = (CSetting)MySettings;

                        // 監視開始
                        prConnectStart();
                    }
                }
                catch
                {
                    // 読込エラー
                    CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTINGFILE_LOAD_FAILURE);
                }
            }
        }

        /// <summary>
        /// Exports the in-memory _Settings, so any values changed since loading, such as the forced
        /// CES mode, are what gets written.
        /// </summary>
        private void prSettingExport()
        {
            // ファイル選択ダイアログを開く
            string GetFileName = ShowFileSaveDialog();
            if (GetFileName != "")
            {
                // 設定ファイル保存
                try
                {
                    // Any exception from the save, such as a path that cannot be written, is
                    // turned into a message box and not logged.
                    CSettingFile.Save(GetFileName, _Settings);
                }
                catch
                {
                    // 保存エラー
                    CMessage.ShowMessage(CMessage.MessageString.EXCLAMATION_SETTINGFILE_SAVE_FAILURE);
                }
            }
        }

        /// <summary>
        /// ファイル選択ダイアログを開く（設定ファイル保存）
        /// </summary>
        private string ShowFileSaveDialog()
        {
            // The menu is disabled only while the modal dialog is open; ShowDialog blocks until
            // the user closes it.
            MenuEnabled(false);

            SaveFileDialog ofd = new SaveFileDialog();
            ofd.Filter = FILTER_DIALOG;
            string ret;
            // Any result other than OK gives "", which both callers treat as no file chosen.
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                ret = ofd.FileName;
            }
            else
            {
                ret = "";
            }
            MenuEnabled(true);
            return ret;
        }

        /// <summary>
        /// ダイアログ表示（設定ファイル読込）
        /// </summary>
        private string ShowFileOpenDialog()
        {
            // Same pattern as ShowFileSaveDialog but for opening; the filter limits the list to
            // .ini files.
            MenuEnabled(false);
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = FILTER_DIALOG;
            string ret;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                ret = ofd.FileName;
            }
            else
            {
                ret = "";
            }
            MenuEnabled(true);
            return ret;
        }

        #region 初回起動チェック
        /// <summary>
        /// 初回起動チェック
        /// </summary>
        private void prFirstCheck()
        {
            // 監視開始
            prConnectStart();
        }
        #endregion

        #region 監視タイマー
        /// <summary>
        /// 監視タイマー
        /// </summary>
        private void prWatchMain()
        {
            try
            {
                // 初回起動処理
                if (_isFirst == true)
                {
                    // The flag is cleared before prFirstCheck runs, so the start happens only once
                    // even if it throws.
                    _isFirst = false;
                    prFirstCheck();
                }

                // This compare-and-copy has no other effect in this class.
                if (_OldNewAlarmOnAll != frmSessionMain.bNewAlarmOnAll)
                {
                    _OldNewAlarmOnAll = frmSessionMain.bNewAlarmOnAll;
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prWatchMain[ 099 ] ({0})", ex.Message));
            }
        }
        #endregion

        /// <summary>
        /// フォームクローズ
        /// </summary>
        /// <param name="closeReason">終了理由</param>
        /// <returns>処理終了ならTRUE，処理打ち切りならF</returns>
        private bool prFormClose(bool doConfim, string closeReason)
        {
            try
            {
                // Application.Exit below raises FormClosing, which calls this method again; the
                // flag set at the end of the first call makes that second call return false at
                // once.
                if (_isClosed)
                {
                    return false;
                }

                MenuEnabled(false);

                // Only menu exits pass doConfim true; declining restores the menu and leaves the
                // application running.
                if (doConfim && System.Windows.Forms.MessageBox.Show(MSG_EXIT_QUESTION, this.Text, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                {
                    MenuEnabled(true);
                    return false;
                }

                // The tray icon is hidden first so it does not remain in the notification area
                // after the process ends.
                _notifyIcon.Visible = false;

                // シーケンス表示停止
                frmSessionMain.Instance.prAllSessionClose();

                #region ログ出力(アプリケーション終了)
                // The exit entry is logged before the flush below, so it reaches the file in this
                // last write.
                Program.WriteDebugLog(CLASS_NAME, string.Format(LOGTEXT_APP_EXIT, closeReason));
                // 終了後はログ出力タイマーが動かないため、バッファのログをここで書き出す
                _CLogFile.prLogWriteMain();
                #endregion

                // The flag is set only after the work above, so if an exception happens first a
                // later call runs the steps again.
                _isClosed = true;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prFormClose[ 099 ] ({0})", ex.Message));
            }

            // Exit runs outside the try, so the application ends even if a step above threw; the
            // method then reports true.
            System.Windows.Forms.Application.Exit();
            return true;
        }

        /// <summary>
        /// システム監視開始
        /// </summary>
        public void prConnectStart()
        {
            // Order matters: the session list and alarm output are assigned before
            // prChangeSetting, and the retry interval, ports, m_Setting and log retention after
            // it, all before the sessions are started.
            try
            {
                // システム監視初期設定
                frmSessionMain.SessionInfoList = _Settings.VRList;
                frmSessionMain.AlarmOut = _Settings.SettingValue.AlarmOutput;
                frmSessionMain.AlarmOutKind = _Settings.SettingValue.AlarmOutputKind;
                frmSessionMain.Instance.prChangeSetting();

                // システム監視初期設定（システム設定）
                frmSessionMain.RetryInterval = _Settings.SettingValue.AlarmInterval;
                frmSessionMain.TcpRemotePort = _Settings.SettingValue.PortAlarm400;
                frmSessionMain.UdpLocalPort = _Settings.SettingValue.PortAlarmClient;
                frmSessionMain.UdpRemotePort = _Settings.SettingValue.PortAlarm;
                frmSessionMain.m_Setting = _Settings.m_Setting;
                // Log retention is a static on CLogFile, so it applies to every log file instance.
                VR_AL700.CLogFile.LogSaveDay = _Settings.SettingValue.LogSaveDay;

                // システム監視開始
                if (_Settings.SettingValue.CesConnectMode)
                {
                    // In CES mode a null or empty CesIPaddress starts nothing and logs nothing;
                    // because non-debug runs force CES mode, an empty address there means no
                    // sessions are started.
                    if (_Settings.SettingValue.CesIPaddress != "" && _Settings.SettingValue.CesIPaddress != null)
                    {
                        frmSessionMain.Instance.prALlSessionStart(frmSessionMain.AllStartMode.CES_CL, _Settings.SettingValue.CesIPaddress);
                    }
                }
                else
                {
                    // Non-CES mode passes an empty address because CL mode does not take one here.
                    frmSessionMain.Instance.prALlSessionStart(frmSessionMain.AllStartMode.CL, "");
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prConnectStart[ 099 ] ({0})", ex.Message));
            }
        }

        /// <summary>
        /// システム監視終了
        /// </summary>
        public void prConnectEnd()
        {
            // システム監視終了
            frmSessionMain.Instance.prAllSessionClose();
        }

        /// <summary>
        /// 疎通メール
        /// </summary>
        private void prSendKeepAlive(DateTime dtNow)
        {
            // A new notifier is built from the current m_Setting on each call, so changed settings
            // take effect at the next minute check.
            CMailNotice utl = new CMailNotice(_Settings.m_Setting);

            // チェック対象日時であるか
            if (!utl.IsLifeCheckTime)
            {
                // IsLifeCheckTime decides whether the current time is a keep-alive time; this
                // method is called once per minute change, not once per second.
                return;
            }

            // メール送信中であれば送信停止
            if (_ThreadSendKeepAlive != null)
            {
                // While the previous keep-alive send is still running (also while it sleeps or
                // waits on the network), no second send is started. Once it has finished, a new
                // one may be created.
                if (_ThreadSendKeepAlive.IsAlive)
                {
                    return;
                }
            }

            // A background thread does not keep the process alive, so a pending send does not
            // block exit after Application.Exit.
            _ThreadSendKeepAlive = new Thread(new ThreadStart(utl.prSendLife));
            _ThreadSendKeepAlive.IsBackground = true;
            _ThreadSendKeepAlive.Start();

            // Logged only when a new send thread has been started.
            Program.WriteDebugLogForce(CLASS_NAME, "prSendLifeCheck[ 090 ]");
        }

        /// <summary>
        /// Unlike the keep-alive send, the queue is sent on the UI thread; while it runs, the watch
        /// timer is disabled by its tick handler and the tray menu cannot respond.
        /// </summary>
        private void prSendMailQueue(DateTime dtNow)
        {
            try
            {
                CMailNotice utl = new CMailNotice(_Settings.m_Setting);
                // チェック対象日時であるか
                if (!utl.IsSendOnTime)
                {
                    return;
                }

                utl.prSendSendQMail();
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSendMailQueue[ 099 ] ({0})", ex.Message));
            }
        }

        private bool prLocalPortCheck(int LocalPort, out string msg)
        {
            msg = "";
            IPGlobalProperties ip_global = IPGlobalProperties.GetIPGlobalProperties();

            // 既使用のTCPチェック
            var TcpConnection = ip_global.GetActiveTcpConnections();
            foreach (var dat in TcpConnection)
            {
                // For connections, only the local port is compared; a connection whose remote port
                // matches does not count.
                if (dat.LocalEndPoint.Port == LocalPort)
                {
                    // 使用中
                    msg = string.Format("TCP LocalEndPoint : {0}   RemoteEndPoint : {1}   State : {2}", dat.LocalEndPoint, dat.RemoteEndPoint, dat.State);
                    return false;
                }
            }

            // 既使用のTCPチェック
            var TcpListeners = ip_global.GetActiveTcpListeners();
            foreach (var dat in TcpListeners)
            {
                if (dat.Port == LocalPort)
                {
                    // 使用中
                    msg = string.Format("TCP PORT : {0}   IP Address : {1}", dat.Port, dat.Address);
                    return false;
                }
            }

            // 既使用のUDPチェック
            var UdpListeners = ip_global.GetActiveUdpListeners();
            foreach (var dat in UdpListeners)
            {
                if (dat.Port == LocalPort)
                {
                    // 使用中
                    msg = string.Format("UDP PORT : {0}   IP Address : {1}", dat.Port, dat.Address);
                    return false;
                }
            }

            return true;
        }

        #region イベント処理
        #region フォーム処理
        /// <summary>
        /// 画面ロード
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 閉じるボタンクリック時の処理
        /// </summary>
        /// <remarks>異常終了の場合は処理が走らない</remarks>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 終了理由をチェック(正常終了であるかをチェック)
            switch (e.CloseReason)
            {
                //メッセージ処理中でない場合に呼出される
                case CloseReason.None:
                    // Every case only breaks, so each close reason, including Windows shutdown and
                    // the Application.Exit call, ends up in prFormClose without confirmation, with
                    // the reason name such as "WindowsShutDown" as the log text.
                    break;
                //Windowsシャットダウン時に呼出される。
                case CloseReason.WindowsShutDown:
                    break;
                //MDI親ウインドウが閉じられようとしている場合に呼出される。 
                case CloseReason.MdiFormClosing:
                    break;
                //ユーザー操作により閉じようとしている場合に呼出される。
                case CloseReason.UserClosing:
                    break;
                //タスクマネージャからアプリケーションが終了された場合。
                case CloseReason.TaskManagerClosing:
                    break;
                //親フォームが閉じようとしている場合に呼び出される。
                case CloseReason.FormOwnerClosing:
                    break;
                //Application.Exitが呼び出された。
                case CloseReason.ApplicationExitCall:
                    break;
            }

            // フォームクローズ
            prFormClose(false, e.CloseReason.ToString());
        }

        /// <summary>
        /// 監視ルーチンスタート
        /// </summary>
        /// <remarks>各サブルーチンの開始</remarks>
        private void tmrWatchMain_Tick(System.Object sender, System.EventArgs e)
        {
            // The timer is stopped during the tick so that slow work, such as sending the mail
            // queue, cannot make ticks overlap; it is restarted at the end even after an
            // exception, because the catch handles it.
            tmrWatchMain.Enabled = false;   // 処理動作中はタイマー停止

            try
            {
                // 現在日時を取得
                DateTime dtNow = DateTime.Now;

                // 監視開始
                prWatchMain();

                if (Program.DebugMode)
                {
                    // 時刻更新
                    lblDateTime.Text = dtNow.ToString();
                    // In debug mode the form also shows the log buffer state as two numbers joined
                    // by an underscore.
                    lblLogWriteBuffer.Text = string.Format("{0}_{1}", _CLogFile.WriteAddrssBuffer.ToString(), _CLogFile.MaxBufferWaitCount.ToString());
                }

                // 指定時刻ごと
                if (dtNow.Hour != _LastCheckedTimeHour || dtNow.Minute != _LastCheckedTimeMinute)
                {
                    // Runs the block once per change of minute: last 10:15 and now 10:15 skips it,
                    // now 10:16 runs it. The fields start at 0, so the first tick runs it unless
                    // the application starts during minute 00:00.
                    _LastCheckedTimeHour = dtNow.Hour;
                    _LastCheckedTimeMinute = dtNow.Minute;

                    // 通報動作するとき
                    if (_Settings.m_Setting.Alarm_Report.SendReport == SelectFlag.On)
                    {
                        // 疎通メール
                        prSendKeepAlive(dtNow);

                        // The queue is flushed after the keep-alive thread starts, and only when
                        // reporting is on.
                        prSendMailQueue(dtNow);
                    }

                    // The session check runs every minute whether or not reporting is on.
                    prCheckStSessionReg();
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("tmrWatchMain_Tick[ 099 ] ({0})", ex.Message));
            }

            tmrWatchMain.Enabled = true;    //  処理終了後にタイマー処理再開
        }

        private void tmrLogFileOut_Tick(System.Object sender, System.EventArgs e)
        {
            // Same stop-and-restart pattern as the watch timer, so a slow file write cannot
            // overlap the next flush.
            tmrLogFileOut.Enabled = false;   // 処理動作中はタイマー停止
            try
            {
                _CLogFile.prLogWriteMain();
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("tmrLogFileOut_Tick[ 099 ] ({0})", ex.Message));
            }
            tmrLogFileOut.Enabled = true;    //  処理終了後にタイマー処理再開
        }

        /// <summary>
        /// タスクトレイダブルクリック
        /// </summary>
        private void _notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            // Same show-and-raise sequence as the first menu item.
            frmSessionMain.Instance.Show();
            frmSessionMain.Instance.TopMost = true;
            frmSessionMain.Instance.TopMost = false;
        }

        /// <summary>
        /// 閉じるボタンクリック時の処理
        /// </summary>
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
        #endregion

        #region テスト
        /// <summary>
        /// Starts a keep-alive send at once, without checking IsLifeCheckTime or whether an earlier
        /// send is still running; the field then points to this new thread, and prSendKeepAlive
        /// checks that thread's IsAlive.
        /// </summary>
        private void btnLifeMail_Click(object sender, EventArgs e)
        {
            CMailNotice utl = new CMailNotice(_Settings.m_Setting);

            _ThreadSendKeepAlive = new Thread(new ThreadStart(utl.prSendLife));
            _ThreadSendKeepAlive.IsBackground = true;
            _ThreadSendKeepAlive.Start();
        }
        #endregion

        private void btnSessionReset_Click(object sender, EventArgs e)
        {
            prSessionReset();
        }

        /// <summary>
        /// The restart rereads every value from _Settings, so it also applies settings changed
        /// since the last start.
        /// </summary>
        private void prSessionReset()
        {
            // 監視停止
            prConnectEnd();

            // 監視開始
            prConnectStart();
        }

        /// <summary>
        /// Runs once per minute. While sessions are running, a null or empty VRName in the first
        /// session slot is logged and triggers a full restart; if stSession has no elements, index
        /// 0 throws and the error is logged by the catch in the tick handler.
        /// </summary>
        private void prCheckStSessionReg()
        {
            if (frmSessionMain.Running)
            {
                if(frmSessionMain.Instance.stSession[0].VRName == "" || frmSessionMain.Instance.stSession[0].VRName == null)
                {
                    Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("### prCheckStSessionReg[ 099 ]"));
                    prSessionReset();
                }
            }
        }
        #endregion
    }
}
