/*
 * Edits the alarm report mail settings in a fixed dialog: SMTP server, sender address and port,
 * POP before SMTP, SMTP authentication through either the POP3 or the SMTP account, and the
 * encryption choice. On load, the form binds the encryption list and shows a wait dialog that
 * holds this form in fSetting. GetSetting reads the stored values into the controls through
 * ViewMailInfo, and InitialSettingControl and prAdminCheck then set which controls are usable. OK
 * validates with CheckAlarmMail, and RegUpdate turns the controls into a record through
 * SetAlarmReport, saves it and closes.
 */
using System.Windows.Forms;
using System.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using VR_CM700CL;
using VR_AL700;
using System.Net.Mail;

namespace VR_AL700CL {
        /// <summary>
        /// 通報設定メイン画面クラス
        /// </summary>
        public class SettingForm : Form {

                #region 定数定義

                /* ドライブリストを取得する定数 */
                private const string ALL_DRIVE_LIST = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";       //ドライブはＡ～Ｚまで存在し得る

                #region 定数定義
                #region 録音装置管理画面
                /* 最大容量を数える定数 */
                //１ギガバイト(1000000000ﾊﾞｲﾄ)
                private const int GB_CAPACITY = (1000 * 1000 * 1000);

                /* 最大容量最大値 20GB = 20000000000 */
                private const int MAX_CAPASITY = 20;

                /* 最大容量初期値 20GB = 20000000000 */
                private const int DEFAULT_CAPACITY = 20;
                #endregion
                #endregion
                #endregion

                #region その他定義
                #region 録音装置管理画面
                /* ロガー一覧を参照するフィールド */
                private ArrayList LocalDrive;        //ローカルドライブの内容
                #endregion

                #region 通報設定メイン画面
                #region 宛先情報関係

                /* ロガー一覧のカラム数 */
                private const byte LIST_LOGGERNAME_COLUMN = 6;

                /* ロガー一覧のカラム名取得フィールド */
                private const string LIST_TRANCHECK_NAME = "データ収集";
                /// <summary>
                /// Header texts for the logger list columns, in the same order as the index
                /// constants 0 to 7 further down; for example LIST_ALARM_NAME pairs with
                /// LIST_ALARM_INDEX 4.
                /// </summary>
                private const string LIST_LOGGERID_NAME = "ID";
                private const string LIST_LOGGERNAME_NAME = "通話録音装置";
                private const string LIST_IPADDRESS_NAME = "IPアドレス";
                private const string LIST_ALARM_NAME = "アラーム";
                private const string LIST_BACKUP_NAME = "バックアップ";
                private const string LIST_BACKUPDATETIME_NAME = "最終バックアップ時刻";
                private const string LIST_DOWNLOADDATETIME_NAME = "最終データ収集時刻";

                /* ロガー一覧用記述でのカラム幅 */
                private const int LIST_TRANCHECK_WIDTH = 70;
                /// <summary>
                /// Pixel widths that pair with the headers above in the same order; the eight
                /// widths add up to 657 pixels.
                /// </summary>
                private const int LIST_LOGGERID_WIDTH = 30;
                private const int LIST_LOGGERNAME_WIDTH = 100;
                private const int LIST_IPADDRESS_WIDTH = 100;
                private const int LIST_ALARM_WIDTH = 52;
                private const int LIST_BACKUP_WIDTH = 65;
                private const int LIST_BACKUPDATETIME_WIDTH = 120;
                private const int LIST_DOWNLOADDATETIME_WIDTH = 120;

                /* ロガー一覧のカラム取得フィールド */
                //ロガー一覧のカラム出力インデックス
                private const byte LIST_TRANCHECK_INDEX = 0;
                /// <summary>
                /// Zero-based positions 0 to 7 of the eight logger columns, in the same order as
                /// the header and width constants.
                /// </summary>
                private const byte LIST_LOGGERID_INDEX = 1;
                private const byte LIST_LOGERNAME_INDEX = 2;
                private const byte LIST_IPADDRESS_INDEX = 3;
                private const byte LIST_ALARM_INDEX = 4;
                private const byte LIST_BACKUP_INDEX = 5;
                private const byte LIST_BACKUPDATETIME_INDEX = 6;
                private const byte LIST_DOWNLOADDATETIME_INDEX = 7;

                #endregion

                #region ドライブ情報関係
                /* ロガー一覧のカラム数 */
                private const byte LIST_FORWARD_DRIVE_COLUMN = 2;

                /* ドライブ一覧のカラム名取得フィールド */
                private const string LIST_USE_BACKUP = "対象";
                /// <summary>
                /// Texts that mark a drive as included in, or left out of, backup.
                /// </summary>
                private const string LIST_NO_BACKUP = "対象外";

                /// <summary>
                /// Headers for the drive list; the ID column comes last.
                /// </summary>
                private const string LIST_DRIVE_NAME_NAME = "名前";
                private const string LIST_DRIVE_TYPE_NAME = "種類";
                private const string LIST_DRIVE_ID_NAME = "ID";

                /* ドライブ一覧用記述でのカラム幅 */
                private const int LIST_DRIVE_NAME_WIDTH = 235;
                private const int LIST_DRIVE_TYPE_WIDTH = 182;
                /// <summary>
                /// The ID column has width 0, so with these widths only name and type are visible,
                /// 235 + 182 pixels, while the ID column is kept out of sight.
                /// </summary>
                private const int LIST_DRIVE_ID_WIDTH = 0;

                /* ロガー一覧のカラム取得フィールド */
                //ロガー一覧のカラム出力インデックス
                private const byte LIST_DRIVENAME_INDEX = 0;
                /// <summary>
                /// Drive list positions: name 0, type 1, ID 2, matching the header order above.
                /// </summary>
                private const byte LIST_DRIVETYPE_INDEX = 1;
                private const byte LIST_DRIVEID_INDEX = 2;


                /* 各ドライブ種別フィールド */
                private const string LIST_NET_DRIVE = "ﾈｯﾄﾜｰｸﾌｫﾙﾀﾞ";
                /// <summary>
                /// Type texts that tell a network folder apart from a local hard disk in the drive
                /// list.
                /// </summary>
                private const string LIST_HDD_DRIVE = "ﾊｰﾄﾞﾃﾞｨｽｸ";
                #endregion

                #region 共有アカウント関係
                /* ロガー一覧のカラム数 */
                private const byte LIST_USER_COLUMN = 1;

                /* ユーザー一覧のカラム名取得フィールド */
                private const string LIST_USER_NAME = "ユーザー名";
                /// <summary>
                /// User list headers; the password and ID columns follow the user name column.
                /// </summary>
                private const string LIST_PASS_NAME = "PASSWORD";
                private const string LIST_USERID_NAME = "ID";

                /* ユーザー一覧用記述でのカラム幅 */
                private const int LIST_USER_WIDTH = 418;
                /// <summary>
                /// Password and ID get width 0, so only the user name shows, in a 418-pixel column.
                /// </summary>
                private const int LIST_PASS_WIDTH = 0;
                private const int LIST_USERID_WIDTH = 0;

                /* ロガー一覧のカラム取得フィールド */
                //ロガー一覧のカラム出力インデックス
                private const byte LIST_USER_INDEX = 0;
                /// <summary>
                /// Positions 0 to 2 for user name, password and ID, in header order.
                /// </summary>
                private const byte LIST_PASS_INDEX = 1;
                private const byte LIST_ID_INDEX = 2;
                #endregion

                #region システム管理画面
                /* 設定メイン画面のタブ選択番号 */
                private const int TAB_SETTING = 0;
                /// <summary>
                /// Tab numbers of the settings main screen, 0 to 6 in tab order.
                /// </summary>
                private const int TAB_DOWNLOAD = 1;
                private const int TAB_BACKUP = 2;
                private const int TAB_ALARM = 3;
                private const int TAB_SEQURITY = 4;
                private const int TAB_NETWORK = 5;
                private const int TAB_OTHER = 6;
                #endregion
                #endregion
                #endregion

                #region エラーチェック関係
                #region エラーチェック
                //西暦最小値
                private const int MIN_YEAR = 1970;

                //西暦最大値(※事実上の上限はDBに依存)
                private const int MAX_YEAR = 2037;

                //月最小値
                private const int MIN_MONTH = 1;

                //月最大値
                private const int MAX_MONTH = 12;
                #endregion

                #region 時刻関係
                //保存期間最小値
                private const int MIN_SAVETIME = 1;

                //保存期間最大値
                private const int MAX_SAVETIME = 120;

                //週最小値
                private const int MIN_WEEK = 0;

                //週最大値
                private const int MAX_WEEK = 6;

                //日最小値
                private const int MIN_DAY = 1;

                //日最大値
                private const int MAX_DAY = 31;

                //時刻最小値
                private const int MIN_HOUR = 0;

                //時刻最大値
                private const int MAX_HOUR = 23;

                //分最小値
                private const int MIN_MINUTE = 0;

                //分最大値
                private const int MAX_MINUTE = 59;

                //秒最小値
                private const int MIN_SECOND = 0;

                //秒最大値
                private const int MAX_SECOND = 59;

                //ミリ秒最小値
                private const int MIN_MILLISECOND = 0;

                //ミリ秒最大値
                private const int MAX_MILLISECOND = 999;

                //１日の秒数
                private const int WEEK_SECOND_COUNT = (60 * 60 * 24);

                //１時間の秒数
                private const int HOUR_SECOND_COUNT = (60 * 60);

                //曜日を示す文字列
                private const string STR_WEEK = "日月火水木金土";
                #endregion
                #endregion

                #region 保存期間関係
                //保存期間最小値
                private const int MIN_FILE_DELETE_DATA = 1;

                //保存期間最大値
                private const int MAX_FILE_DELETE_DATA = 4000;

                //保存期間の初期値
                private const int DELETE_FILE_DEFAULT = 2000;
                #endregion

                #region ログ関係
                //トランザクションコミットエラー
                private const string LOG_COMMIT_ERR = "トランザクションコミットエラーが発生しました";

                //トランザクション開始エラー
                private const string LOG_TRANSACTION_ERR = "トランザクション開始エラーが発生しました";

                //ロールバックエラー
                private const string LOG_ROLLBACK_ERR = "ロールバックエラーが発生しました";

                //データベース登録エラー
                private const string LOG_DB_REG_ERR = "データベースの登録に失敗しました";
                #endregion

                #region メッセージ
                #region 汎用系
                //ユーザー名を選択しなかった場合に表示
                private const string MSG_NO_USERNAME = "ユーザー名が選択されていません。";

                //ユーザー名を選択しなかった場合に表示
                private const string MSG_DELETE_USER = "このユーザーは操作ができなくなります。削除しますか？";
                #endregion

                #region runメソッド
                //トランザクションコミットエラー
                private const string MSG_COMMIT_ERR = "トランザクションコミットエラーが発生しました。";

                //クライアント切断エラー
                private const string MSG_CLIENT_CLOSE_ERR = "クライアント切断エラーが発生しました。";
                #endregion

                #region DBアクセス関係
                //トランザクション開始エラー
                private const string MSG_TRANSACTION_ERR = "トランザクション開始エラーが発生しました。";

                //ロールバックエラー
                private const string MSG_ROLLBACK_ERR = "ロールバックエラーが発生しました。";

                //データベース登録エラー
                private const string MSG_DB_REG_ERR = "データベースの登録に失敗しました。";
                #endregion

                #region 通話録音装置管理画面関係
                //新規に通話録音装置を追加した際に表示
                private const string MSG_NO_INSERT_LOGGER = "削除された通話録音装置の録音情報が存在するため追加できません。\r\n" + "ファイル削除後、新たに追加することができます。";
                private const string MSG_DATABASE_DELETE = "この通話録音装置の登録情報、録音情報はデータベースから削除されます。" + "\r\n" + "削除しますか？";
                #endregion

                #region 設定メイン画面
                #region 宛先情報関係

                //サーバのポート番号の入力規制
                private const string MSG_PORT_ERR = "整数を入力してください。";

                //サーバのポート番号の入力規制
                private const string MSG_PORT_NUMBER_ERR = "{0} から {1} までの整数を入力してください。";
                #endregion

                #region システム管理画面
                #region 修正時間タブ関係
                //時刻の範囲外を通知
                private const string MSG_NTP_HOUR_EDIT_ERR = "修正時刻(時)が設定範囲を超えています。\n\n　設定範囲：　0 から 23\n\n初期値を設定します。";

                //時刻の範囲外を通知
                private const string MSG_NTP_MINUTE_EDIT_ERR = "修正時刻(分)が設定範囲を超えています。\n\n　設定範囲：　0 から 59\n\n初期値を設定します。";
                #endregion

                #region 保存期間タブ関係
                //時刻の範囲外を通知
                private const string MSG_SAVETIME_EDIT_ERR = "音声ファイルの保存期間が設定範囲を超えています。\n\n　設定範囲：　1 から 4000\n\n初期値を設定します。";

                //時刻の範囲外を通知
                private const string MSG_SAVEINDEX_EDIT_ERR = "インデックスの保存期間が設定範囲を超えています。\n\n　設定範囲：　1 から 4000\n\n初期値を設定します。";

                //時刻の範囲外を通知
                private const string MSG_SAVETIME_CHEAK_ERR = "インデックスの保存期間には音声ファイルの保存期間以上の値を設定してください。";

                //時刻の範囲外を通知
                private const string MSG_LOGFILE_EDIT_ERR = "ログファイル保存期間が設定範囲を超えています。\n\n　設定範囲：　1 から 31\n\n初期値を設定します。";
                #endregion

                #region セキュリティタブ関係
                //システムパスワードが無い場合に表示
                private const string MSG_SYSTEM_PASS_ERR = "システムパスワードを登録してください。";
                #endregion
                #endregion

                #region 通報設定画面関係
                //文字を入力してない場合に表示
                private const string MSG_NO_SMTP_SERVER = "SMTPサーバを入力してください。";

                //文字を入力してない場合に表示
                private const string MSG_NO_SMTP_ADDRESS = "送信元アドレスを入力してください。";

                //文字を入力してない場合に表示
                private const string MSG_NO_GOOD_SMTP_ADDRESS = "送信元アドレスが無効です。";

                //文字を入力してない場合に表示
                private const string MSG_POP3_SERVER = "POP3サーバを入力してください。";

                //文字を入力してない場合に表示
                private const string MSG_POP3_USER = "POP3アカウントを入力してください。";

                //文字を入力してない場合に表示
                private const string MSG_POP3_PASS = "POP3パスワードを入力してください。";

                //文字を入力してない場合に表示
                private const string MSG_SMTP_USER = "メールアカウントを入力してください。";

                //文字を入力してない場合に表示
                private const string MSG_SMTP_PASS = "メールパスワードを入力してください。";

                //文字を入力してない場合に表示
                private const string MSG_NOTIFICATION_ERR = "メールアドレスに通知設定があります。" + "\r\n" + "メールの設定をしてください。";

                //文字を入力してない場合に表示
                private const string MSG_MAILADR_ERR = "メールアドレスに通知設定があります。";
                #endregion

                #region 所定時間_通知・バックアップ
                //文字を入力してない場合に表示
                private const string MSG_DONWLOAD_TIMER_ERR = "有効な収集時刻を設定してください。";

                //文字を入力してない場合に表示
                private const string MSG_DONWLOAD_TIMER_STARTEND_ERR = "開始時刻と終了時刻が同じ時刻に設定されています。";

                //文字を入力してない場合に表示
                private const string MSG_DONWLOAD_TIMER_TIME_ERR = "複数の設定で同じ収集時間帯に設定されています。";

                //数値の範囲外を通知
                private const string MSG_HOUR_EDIT_ERR = "定時バックアップ時間(時)が設定範囲を超えています。\n\n　設定範囲：　0 から 23\n\n初期値を設定します。";

                //数値の範囲外を通知
                private const string MSG_MINUTE_EDIT_ERR = "定時バックアップ時間(分)が設定範囲を超えています。\n\n　設定範囲：　0 から 59\n\n初期値を設定します。";

                //数値の範囲外を通知
                private const string MSG_BETWEEN_EDIT_ERR = "間隔バックアップ時間が設定範囲を超えています。\n\n　設定範囲：　1 から 23\n\n初期値を設定します。";
                #endregion
                #endregion

                #region 【共通】統一'の次にくる文言
                //音声データの収集先が選択されていません。
                private const string MSG_NO_FORWARD_DRIVE = "音声データの収集先が選択されていません。";
                /// <summary>
                /// Ends with a blank line, so another message such as MSG_ENTRY_DATA can follow it
                /// as a separate paragraph in one box.
                /// </summary>
                private const string MSG_NO_ENTRY_TRAN = "音声データの収集先が未登録です" + "\r\n" + "\r\n";
                /// <summary>
                /// Also ends with CRLF twice, so it can be put in front of MSG_ENTRY_DATA in a
                /// combined message.
                /// </summary>
                private const string MSG_NEW_LOGGER = "通話録音装置を新規作成しますと、ネットワークの環境次第ではすべての録音を収集できない場合があります。" + "\r\n" + "\r\n";
                /// <summary>
                /// Ends with the yes/no question, so it fits as the last part of a combined
                /// message.
                /// </summary>
                private const string MSG_ENTRY_DATA = "現在接続中の端末はすべて切断されます。" + "\r\n" + "\r\n" + "登録しますか？";
                #endregion

                #region タイトル
                //設定メイン画面のタイトル
                private const string FORM_TITLE_SETTING = "メール通報";
                #endregion
                #endregion

                #region フィールド変数定義(コンポーネント変数)
                /// <summary>
                /// 必要なデザイナ変数です。
                /// </summary>
                private System.ComponentModel.IContainer components;
                /// <summary>
                /// Cancel button; InitializeComponent also makes it the form's CancelButton, so
                /// pressing Esc clicks it.
                /// </summary>
                private System.Windows.Forms.Button btn_Cancel;
                /// <summary>
                /// OK button; as the form's AcceptButton, pressing Enter runs btn_OK_Click and its
                /// validation.
                /// </summary>
                private System.Windows.Forms.Button btn_OK;
                private System.Windows.Forms.GroupBox groupBox2;
                private System.Windows.Forms.Label label7;
                private System.Windows.Forms.Label label8;
                private System.Windows.Forms.Label label9;
                private System.Windows.Forms.Button button1;
                private System.Windows.Forms.Label label10;
                private System.Windows.Forms.ListView listView1;
                private System.Windows.Forms.Button button2;
                private System.Windows.Forms.Button button3;
                /// <summary>
                /// Group of five address check boxes; check_Use_CheckedChanged enables this group.
                /// </summary>
                private System.Windows.Forms.GroupBox gp_MailAdress;
                private System.Windows.Forms.CheckBox check_Address5;
                private System.Windows.Forms.CheckBox check_Address4;
                private System.Windows.Forms.CheckBox check_Address3;
                private System.Windows.Forms.CheckBox check_Address2;
                private System.Windows.Forms.CheckBox check_Address1;
                private System.Windows.Forms.GroupBox groupBox3;
                private System.Windows.Forms.CheckBox checkBox1;
                private System.Windows.Forms.GroupBox groupBox4;
                private System.Windows.Forms.Label label11;
                private System.Windows.Forms.Label label12;
                private System.Windows.Forms.Label label13;
                private System.Windows.Forms.Label label14;
                private System.Windows.Forms.CheckBox checkBox2;
                private System.Windows.Forms.Label label15;
                private System.Windows.Forms.Label label16;
                private System.Windows.Forms.Label label17;
                private System.Windows.Forms.GroupBox groupBox5;
                private System.Windows.Forms.CheckBox checkBox3;
                private System.Windows.Forms.CheckBox checkBox4;
                private System.Windows.Forms.CheckBox checkBox5;
                private System.Windows.Forms.CheckBox checkBox6;
                private System.Windows.Forms.CheckBox checkBox7;
                /// <summary>
                /// Outer group holding check_SendReport and the server and authentication groups;
                /// clearing check_SendReport disables the inner two groups.
                /// </summary>
                private System.Windows.Forms.GroupBox gp_MailInfo;
                /// <summary>
                /// Holds the authentication check box, the POP3/SMTP account choice, SMTP user and
                /// password, and the encryption list.
                /// </summary>
                private System.Windows.Forms.GroupBox gp_SMTP_Authentication;
                /// <summary>
                /// Its state decides, in InitialSettingControl and its own handler, whether the
                /// account radios and the SMTP or POP3 sign-in fields are usable.
                /// </summary>
                private System.Windows.Forms.CheckBox check_SMTP_Authentication;
                /// <summary>
                /// Holds server names, sender address, ports, POP3 account fields and the POP
                /// before SMTP check box.
                /// </summary>
                private System.Windows.Forms.GroupBox gp_ServerInfo;
                private System.Windows.Forms.Label label_POP3_Port;
                /// <summary>
                /// Text boxes of the project's CTextBox type; InitTextBoxType sets their length
                /// limits and input type in the constructor.
                /// </summary>
                private VR_AL700.CTextBox text_SMTP_Password;
                private VR_AL700.CTextBox text_SMTP_User;
                private VR_AL700.CTextBox text_POP3_Port;
                private VR_AL700.CTextBox text_SMTP_Port;
                private VR_AL700.CTextBox text_POP3_Password;
                private VR_AL700.CTextBox text_POP3_User;
                private VR_AL700.CTextBox text_POP3_Name;
                private VR_AL700.CTextBox text_SMTP_Address;
                private VR_AL700.CTextBox text_SMTP_Name;
                private System.Windows.Forms.Label label_POP3_Password;
                private System.Windows.Forms.Label label_POP3_User;
                /// <summary>
                /// When checked, it turns the POP3 fields on and makes CheckAlarmMail require all
                /// four of them.
                /// </summary>
                private System.Windows.Forms.CheckBox check_POP_before_SMTP;
                private System.Windows.Forms.Label label_SMTP_Port;
                private System.Windows.Forms.Label label_ServerAddress;
                private System.Windows.Forms.Label label_SMTP_Name;
                private System.Windows.Forms.Label label_POP3_Name;
                private System.Windows.Forms.Label label_SMTP_Password;
                private System.Windows.Forms.Label label_SMTP_User;
                /// <summary>
                /// ViewMailInfo sets its index to 0, and SetAlarmReport takes no value from it.
                /// </summary>
                private System.Windows.Forms.ComboBox n_H_SMTP_Authentication_Type;
                private System.Windows.Forms.Label label_SMTP_Authentication_Type;
                /// <summary>
                /// The two radio buttons pick which account signs in to SMTP; radio_POP3_Set maps
                /// to SMTPAccountPOP3Use.Pop3, and any other state maps to Smtp.
                /// </summary>
                private System.Windows.Forms.RadioButton radio_SMTP_Set;
                private System.Windows.Forms.RadioButton radio_POP3_Set;
                /// <summary>
                /// Main switch for report mail; its state decides whether CheckAlarmMail checks the
                /// server fields or the notification flags of the mail entries.
                /// </summary>
                private System.Windows.Forms.CheckBox check_SendReport;
                private System.Windows.Forms.GroupBox gp_Notice;
                /// <summary>
                /// Opens the Notification dialog.
                /// </summary>
                private System.Windows.Forms.Button btn_Notification;
                private System.Windows.Forms.Label label_Notice;
                private Label lblSmtpEncryption;
                /// <summary>
                /// Bound in SettingForm_Load to three key/text pairs; its SelectedIndex is what is
                /// saved as SMTP_Encryption.
                /// </summary>
                private ComboBox cboEncryptionType;
                #endregion

                #region フィールド変数定義
                /// <summary>
                /// Main form that owns the stored settings in _Settings and whose menu is
                /// re-enabled in SettingForm_FormClosed; only the constructor taking frmMain sets
                /// it.
                /// </summary>
                private frmMain MForm;                       //フォームメインクラス
                #endregion

                /// <summary>
                /// SettingFormクラスのメインコンストラクタです。
                /// </summary>
                /// <param name="Form">フォームメインクラス</param>
                public SettingForm(frmMain Form) {
                        //フォーム初期化
                        InitializeComponent();                       //初期化

                        /* 録音装置管理画面 */
                        LocalDrive = new ArrayList();

                        //初期設定
                        this.Text = FORM_TITLE_SETTING;

                        //引数取得
                        MForm = Form;

                        // Runs after InitializeComponent, because the text boxes it configures are
                        // created there.
                        InitTextBoxType();
                }

                /// <summary>
                /// SettingFormクラスのデフォルトコンストラクタです。
                /// </summary>
                public SettingForm() {
                }

                /// <summary>
                /// Derives every enabled state from the current check boxes and radio buttons in
                /// one pass, for use after values are loaded rather than after a single change.
                /// Example: sending on, POP before SMTP off, and authentication on with POP3
                /// chosen. This gives enabled groups and enabled POP3 fields through the override
                /// below. SMTP user and password end up disabled.
                /// </summary>
                public void InitialSettingControl() {

                        // Reused for each check box in turn; after the authentication step it
                        // holds that box's state for the rest of the method.
                        bool check;

                        //通報メール送信
                        if (check_SendReport.Checked == true) {
                                check = true;
                        } else {
                                check = false;
                        }
                        // Disabling these groups also shows every control inside them as disabled,
                        // whatever their own Enabled value is.
                        gp_ServerInfo.Enabled = check;
                        gp_SMTP_Authentication.Enabled = check;

                        //POP before SMTP
                        if (check_POP_before_SMTP.Checked == true) {
                                check = true;
                        } else {
                                check = false;
                        }
                        // First pass: the POP3 fields follow POP before SMTP only; the
                        // authentication step below can switch them back on.
                        text_POP3_Name.Enabled = check;
                        text_POP3_User.Enabled = check;
                        text_POP3_Password.Enabled = check;
                        text_POP3_Port.Enabled = check;



                        //SMTP認証

                        if (check_SMTP_Authentication.Checked == true) {
                                check = true;
                        } else {
                                check = false;
                        }
                        // The account choice is usable only while authentication is on.
                        radio_POP3_Set.Enabled = check;
                        radio_SMTP_Set.Enabled = check;
                        // The POP3 fields are needed when POP before SMTP is on, or when
                        // authentication signs in with the POP3 account, so either case enables
                        // them after the first pass.
                        if ((check_POP_before_SMTP.Checked == true) || ((check_SMTP_Authentication.Checked == true) && (radio_POP3_Set.Checked == true))) {
                                text_POP3_Name.Enabled = true;
                                text_POP3_User.Enabled = true;
                                text_POP3_Password.Enabled = true;
                                text_POP3_Port.Enabled = true;
                        }
                        // With authentication on, SMTP user and password are usable only when the
                        // SMTP account is chosen; with the POP3 account, the POP3 fields supply
                        // the sign-in instead.
                        if (check_SMTP_Authentication.Checked == true) {
                                if (radio_POP3_Set.Checked == true) {
                                        if (check == true) {
                                                text_SMTP_User.Enabled = false;
                                                text_SMTP_Password.Enabled = false;
                                                label_SMTP_User.Enabled = false;
                                                label_SMTP_Password.Enabled = false;
                                        } else {
                                                text_SMTP_User.Enabled = true;
                                                text_SMTP_Password.Enabled = true;
                                                label_SMTP_User.Enabled = true;
                                                label_SMTP_Password.Enabled = true;
                                        }
                                } else {
                                        // With the SMTP account chosen, user and password take
                                        // check, which is true in this branch.
                                        text_SMTP_User.Enabled = check;
                                        text_SMTP_Password.Enabled = check;
                                        label_SMTP_User.Enabled = check;
                                        label_SMTP_Password.Enabled = check;

                                }

                        } else {
                                // Authentication off: SMTP user and password are disabled, and the
                                // encryption list takes check, which is false here; the other
                                // branches leave the list's state as it was.
                                text_SMTP_User.Enabled = false;
                                text_SMTP_Password.Enabled = false;
                                label_SMTP_User.Enabled = false;
                                label_SMTP_Password.Enabled = false;
                                cboEncryptionType.Enabled = check;
                        }

                        //Enableの後につく
                        prAdminCheck();

                }

                #region 汎用メソッドの管理者制御
                /// <summary>
                /// 汎用：管理者権限のユーザーか判断して、機能制御を行います。
                /// </summary>
                private void prAdminCheck() {

                        // For users without admin rights, every entry control is disabled after
                        // the state logic has run, so this must stay the last step of
                        // InitialSettingControl; admins keep the states computed before it.
                        if (CConsts.IsAdmin() == false) {
                                text_POP3_Name.Enabled = false;
                                text_POP3_Password.Enabled = false;
                                text_POP3_Port.Enabled = false;
                                text_POP3_User.Enabled = false;

                                text_SMTP_Address.Enabled = false;
                                text_SMTP_Name.Enabled = false;
                                text_SMTP_Password.Enabled = false;
                                text_SMTP_Port.Enabled = false;
                                text_SMTP_User.Enabled = false;

                                check_POP_before_SMTP.Enabled = false;
                                check_SendReport.Enabled = false;
                                check_SMTP_Authentication.Enabled = false;

                                radio_POP3_Set.Enabled = false;
                                radio_SMTP_Set.Enabled = false;

                                cboEncryptionType.Enabled = false;
                        }
                }

                #endregion

                #region TextBox設定
                /// <summary>
                /// Sets length limits and input kinds of the text boxes. Ports allow 5 characters,
                /// so up to 99999 can be typed, and CheckAlarmMail narrows that to 1 to 65535. The
                /// sender address is limited to 63 characters and the other fields to 255.
                /// </summary>
                private void InitTextBoxType() {

                        text_SMTP_Name.MaxLength = 255;
                        text_SMTP_Address.MaxLength = 63;
                        text_SMTP_Port.MaxLength = 5;
                        text_POP3_Name.MaxLength = 255;
                        text_POP3_User.MaxLength = 255;
                        text_POP3_Password.MaxLength = 255;
                        text_POP3_Port.MaxLength = 5;
                        text_SMTP_Password.MaxLength = 255;
                        text_SMTP_User.MaxLength = 255;

                        // TextBox_Type_State is a CTextBox setting; the two port boxes get 3 and
                        // every other box gets 1.
                        text_SMTP_Name.TextBox_Type_State = 1;
                        text_SMTP_Address.TextBox_Type_State = 1;
                        text_SMTP_Port.TextBox_Type_State = 3;
                        text_POP3_Name.TextBox_Type_State = 1;
                        text_POP3_User.TextBox_Type_State = 1;
                        text_POP3_Password.TextBox_Type_State = 1;
                        text_POP3_Port.TextBox_Type_State = 3;
                        text_SMTP_Password.TextBox_Type_State = 1;
                        text_SMTP_User.TextBox_Type_State = 1;

                        // Only the POP3 password box has pasting turned off here.
                        text_POP3_Password.TextBox_EnablePaste = false;

                }
                #endregion

                #region フォーム内部処理(AL-700思想要素)
                #region ロガー情報の取得処理
                /// <summary>
                /// Binds the encryption list, then blocks on a wait dialog of type SetFormStart
                /// that is given this form. Any exception from showing that dialog ends the handler
                /// without a message.
                /// </summary>
                private void SettingForm_Load(object sender, System.EventArgs e) {
                        // 編集可能な値を選択肢に展開
                        KeyValuePair<int, string>[] authenticationType = { 
                          new KeyValuePair<int, string>(0, "なし"),
                          new KeyValuePair<int, string>(1, "SSL"),
                          new KeyValuePair<int, string>(2, "STARTTLS")
                        };
                        // Position i in this array holds key i (0 none, 1 SSL, 2 STARTTLS), so
                        // SelectedIndex and key are the same number, and ViewMailInfo and
                        // SetAlarmReport work with the index alone. The list is bound before the
                        // wait dialog, so the entries exist before any code sets the index.
                        this.cboEncryptionType.DataSource = authenticationType;
                        // The combo shows the text part of each pair.
                        this.cboEncryptionType.DisplayMember = "Value";
                        this.cboEncryptionType.ValueMember = "key";
                        // The using block disposes the wait dialog when ShowDialog returns or
                        // throws.
                        using (PleaseWaitForm Form = new PleaseWaitForm(ActionWaitType.SetFormStart, "システムメッセージ  ", "登録値取得中です。", "しばらくお待ちください。")) {
                                try {
                                        // fSetting gives the wait dialog a reference to this form
                                        // before it is shown modally.
                                        Form.fSetting = this;
                                        Form.ShowDialog(this);
                                } catch {
                                        //画面は未生成だと思われるので何もしない。
                                        return;
                                }
                        }
                }

                /// <summary>
                /// Loads the stored settings into the controls, then sets their enabled states.
                /// ViewMailInfo reads the static CCesSetting.m_Setting, so it runs after
                /// GetSettings has received the main form's settings. InitialSettingControl runs
                /// last because loading the check boxes fires their handlers one at a time, while
                /// the state is only partly loaded.
                /// </summary>
                public void GetSetting() {
                        //CCesSettingクラスのインスタンスを生成
                        CCesSetting GetSettingData = new CCesSetting("");

                        // Passes the settings object held by the main form, the same member that
                        // RegUpdate replaces after a save.
                        GetSettingData.GetSettings(MForm._Settings.m_Setting);

                        //設定情報を取得し、設定内容を設定
                        ViewMailInfo();
                        InitialSettingControl();
                }

                #endregion
                #endregion

                #region ボタン操作

                #region okボタン
                /// <summary>
                /// Entry point of saving. Admins pass through CheckAlarmMail and
                /// SettingQuestionCheck, and only when both pass is the Setting wait dialog shown
                /// with this form attached.
                /// </summary>
                private void btn_OK_Click(object sender, System.EventArgs e) {
                        // Users without admin rights can only close: their controls were locked by
                        // prAdminCheck, and this branch saves nothing.
                        if (CConsts.IsAdmin() == false) {
                                try {
                                        // Close can throw InvalidOperationException, for example
                                        // while the form is still being created; the exception is
                                        // caught and reported in an error box.
                                        Close();
                                } catch (System.InvalidOperationException) {
                                        System.Windows.Forms.MessageBox.Show("処理中にエラーが発生しました。", "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                }
                        } else {
                                // Validation runs before any wait dialog, so a failure leaves the
                                // form open with focus on the field at fault.
                                if (!this.CheckAlarmMail()) {
                                        return;
                                }
                                if (!SettingQuestionCheck()) {
                                        return;
                                }
                                try {
                                        // The wait dialog is modal; the handler continues only
                                        // after it closes, and disposal follows at the end of the
                                        // using block.
                                        using (PleaseWaitForm Form = new PleaseWaitForm(ActionWaitType.Setting, "システムメッセージ  ", "登録処理中です。", "しばらくお待ちください。")) {
                                                Form.fSetting = this;
                                                Form.ShowDialog(this);
                                        }
                                } catch (Exception ex) {
                                        // The exception message is added to the caption, in
                                        // brackets on a second line after the system title.
                                        System.Windows.Forms.MessageBox.Show("処理中にエラーが発生しました。", string.Format("{0}\r\n({1})", "システムメッセージ  ", ex.Message), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                }
                        }
                }

                /// <summary>
                /// Builds and saves the new settings. SetAlarmReport turns the controls into a
                /// record, and UpdateAlarmReport and UpdateAlarmReportMail fill AlarmData and the
                /// mail array through ref. A new INFO_SETTING carrying those two parts replaces the
                /// main form's settings, is written with CSettingFile.Save, and is also placed in
                /// frmSessionMain.m_Setting. The form closes at the end.
                /// </summary>
                public void RegUpdate(byte Flag) {
                        //CCesSettingクラスのインスタンスを生成
                        CCesSetting FileCmp = new CCesSetting("");
                        CSetting.INFO_SETTING.TABLE_INFO_T_ALARM_REPORT AlarmData = new CSetting.INFO_SETTING.TABLE_INFO_T_ALARM_REPORT();
                        // Fifteen slots for mail entries, filled by UpdateAlarmReportMail from
                        // CCesSetting.m_Setting.Alarm_Report_Mail as it stands; no control of this
                        // form feeds those entries.
                        var AlarmMaildata = new CSetting.INFO_SETTING.TABLE_INFO_T_ALARM_REPORT_MAIL[15];
                        // SelectFlag.Off is passed along with the record built from the controls;
                        // AlarmData receives the result through ref.
                        FileCmp.UpdateAlarmReport(SetAlarmReport(), SelectFlag.Off, ref AlarmData);
                        //通報メール管理、送信メールアドレス情報管理、通報メールアドレス情報管理、保守メールアドレス情報管理
                        FileCmp.UpdateAlarmReportMail(CCesSetting.m_Setting.Alarm_Report_Mail, SelectFlag.Off, ref AlarmMaildata);

                        // Only Alarm_Report and Alarm_Report_Mail are assigned on this new object
                        // before it replaces the main form's settings.
                        CSetting.INFO_SETTING _setting = new CSetting.INFO_SETTING();
                        _setting.Alarm_Report = AlarmData;
                        _setting.Alarm_Report_Mail = AlarmMaildata;

                        MForm._Settings.m_Setting = _setting;
                        // Written after the main form's copy is replaced, so the file receives the
                        // new object, saved under the Alarm application type.
                        CSettingFile.Save(CConsts.AppType.Alarm, MForm._Settings);
                        // The same object also goes to frmSessionMain.m_Setting, so both
                        // references point at the new settings.
                        frmSessionMain.m_Setting = _setting;

                        //画面を閉じる
                        Close();

                }

                #endregion

                #region キャンセルボタン
                /// <summary>
                /// Closes without saving; nothing in this handler writes the edited values
                /// anywhere.
                /// </summary>
                private void btn_Cancel_Click(object sender, System.EventArgs e) {
                        try {
                                /* 画面を閉じる */
                                Close();
                        } catch (System.InvalidOperationException) {
                                System.Windows.Forms.MessageBox.Show("処理中にエラーが発生しました。", "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                }


                #endregion

                #region 通知および保守製作者を設定する。ボタンイベント
                /// <summary>
                /// Opens the Notification dialog modally and disposes it afterwards; any exception
                /// from showing it is reported with a generic error box.
                /// </summary>
                private void btn_Notification_Click(object sender, System.EventArgs e) {
                        using (Notification Form = new Notification()) {
                                try {
                                        Form.ShowDialog(this);
                                } catch {
                                        //画面は未生成だと思われるので何もしない。
                                        System.Windows.Forms.MessageBox.Show("処理中にエラーが発生しました。", "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                }
                        }
                }
                #endregion

                #endregion

                #region ビュー
                /// <summary>
                /// Copies CCesSetting.m_Setting.Alarm_Report into the controls. Stored passwords
                /// are decrypted with CCryptography.DecryptBytes before display, and SetAlarmReport
                /// encrypts them again on save. Setting Checked on the boxes fires their
                /// CheckedChanged handlers during the load.
                /// </summary>
                public void ViewMailInfo() {
                        //共通の設定
                        if (CCesSetting.m_Setting.Alarm_Report.SendReport == SelectFlag.On) {
                                check_SendReport.Checked = true;
                        } else {
                                check_SendReport.Checked = false;
                        }
                        //SMTPサーバー名
                        text_SMTP_Name.Text = CCesSetting.m_Setting.Alarm_Report.SMTP_Server;
                        //送信者アドレス(FROM)
                        text_SMTP_Address.Text = CCesSetting.m_Setting.Alarm_Report.MailAdr;
                        //SMTPポート番号
                        text_SMTP_Port.Text = CCesSetting.m_Setting.Alarm_Report.SMTP_Port.ToString();

                        if (CCesSetting.m_Setting.Alarm_Report.POPbeforeSMTP == SelectFlag.On) {
                                check_POP_before_SMTP.Checked = true;
                        } else {
                                check_POP_before_SMTP.Checked = false;
                        }
                        //POP3サーバー名
                        text_POP3_Name.Text = CCesSetting.m_Setting.Alarm_Report.POP3_Server;
                        //ユーザー名
                        text_POP3_User.Text = CCesSetting.m_Setting.Alarm_Report.Account;
                        //パスワード
                        text_POP3_Password.Text = VR_Cryptography.CCryptography.DecryptBytes(CCesSetting.m_Setting.Alarm_Report.Password);
                        //POP3ポート番号
                        text_POP3_Port.Text = CCesSetting.m_Setting.Alarm_Report.POP3_Port.ToString();

                        if (CCesSetting.m_Setting.Alarm_Report.SMTPAuthentication == SelectFlag.On) {
                                check_SMTP_Authentication.Checked = true;
                        } else {
                                check_SMTP_Authentication.Checked = false;
                        }
                        //SMTPの認証形
                        n_H_SMTP_Authentication_Type.SelectedIndex = 0;
                        //どちらを使う?
                        if (CCesSetting.m_Setting.Alarm_Report.SMTPAccountPOP3 == SMTPAccountPOP3Use.Pop3) {
                                // Checking one radio clears the other, since both sit in
                                // gp_SMTP_Authentication; radio_POP3_Set's handler fires whenever
                                // its state changes.
                                radio_POP3_Set.Checked = true;
                        } else {
                                radio_SMTP_Set.Checked = true;
                        }
                        text_SMTP_User.Text = CCesSetting.m_Setting.Alarm_Report.SMTPAccount;
                        text_SMTP_Password.Text = VR_Cryptography.CCryptography.DecryptBytes(CCesSetting.m_Setting.Alarm_Report.SMTPPassword);

                        // A stored value of 0 to 2 selects none, SSL or STARTTLS; -1 clears the
                        // selection, and any other number makes the SelectedIndex setter throw.
                        cboEncryptionType.SelectedIndex = CCesSetting.m_Setting.Alarm_Report.SMTP_Encryption;


                }
                #endregion

                #region セット
                /// <summary>
                /// Builds a new alarm report record from the controls. The report time window and
                /// check-send time have no controls here; they are copied from
                /// CCesSetting.m_Setting.Alarm_Report, so a save keeps them unchanged.
                /// </summary>
                public CCesSetting.TABLE_INFO_T_ALARM_REPORT SetAlarmReport() {

                        CCesSetting.TABLE_INFO_T_ALARM_REPORT ret = new CCesSetting.TABLE_INFO_T_ALARM_REPORT();

                        //共通の設定
                        if (check_SendReport.Checked == true) {
                                ret.SendReport = SelectFlag.On;
                        } else {
                                ret.SendReport = SelectFlag.Off;
                        }
                        // The time window values are carried over from the stored record.
                        ret.TimeSetting = CCesSetting.m_Setting.Alarm_Report.TimeSetting;
                        ret.StartTime_Hour = CCesSetting.m_Setting.Alarm_Report.StartTime_Hour;
                        ret.StartTime_Minute = CCesSetting.m_Setting.Alarm_Report.StartTime_Minute;
                        ret.EndTime_Hour = CCesSetting.m_Setting.Alarm_Report.EndTime_Hour;
                        ret.EndTime_Minute = CCesSetting.m_Setting.Alarm_Report.EndTime_Minute;

                        ret.MailAdr = text_SMTP_Address.Text;
                        if (check_POP_before_SMTP.Checked == true) {
                                ret.POPbeforeSMTP = SelectFlag.On;
                        } else {
                                ret.POPbeforeSMTP = SelectFlag.Off;
                        }
                        ret.POP3_Server = text_POP3_Name.Text;
                        ret.Account = text_POP3_User.Text;
                        // The POP3 password is encrypted before it goes into the record, the
                        // reverse of DecryptBytes in ViewMailInfo.
                        ret.Password = VR_Cryptography.CCryptography.EncryptString(text_POP3_Password.Text);
                        // An empty box, which CheckAlarmMail lets through while POP3 is not used,
                        // keeps the stored port.
                        ret.POP3_Port = text_POP3_Port.Text.Length > 0 ? int.Parse(text_POP3_Port.Text) : CCesSetting.m_Setting.Alarm_Report.POP3_Port;

                        if (check_SMTP_Authentication.Checked == true) {
                                ret.SMTPAuthentication = SelectFlag.On;
                        } else {
                                ret.SMTPAuthentication = SelectFlag.Off;
                        }

                        // Any state other than the POP3 radio being checked counts as the SMTP
                        // account.
                        if (radio_POP3_Set.Checked == true) {
                                ret.SMTPAccountPOP3 = SMTPAccountPOP3Use.Pop3;
                        } else {
                                ret.SMTPAccountPOP3 = SMTPAccountPOP3Use.Smtp;
                        }
                        ret.SMTP_Server = text_SMTP_Name.Text;
                        ret.SMTPAccount = text_SMTP_User.Text;
                        // Reaches here only after CheckAlarmMail has parsed the SMTP port when
                        // sending is on. When sending is off, an empty box keeps the stored port.
                        ret.SMTP_Port = text_SMTP_Port.Text.Length > 0 ? int.Parse(text_SMTP_Port.Text) : CCesSetting.m_Setting.Alarm_Report.SMTP_Port;
                        ret.SMTPPassword = VR_Cryptography.CCryptography.EncryptString(text_SMTP_Password.Text);
                        // The check-send time is likewise carried over from the stored record.
                        ret.CheckSendTime_Hour = CCesSetting.m_Setting.Alarm_Report.CheckSendTime_Hour;
                        ret.CheckSendTime_Minute = CCesSetting.m_Setting.Alarm_Report.CheckSendTime_Minute;
                        //追加
                        ret.SMTP_Encryption = cboEncryptionType.SelectedIndex;

                        return ret;
                }

                #endregion

                #region チェック
                /// <summary>
                /// Confirmation step that always returns true, so btn_OK_Click always proceeds past
                /// it.
                /// </summary>
                public bool SettingQuestionCheck() {
                        return true;
                }

                /// <summary>
                /// Validates the mail fields before saving and stops at the first problem, after a
                /// warning and moving focus to the field. With sending on, it checks in order: SMTP
                /// server, sender address, SMTP port 1 to 65535, the POP3 fields if POP before SMTP
                /// is on, then the account fields if authentication is on. With sending off, none
                /// of the fields are checked, but any of the first five mail entries with Report on
                /// blocks the save.
                /// </summary>
                private bool CheckAlarmMail() {

                        // Loop counter for the mail entry check; it only runs from 0 to 5.
                        byte j = 0;
                        //255文字のチェックはキー入力のチェックで対応済み
                        //メールと通報メール入力のチェック
                        if (check_SendReport.Checked) {
                                //SMTPサーバー名の入力欄に何も入力されていなかった場合
                                if (text_SMTP_Name.Text.Length <= 0) {
                                        System.Windows.Forms.MessageBox.Show(MSG_NO_SMTP_SERVER, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                        text_SMTP_Name.Focus();
                                        return false;
                                }

                                //送信者アドレスの入力欄に何も入力されていなかった場合
                                if (text_SMTP_Address.Text.Length <= 0) {
                                        System.Windows.Forms.MessageBox.Show(MSG_NO_SMTP_ADDRESS, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                        text_SMTP_Address.Focus();
                                        return false;
                                } else {
                                        try {
                                                // MailMessage parses both addresses and throws on a
                                                // malformed one, so building a throwaway message
                                                // tests the sender address; for example, a text with
                                                // no @ part fails.
                                                new MailMessage(text_SMTP_Address.Text, text_SMTP_Address.Text, "TestSubject", "check");
                                        } catch {
                                                System.Windows.Forms.MessageBox.Show(MSG_NO_GOOD_SMTP_ADDRESS, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                text_SMTP_Address.Focus();
                                                return false;
                                        }
                                }
                                //SMTPポート番号
                                if (text_SMTP_Port.Text.Length <= 0) {
                                        System.Windows.Forms.MessageBox.Show(MSG_PORT_ERR, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                        text_SMTP_Port.Focus();
                                        return false;
                                } else {
                                        // Parses the port; 0, or 70000 (which fits the 5-character
                                        // limit), is out of range and rejected below.
                                        int nCheckPort = Int32.Parse(text_SMTP_Port.Text);
                                        if ((nCheckPort < 1)
                                                        || (nCheckPort > 65535)) {
                                                System.Windows.Forms.MessageBox.Show(String.Format(MSG_PORT_NUMBER_ERR, 1, 65535), "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                text_SMTP_Port.Focus();
                                                return false;
                                        }
                                }

                                // POP before SMTP needs the full POP3 sign-in: server, user,
                                // password and a port in 1 to 65535.
                                if (check_POP_before_SMTP.Checked) {
                                        //先にメール入力して保存、次にメール認証機能使用する場合
                                        //POP3サーバー名
                                        //POP3サーバー名の入力欄に何も入力されていなかった場合
                                        if ((text_POP3_Name.Text.Length <= 0)) {
                                                System.Windows.Forms.MessageBox.Show(MSG_POP3_SERVER, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                text_POP3_Name.Focus();
                                                return false;
                                        }
                                        //ユーザー名
                                        if ((text_POP3_User.Text.Length <= 0)) {
                                                System.Windows.Forms.MessageBox.Show(MSG_POP3_USER, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                text_POP3_User.Focus();
                                                return false;
                                        }
                                        //パスワード
                                        if ((text_POP3_Password.Text.Length <= 0)) {
                                                System.Windows.Forms.MessageBox.Show(MSG_POP3_PASS, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                text_POP3_Password.Focus();
                                                return false;
                                        }
                                        //ポート番号
                                        if (text_POP3_Port.Text.Length <= 0) {
                                                System.Windows.Forms.MessageBox.Show(MSG_PORT_ERR, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                text_POP3_Port.Focus();
                                                return false;
                                        } else {
                                                // Same 1 to 65535 rule for the POP3 port.
                                                int nCheckPort = Int32.Parse(text_POP3_Port.Text);
                                                if ((nCheckPort < 1)
                                                                || (nCheckPort > 65535)) {
                                                        System.Windows.Forms.MessageBox.Show(String.Format(MSG_PORT_NUMBER_ERR, 1, 65535), "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                        text_POP3_Port.Focus();
                                                        return false;
                                                }
                                        }
                                } else {
                                        // Without POP before SMTP, the SMTP port range is checked
                                        // once more with the same rule.
                                        int nCheckPort = Int32.Parse(text_SMTP_Port.Text);
                                        if ((nCheckPort < 1)
                                                        || (nCheckPort > 65535)) {
                                                System.Windows.Forms.MessageBox.Show(String.Format(MSG_PORT_NUMBER_ERR, 1, 65535), "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                text_SMTP_Port.Focus();
                                                return false;
                                        }
                                }
                                //SMTP認証にチェックが入っていた場合
                                if (check_SMTP_Authentication.Checked) {
                                        //POP3の認証をする場合
                                        if (radio_POP3_Set.Checked) {
                                                //POP3サーバー名
                                                //POP3サーバー名の入力欄に何も入力されていなかった場合
                                                if ((text_POP3_Name.Text.Length <= 0)) {
                                                        // Authentication through the POP3 account asks for
                                                        // the same four POP3 fields, so with POP before SMTP
                                                        // also on they are checked twice.
                                                        System.Windows.Forms.MessageBox.Show(MSG_POP3_SERVER, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                        text_POP3_Name.Focus();
                                                        return false;
                                                }
                                                //ユーザー名
                                                if ((text_POP3_User.Text.Length <= 0)) {
                                                        System.Windows.Forms.MessageBox.Show(MSG_POP3_USER, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                        text_POP3_User.Focus();
                                                        return false;
                                                }
                                                //パスワード
                                                if ((text_POP3_Password.Text.Length <= 0)) {
                                                        System.Windows.Forms.MessageBox.Show(MSG_POP3_PASS, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                        text_POP3_Password.Focus();
                                                        return false;
                                                }
                                                //ポート番号
                                                if (text_POP3_Port.Text.Length <= 0) {
                                                        System.Windows.Forms.MessageBox.Show(MSG_PORT_ERR, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                        text_POP3_Port.Focus();
                                                        return false;
                                                } else {
                                                        int nCheckPort = Int32.Parse(text_POP3_Port.Text);
                                                        if ((nCheckPort < 1)
                                                                        || (nCheckPort > 65535)) {
                                                                System.Windows.Forms.MessageBox.Show(String.Format(MSG_PORT_NUMBER_ERR, 1, 65535), "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                                text_POP3_Port.Focus();
                                                                return false;
                                                        }
                                                }
                                        }
                                        //SMTP認証の場合
                                        else {
                                                //SMTPサーバーのユーザーの入力欄に何も入力されていなかった場合
                                                if ((text_SMTP_User.Text.Length <= 0)) {
                                                        // Authentication through the SMTP account requires a
                                                        // user and a password; the SMTP port was already
                                                        // checked above.
                                                        System.Windows.Forms.MessageBox.Show(MSG_SMTP_USER, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                        text_SMTP_User.Focus();
                                                        return false;
                                                }
                                                //SMTPサーバーのパスワードの入力欄に何も入力されていなかった場合
                                                if ((text_SMTP_Password.Text.Length <= 0)) {
                                                        System.Windows.Forms.MessageBox.Show(MSG_SMTP_PASS, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                        text_SMTP_Password.Focus();
                                                        return false;
                                                }
                                        }
                                }
                        } else {
                                //通知設定された個数を確認
                                for (j = 0; j < 5; j++) {
                                        // Only entries 0 to 4 of Alarm_Report_Mail are checked;
                                        // one with Report on while sending is off shows the
                                        // warning and stops the save. Example: entry 2 on and the
                                        // rest off fails at j = 2.
                                        if (CCesSetting.m_Setting.Alarm_Report_Mail[j].Report == SelectFlag.On) {
                                                System.Windows.Forms.MessageBox.Show(MSG_NOTIFICATION_ERR, "システムメッセージ  ", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                                return false;
                                        }
                                }
                        }
                        return true;
                }

                #endregion

                #region 通報設定ＵＩ制御

                // POP3 Before SMTPにチェックが入れば有効にする。
                private void check_POP_before_SMTP_CheckedChanged(object sender, EventArgs e) {
                        // SMTP認証の場合の設定を有効に
                        if ((check_SMTP_Authentication.Checked == true) && (radio_POP3_Set.Checked == true)) {
                                // POP before SMTP changed: the POP3 fields stay on while
                                // authentication uses the POP3 account, and otherwise follow this
                                // box. Example: authentication off and this box cleared disables
                                // all four POP3 fields.
                                text_POP3_Name.Enabled = true;
                                text_POP3_User.Enabled = true;
                                text_POP3_Password.Enabled = true;
                                text_POP3_Port.Enabled = true;
                        } else {
                                text_POP3_Name.Enabled = check_POP_before_SMTP.Checked;
                                text_POP3_User.Enabled = check_POP_before_SMTP.Checked;
                                text_POP3_Password.Enabled = check_POP_before_SMTP.Checked;
                                text_POP3_Port.Enabled = check_POP_before_SMTP.Checked;
                        }

                }

                // check_SendReportにチェックが入れば各項目を有効にする。
                private void check_SendReport_CheckedChanged(object sender, EventArgs e) {
                        // Enables or disables the two inner groups with the send switch; child
                        // controls keep their own Enabled values and show them again when the
                        // groups are re-enabled.
                        if (check_SendReport.Checked == true) {
                                gp_ServerInfo.Enabled = true;
                                gp_SMTP_Authentication.Enabled = true;
                        } else {
                                gp_ServerInfo.Enabled = false;
                                gp_SMTP_Authentication.Enabled = false;
                        }
                }

                // SMTP認証にチェックが入れば各項目を有効にする。
                private void check_SMTP_Authentication_CheckedChanged(object sender, EventArgs e) {
                        //SMTP認証の場合の設定を有効に
                        if (check_SMTP_Authentication.Checked == true) {
                                // Authentication turned on: the account radio decides whether SMTP
                                // user and password, or the POP3 fields, are usable.
                                if (radio_POP3_Set.Checked == true) {
                                        text_SMTP_User.Enabled = false;
                                        text_SMTP_Password.Enabled = false;
                                        label_SMTP_User.Enabled = false;
                                        label_SMTP_Password.Enabled = false;
                                        //POP3設定を有効に
                                        text_POP3_Name.Enabled = true;
                                        text_POP3_User.Enabled = true;
                                        text_POP3_Password.Enabled = true;
                                        text_POP3_Port.Enabled = true;
                                } else {
                                        text_SMTP_User.Enabled = true;
                                        text_SMTP_Password.Enabled = true;
                                        label_SMTP_User.Enabled = true;
                                        label_SMTP_Password.Enabled = true;

                                        //追加
                                        cboEncryptionType.Enabled = true;
                                }
                                // The authentication type list, both radios and their label are
                                // enabled in both account branches.
                                n_H_SMTP_Authentication_Type.Enabled = true;             //SMTP認証形式
                                radio_POP3_Set.Enabled = true;       //POP3と一緒
                                radio_SMTP_Set.Enabled = true;       //SMTPと一緒
                                label_SMTP_Authentication_Type.Enabled = true;            //SMTP認証形式のラベル
                        } else {
                                // Authentication turned off: the POP3 fields and the encryption
                                // list follow POP before SMTP, and every authentication control is
                                // disabled.
                                if (check_POP_before_SMTP.Checked == true) {
                                        text_POP3_Name.Enabled = true;
                                        text_POP3_User.Enabled = true;
                                        text_POP3_Password.Enabled = true;
                                        text_POP3_Port.Enabled = true;

                                        //追加
                                        cboEncryptionType.Enabled = true;
                                } else {
                                        text_POP3_Name.Enabled = false;
                                        text_POP3_User.Enabled = false;
                                        text_POP3_Password.Enabled = false;
                                        text_POP3_Port.Enabled = false;

                                        //追加
                                        cboEncryptionType.Enabled = false;
                                }
                                n_H_SMTP_Authentication_Type.Enabled = false;            //SMTP認証形式
                                radio_POP3_Set.Enabled = false;       //POP3と一緒
                                radio_SMTP_Set.Enabled = false;       //SMTPと一緒
                                text_SMTP_User.Enabled = false;
                                text_SMTP_Password.Enabled = false;
                                label_SMTP_Authentication_Type.Enabled = false;            //SMTP認証形式のラベル
                                label_SMTP_User.Enabled = false;
                                label_SMTP_Password.Enabled = false;
                        }

                }

                // POP3に切り替えたとき、SMTPのユーザ名・パスワードの入力ができないように制御する。
                private void radio_POP3_Set_CheckedChanged(object sender, EventArgs e) {
                        // Runs when radio_POP3_Set changes either way; the second branch covers
                        // the switch to the SMTP account, where the POP3 fields stay on only for
                        // POP before SMTP.
                        if (radio_POP3_Set.Checked == true) {
                                text_SMTP_User.Enabled = false;
                                text_SMTP_Password.Enabled = false;
                                label_SMTP_User.Enabled = false;
                                label_SMTP_Password.Enabled = false;
                                //POP3設定を有効に
                                text_POP3_Name.Enabled = true;
                                text_POP3_User.Enabled = true;
                                text_POP3_Password.Enabled = true;
                                text_POP3_Port.Enabled = true;
                        } else if (radio_SMTP_Set.Checked == true) {
                                if (this.check_POP_before_SMTP.Checked == true) {
                                        text_POP3_Name.Enabled = true;
                                        text_POP3_User.Enabled = true;
                                        text_POP3_Password.Enabled = true;
                                        text_POP3_Port.Enabled = true;
                                } else {
                                        text_POP3_Name.Enabled = false;
                                        text_POP3_User.Enabled = false;
                                        text_POP3_Password.Enabled = false;
                                        text_POP3_Port.Enabled = false;
                                }
                                // SMTP user and password are enabled here without looking at the
                                // authentication box; InitialSettingControl recomputes them after
                                // loading.
                                text_SMTP_User.Enabled = true;
                                text_SMTP_Password.Enabled = true;
                                label_SMTP_User.Enabled = true;
                                label_SMTP_Password.Enabled = true;
                        }

                }

                // 採用する　にチェックが入れば各項目を有効にする。
                private void check_Use_CheckedChanged(object sender, EventArgs e) {
                        // Enables the address and server groups unconditionally and sets the POP3
                        // fields from POP before SMTP. With authentication on, it sets SMTP user
                        // and password by the account choice; with authentication off, those keep
                        // their current state.
                        gp_MailAdress.Enabled = true;                     //通報メールアドレス
                        gp_ServerInfo.Enabled = true;                     //メールサーバー情報
                        //メールサーバー情報
                        this.text_POP3_Name.Enabled = this.check_POP_before_SMTP.Checked;
                        this.text_POP3_User.Enabled = this.check_POP_before_SMTP.Checked;
                        this.text_POP3_Password.Enabled = this.check_POP_before_SMTP.Checked;
                        this.text_POP3_Port.Enabled = this.check_POP_before_SMTP.Checked;
                        this.check_SMTP_Authentication.Enabled = true;         //SMTP認証有効
                        //SMTP認証する
                        if (this.check_SMTP_Authentication.Checked == true) {
                                if (this.radio_POP3_Set.Checked == true) {
                                        this.text_SMTP_User.Enabled = false;
                                        this.text_SMTP_Password.Enabled = false;
                                } else {
                                        this.text_SMTP_User.Enabled = true;
                                        this.text_SMTP_Password.Enabled = true;
                                }
                                this.n_H_SMTP_Authentication_Type.Enabled = true;             //SMTP認証形式
                                this.radio_POP3_Set.Enabled = true;       //POP3と一緒
                                this.radio_SMTP_Set.Enabled = true;       //SMTPと一緒
                                this.label_SMTP_Authentication_Type.Enabled = true;            //SMTP認証形式のラベル
                                this.label_SMTP_User.Enabled = true;
                                this.label_SMTP_Password.Enabled = true;
                        }
                }

                #endregion



                /// <summary>
                /// Re-enables the main form's menu whenever this dialog closes, whether by OK,
                /// Cancel or the window's close button; MForm must be set, which only the frmMain
                /// constructor does.
                /// </summary>
                private void SettingForm_FormClosed(object sender, FormClosedEventArgs e) {
                        //フォームを有効にする
                        MForm.MenuEnabled(true);
                }

                #region Windows フォーム デザイナで生成されたコード
                /// <summary>
                /// 使用されているリソースを解放します。
                /// </summary>
                protected override void Dispose(bool disposing) {
                        // components is disposed only on an explicit Dispose call, not from the
                        // finalizer, and may be null when no container was created.
                        if (disposing && components != null) {
                                components.Dispose();
                        }
                        // The base call disposes the form itself along with its child controls.
                        base.Dispose(disposing);
                }

                /// <summary>
                /// デザイナ サポートに必要なメソッドです。
                /// </summary>
                private void InitializeComponent() {
                        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingForm));
                        this.btn_Cancel = new System.Windows.Forms.Button();
                        this.btn_OK = new System.Windows.Forms.Button();
                        this.groupBox2 = new System.Windows.Forms.GroupBox();
                        this.label7 = new System.Windows.Forms.Label();
                        this.label8 = new System.Windows.Forms.Label();
                        this.label9 = new System.Windows.Forms.Label();
                        this.button1 = new System.Windows.Forms.Button();
                        this.label10 = new System.Windows.Forms.Label();
                        this.listView1 = new System.Windows.Forms.ListView();
                        this.button2 = new System.Windows.Forms.Button();
                        this.button3 = new System.Windows.Forms.Button();
                        this.gp_Notice = new System.Windows.Forms.GroupBox();
                        this.btn_Notification = new System.Windows.Forms.Button();
                        this.label_Notice = new System.Windows.Forms.Label();
                        this.gp_MailInfo = new System.Windows.Forms.GroupBox();
                        this.check_SendReport = new System.Windows.Forms.CheckBox();
                        this.gp_SMTP_Authentication = new System.Windows.Forms.GroupBox();
                        this.cboEncryptionType = new System.Windows.Forms.ComboBox();
                        this.lblSmtpEncryption = new System.Windows.Forms.Label();
                        this.radio_SMTP_Set = new System.Windows.Forms.RadioButton();
                        this.radio_POP3_Set = new System.Windows.Forms.RadioButton();
                        this.n_H_SMTP_Authentication_Type = new System.Windows.Forms.ComboBox();
                        this.label_SMTP_Authentication_Type = new System.Windows.Forms.Label();
                        this.label_SMTP_Password = new System.Windows.Forms.Label();
                        this.label_SMTP_User = new System.Windows.Forms.Label();
                        this.check_SMTP_Authentication = new System.Windows.Forms.CheckBox();
                        this.text_SMTP_User = new VR_AL700.CTextBox();
                        this.text_SMTP_Password = new VR_AL700.CTextBox();
                        this.gp_ServerInfo = new System.Windows.Forms.GroupBox();
                        this.text_POP3_Port = new VR_AL700.CTextBox();
                        this.label_SMTP_Name = new System.Windows.Forms.Label();
                        this.label_POP3_Name = new System.Windows.Forms.Label();
                        this.label_POP3_Port = new System.Windows.Forms.Label();
                        this.text_SMTP_Port = new VR_AL700.CTextBox();
                        this.text_POP3_Password = new VR_AL700.CTextBox();
                        this.text_POP3_User = new VR_AL700.CTextBox();
                        this.text_POP3_Name = new VR_AL700.CTextBox();
                        this.text_SMTP_Address = new VR_AL700.CTextBox();
                        this.text_SMTP_Name = new VR_AL700.CTextBox();
                        this.label_POP3_Password = new System.Windows.Forms.Label();
                        this.label_POP3_User = new System.Windows.Forms.Label();
                        this.check_POP_before_SMTP = new System.Windows.Forms.CheckBox();
                        this.label_SMTP_Port = new System.Windows.Forms.Label();
                        this.label_ServerAddress = new System.Windows.Forms.Label();
                        this.gp_MailAdress = new System.Windows.Forms.GroupBox();
                        this.check_Address5 = new System.Windows.Forms.CheckBox();
                        this.check_Address4 = new System.Windows.Forms.CheckBox();
                        this.check_Address3 = new System.Windows.Forms.CheckBox();
                        this.check_Address2 = new System.Windows.Forms.CheckBox();
                        this.check_Address1 = new System.Windows.Forms.CheckBox();
                        this.groupBox3 = new System.Windows.Forms.GroupBox();
                        this.checkBox1 = new System.Windows.Forms.CheckBox();
                        this.groupBox4 = new System.Windows.Forms.GroupBox();
                        this.label11 = new System.Windows.Forms.Label();
                        this.label12 = new System.Windows.Forms.Label();
                        this.label13 = new System.Windows.Forms.Label();
                        this.label14 = new System.Windows.Forms.Label();
                        this.checkBox2 = new System.Windows.Forms.CheckBox();
                        this.label15 = new System.Windows.Forms.Label();
                        this.label16 = new System.Windows.Forms.Label();
                        this.label17 = new System.Windows.Forms.Label();
                        this.groupBox5 = new System.Windows.Forms.GroupBox();
                        this.checkBox3 = new System.Windows.Forms.CheckBox();
                        this.checkBox4 = new System.Windows.Forms.CheckBox();
                        this.checkBox5 = new System.Windows.Forms.CheckBox();
                        this.checkBox6 = new System.Windows.Forms.CheckBox();
                        this.checkBox7 = new System.Windows.Forms.CheckBox();
                        this.groupBox2.SuspendLayout();
                        this.gp_Notice.SuspendLayout();
                        this.gp_MailInfo.SuspendLayout();
                        this.gp_SMTP_Authentication.SuspendLayout();
                        this.gp_ServerInfo.SuspendLayout();
                        this.gp_MailAdress.SuspendLayout();
                        this.groupBox3.SuspendLayout();
                        this.groupBox4.SuspendLayout();
                        this.groupBox5.SuspendLayout();
                        this.SuspendLayout();
                        // 
                        // btn_Cancel
                        // 
                        this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        resources.ApplyResources(this.btn_Cancel, "btn_Cancel");
                        this.btn_Cancel.Name = "btn_Cancel";
                        this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
                        // 
                        // btn_OK
                        // 
                        resources.ApplyResources(this.btn_OK, "btn_OK");
                        this.btn_OK.Name = "btn_OK";
                        this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
                        // 
                        // groupBox2
                        // 
                        this.groupBox2.Controls.Add(this.label7);
                        this.groupBox2.Controls.Add(this.label8);
                        this.groupBox2.Controls.Add(this.label9);
                        this.groupBox2.Controls.Add(this.button1);
                        this.groupBox2.Controls.Add(this.label10);
                        this.groupBox2.Controls.Add(this.listView1);
                        this.groupBox2.Controls.Add(this.button2);
                        this.groupBox2.Controls.Add(this.button3);
                        resources.ApplyResources(this.groupBox2, "groupBox2");
                        this.groupBox2.Name = "groupBox2";
                        this.groupBox2.TabStop = false;
                        // 
                        // label7
                        // 
                        resources.ApplyResources(this.label7, "label7");
                        this.label7.Name = "label7";
                        // 
                        // label8
                        // 
                        resources.ApplyResources(this.label8, "label8");
                        this.label8.Name = "label8";
                        // 
                        // label9
                        // 
                        resources.ApplyResources(this.label9, "label9");
                        this.label9.Name = "label9";
                        // 
                        // button1
                        // 
                        resources.ApplyResources(this.button1, "button1");
                        this.button1.Name = "button1";
                        // 
                        // label10
                        // 
                        resources.ApplyResources(this.label10, "label10");
                        this.label10.Name = "label10";
                        // 
                        // listView1
                        // 
                        resources.ApplyResources(this.listView1, "listView1");
                        this.listView1.Name = "listView1";
                        this.listView1.UseCompatibleStateImageBehavior = false;
                        // 
                        // button2
                        // 
                        resources.ApplyResources(this.button2, "button2");
                        this.button2.Name = "button2";
                        // 
                        // button3
                        // 
                        resources.ApplyResources(this.button3, "button3");
                        this.button3.Name = "button3";
                        // 
                        // gp_Notice
                        // 
                        this.gp_Notice.Controls.Add(this.btn_Notification);
                        this.gp_Notice.Controls.Add(this.label_Notice);
                        resources.ApplyResources(this.gp_Notice, "gp_Notice");
                        this.gp_Notice.Name = "gp_Notice";
                        this.gp_Notice.TabStop = false;
                        // 
                        // btn_Notification
                        // 
                        resources.ApplyResources(this.btn_Notification, "btn_Notification");
                        this.btn_Notification.Name = "btn_Notification";
                        this.btn_Notification.Click += new System.EventHandler(this.btn_Notification_Click);
                        // 
                        // label_Notice
                        // 
                        resources.ApplyResources(this.label_Notice, "label_Notice");
                        this.label_Notice.Name = "label_Notice";
                        // 
                        // gp_MailInfo
                        // 
                        this.gp_MailInfo.Controls.Add(this.check_SendReport);
                        this.gp_MailInfo.Controls.Add(this.gp_SMTP_Authentication);
                        this.gp_MailInfo.Controls.Add(this.gp_ServerInfo);
                        resources.ApplyResources(this.gp_MailInfo, "gp_MailInfo");
                        this.gp_MailInfo.Name = "gp_MailInfo";
                        this.gp_MailInfo.TabStop = false;
                        // 
                        // check_SendReport
                        // 
                        resources.ApplyResources(this.check_SendReport, "check_SendReport");
                        this.check_SendReport.Name = "check_SendReport";
                        this.check_SendReport.CheckedChanged += new System.EventHandler(this.check_SendReport_CheckedChanged);
                        // 
                        // gp_SMTP_Authentication
                        // 
                        this.gp_SMTP_Authentication.Controls.Add(this.cboEncryptionType);
                        this.gp_SMTP_Authentication.Controls.Add(this.lblSmtpEncryption);
                        this.gp_SMTP_Authentication.Controls.Add(this.radio_SMTP_Set);
                        this.gp_SMTP_Authentication.Controls.Add(this.radio_POP3_Set);
                        this.gp_SMTP_Authentication.Controls.Add(this.n_H_SMTP_Authentication_Type);
                        this.gp_SMTP_Authentication.Controls.Add(this.label_SMTP_Authentication_Type);
                        this.gp_SMTP_Authentication.Controls.Add(this.label_SMTP_Password);
                        this.gp_SMTP_Authentication.Controls.Add(this.label_SMTP_User);
                        this.gp_SMTP_Authentication.Controls.Add(this.check_SMTP_Authentication);
                        this.gp_SMTP_Authentication.Controls.Add(this.text_SMTP_User);
                        this.gp_SMTP_Authentication.Controls.Add(this.text_SMTP_Password);
                        resources.ApplyResources(this.gp_SMTP_Authentication, "gp_SMTP_Authentication");
                        this.gp_SMTP_Authentication.Name = "gp_SMTP_Authentication";
                        this.gp_SMTP_Authentication.TabStop = false;
                        // 
                        // cboEncryptionType
                        // 
                        this.cboEncryptionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                        this.cboEncryptionType.FormattingEnabled = true;
                        resources.ApplyResources(this.cboEncryptionType, "cboEncryptionType");
                        this.cboEncryptionType.Name = "cboEncryptionType";
                        // 
                        // lblSmtpEncryption
                        // 
                        resources.ApplyResources(this.lblSmtpEncryption, "lblSmtpEncryption");
                        this.lblSmtpEncryption.Name = "lblSmtpEncryption";
                        // 
                        // radio_SMTP_Set
                        // 
                        resources.ApplyResources(this.radio_SMTP_Set, "radio_SMTP_Set");
                        this.radio_SMTP_Set.Name = "radio_SMTP_Set";
                        // 
                        // radio_POP3_Set
                        // 
                        resources.ApplyResources(this.radio_POP3_Set, "radio_POP3_Set");
                        this.radio_POP3_Set.Name = "radio_POP3_Set";
                        this.radio_POP3_Set.CheckedChanged += new System.EventHandler(this.radio_POP3_Set_CheckedChanged);
                        // 
                        // n_H_SMTP_Authentication_Type
                        // 
                        this.n_H_SMTP_Authentication_Type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                        resources.ApplyResources(this.n_H_SMTP_Authentication_Type, "n_H_SMTP_Authentication_Type");
                        this.n_H_SMTP_Authentication_Type.Items.AddRange(new object[] {
                        resources.GetString("n_H_SMTP_Authentication_Type.Items"),
                        resources.GetString("n_H_SMTP_Authentication_Type.Items1"),
                        resources.GetString("n_H_SMTP_Authentication_Type.Items2")});
                        this.n_H_SMTP_Authentication_Type.Name = "n_H_SMTP_Authentication_Type";
                        // 
                        // label_SMTP_Authentication_Type
                        // 
                        resources.ApplyResources(this.label_SMTP_Authentication_Type, "label_SMTP_Authentication_Type");
                        this.label_SMTP_Authentication_Type.Name = "label_SMTP_Authentication_Type";
                        // 
                        // label_SMTP_Password
                        // 
                        resources.ApplyResources(this.label_SMTP_Password, "label_SMTP_Password");
                        this.label_SMTP_Password.Name = "label_SMTP_Password";
                        // 
                        // label_SMTP_User
                        // 
                        resources.ApplyResources(this.label_SMTP_User, "label_SMTP_User");
                        this.label_SMTP_User.Name = "label_SMTP_User";
                        // 
                        // check_SMTP_Authentication
                        // 
                        resources.ApplyResources(this.check_SMTP_Authentication, "check_SMTP_Authentication");
                        this.check_SMTP_Authentication.Name = "check_SMTP_Authentication";
                        this.check_SMTP_Authentication.CheckedChanged += new System.EventHandler(this.check_SMTP_Authentication_CheckedChanged);
                        // 
                        // text_SMTP_User
                        // 
                        resources.ApplyResources(this.text_SMTP_User, "text_SMTP_User");
                        this.text_SMTP_User.Name = "text_SMTP_User";
                        // 
                        // text_SMTP_Password
                        // 
                        resources.ApplyResources(this.text_SMTP_Password, "text_SMTP_Password");
                        this.text_SMTP_Password.Name = "text_SMTP_Password";
                        // 
                        // gp_ServerInfo
                        // 
                        this.gp_ServerInfo.Controls.Add(this.text_POP3_Port);
                        this.gp_ServerInfo.Controls.Add(this.label_SMTP_Name);
                        this.gp_ServerInfo.Controls.Add(this.label_POP3_Name);
                        this.gp_ServerInfo.Controls.Add(this.label_POP3_Port);
                        this.gp_ServerInfo.Controls.Add(this.text_SMTP_Port);
                        this.gp_ServerInfo.Controls.Add(this.text_POP3_Password);
                        this.gp_ServerInfo.Controls.Add(this.text_POP3_User);
                        this.gp_ServerInfo.Controls.Add(this.text_POP3_Name);
                        this.gp_ServerInfo.Controls.Add(this.text_SMTP_Address);
                        this.gp_ServerInfo.Controls.Add(this.text_SMTP_Name);
                        this.gp_ServerInfo.Controls.Add(this.label_POP3_Password);
                        this.gp_ServerInfo.Controls.Add(this.label_POP3_User);
                        this.gp_ServerInfo.Controls.Add(this.check_POP_before_SMTP);
                        this.gp_ServerInfo.Controls.Add(this.label_SMTP_Port);
                        this.gp_ServerInfo.Controls.Add(this.label_ServerAddress);
                        resources.ApplyResources(this.gp_ServerInfo, "gp_ServerInfo");
                        this.gp_ServerInfo.Name = "gp_ServerInfo";
                        this.gp_ServerInfo.TabStop = false;
                        // 
                        // text_POP3_Port
                        // 
                        resources.ApplyResources(this.text_POP3_Port, "text_POP3_Port");
                        this.text_POP3_Port.Name = "text_POP3_Port";
                        // 
                        // label_SMTP_Name
                        // 
                        resources.ApplyResources(this.label_SMTP_Name, "label_SMTP_Name");
                        this.label_SMTP_Name.Name = "label_SMTP_Name";
                        // 
                        // label_POP3_Name
                        // 
                        resources.ApplyResources(this.label_POP3_Name, "label_POP3_Name");
                        this.label_POP3_Name.Name = "label_POP3_Name";
                        // 
                        // label_POP3_Port
                        // 
                        resources.ApplyResources(this.label_POP3_Port, "label_POP3_Port");
                        this.label_POP3_Port.Name = "label_POP3_Port";
                        // 
                        // text_SMTP_Port
                        // 
                        resources.ApplyResources(this.text_SMTP_Port, "text_SMTP_Port");
                        this.text_SMTP_Port.Name = "text_SMTP_Port";
                        // 
                        // text_POP3_Password
                        // 
                        resources.ApplyResources(this.text_POP3_Password, "text_POP3_Password");
                        this.text_POP3_Password.Name = "text_POP3_Password";
                        // 
                        // text_POP3_User
                        // 
                        resources.ApplyResources(this.text_POP3_User, "text_POP3_User");
                        this.text_POP3_User.Name = "text_POP3_User";
                        // 
                        // text_POP3_Name
                        // 
                        resources.ApplyResources(this.text_POP3_Name, "text_POP3_Name");
                        this.text_POP3_Name.Name = "text_POP3_Name";
                        // 
                        // text_SMTP_Address
                        // 
                        resources.ApplyResources(this.text_SMTP_Address, "text_SMTP_Address");
                        this.text_SMTP_Address.Name = "text_SMTP_Address";
                        // 
                        // text_SMTP_Name
                        // 
                        resources.ApplyResources(this.text_SMTP_Name, "text_SMTP_Name");
                        this.text_SMTP_Name.Name = "text_SMTP_Name";
                        // 
                        // label_POP3_Password
                        // 
                        resources.ApplyResources(this.label_POP3_Password, "label_POP3_Password");
                        this.label_POP3_Password.Name = "label_POP3_Password";
                        // 
                        // label_POP3_User
                        // 
                        resources.ApplyResources(this.label_POP3_User, "label_POP3_User");
                        this.label_POP3_User.Name = "label_POP3_User";
                        // 
                        // check_POP_before_SMTP
                        // 
                        resources.ApplyResources(this.check_POP_before_SMTP, "check_POP_before_SMTP");
                        this.check_POP_before_SMTP.Name = "check_POP_before_SMTP";
                        this.check_POP_before_SMTP.CheckedChanged += new System.EventHandler(this.check_POP_before_SMTP_CheckedChanged);
                        // 
                        // label_SMTP_Port
                        // 
                        resources.ApplyResources(this.label_SMTP_Port, "label_SMTP_Port");
                        this.label_SMTP_Port.Name = "label_SMTP_Port";
                        // 
                        // label_ServerAddress
                        // 
                        resources.ApplyResources(this.label_ServerAddress, "label_ServerAddress");
                        this.label_ServerAddress.Name = "label_ServerAddress";
                        // 
                        // gp_MailAdress
                        // 
                        this.gp_MailAdress.Controls.Add(this.check_Address5);
                        this.gp_MailAdress.Controls.Add(this.check_Address4);
                        this.gp_MailAdress.Controls.Add(this.check_Address3);
                        this.gp_MailAdress.Controls.Add(this.check_Address2);
                        this.gp_MailAdress.Controls.Add(this.check_Address1);
                        resources.ApplyResources(this.gp_MailAdress, "gp_MailAdress");
                        this.gp_MailAdress.Name = "gp_MailAdress";
                        this.gp_MailAdress.TabStop = false;
                        // 
                        // check_Address5
                        // 
                        resources.ApplyResources(this.check_Address5, "check_Address5");
                        this.check_Address5.Name = "check_Address5";
                        // 
                        // check_Address4
                        // 
                        resources.ApplyResources(this.check_Address4, "check_Address4");
                        this.check_Address4.Name = "check_Address4";
                        // 
                        // check_Address3
                        // 
                        resources.ApplyResources(this.check_Address3, "check_Address3");
                        this.check_Address3.Name = "check_Address3";
                        // 
                        // check_Address2
                        // 
                        resources.ApplyResources(this.check_Address2, "check_Address2");
                        this.check_Address2.Name = "check_Address2";
                        // 
                        // check_Address1
                        // 
                        resources.ApplyResources(this.check_Address1, "check_Address1");
                        this.check_Address1.Name = "check_Address1";
                        // 
                        // groupBox3
                        // 
                        this.groupBox3.Controls.Add(this.checkBox1);
                        resources.ApplyResources(this.groupBox3, "groupBox3");
                        this.groupBox3.Name = "groupBox3";
                        this.groupBox3.TabStop = false;
                        // 
                        // checkBox1
                        // 
                        resources.ApplyResources(this.checkBox1, "checkBox1");
                        this.checkBox1.Name = "checkBox1";
                        // 
                        // groupBox4
                        // 
                        this.groupBox4.Controls.Add(this.label11);
                        this.groupBox4.Controls.Add(this.label12);
                        this.groupBox4.Controls.Add(this.label13);
                        this.groupBox4.Controls.Add(this.label14);
                        this.groupBox4.Controls.Add(this.checkBox2);
                        this.groupBox4.Controls.Add(this.label15);
                        this.groupBox4.Controls.Add(this.label16);
                        this.groupBox4.Controls.Add(this.label17);
                        resources.ApplyResources(this.groupBox4, "groupBox4");
                        this.groupBox4.Name = "groupBox4";
                        this.groupBox4.TabStop = false;
                        // 
                        // label11
                        // 
                        resources.ApplyResources(this.label11, "label11");
                        this.label11.Name = "label11";
                        // 
                        // label12
                        // 
                        resources.ApplyResources(this.label12, "label12");
                        this.label12.Name = "label12";
                        // 
                        // label13
                        // 
                        resources.ApplyResources(this.label13, "label13");
                        this.label13.Name = "label13";
                        // 
                        // label14
                        // 
                        resources.ApplyResources(this.label14, "label14");
                        this.label14.Name = "label14";
                        // 
                        // checkBox2
                        // 
                        resources.ApplyResources(this.checkBox2, "checkBox2");
                        this.checkBox2.Name = "checkBox2";
                        // 
                        // label15
                        // 
                        resources.ApplyResources(this.label15, "label15");
                        this.label15.Name = "label15";
                        // 
                        // label16
                        // 
                        resources.ApplyResources(this.label16, "label16");
                        this.label16.Name = "label16";
                        // 
                        // label17
                        // 
                        resources.ApplyResources(this.label17, "label17");
                        this.label17.Name = "label17";
                        // 
                        // groupBox5
                        // 
                        this.groupBox5.Controls.Add(this.checkBox3);
                        this.groupBox5.Controls.Add(this.checkBox4);
                        this.groupBox5.Controls.Add(this.checkBox5);
                        this.groupBox5.Controls.Add(this.checkBox6);
                        this.groupBox5.Controls.Add(this.checkBox7);
                        resources.ApplyResources(this.groupBox5, "groupBox5");
                        this.groupBox5.Name = "groupBox5";
                        this.groupBox5.TabStop = false;
                        // 
                        // checkBox3
                        // 
                        resources.ApplyResources(this.checkBox3, "checkBox3");
                        this.checkBox3.Name = "checkBox3";
                        // 
                        // checkBox4
                        // 
                        resources.ApplyResources(this.checkBox4, "checkBox4");
                        this.checkBox4.Name = "checkBox4";
                        // 
                        // checkBox5
                        // 
                        resources.ApplyResources(this.checkBox5, "checkBox5");
                        this.checkBox5.Name = "checkBox5";
                        // 
                        // checkBox6
                        // 
                        resources.ApplyResources(this.checkBox6, "checkBox6");
                        this.checkBox6.Name = "checkBox6";
                        // 
                        // checkBox7
                        // 
                        resources.ApplyResources(this.checkBox7, "checkBox7");
                        this.checkBox7.Name = "checkBox7";
                        // 
                        // SettingForm
                        // 
                        this.AcceptButton = this.btn_OK;
                        this.CancelButton = this.btn_Cancel;
                        resources.ApplyResources(this, "$this");
                        this.Controls.Add(this.gp_Notice);
                        this.Controls.Add(this.gp_MailInfo);
                        this.Controls.Add(this.btn_Cancel);
                        this.Controls.Add(this.btn_OK);
                        this.Cursor = System.Windows.Forms.Cursors.Default;
                        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
                        this.MaximizeBox = false;
                        this.MinimizeBox = false;
                        this.Name = "SettingForm";
                        this.ShowIcon = false;
                        this.ShowInTaskbar = false;
                        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SettingForm_FormClosed);
                        this.Load += new System.EventHandler(this.SettingForm_Load);
                        this.groupBox2.ResumeLayout(false);
                        this.gp_Notice.ResumeLayout(false);
                        this.gp_MailInfo.ResumeLayout(false);
                        this.gp_SMTP_Authentication.ResumeLayout(false);
                        this.gp_SMTP_Authentication.PerformLayout();
                        this.gp_ServerInfo.ResumeLayout(false);
                        this.gp_ServerInfo.PerformLayout();
                        this.gp_MailAdress.ResumeLayout(false);
                        this.groupBox3.ResumeLayout(false);
                        this.groupBox4.ResumeLayout(false);
                        this.groupBox5.ResumeLayout(false);
                        this.ResumeLayout(false);

                }
                #endregion
        }

}
