/*
 * Declares the shared enumerations and integer constants used by the alarm client, with no logic
 * of its own. They cover device kinds, connection and alarm states for monitoring, monitoring
 * methods, the mail-sending mode, the alarm output kind, and log codes, types and destinations.
 * The types are split across the VR_AL700 and VR_AL700CL namespaces, so code must import the
 * namespace that holds the type it needs. Members without an explicit number take implicit values
 * from 0 in declaration order, so reordering or inserting members changes their integer values.
 */
using System.Windows.Forms;
using VR_CM700CL;

///////////////////////////////////////////////////////////////////////////////
// 列挙定義
///////////////////////////////////////////////////////////////////////////////
namespace VR_AL700
{
    #region DeviceString:デバイス列挙体
    /// <summary>
    /// デバイス列挙定義
    /// </summary>
    public enum DeviceType : int
    {
        /// <summary>
        /// Zero is the value an uninitialised DeviceType field or array element holds, so UNKNOWN
        /// marks a device kind that was never set.
        /// </summary>
        UNKNOWN = 0,    // 初期値
        VR400   = 1,    // VR400
        VR500   = 2,    // VR500
        VR700   = 3,    // VR700
        VRL140  = 4,    // VRL140
        VR700VLASV = 5, // VR700VLASV
        VR800   = 6,    // VR800
        VR900   = 7,    // VR900

        /// <summary>
        /// Numbering jumps from 7 to 100, so the two groups stay apart; casting any integer from 8
        /// to 99 yields a DeviceType with no named member.
        /// </summary>
        MP100SV = 100,  // mp100SV
        FTF10   = 101,  // FTF10
    };
    #endregion DeviceString:デバイス列挙体
}

namespace VR_AL700CL
{
    // 状態遷移の種類
    #region ConnectStatus
    public enum ConnectStatus
    {
        // 接続なし

        // 安定状態

        NoConnect_Stay,     // 初期値、接続なし、安定状態。
        /// <summary>
        /// The states are numbered implicitly from 0, so NoConnect_Stay is the default value.
        /// Connect_Stay ends up as 9.
        /// </summary>
        NoConnect_Stay2,    // 接続なし、安定状態。

        // アラームチェック

        NoConnect_FirstTry,                 // 接続開始ボタンが押されたとき。IP接続開始、VR400 アラームチェック使用時
        /// <summary>
        /// The Wait states follow their Try states directly, so each try and its wait have adjacent
        /// numbers (FirstTry 2, FirstTryWait 3).
        /// </summary>
        NoConnect_FirstTryWait,
        NoConnect_ConnectTryNew,            // 状態監視-ping-->アラームチェック
        NoConnect_ConnectTry,               // 状態監視-ping-->リトライ中
        NoConnect_ConnectRetryWait,
        NoConnect_ConnectTry2,              // 状態監視-ping-->アラームチェック開始2--->リトライ中
        NoConnect_ConnectRetry2Wait,

        // 接続あり。通常ルート

        Connect_Stay,           // 接続あり、安定状態、ヘルスリクエストの繰り返し。装置からのリクエストなし。
        Connect_HealthTry,
        Connect_HealthRetryWait,
        Connect_DataSendTry,
        Connect_DataSendRetryWait,
     };
    #endregion
    // 状態監視アラーム状態
    #region AlarmInfo
    public enum AlarmInfo
    {
        /// <summary>
        /// Shares member names with ConnectStatus but not numbers: Connect_Stay is 4 here and 9
        /// there, so values cannot be converted between the two enums by casting through int.
        /// </summary>
        NoConnect_Stay,             // 接続なし、安定状態。
        NoConnect_NewTryNG,
        NoConnect_ConnectedNG,
        NoConnect_PingNG,

        Connect_Stay,               // 接続あり、安定状態、ヘルスチェックの繰り返し。
        Connect_AlarmNow,           // 接続あり。アラーム発生中
        Connect_AlarmNow_New,       // 接続あり。アラーム初回発生中

        /// <summary>
        /// Connect_AlarmNow_New is 6, so NoInfo is 7.
        /// </summary>
        NoInfo,                     // アラーム情報なし

        LocalWatchOK,               // ローカル監視OK
        LocalWatchNG,               // ローカル監視NG
    };
    #endregion AlarmInfo
    /// <summary>
    /// 監視の種類
    /// </summary>
    // 監視の種類
    #region WatchStatus
    public enum WatchStatus
    {
        /// <summary>
        /// No is 0 and therefore the default, meaning monitoring is off unless a method is chosen.
        /// </summary>
        No,             // 監視しない

        Ping,
        Tcp,
        Udp,
        Local,
        CESCL,
        CesThrough,
    };
    #endregion WatchStatus
    // SMTPクライアント-アカウント-SMTP認証
    #region SMTPAccountPOP3Use
    public enum SMTPAccountPOP3Use
    {
        /// <summary>
        /// Pop3 is 0, so a new or unset value means a POP3 connection comes before SMTP.
        /// </summary>
        Pop3,           // SMTP使用の前にPOP3接続
        Smtp,           // 直接SMTP接続
    };
    #endregion SMTPAccountPOP3Use
    // アラーム出力ファイルのkindFlag
    #region eAlarmOutputKind
    /// <summary>
    /// アラーム出力ファイルのkindFlag
    /// </summary>
    public enum eAlarmOutputKind
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches neither member and must be treated
        /// as unset.
        /// </summary>
        AllAlarm = 1,       //全アラーム
        ALAlarmOnly = 2     // ALarm only
    };
    #endregion eAlarmOutputKind
    
    // アクション待ち状態
    #region ActionWaitType
    public enum ActionWaitType
    {
        /// <summary>
        /// Setting is 0 and is therefore the default wait type.
        /// </summary>
        Setting,            //タスクトレイアプリケーションの設定中で自動実行などが無効
        SetFormStart,
    }
    #endregion ActionWaitType

    #region SelectFlag
    /// <summary>
    /// Off is 0 and On is 1, so the value converts directly to and from a 0/1 flag.
    /// </summary>
    public enum SelectFlag
    {
        Off,
        On
    }
    #endregion SelectFlag
}

namespace VR_AL700
{
    #region LogCode
    /// <summary>
    /// Implicit values are APP 0, ERR 1, TRC 2, PRC 3.
    /// </summary>
    public enum LogCode { APP, ERR, TRC, PRC };
    #endregion LogCode
    // ログのタイプ
    #region LogType
    public enum LogType
    {
        /// <summary>
        /// Information is 0 and is the default; Unknown is last at 4.
        /// </summary>
        Information,
        Clear,
        Exclamation,
        Error,
        Unknown
    }; 
    #endregion LogType

    /// <summary>
    /// ログ表示有無
    /// </summary>
    // ログ表示有無
    #region LogShow
    public enum LogShow
    {
        /// <summary>
        /// None is 0, so a default LogShow neither displays the entry nor plays a sound.
        /// </summary>
        None,
        Show,
        SoundOnly
    }
    #endregion LogShow

    #region LogOperation
    public enum LogOperation
    {
        ForUser,
        Other
    }
    #endregion LogOperation

    /// <summary>
    /// ログの保存先Type
    /// </summary>
    // ログの保存先Type
    #region LogWriteTo
    public enum LogWriteTo
    {
        /// <summary>
        /// The names match LogCode but the numbers differ: PRC is 2 here and 3 in LogCode, and TRC
        /// is 3 here and 2 there. Map between the two enums by name, not by value.
        /// </summary>
        ALM, ERR, PRC, TRC, DBG, MAIL
    }
    #endregion LogWriteTo

    #region LogSubType
    public enum LogSubType
    {
        Normal,
        System,
        Record
    }
    #endregion LogSubType

    #region LogCategory
    /// <summary>
    /// ログの分類
    /// </summary>
    public enum LogCategory
    {
        /// <summary>
        /// A single member, AlarmServer with value 0, so every default LogCategory is AlarmServer.
        /// </summary>
        AlarmServer
    }
    #endregion LogCategory

    #region LogGroup
    /// <summary>
    /// ログのグループ
    /// </summary>
    public static class LogGroup
    {
        /// <summary>
        /// A static class of int constants, not an enum, so the value can be passed wherever a
        /// plain int is expected.
        /// </summary>
        public const int CesClient = 1;
    }
    #endregion LogGroup

    #region TextBoxType
    /// <summary>
    /// CTextBox.TextBox_Type_State の入力制限 (2:半角)
    /// </summary>
    public static class TextBoxType
    {
        /// <summary>
        /// Plain int constant, so it can be assigned to an int property without a cast.
        /// </summary>
        public const int ALPHA_NUMERIC = 2;
    }
    #endregion TextBoxType
}
