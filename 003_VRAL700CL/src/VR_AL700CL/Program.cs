/*
 * Holds the process entry point and the shared logging helpers. Main refuses to start a second
 * instance by taking a named mutex, reads the /DBHOST, /DEBUG, /MAIL and /TCP switches into static
 * settings exposed through properties, creates the main form and runs a message loop that is not
 * tied to any form. Every event-log overload ends in the private WriteEventLog, which fills an
 * event record and passes the notes to WriteDebugLog; the WriteDebugLogForce overloads write
 * straight to a CLogFile folder. Each writer catches its own failures and reports them again under
 * CLASS_NAME, and a guard on that name stops the recursion.
 */
using System;
using System.Windows.Forms;

using VR_AL700;
using static VR_AL700CL.CCesSetting;
using System.Threading;

namespace VR_AL700CL
{
    static class Program
    {
        #region 定数宣言

        /// <summary>
        /// Tag used for this class's own failure reports; both debug writers check for it to avoid
        /// recursing.
        /// </summary>
        private const string CLASS_NAME = "PROGRAM";

        public const string SOURCE_NAME = "AL900CL";
        public const string PRODUCT_NAME = "VR-AL900CL";

        /// <summary>
        /// The two public WriteEventLog overloads record this code.
        /// </summary>
        public const int LOGCODE_DEFAULT = 0x05000000;                      // DB未登録用

        //発生イベント
        public const int LOGCODE_DB_SERVICE = 0x05000001;
        public const int LOGCODE_APP_FREERUN = 0x05000002;
        public const int LOGCODE_DB_WRITE = 0x05000003;
        public const int LOGCODE_DELAY_WRITE = 0x05000004;
        public const int LOGCODE_WIN_POPUP = 0x05000005;
        public const int LOGCODE_PC_RESET = 0x05000010;
        public const int LOGCODE_RTC_RECEIVE = 0x05000011;
        public const int LOGCODE_RTC_ERROR = 0x05000012;            // 未使用
        public const int LOGCODE_RTC_CODEC = 0x05000013;
        public const int LOGCODE_RTC_COMM = 0x05000014;
        public const int LOGCODE_CONNECT = 0x05100000;                          // VR-4
        public const int LOGCODE_CONNECT_CLOSED = 0x05100001;               // VR-4
        public const int LOGCODE_DB_CONNECT_ERROR = 0x05100006;

        public const int LOGCODE_VR400500 = 0x09000000;             //規定のLOGCODE

        // 予約領域(自動連鎖通知用ログコード定義)
        public const int LOGCODE_AL_DATA_ALARM_ALL_CLEAR = 0x05FF0000;   // ｱﾗｰﾑﾃﾞｰﾀｸﾘｱ通知用ログコード定義
        public const int LOGCODE_AL_DATA_SESSION_INFO = 0x05F00001;         // セッション通知用ログコード定義
        public const int LOGCODE_AL_DATA_CONNECT_END = 0x05F00002;          // コネクトログ異常終了用ログコード定義

        //発生イベント／解除イベント（AL-900用のログ種類）
        public const LogType LOGTYPE_DB_SERVICE = LogType.Error;
        public const LogType LOGTYPE_APP_FREERUN = LogType.Error;
        public const LogType LOGTYPE_DB_WRITE = LogType.Error;
        public const LogType LOGTYPE_DELAY_WRITE = LogType.Error;
        public const LogType LOGTYPE_WIN_POPUP = LogType.Error;
        public const LogType LOGTYPE_PC_RESET = LogType.Information;
        public const LogType LOGTYPE_RTC_RECEIVE = LogType.Error;
        public const LogType LOGTYPE_RTC_ERROR = LogType.Error;             // 未使用
        public const LogType LOGTYPE_RTC_CODEC = LogType.Error;
        public const LogType LOGTYPE_RTC_COMM = LogType.Error;
        public const LogType LOGTYPE_DB_CONNECT_ERROR = LogType.Error;

        //メッセージ
        public const string LOGTEXT_DB_SERVICE = "データベースサービスの開始に失敗しました。システムを確認してください。";
        /// <summary>
        /// WriteAlarmLog selects these by code; APP_FREERUN and RTC_RECEIVE also have a _CLEAR
        /// text, used when the type is LogType.Clear.
        /// </summary>
        private const string LOGTEXT_APP_FREERUN = "アプリケーションの起動を確認中です。アラームが復旧しない場合はシステムを確認してください。";
        private const string LOGTEXT_APP_FREERUN_CLEAR = "アプリケーションの状態を確認しました。";
        private const string LOGTEXT_DB_WRITE = "データベースに異常が発生しました。システムを確認してください。";
        private const string LOGTEXT_DELAY_WRITE = "遅延書き込みエラーが発生しました。システムを確認してください。";
        private const string LOGTEXT_WIN_POPUP = "システムに異常が発生しました。システムを確認してください。";
        private const string LOGTEXT_PC_RESET = "RTCユニットとの通信に異常が発生したため、システムを再起動しました。";
        private const string LOGTEXT_RTC_RECEIVE = "RTCユニットとの状態を確認中です。アラームが復旧しない場合はRTCユニットを確認してください。";
        private const string LOGTEXT_RTC_RECEIVE_CLEAR = "RTCユニットとの状態を確認しました。";
        private const string LOGTEXT_RTC_ERROR = "RTCユニットに異常が発生しました。システムを確認してください。";
        private const string LOGTEXT_RTC_CODEC = "RTCユニットに異常が発生しました。システムを確認してください。";
        private const string LOGTEXT_RTC_COMM = "RTCユニットに異常が発生しました。システムを確認してください。";
        public const string LOGTEXT_CONNECT_ERROR = "通話録音装置との接続を確認できません。\r\n通話録音装置の起動およびネットワーク接続を確認してください。";
        public const string LOGTEXT_CONNECT_CLEAR = "通話録音装置と接続を確認しました。";
        public const string LOGTEXT_CONNECT_ERROR_CES = "システム監視サーバとの接続を確認できません。\r\n通話録音装置の起動およびネットワーク接続を確認してください。";
        public const string LOGTEXT_CONNECT_CLEAR_CES = "システム監視サーバと接続を確認しました。";
        public const string LOGTEXT_VR4_SYSTEM_CLEAR = "システムアラームが解除されました。";
        public const string LOGTEXT_VR4_BACKUP_CLEAR = "バックアップアラームが解除されました。";
        public const string LOGTEXT_VR4_RECORD_CLEAR = "録音監視アラームが解除されました。";
        public const string LOGTEXT_AL_DATA_ALARM_ALL_CLEAR = "継続中のアラーム情報がクリアされました。";// 予約領域(自動連鎖通知用ログ文字列定義)
        public const string LOGTEXT_DB_CONNECT_ERROR = "データベースアクセスに失敗したため、アラーム情報を取得できません。\r\n通話録音装置のデータベースおよびネットワーク接続を確認してください。";

        //サブタイプ
        public const LogSubType LOGSUBTYPE_DB_SERVICE = LogSubType.Record;
        private const LogSubType LOGSUBTYPE_APP_FREERUN = LogSubType.Record;
        private const LogSubType LOGSUBTYPE_DB_WRITE = LogSubType.System;
        private const LogSubType LOGSUBTYPE_DELAY_WRITE = LogSubType.System;
        private const LogSubType LOGSUBTYPE_WIN_POPUP = LogSubType.System;
        private const LogSubType LOGSUBTYPE_PC_RESET = LogSubType.System;
        private const LogSubType LOGSUBTYPE_RTC_RECEIVE = LogSubType.System;
        private const LogSubType LOGSUBTYPE_RTC_ERROR = LogSubType.System;
        private const LogSubType LOGSUBTYPE_RTC_CODEC = LogSubType.System;
        private const LogSubType LOGSUBTYPE_RTC_COMM = LogSubType.System;
        public const LogSubType LOGSUBTYPE_CONNECT = LogSubType.Record;         // VR-4
        public const LogSubType LOGSUBTYPE_VR4_SYSTEM = LogSubType.System;  // VR-4
        public const LogSubType LOGSUBTYPE_VR4_BACKUP = LogSubType.Normal;  // VR-4
        public const LogSubType LOGSUBTYPE_VR4_RECORD = LogSubType.Normal;  // VR-4

        #endregion

        /// <summary>
        /// 多重起動防止用排他制御オブジェクト
        /// </summary>
        private static System.Threading.Mutex _mutex;

        /// <summary>
        /// DebugMode  true 時はログ出力 static変数
        /// </summary>
        private static bool _DebugMode = false;

        /// <summary>
        /// DebugMode プロパティ
        /// </summary>
        public static bool DebugMode
        {
            get { return _DebugMode; }
            set { _DebugMode = value; }
        }

        /// <summary>
        /// メールWAITTIME  使用するsleepの時間 static変数
        /// </summary>
        private static int _MailSleep = 1000;

        /// <summary>
        /// MailSleep プロパティ
        /// </summary>
        public static int MailSleep
        {
            // Set from /MAIL at startup; it stays at 1000 when the switch is missing or its value
            // does not parse as an integer.
            get { return _MailSleep; }
            set { _MailSleep = value; }
        }

        /// <summary>
        /// TCP Polling Interval
        /// </summary>
        private static int _TcpPollingInterval = 300;

        /// <summary>
        /// TCP Polling Interval プロパティ
        /// </summary>
        public static int TcpPollingInterval
        {
            // Set from /TCP at startup; it stays at 300 when the switch is missing or its value
            // does not parse as an integer.
            get { return _TcpPollingInterval; }
            set { _TcpPollingInterval = value; }
        }

        /// <summary>
        /// DatabaseHost IPアドレス static変数
        /// </summary>
        /// <remarks>指定していない場合は通常 localhost を参照する</remarks>
        private static string _DatabaseHost = "localhost";

        /// <summary>
        /// DatabaseHost プロパティ
        /// </summary>
        public static string DatabaseHost
        {
            // Read-only outside Main. Only /DBHOST changes it, and the value arrives upper-cased
            // like every argument.
            get { return _DatabaseHost; }
        }

        /// <summary> 
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            //---------------------------------------------
            // 多重起動確認
            //---------------------------------------------
            _mutex = new System.Threading.Mutex(false, PRODUCT_NAME);
            // WaitOne with a zero timeout returns false at once when another process already holds
            // the mutex named PRODUCT_NAME, and this instance then exits silently; the mutex stays
            // referenced in a static field for as long as Main runs.
            if (!_mutex.WaitOne(0, false))
            {
                return;
            }

            //---------------------------------------------
            // 実行パラメータ
            // /DBHOST:   DBへの接続ＩＰアドレス
            //---------------------------------------------
            string[] strArgs = Environment.GetCommandLineArgs();
            // Index 0 of GetCommandLineArgs is the program path, so parsing starts at 1; unknown
            // switches are ignored.
            for (int nCnt = 1; nCnt < strArgs.Length; nCnt++)
            {
                // The argument is upper-cased before it is split on ':', so switch names match in
                // any case and values are upper-cased too. Only the text between the first and
                // second colon is used, e.g. "/dbhost:pc01" gives "/DBHOST" and "PC01".
                string[] strOption = strArgs[nCnt].ToUpper().Split(':');
                switch (strOption[0])
                {
                    case "/DBHOST":
                        if (strOption.Length > 1)
                        {
                            _DatabaseHost = strOption[1];
                        }
                        break;
                    case "/DEBUG":
                        _DebugMode = true;
                        break;
                    case "/MAIL":
                        if (strOption.Length > 1)
                        {
                            int mailSleep = 1000;
                            // TryParse failure leaves the field unchanged, so "/MAIL:abc" keeps
                            // 1000 while "/MAIL:500" sets 500.
                            if (int.TryParse(strOption[1], out mailSleep))
                            {
                                _MailSleep = mailSleep;
                            }
                        }
                        break;
                    case "/TCP":
                        if (strOption.Length > 1)
                        {
                            int tcpPollingInterval = 300;
                            if (int.TryParse(strOption[1], out tcpPollingInterval))
                            {
                                _TcpPollingInterval = tcpPollingInterval;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            //---------------------------------------------

            Application.EnableVisualStyles();
            // Must run before the first window is created, which is why it comes before the main
            // form is constructed.
            Application.SetCompatibleTextRenderingDefault(false);
            // メインフォーム生成
            new frmMain();
            // メッセージループ
            Application.Run();
        }

        /// <summary>
        /// アラームログの記録
        /// </summary>
        /// <param name="className">クラス名</param>
        /// <param name="type">ログ種類</param>
        /// <param name="code">ログコード</param>
        /// <param name="notes">詳細情報</param>
        public static void WriteAlarmLog(
            string className, LogType type, int code, string notes)
        {
            // Defaults for codes the switch does not list: subtype Normal and an empty message, so
            // notes pass through unchanged.
            LogSubType subType = LogSubType.Normal;
            int subCode = 0;
            string message = "";

            switch (code)
            {
                case LOGCODE_DB_SERVICE:
                    subType = LOGSUBTYPE_DB_SERVICE;
                    message = LOGTEXT_DB_SERVICE;
                    break;
                case LOGCODE_APP_FREERUN:
                    subType = LOGSUBTYPE_APP_FREERUN;
                    if (type == LogType.Clear)
                    {
                        message = LOGTEXT_APP_FREERUN_CLEAR;
                    }
                    else
                    {
                        message = LOGTEXT_APP_FREERUN;
                    }
                    break;
                case LOGCODE_DB_WRITE:
                    subType = LOGSUBTYPE_DB_WRITE;
                    message = LOGTEXT_DB_WRITE;
                    break;
                case LOGCODE_DELAY_WRITE:
                    subType = LOGSUBTYPE_DELAY_WRITE;
                    message = LOGTEXT_DELAY_WRITE;
                    break;
                case LOGCODE_WIN_POPUP:
                    subType = LOGSUBTYPE_WIN_POPUP;
                    message = LOGTEXT_WIN_POPUP;
                    break;
                case LOGCODE_PC_RESET:
                    subType = LOGSUBTYPE_PC_RESET;
                    message = LOGTEXT_PC_RESET;
                    break;
                case LOGCODE_RTC_RECEIVE:
                    subType = LOGSUBTYPE_RTC_RECEIVE;
                    if (type == LogType.Clear)
                    {
                        message = LOGTEXT_RTC_RECEIVE_CLEAR;
                    }
                    else
                    {
                        message = LOGTEXT_RTC_RECEIVE;
                    }
                    break;
                case LOGCODE_RTC_ERROR:
                    subType = LOGSUBTYPE_RTC_ERROR;
                    // RTC_ERROR, RTC_CODEC and RTC_COMM all share LOGTEXT_RTC_RECEIVE_CLEAR for a
                    // clear and LOGTEXT_RTC_ERROR otherwise.
                    if (type == LogType.Clear)
                    {
                        message = LOGTEXT_RTC_RECEIVE_CLEAR;
                    }
                    else
                    {
                        message = LOGTEXT_RTC_ERROR;
                    }
                    break;
                case LOGCODE_RTC_CODEC:
                    subType = LOGSUBTYPE_RTC_CODEC;
                    if (type == LogType.Clear)
                    {
                        message = LOGTEXT_RTC_RECEIVE_CLEAR;
                    }
                    else
                    {
                        message = LOGTEXT_RTC_ERROR;
                    }
                    break;
                case LOGCODE_RTC_COMM:
                    subType = LOGSUBTYPE_RTC_COMM;
                    if (type == LogType.Clear)
                    {
                        message = LOGTEXT_RTC_RECEIVE_CLEAR;
                    }
                    else
                    {
                        message = LOGTEXT_RTC_ERROR;
                    }
                    break;
            }

            // The fixed message goes in front of the caller's notes with no separator, e.g.
            // LOGCODE_DB_WRITE with notes "(x)" gives LOGTEXT_DB_WRITE immediately followed by
            // "(x)".
            notes = string.Format("{0}{1}", message, notes);

            // Unlike the other public overloads, alarm entries use LogShow.Show and keep the
            // caller's code; subCode is always 0.
            WriteEventLog(
                className, type, subType, LogShow.Show,
                LogOperation.Other, code, subCode, LogCode.APP, message, notes);
        }

        /// <summary>
        /// イベントログの記録
        /// </summary>
        /// <param name="className">クラス名</param>
        /// <param name="type">ログ種類</param>
        /// <param name="code">ログコード</param>
        /// <param name="logCode">ログコード</param>
        /// <param name="message">ログメッセージ</param>
        /// <param name="notes">詳細情報</param>
        public static void WriteEventLog(
            string className, LogType type, int code, LogCode logCode, string message, string notes)
        {
            // Records LOGCODE_DEFAULT with a Normal subtype and LogShow.None.
            WriteEventLog(className, type, LogSubType.Normal, LogShow.None,
                LogOperation.Other, LOGCODE_DEFAULT, 0, logCode, message, notes);
        }

        /// <summary>
        /// イベントログの記録
        /// </summary>
        /// <param name="className">クラス名</param>
        /// <param name="type">ログ種類</param>
        /// <param name="code">ログコード</param>
        /// <param name="logCode">ログコード</param>
        /// <param name="message">ログメッセージ</param>
        /// <param name="notes">詳細情報</param>
        public static void WriteEventLogMail(
            string className, LogType type, int code, LogCode logCode, string message, string notes)
        {
            // Convert.ToString(code, 16) gives lower-case hex without leading zeros, so 0x05000001
            // becomes "5000001" and notes start with "0x05000001,".
            notes = "0x0" + Convert.ToString(code, 16) + "," + notes;
            WriteEventLog(className, type, LogSubType.Normal, LogShow.None, LogOperation.Other,
                code, 0, logCode, message, notes);
        }

        /// <summary>
        /// イベントログの記録
        /// </summary>
        /// <param name="className">クラス名</param>
        /// <param name="type">ログ種類</param>
        /// <param name="operation">操作</param>
        /// <param name="logCode">ログコード</param>
        /// <param name="message">メッセージ</param>
        /// <param name="notes">詳細情報</param>
        public static void WriteEventLog(
            string className, LogType type, LogOperation operation, LogCode logCode, string message, string notes)
        {
            // Same entry shape as the overload above, except that the caller's operation is kept.
            WriteEventLog(className, type, LogSubType.Normal, LogShow.None,
                operation, LOGCODE_DEFAULT, 0, logCode, message, notes);
        }

        /// <summary>
        /// イベントログの記録
        /// </summary>
        /// <param name="className">クラス名</param>
        /// <param name="type">ログ種類</param>
        /// <param name="subType">ログサブ種類</param>
        /// <param name="show">部署別表示</param>
        /// <param name="operation">操作</param>
        /// <param name="code">ログコード</param>
        /// <param name="subCode">ユーザサブコード</param>
        /// <param name="logCode">ログコード</param>
        /// <param name="message">メッセージ</param>
        /// <param name="notes">詳細情報</param>
        private static void WriteEventLog(
            string className, LogType type, LogSubType subType, LogShow show, LogOperation operation,
            int code, int subCode, LogCode logCode, string message, string notes)
        {
            // SetFixedValue runs first, so any field it sets is overwritten by the assignments
            // below.
            CEventLog.t_Event_Log tEventLog = new CEventLog.t_Event_Log();
            tEventLog.SetFixedValue();
            tEventLog.Source = SOURCE_NAME;
            // Enum arguments are narrowed to Int16 to fit the record fields.
            tEventLog.Type = (Int16)type;
            tEventLog.SubType = (Int16)subType;
            tEventLog.Show = (Int16)show;
            tEventLog.Operation = (Int16)operation;
            tEventLog.Code = code;
            tEventLog.SubCode = subCode;
            tEventLog.LogCode = (Int16)logCode;
            tEventLog.Message = message;
            tEventLog.Notes = notes;

            // The debug log receives the notes, which for alarm entries already begin with the
            // message text.
            WriteDebugLog(type, className, notes);
        }

        /// <summary>
        /// デバッグログ記録
        /// </summary>
        /// <param name="className">クラス名</param>
        /// <param name="logText">ログメッセージ</param>
        public static void WriteDebugLog(string className, string logText)
        {
            WriteDebugLog(LogType.Information, className, logText);
        }

        /// <summary>
        /// デバッグログ記録
        /// </summary>
        /// <param name="type">ログ種類</param>
        /// <param name="className">クラス名</param>
        /// <param name="logText">ログメッセージ</param>
        public static void WriteDebugLog(LogType type, string className, string logText)
        {
            // Calls tagged with this class's own name return at once; this ends the recursion
            // started by the catch below, so the failure report written there is dropped.
            if (className == CLASS_NAME)
            {
                return;
            }
            CLogFile cLogFile = new CLogFile();

            try
            {
                // Every call through these two overloads goes to the ALM folder, whatever the log
                // type.
                cLogFile.WriteLog(LogWriteTo.ALM, type, className, "", logText);
            }
            catch (Exception ex)
            {
                WriteDebugLog(CLASS_NAME, string.Format("{0}___{1}({2}))", className, logText, ex.Message));
            }
        }

        /// <summary>
        /// デバッグログ記録(RTCアプリでの確実に記録したい場合に使用する)
        /// </summary>
        /// <param name="className">クラス名</param>
        /// <param name="logText">ログメッセージ</param>
        public static void WriteDebugLogForce(string className, string logText)
        {
            // Passes LogWriteTo.DBG, which the five-argument overload drops, so this overload
            // writes nothing.
            WriteDebugLogForce(LogWriteTo.DBG, className, "", logText);
        }

        /// <summary>
        /// デバッグログ記録(RTCアプリでの確実に記録したい場合に使用する)
        /// </summary>
        /// <param name="logWriteTo">保存先フォルダ</param>
        /// <param name="className">クラス名</param>
        /// <param name="subInfo">トラブル調査用情報（サブクラス名など）</param>
        /// <param name="logText">ログメッセージ</param>
        public static void WriteDebugLogForce(
            LogWriteTo logWriteTo, string className, string subInfo, string logText)
        {
            // Fills in LogType.Information.
            WriteDebugLogForce(logWriteTo, LogType.Information, className, subInfo, logText);
        }

        /// <summary>
        /// デバッグログ記録(RTCアプリでの確実に記録したい場合に使用する)
        /// </summary>
        /// <param name="logWriteTo">保存先フォルダ</param>
        /// <param name="type">ログの種類</param>
        /// <param name="className">クラス名</param>
        /// <param name="subInfo">トラブル調査用情報（サブクラス名など）</param>
        /// <param name="logText">ログメッセージ</param>
        public static void WriteDebugLogForce(
            LogWriteTo logWriteTo, LogType type, string className, string subInfo, string logText)
        {
            // DBG writes are discarded before any file is opened.
            if (logWriteTo == LogWriteTo.DBG) return;

            CLogFile cLogFile = new CLogFile();

            try
            {
                cLogFile.WriteLog(logWriteTo, type, className, subInfo, logText);
            }
            catch (Exception ex)
            {
                // The recovery call below goes through the DBG overload and returns at once, and
                // the name check also blocks it, so a failed write is never retried.
                if (className != CLASS_NAME)
                {
                    WriteDebugLogForce(CLASS_NAME, string.Format("{0}___{1}({2}))({3})", type, className, logText, ex.Message));
                }
            }
        }

    }
}
