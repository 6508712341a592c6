/*
 * Keeps per-session state in the parallel arrays stSession and tStatusQ and mirrors it into the
 * dgvSessionInfo grid. prALlSessionStart fills the sessions for the chosen start mode, passes
 * counts and ports to frmConnectUdp and frmConnectTcp, opens them and enables the 500 ms timer;
 * prAllSessionClose reverses this. Event logs enter at prAddEventLog, pass through
 * prAddEventLogCesClient for a CESCL session, and end in prAddEventLogMain, which updates queue
 * counts, alarm state and new-alarm flags. Event handling only raises _PopupRQ and _FromCloseRQ;
 * each timer tick repaints the grid, renews the alarm sound and shows or hides this form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using VR_AL700;
using VR_AL700CL.Properties;

namespace VR_AL700CL
{
    /// <summary>
    /// アラーム監視 シミュレータメイン画面
    /// </summary>
    /// <remarks>
    /// アラーム監視 シミュレータメイン画面
    /// </remarks>
    public partial class frmSessionMain : Form
    {
        /// <summary>
        /// クラス名
        /// </summary>
        public const string CLASS_NAME = "SESSION";

        /// <summary>
        /// エンコード
        /// </summary>
        private const string ENCODING_NAME = "Shift_JIS";

        /// <summary>
        /// セッション情報
        /// </summary>
        public struct stSessionInfo
        {
            /// <summary>
            /// セッションID
            /// </summary>
            /// <remarks>
            /// 1: 自端末
            /// 2～N:IPアドレス設定
            /// </remarks>
            public int ID;
            /// <summary>
            /// 監視装置名
            /// </summary>
            public string VRName;
            /// <summary>
            /// IPアドレス
            /// </summary>
            public IPAddress RemoteIPAddress;
            /// <summary>
            /// TCPの接続先ポート
            /// </summary>
            public int RemotePort;
            /// <summary>
            /// 監視状態
            /// </summary>
            public WatchStatus watchStatus;

            public string WatchProductName;
            /// <summary>
            /// 装置ID
            /// </summary>
            public int LoggerID;
            /// <summary>
            /// グループID
            /// </summary>
            public int GroupID;

            /// <summary>
            /// Filled from the UserName of CES session info in prEditEventLogSessionInfo, shown in
            /// the group-name column and returned by fcSessionIdToGroupName; a row that never
            /// received session info keeps the default null.
            /// </summary>
            public string GroupName;
            /// <summary>
            /// 接続状態
            /// </summary>
            public ConnectStatus connectStatus;
            /// <summary>
            /// クライアント切断要因コード
            /// </summary>
            /// <remarks>
            /// udpのみ通知有
            /// </remarks>
            public int CloseReason;
            /// <summary>
            /// 実行内容ステータス確認
            /// </summary>
            public struct iStatusCount
            {
                /// <summary>
                /// ＵＤＰ送信時のリトライ回数
                /// </summary>
                public int iRetry_Certify;
                /// <summary>
                /// ＵＤＰ送信時のリトライ待ち時間
                /// </summary>
                public int iRetryWait_Certify;
                /// <summary>
                /// ＵＤＰ送信時のリトライ回数
                /// </summary>
                public int iRetry_Health;
                /// <summary>
                /// ＵＤＰ送信時のリトライ待ち時間
                /// </summary>
                public int iRetryWait_Health;
                /// <summary>
                /// ＵＤＰ送信時のリトライ回数
                /// </summary>
                public int iRetry_DataSend;
                /// <summary>
                /// ＵＤＰ送信時のリトライ待ち時間
                /// </summary>
                public int iRetryWait_DataSend;
                /// <summary>
                /// ヘルスチェック情報送信時のトランザクションＩＤカウンタ
                /// </summary>
                public int HealthSequence;
                /// <summary>
                /// データ送信情報送信時のシーケンスカウンタ
                /// </summary>
                public int SendSequence;
                /// <summary>
                /// データ受信情報送信時のシーケンスカウンタ
                /// </summary>
                public int RecvSequence;
            }
            /// <summary>
            /// 実行内容ステータス確認
            /// </summary>
            public iStatusCount iCount;
            /// <summary>
            /// データ要求送信時の送信元ID （DAL9999使用）
            /// </summary>
            public string Sender;
            /// <summary>
            /// 製品ヘッダー（製品名登録用）
            /// </summary>
            public string ProductHeader;
            /// <summary>
            /// 装置IDで使用
            /// </summary>
            public int LoggerType;
            /// <summary>
            /// DB監視イベントのシーケンス番号
            /// </summary>
            public int DbSequence;
            /// <summary>
            /// アラーム状態
            /// </summary>
            public AlarmInfo alarmInfo;
            /// <summary>
            /// 接続開始時間
            /// </summary>
            public DateTime connectStartTime;
            /// <summary>
            /// 接続継続時間
            /// </summary>
            public DateTime connectingTime;
            /// <summary>
            /// 実況アラーム個数
            /// </summary>
            public int CountStatusQ;
            /// <summary>
            /// (仕様確認)実況0x05アラーム個数
            /// </summary>
            public int CountStatusQ_0x05;
            /// <summary>
            /// 最新アラーム内容
            /// </summary>
            public string Memo;
            /// <summary>
            /// 新規アラームフラグ
            /// </summary>
            public bool NewAlarmOn;
            /// <summary>
            /// (仕様確認)新規アラームフラグ(0x05)
            /// </summary>
            public bool NewAlarmOn_0x05;
            /// <summary>
            /// UDP回線情報で使用
            /// </summary>
            /// <remarks>
            /// Board1情報回線種別
            /// </remarks>
            public byte[] BoardKind;
            /// <summary>
            /// UDP回線情報で使用
            /// </summary>
            /// <remarks>
            /// Board1回線状態（正常:0x5A／異常:0x11）
            /// </remarks>
            public byte[] ChannelStatus;
            /// <summary>
            /// 回線情報更新時間
            /// </summary>
            public DateTime ChannelInfoTimeNew;
            /// <summary>
            /// 最新アラーム更新時間
            /// </summary>
            public DateTime AlarmInfoTimeNew;

        }

        /// <summary>
        /// ステータス確認：設定
        /// </summary>
        public struct stStatusCountSet
        {
            /// <summary>
            /// ステータス確認：アラーム名称
            /// </summary>
            public string Name;
            /// <summary>
            /// ステータス確認：時間設定（単位 ms）
            /// </summary>
            public int iStatusTime;
            /// <summary>
            /// ステータス確認：時間設定（単位 ms）
            /// </summary>
            public int iStatusTime_Max;
            /// <summary>
            /// ステータス確認：リトライ回数（回）
            /// </summary>
            public int iRetry_Max;
            /// <summary>
            /// ステータス確認：リトライインターバル（単位 ms）
            /// </summary>
            public int iRetryWait_Max;
            /// <summary>
            /// ステータス確認：内容説明
            /// </summary>
            public string memo;

        }

        /// <summary>
        /// Sizes stSession, tStatusQ and the grid rows alike, so valid session indices run from 0
        /// to 500. prAddEventLogCesClient refuses to add a session once _SessionListViewCount
        /// reaches this value.
        /// </summary>
        private const int MAX_SESSION_NUM = 501;
        /// <summary>
        /// Written to each session's Sender by prSessionInfoClear, so every cleared row shows this
        /// ID in the sender column.
        /// </summary>
        private const string CLIENT_ID = "DAL9999";
        /// <summary>
        /// Prefix that CES session-info and channel-info messages must start with. fcCheckKey tests
        /// for it and fcCutKey strips it, so "_AL_abc" is accepted and becomes "abc", while a
        /// message shorter than four characters is rejected.
        /// </summary>
        private const string AL_DATA_MESSAGE_KEY = "_AL_";
        /// <summary>
        /// グループ設定管理件数
        /// </summary>
        public const int MAX_ROWS_GROUP = 6;

        /// <summary>
        /// 製品名
        /// </summary>
        public const string NAME_PRODUCT_VR464 = "VR-464    ";
        /// <summary>
        /// Like the one above, each product name is padded with trailing spaces to exactly ten
        /// characters, giving every name the same fixed width; keep that width when adding another.
        /// </summary>
        public const string NAME_PRODUCT_VR408 = "VR-408    ";
        public const string NAME_PRODUCT_VR448PRI = "VR-448PRI ";
        public const string NAME_PRODUCT_VR432BRI = "VR-432BRI ";
        public const string NAME_PRODUCT_VR508A = "VR-508A   ";
        public const string NAME_PRODUCT_VR504BRI = "VR-508BRI ";
        public const string NAME_PRODUCT_VR508H = "VR-508H   ";
        public const string NAME_PRODUCT_VR600VOIP = "VR-600VOIP";
        public const string NAME_PRODUCT_VR700 = "VR-700    ";
        public const string NAME_PRODUCT_VR700CES = "VR-700CES ";
        public const string NAME_PRODUCT_VR800 = "VR-800    ";
        public const string NAME_PRODUCT_VR800CES = "VR-800CES ";

        /// <summary>
        /// イベントコード
        /// </summary>
        private const int EVENT_CODE_CHANGE_ALARM_AL_OUT = 0x05100000;
        /// <summary>
        /// prAddEventLogMain runs its alarm-change switch and its mail step only for the AL-out and
        /// pre-out codes, and prChannelInfoNew treats both as carrying no channel data. The next
        /// two codes are the ones whose messages prAddEventLogCesClient checks for the key.
        /// </summary>
        private const int EVENT_CODE_CHANGE_ALARM_PRE_OUT = 0x05100001;
        private const int EVENT_CODE_CES_SESSION_INFO = 0x05F00001;
        private const int EVENT_CODE_CHANNEL_INFO = 0x05F00002;
        /// <summary>
        /// Masking with EVENT_CODE_KIND_MASK keeps only the top byte of a code, and
        /// prAddEventLogMain refreshes channel data only when that byte differs from the one in
        /// EVENT_CODE_KIND_STATUS. For example 0x05100000 masks to 0x05000000, which is not
        /// 0x09000000, so that alarm code counts as non-status.
        /// </summary>
        private const long EVENT_CODE_KIND_MASK = 0xFF000000;
        private const long EVENT_CODE_KIND_STATUS = 0x09000000;

        /// <summary>
        /// イベント種別
        /// </summary>
        private const int EVENT_TYPE_INFO = 0;
        /// <summary>
        /// Matched against eventlog.Type in prAddEventLogMain: info and notice leave the alarm
        /// switch untouched, recover clears the new-alarm flags, and disconnect and alarm request
        /// the popup and are the only types considered for mail.
        /// </summary>
        private const int EVENT_TYPE_RECOVER = 1;
        private const int EVENT_TYPE_DISCONNECT = 2;
        private const int EVENT_TYPE_ALARM = 3;
        private const int EVENT_TYPE_NOTICE = 4;

        /// <summary>
        /// Defines the column order of dgvSessionInfo. prSessionInfoMakeGridView reads this array,
        /// stClmHeaderText and iClmWidth by the same index, so all three must keep equal length and
        /// matching order; inserting an entry in only one of them shifts every later header and
        /// width.
        /// </summary>
        private string[] stClmName = new string[] {
            COL_ID,

            COL_NAME,
            COL_IPADDRESS,
            COL_ALART_INFO,

            COL_PORT,
            COL_WATCH_STATUS,
            COL_WATCH_PRODUCT_NAME,
            COL_LOGGER_ID,
            COL_GROUP_ID,
            COL_GROUP_NAME,

            COL_CONNECT_STATUS,
            COL_CLOSE_REASON,

            COL_CONNECT_START_TIME,
            COL_CONNECTING_TIME,

            COL_Q_CNT,

            COL_Q_CNT_0x05,

            COL_MEMO,

            COL_CHANEL_INFO_TIME_NEW,
            COL_ALARM_INFO_TIME_NEW,

            COL_DB_SEQUENCE,

            COL_SENDER,

            COL_RETRY_11,
            COL_RETRY_12,
            COL_RETRY_21,
            COL_RETRY_22,
            COL_RETRY_41,
            COL_RETRY_42,
            COL_SEQ_HEALTH,
            COL_SEQ_DATASEND,
            COL_SEQ_DATARECIVE,

            COL_BOARD_KIND,
            COL_CHANEL_STATUS

        };

        /// <summary>
        /// Header text for each column, paired by position with stClmName.
        /// </summary>
        private string[] stClmHeaderText = new string[] {
            COL_HEADER_TEXT_ID,
            COL_HEADER_TEXT_NAME,
            COL_HEADER_TEXT_IPADDRESS,
            COL_HEADER_TEXT_ALART_INFO,

            COL_HEADER_TEXT_PORT,
            COL_HEADER_TEXT_WATCH_STATUS,
            COL_HEADER_TEXT_WATCH_PRODUCT_NAME,
            COL_HEADER_TEXT_LOGGER_ID,
            COL_HEADER_TEXT_GROUP_ID,
            COL_HEADER_TEXT_GROUP_NAME,

            COL_HEADER_TEXT_CONNECT_STATUS,
            COL_HEADER_TEXT_CLOSE_REASON,

            COL_HEADER_TEXT_CONNECT_START_TIME,
            COL_HEADER_TEXT_CONNECTING_TIME,

            COL_HEADER_TEXT_Q_CNT,

            COL_HEADER_TEXT_Q_CNT_0x05,

            COL_HEADER_TEXT_MEMO,

            COL_HEADER_TEXT_CHANEL_INFO_TIME_NEW,
            COL_HEADER_TEXT_ALARM_INFO_TIME_NEW,

            COL_HEADER_TEXT_DB_SEQUENCE,
            COL_HEADER_TEXT_SENDER,

            COL_HEADER_TEXT_RETRY_11,
            COL_HEADER_TEXT_RETRY_12,
            COL_HEADER_TEXT_RETRY_21,
            COL_HEADER_TEXT_RETRY_22,
            COL_HEADER_TEXT_RETRY_41,
            COL_HEADER_TEXT_RETRY_42,
            COL_HEADER_TEXT_SEQ_HEALTH,
            COL_HEADER_TEXT_SEQ_DATASEND,
            COL_HEADER_TEXT_SEQ_DATARECIVE,

            COL_HEADER_TEXT_BOARD_KIND,
            COL_HEADER_TEXT_CHANEL_STATUS


        };

        /// <summary>
        /// Pixel width for each column, paired by position with stClmName;
        /// prDgvSessionInfoColumnsVisible restores these widths whenever the detail columns are
        /// hidden again.
        /// </summary>
        private int[] iClmWidth = new int[] {
            COL_WIDTH_ID,
            COL_WIDTH_NAME,
            COL_WIDTH_IPADDRESS,
            COL_WIDTH_ALART_INFO,

            COL_WIDTH_PORT,
            COL_WIDTH_WATCH_STATUS,
            COL_WIDTH_WATCH_PRODUCT_NAME,
            COL_WIDTH_LOGGER_ID,
            COL_WIDTH_GROUP_ID,
            COL_WIDTH_GROUP_NAME,

            COL_WIDTH_CONNECT_STATUS,
            COL_WIDTH_CLOSE_REASON,

            COL_WIDTH_CONNECT_START_TIME,
            COL_WIDTH_CONNECTING_TIME,

            COL_WIDTH_Q_CNT,

            COL_WIDTH_Q_CNT_0x05,

            COL_WIDTH_MEMO,

            COL_WIDTH_CHANEL_INFO_TIME_NEW,
            COL_WIDTH_ALARM_INFO_TIME_NEW,

            COL_WIDTH_DB_SEQUENCE,

            COL_WIDTH_SENDER,

            COL_WIDTH_RETRY_11,
            COL_WIDTH_RETRY_12,
            COL_WIDTH_RETRY_21,
            COL_WIDTH_RETRY_22,
            COL_WIDTH_RETRY_41,
            COL_WIDTH_RETRY_42,
            COL_WIDTH_SEQ_HEALTH,
            COL_WIDTH_SEQ_DATASEND,
            COL_WIDTH_SEQ_DATARECIVE,

            COL_WIDTH_BOARD_KIND,
            COL_WIDTH_CHANEL_STATUS
        };

        /// <summary>
        /// グリッドビューのCOL文字列 あらため
        /// </summary>
        private const string COL_ID = "ID";
        /// <summary>
        /// Each value is both a column Name in the grid and the key used by the indexer
        /// dgvSessionInfo[name, row], so renaming one here renames the column everywhere it is
        /// addressed.
        /// </summary>
        private const string COL_NAME = "VRName";
        private const string COL_IPADDRESS = "RemoteIPAddress";
        private const string COL_PORT = "RemotePort";
        private const string COL_WATCH_STATUS = "watchStatus";
        private const string COL_WATCH_PRODUCT_NAME = "WatchProductName";
        private const string COL_LOGGER_ID = "LoggerID";
        private const string COL_GROUP_ID = "GroupID";
        private const string COL_GROUP_NAME = "GroupName";
        private const string COL_ALART_INFO = "alarmInfo";
        private const string COL_CONNECT_STATUS = "connectStatus";
        private const string COL_CLOSE_REASON = "CloseReason";

        private const string COL_DB_SEQUENCE = "DbSequence";

        private const string COL_SENDER = "Sender";

        private const string COL_CONNECT_START_TIME = "connectStartTime";
        private const string COL_CONNECTING_TIME = "connectingTime";

        private const string COL_RETRY_11 = "iRetry_Certify";
        private const string COL_RETRY_12 = "iRetryWait_Certify";
        private const string COL_RETRY_21 = "iRetry_Health";
        private const string COL_RETRY_22 = "iRetryWait_Health";
        private const string COL_RETRY_41 = "iRetry_DataSend";
        private const string COL_RETRY_42 = "iRetryWait_DataSend";

        private const string COL_SEQ_HEALTH = "HealthSequence";
        private const string COL_SEQ_DATASEND = "SendSequence";
        private const string COL_SEQ_DATARECIVE = "RecvSequence";

        private const string COL_Q_CNT = "CountStatusQ";

        private const string COL_Q_CNT_0x05 = "CountStatusQ_0x05";

        private const string COL_MEMO = "Memo";

        private const string COL_BOARD_KIND = "BoardKind";
        private const string COL_CHANEL_STATUS = "ChannelStatus";

        private const string COL_CHANEL_INFO_TIME_NEW = "ChannelInfoTimeNew";
        private const string COL_ALARM_INFO_TIME_NEW = "AlarmInfoTimeNew";

        /// <summary>
        /// グリッドビューの表示文字列 あらため
        /// </summary>
        private const string COL_HEADER_TEXT_ID = "ID";
        /// <summary>
        /// Header text only; no lookup uses these strings.
        /// </summary>
        private const string COL_HEADER_TEXT_NAME = "装置名";
        private const string COL_HEADER_TEXT_IPADDRESS = "IPアドレス";
        private const string COL_HEADER_TEXT_PORT = "送信ポート";
        private const string COL_HEADER_TEXT_WATCH_STATUS = "監視状態";
        private const string COL_HEADER_TEXT_WATCH_PRODUCT_NAME = "製品名";
        private const string COL_HEADER_TEXT_LOGGER_ID = "装置ID";
        private const string COL_HEADER_TEXT_GROUP_ID = "グループID";
        private const string COL_HEADER_TEXT_GROUP_NAME = "グループ名";
        private const string COL_HEADER_TEXT_ALART_INFO = "状態";
        private const string COL_HEADER_TEXT_CONNECT_STATUS = "接続状態";
        private const string COL_HEADER_TEXT_CLOSE_REASON = "切断理由";


        private const string COL_HEADER_TEXT_DB_SEQUENCE = "DB更新";

        private const string COL_HEADER_TEXT_SENDER = "装置元ID";

        private const string COL_HEADER_TEXT_CONNECT_START_TIME = "接続開始日時";
        private const string COL_HEADER_TEXT_CONNECTING_TIME = "接続継続時間";

        private const string COL_HEADER_TEXT_RETRY_11 = "iRetry_Certify";
        private const string COL_HEADER_TEXT_RETRY_12 = "iRetryWait_Certify";
        private const string COL_HEADER_TEXT_RETRY_21 = "iRetry_Health";
        private const string COL_HEADER_TEXT_RETRY_22 = "iRetryWait_Health";
        private const string COL_HEADER_TEXT_RETRY_41 = "iRetry_DataSend";
        private const string COL_HEADER_TEXT_RETRY_42 = "iRetryWait_DataSend";

        private const string COL_HEADER_TEXT_SEQ_HEALTH = "HealthSequence";
        private const string COL_HEADER_TEXT_SEQ_DATASEND = "SendSequence";
        private const string COL_HEADER_TEXT_SEQ_DATARECIVE = "RecvSequence";

        private const string COL_HEADER_TEXT_Q_CNT = "アラーム数";

        private const string COL_HEADER_TEXT_Q_CNT_0x05 = "0x05アラーム数";

        private const string COL_HEADER_TEXT_MEMO = "最新ログ";

        private const string COL_HEADER_TEXT_BOARD_KIND = "ボード情報";
        private const string COL_HEADER_TEXT_CHANEL_STATUS = "回線情報";

        private const string COL_HEADER_TEXT_CHANEL_INFO_TIME_NEW = "回線情報更新";
        private const string COL_HEADER_TEXT_ALARM_INFO_TIME_NEW = "最新アラーム時刻";

        /// <summary>
        /// グリッドビューのカラム幅 あらため
        /// </summary>
        private const int COL_WIDTH_ID = 20;
        /// <summary>
        /// Initial widths in pixels. With the constructor's default visibility only the name,
        /// address and status columns show, taking 180 + 110 + 150 = 440 of the grid's 460-pixel
        /// width.
        /// </summary>
        private const int COL_WIDTH_NAME = 180;
        private const int COL_WIDTH_IPADDRESS = 110;
        private const int COL_WIDTH_ALART_INFO = 150;
        private const int COL_WIDTH_PORT = 40;
        private const int COL_WIDTH_WATCH_STATUS = 60;
        private const int COL_WIDTH_WATCH_PRODUCT_NAME = 90;
        private const int COL_WIDTH_LOGGER_ID = 40;
        private const int COL_WIDTH_GROUP_ID = 40;
        private const int COL_WIDTH_GROUP_NAME = 80;
        private const int COL_WIDTH_CONNECT_STATUS = 160;
        private const int COL_WIDTH_CLOSE_REASON = 60;
        private const int COL_WIDTH_DB_SEQUENCE = 40;
        private const int COL_WIDTH_SENDER = 60;
        private const int COL_WIDTH_CONNECT_START_TIME = 120;
        private const int COL_WIDTH_CONNECTING_TIME = 120;
        private const int COL_WIDTH_RETRY_11 = 30;
        private const int COL_WIDTH_RETRY_12 = 30;
        private const int COL_WIDTH_RETRY_21 = 30;
        private const int COL_WIDTH_RETRY_22 = 30;
        private const int COL_WIDTH_RETRY_41 = 30;
        private const int COL_WIDTH_RETRY_42 = 30;
        private const int COL_WIDTH_SEQ_HEALTH = 40;
        private const int COL_WIDTH_SEQ_DATASEND = 40;
        private const int COL_WIDTH_SEQ_DATARECIVE = 40;
        private const int COL_WIDTH_Q_CNT = 50;
        private const int COL_WIDTH_Q_CNT_0x05 = 50;
        private const int COL_WIDTH_MEMO = 120;

        private const int COL_WIDTH_BOARD_KIND = 40;
        private const int COL_WIDTH_CHANEL_STATUS = 40;

        private const int COL_WIDTH_CHANEL_INFO_TIME_NEW = 120;
        private const int COL_WIDTH_ALARM_INFO_TIME_NEW = 120;

        /// <summary>
        /// グリッドビュー サイズ
        /// </summary>
        private const int GRIDVIEW_HEIGHT_ROW_HEADER = 20;  //列ヘッダー用
        /// <summary>
        /// Applied to every row in prSessionInfoMakeGridView, replacing the designer's RowTemplate
        /// height of 21.
        /// </summary>
        private const int GRIDVIEW_HEIGHT_ROW = 17;         //行用

        /// <summary>
        /// 監視状態用 テキスト
        /// </summary>
        private const string TXT_WATCH_STATUS_NO = "未監視";
        /// <summary>
        /// Texts returned by fcSessionWatchStatus for each WatchStatus value; a value not listed
        /// there gives an empty cell.
        /// </summary>
        private const string TXT_WATCH_STATUS_LOCAL = "ローカルPC";
        private const string TXT_WATCH_STATUS_TCP = "TCP監視";
        private const string TXT_WATCH_STATUS_UDP = "UDP監視";
        private const string TXT_WATCH_STATUS_PING = "PING確認";
        private const string TXT_WATCH_STATUS_CES_CL = "CES監視";
        private const string TXT_WATCH_STATUS_CES_THROUGH = "CES経由監視";

        /// <summary>
        /// 接続状態用表記
        /// </summary>
        private const string SESSION_STATUS_NO_CONNECT_STAY = "未接続（待機）";
        /// <summary>
        /// Texts returned by fcSessionConnectStatus; ConnectStatus values with no entry there, such
        /// as NoConnect_FirstTry, give an empty cell.
        /// </summary>
        private const string SESSION_STATUS_NO_CONNECT_CONNECT_TRY = "未接続（接続応答待ち）";
        private const string SESSION_STATUS_NO_CONNECT_CONNECT_RETRY_WAIT = "未接続（接続リトライ待ち）";
        private const string SESSION_STATUS_NO_CONNECT_CONNECT_TRY2 = "接続中（認証応答待ち）";
        private const string SESSION_STATUS_NO_CONNECT_CONNECT_RETRY2_WAIT = "接続中（認証応答リトライ待ち）";
        private const string SESSION_STATUS_CONNECT_STAY = "接続中（待機）";
        private const string SESSION_STATUS_CONNECT_HEALTH_TRY = "接続中（ヘルスチェック応答待ち）";
        private const string SESSION_STATUS_CONNECT_HEALTH_RETRY_WAIT = "接続中（ヘルスチェックリトライ待ち）";
        private const string SESSION_STATUS_CONNECT_DATASEND_TRY = "接続中（データ送信応答待ち）";
        private const string SESSION_STATUS_CONNECT_DATASEBD_RETRT_WAIT = "接続中（データ送信リトライ待ち）";

        #region [CONNECTSTATUS確認 メッセージテキスト]
        /// <summary>
        /// 接続周りメッセージテキスト
        /// </summary>
        #region [アラーム監視ソフトへの一覧]
        private const string LOG_SESSION_ConnectTryNewNG_TimeOut = "アラーム監視サーバとの接続を確認できません。\r\n" + "装置の起動およびネットワーク接続を確認してください。\r\n" + "（接続応答待ちタイムアウト）"; //(応答なしTimeOut)

        private const string LOG_SESSION_ConnectTryNG_TimeOut = "接続要求を停止しました。\r\n" + "（接続応答待ち回数オーバー）"; //(応答ありTimeOut)

        /// <summary>
        /// This text is identical to LOG_SESSION_ConnectTryNewNG_TimeOut, so an event carrying it
        /// also satisfies the message comparison in prAddEventLogMain and yields
        /// NoConnect_NewTryNG.
        /// </summary>
        private const string LOG_SESSION_ConnectTry2NG_TimeOut = "アラーム監視サーバとの接続を確認できません。\r\n" + "装置の起動およびネットワーク接続を確認してください。\r\n" + "（接続応答待ちタイムアウト）"; //(応答NGTimeOut)

        private const string LOG_SESSION_ConnectTryNG_SessionOver = "アラーム監視サーバにより接続開始をキャンセルされました。\r\n" + "（セッション数オーバー）"; //(応答ありSessionOver)
        #endregion

        #region [リトライ破棄／処置継続不可イベント・疑似アラーム発行テキスト]
        private const string LOG_SESSION_ConnectTryNG = "接続トライ失敗";  //接続開始処理失敗

        private const string LOG_SESSION_Connect1OK = "認証応答待ち";       //接続開始処理成功（待受完了）

        private const string LOG_SESSION_Connect2OK = "接続を開始しました。";
        #endregion

        #region [切断要因detailテキスト]
        /// <summary>
        /// 切断要因detailメッセージテキスト
        /// </summary>
        #region [アラーム監視ソフトへの一覧]
        private const string LOG_SESSION_HealthCheck_OK = "ヘルスチェック正常";  //サーバ(ヘルスチェック応答)正常

        private const string LOG_SESSION_ClientClose = "クライアント切断";   //クライアント(終了要求)切断

        private const string LOG_SESSION_ClientClose_Maintenance = "接続を終了しました。";

        private const string LOG_SESSION_ClientClose_HealthRetry_NG = "アラーム監視サーバとの接続を確認できません。\r\n" + "装置の起動およびネットワーク接続を確認してください。\r\n" + "（ヘルスチェックタイムアウト）"; //クライアント(ヘルスチェック応答なし)切断（誤字ではありません。TimeOutはここに集約）

        private const string LOG_SESSION_ClientClose_DataSendAns_NG = "アラーム監視サーバとの接続を確認できません。\r\n" + "装置の起動およびネットワーク接続を確認してください。\r\n" + "（データ送信応答待ちタイムアウト）";  //クライアント(データ送信応答なし)切断

        private const string LOG_SESSION_ClientClose_SettingChenge = "接続を終了しました。（接続先登録変更）";

        private const string LOG_SESSION_ServerClose = "アラーム監視サーバにより切断されました。";   //サーバ要求切断

        private const string LOG_SESSION_ServerClose_VR700Maintenace = "アラーム監視サーバにより切断されました。\r\n" + "（VR700メインテナンス終了）"; //サーバ(VR700メンテナンス終了通知)切断
        private const string LOG_SESSION_ServerClose_UpsShutdown = "アラーム監視サーバにより切断されました。\r\n" + "（UPS電源障害）";  //サーバ(UPSシャットダウン通知受付)切断
        private const string LOG_SESSION_ServerClose_RtcControlExit = "アラーム監視サーバにより切断されました。\r\n" + "（RTC制御終了）";     //サーバ(RTC制御無効)切断
        private const string LOG_SESSION_ServerClose_PcShutdown = "アラーム監視サーバにより切断されました。\r\n" + "（PCシャットダウン通知受付）";    //サーバ(上記以外)切断（VR700装置再起動も含む）
        private const string LOG_SESSION_ServerClose_AL700Maintenace = "アラーム監視サーバにより切断されました。\r\n" + "（AL900メンテナンス切断）";    //AL900メンテナンス
        private const string LOG_SESSION_ServerClose_SettingOff = "アラーム監視サーバにより切断されました。\r\n" + "（「使用しない」設定に変更）";    //サーバ(「使用しない」設定)切断
        #endregion

        /// <summary>
        /// その他メッセージテキスト
        /// </summary>
        private const string LOG_SESSION_ = "";
        #endregion
        #endregion

        #region [ALARMINFO確認 メッセージテキスト]
        /// <summary>
        /// アラーム周りメッセージテキスト
        /// </summary>
        private const string ALARMINFO_NO_CONNECT_STAY = "未接続";
        /// <summary>
        /// All five no-connection texts read the same, so the status column cannot tell these
        /// AlarmInfo values apart; fcAlarmInfoToColor and fcAlarmInfoToBackColor also give them the
        /// same red text on pink.
        /// </summary>
        private const string ALARMINFO_NO_CONNECT_PING_NG = "未接続";
        private const string ALARMINFO_NO_CONNECT_NEW_TRY_NG = "未接続";
        private const string ALARMINFO_NO_CONNECT_STEY = "未接続";
        private const string ALARMINFO_NO_CONNECT_CONNECTED_NG = "未接続";

        private const string ALARMINFO_CONNECT_STAY = "接続中";
        private const string ALARMINFO_CONNECT_ALARM_NOW = "アラーム中";
        private const string ALARMINFO_CONNECT_ALARM_NOW_NEW = "アラーム中 (New)";

        private const string ALARMINFO_NO_INFO = "情報なし";

        /// <summary>
        /// Shown for local rows, whose alarm state prAddEventLogMain sets to LocalWatchOK or
        /// LocalWatchNG from the queue count instead of the connected states.
        /// </summary>
        private const string ALARMINFO_LOCAL_WATCH_OK = "動作中";
        private const string ALARMINFO_LOCAL_WATCH_NG = "アラーム中";
        #endregion

        #region [UDP通信 表示テキスト]
        /// <summary>
        /// UDP通信制御周りメッセージテキスト（ラベル表示単位）
        /// </summary>
        private const string STLBL_UDP_OPEN = "UDP通信：動作中";
        private const string STLBL_UDP_CLOSED = "UDP通信：停止中";
        #endregion

        #region [UDP通信 ログテキスト]
        /// <summary>
        /// UDP通信制御周りメッセージテキスト（ログ記録単位）
        /// </summary>
        private const string LOG_UDP_SEND = "send >> __";                                       //送信
        private const string LOG_UDP_RECV = "<< recv __";                                       //受信
        private const string LOG_UDP_OPEN = "udp_open";                                         //開始
        private const string LOG_UDP_CLOSE = "udp_close";                                       //終了
        #endregion

        #region [ヘルパーの各場所 表示テキスト]
        /// <summary>
        /// ヘルパーの各場所 表示テキスト
        /// </summary>
        private const string HELP_OFF = "";                                                         //ヘルプ表示無
        private const string HELP_BTN_CLOSE = "";                                                   //ヘルプ表示(閉じる)
        private const string HELP_BTN_CONFIRM_SOUND_ON = "";                                        //ヘルプ表示(確認:鳴動)
        private const string HELP_BTN_CONFIRM = "";                                                 //ヘルプ表示(確認:停止)
        private const string HELP_DGV_SESSIONINFO = "";                                             //ヘルプ表示(DGV:一覧)
        private const string HELP_LBL_MESSAGEVIEW = "";                                             //ヘルプ表示()
        #endregion

        /// <summary>
        /// セッション情報
        /// </summary>
        public stSessionInfo[] stSession = new stSessionInfo[MAX_SESSION_NUM];
        /// <summary>
        /// ステータスQ
        /// </summary>
        public CStatusQCesClient[] tStatusQ = new CStatusQCesClient[MAX_SESSION_NUM];


        /// <summary>
        /// Player for the looping alarm sound; prSoundPlayAlarm starts it and prSoundStop stops it.
        /// </summary>
        private CWaveSound _WaveSound = new CWaveSound();
        /// <summary>
        /// Tracks whether the loop is playing, so prSoundStatusRenew starts or stops the sound only
        /// on a change and not on every tick.
        /// </summary>
        private ClientAlarmSoundStatus _clientAlarmSoundStatus;
        /// <summary>
        /// Toggled by a right double-click on lblDebugView in debug mode; the constructor passes
        /// its initial false to prDgvSessionInfoColumnsVisible.
        /// </summary>
        private bool _ViewSwitch;
        /// <summary>
        /// Number of sessions set up by the start mode and handed to the UDP and TCP forms; it
        /// bounds the per-session initialisation loop in prALlSessionStart.
        /// </summary>
        private int _SessionListCount;
        /// <summary>
        /// Number of grid rows in use, which most loops here iterate over. In CL mode it equals
        /// _SessionListCount; in CES_CL mode it starts at 1, grows as prAddEventLogCesClient adds
        /// sessions and drops back to 1 in prConnectOpenView.
        /// </summary>
        internal int _SessionListViewCount;
        /// <summary>
        /// Last session that requested the popup; used only in the popup ON and OFF log lines.
        /// </summary>
        private int _NewAlarmSession;

        /// <summary>
        /// Once set by prPopup, later popups skip the ON log line while it stays true.
        /// </summary>
        private bool _IsPopupView;
        /// <summary>
        /// Raised by event handling and by prConnectCloseView, and consumed by the next tmrReView
        /// tick, which shows this form.
        /// </summary>
        private bool _PopupRQ;
        /// <summary>
        /// Raised on a recovery; the next tick starts the hide countdown only if prNoAlarmCheck
        /// then finds no row in alarm.
        /// </summary>
        private bool _FromCloseRQ;
        /// <summary>
        /// Starts true, so once the timer runs this form is hidden after the countdown if no row is
        /// in alarm.
        /// </summary>
        private bool _FromCloseRQ_WaitCount_Enable = true;
        private int _FromCloseRQ_WaitCount;
        /// <summary>
        /// With 500 ms ticks and a post-increment compare, the countdown fires on the seventh tick
        /// after starting from zero: the count reads 0 through 5 on ticks one to six and 6 &gt; 5
        /// on the seventh, about 3.5 seconds.
        /// </summary>
        private const int MAX_FROM_CLOSE_RQ_WAIT_COUNT = 5;

        /// <summary>
        /// Backing field of Instance; replaced whenever the previous form has been disposed.
        /// </summary>
        private static frmSessionMain _instance;

        /// <summary>
        /// Repaint timer; its interval and Tick handler are set in the constructor and it is
        /// enabled at the end of prALlSessionStart.
        /// </summary>
        private System.Windows.Forms.Timer tmrReView = new System.Windows.Forms.Timer();
        private ToolTip toolTip = new ToolTip();

        /// <summary>
        /// Shared settings handed to CMailNotice and checked for SendReport before an alarm mail is
        /// queued.
        /// </summary>
        private static CSetting.INFO_SETTING _m_Setting;

        /// <summary>
        /// When false the sound-stop button is hidden and prSoundStatusRenew stops, or never
        /// starts, the alarm sound.
        /// </summary>
        private static bool _AlarmOut;

        /// <summary>
        /// 状態変位アラーム メール送信時情報保持用
        /// </summary>
        public tSendMailBuffer _SendMailBuffer;
        /// <summary>
        /// 新規アラーム発生状態
        /// </summary>
        private static bool _bNewAlarmOnAll;
        /// <summary>
        /// 新規アラーム発生状態（ALアラームのみ）
        /// </summary>
        private static bool _bNewAlarmOnAlOnly;
        /// <summary>
        /// アラーム出力条件
        /// </summary>
        private static eAlarmOutputKind _AlarmOutKind;

        /// <summary>
        /// Copied into frmConnectUdp and frmConnectTcp by prALlSessionStart, so a change takes
        /// effect only at the next start. The UDP remote port is also stored as every session's
        /// RemotePort.
        /// </summary>
        private static int _UdpLocalPort;
        private static int _UdpRemotePort;
        private static int _TcpRemotePort;
        private static int _RetryInterval;

        /// <summary>
        /// Set true only when prALlSessionStart opens the connections, and false by
        /// prAllSessionClose.
        /// </summary>
        private static bool _Running;
        /// <summary>
        /// List of VR_CM700CL.CConsts.VRInfo entries read by the CL start mode; an element of
        /// another type makes the cast there throw.
        /// </summary>
        private static ArrayList _SessionInfoList;

        /// <summary>
        /// 最新情報取得
        /// </summary>
        public static frmSessionMain Instance
        {
            // Creates the form on first use and again after disposal, so callers always get a live
            // instance; a new instance starts with empty stSession and tStatusQ, nothing carried
            // over from the disposed one.
            get
            {
                if (_instance == null || _instance.IsDisposed)
                    _instance = new frmSessionMain();
                return _instance;
            }
        }

        public static CSetting.INFO_SETTING m_Setting
        {
            get { return _m_Setting; }
            set { _m_Setting = value; }
        }

        public static bool AlarmOut
        {
            get { return _AlarmOut; }
            set { _AlarmOut = value; }
        }

        /// <summary>
        /// Read-only to callers; recomputed on every prSoundStatusRenew as the OR of the rows'
        /// new-alarm flags.
        /// </summary>
        public static bool bNewAlarmOnAll
        {
            get { return _bNewAlarmOnAll; }
        }

        public static bool bNewAlarmOnAlOnly
        {
            get { return _bNewAlarmOnAlOnly; }
        }

        /// <summary>
        /// When set to ALAlarmOnly while AlarmOut is on, prSoundStatusRenew counts only the
        /// NewAlarmOn_0x05 flags; otherwise it counts NewAlarmOn.
        /// </summary>
        public static eAlarmOutputKind AlarmOutKind
        {
            get { return _AlarmOutKind; }
            set { _AlarmOutKind = value; }
        }

        public static int UdpLocalPort { get => _UdpLocalPort; set => _UdpLocalPort = value; }
        public static int UdpRemotePort { get => _UdpRemotePort; set => _UdpRemotePort = value; }
        public static int TcpRemotePort { get => _TcpRemotePort; set => _TcpRemotePort = value; }
        public static int RetryInterval { get => _RetryInterval; set => _RetryInterval = value; }
        public static bool Running { get => _Running;}
        public static ArrayList SessionInfoList { get => _SessionInfoList; set => _SessionInfoList = value; }
        /// <summary>
        /// クライアントアラーム音ステータス
        /// </summary>
        public enum ClientAlarmSoundStatus
        {
            /// <summary>
            /// ON
            /// </summary>
            On,
            /// <summary>
            /// OFF
            /// </summary>
            Off
        }

        /// <summary>
        /// 起動モード
        /// </summary>
        public enum AllStartMode
        {
            /// <summary>
            /// 起動時
            /// </summary>
            CL,
            /// <summary>
            /// 起動時、CES_CLの時
            /// </summary>
            CES_CL,
            /// <summary>
            /// 起動時、CESの時
            /// </summary>
            CES
        }

        /// <summary>
        /// メール送信時情報保持用
        /// </summary>
        public struct tSendMailBuffer
        {
            /// <summary>
            /// セッション別イベントログ
            /// </summary>
            public CMailNotice.tSessionEventlog[] sessionEvenglog;
            /// <summary>
            /// 件数
            /// </summary>
            public int Count;
        }

        #region コンストラクタ
        public frmSessionMain()
        {
            // The grid is built before either visibility call because both address columns by name
            // and would throw on a grid without them. The form is placed flush with the right edge
            // at the top of the primary screen's working area: a 1920-pixel area and a 500-pixel
            // form give x = 1420. The timer is left disabled until prALlSessionStart.
            InitializeComponent();

            // SuspendLayoutメソッドが呼び出されてから、ResumeLayoutメソッドが呼び出されるまでの間、
            // コントロールのレイアウト イベント (Resize イベントなど) を一時停止します。
            this.SuspendLayout();

            // +---------------------------------+
            // |  表示位置                       |
            // +---------------------------------+
            Location = new Point(
            Screen.PrimaryScreen.WorkingArea.Width - this.Width,
            0);

            // +---------------------------------+
            // | ラベル                          |
            // +---------------------------------+
            // メッセージ
            lblMessageView.Text = "";

            // +---------------------------------+
            // | ツールチップ                    |
            // +---------------------------------+
            toolTip.SetToolTip(btnStatusView, HELP_OFF);
            // HELP_OFF is empty, so these tool tips show no text.
            toolTip.SetToolTip(btnAlarmSoundStop, HELP_OFF);
            toolTip.SetToolTip(dgvSessionInfo, HELP_OFF);

            // 
            // tmrReView
            // 
            // Tick イベントを発生させる間隔をミリ秒単位で指定
            tmrReView.Interval = 500;
            // Because tmrReView_Tick disables the timer while it works and re-enables it at the
            // end, ticks never overlap and the 500 ms gap counts from the end of each tick.
            tmrReView.Enabled = false;
            tmrReView.Tick += new EventHandler(tmrReView_Tick);

            // 初期化
            stSession = new stSessionInfo[MAX_SESSION_NUM];

            // 初期化
            tStatusQ = new CStatusQCesClient[MAX_SESSION_NUM];

            // +---------------------------------+
            // | session情報                     |
            // +---------------------------------+
            // 情報一覧メイク処理
            prSessionInfoMakeGridView();

            // 情報一覧デバック表示処理
            prDgvSessionInfoColumnsVisibleDebug(false);

            // 情報一覧切り替え処理
            prDgvSessionInfoColumnsVisible(_ViewSwitch);

            // 初期化処理
            prSessionInit();

            // SuspendLayoutでレイアウト ロジックが一時停止されている場合は、
            // このメソッドを呼び出すことで、レイアウト ロジックを再開できます。
            this.ResumeLayout(false);

            // フォームの作成プロセス中に自動的なサイズ変更を一時停止して再開する際に使用する
            // サイズに依存する位置情報のレイアウトを再開します。
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void prSessionInit()
        {
        }

        /// <summary>
        /// シミュレータ動作開始処理
        /// </summary>
        public void prALlSessionStart(AllStartMode allStartMode, string CesIP)
        {
            // Clears the previous run before building the new one: queues and counters of
            // non-local rows, then grid cells, then sessions for the start mode, then counts,
            // ports and retry interval for the connection forms. The timer is enabled after the
            // catch, so it runs even when a step throws.
            try
            {
                // ステータス表示グリッドビューの表示内容をクリア
                for (int session = 0; session < _SessionListViewCount; session++)
                {
                    // Local rows keep their queue and alarm counts across a restart.
                    if (stSession[session].watchStatus != WatchStatus.Local)
                    {
                        //ステータスQのクリア
                        if (tStatusQ[session] != null)
                        {
                            tStatusQ[session].AllClear();
                        }

                        //アラームカウントのリセット
                        stSession[session].CountStatusQ = 0;
                        stSession[session].CountStatusQ_0x05 = 0;
                    }
                }

                // セッション情報の表示内容をクリア
                prSessionGridInfoCellClear();

                #region 起動時、
                // The mode sets _SessionListCount and _SessionListViewCount, which every later
                // loop in this method relies on.
                switch (allStartMode)
                {
                    case AllStartMode.CL:
                        prAllSessionStartModeCL();
                        break;

                    case AllStartMode.CES_CL:
                        prAllSessionStarModetCesCL(CesIP);
                        break;

                    case AllStartMode.CES:
                        prAllSessionStarModetCes(CesIP);
                        break;

                    default:
                        break;
                }

                // セッション情報の作成
                for (int session = 0; session < _SessionListCount; session++)
                {
                    // ID equals the array index; the grid double-click handler parses this ID back
                    // to find the session.
                    stSession[session].ID = session;
                    if (stSession[session].watchStatus != WatchStatus.Local)
                    {
                        // Each non-local row gets a fresh queue object and is reset to not
                        // connected with close reason 0 before prSessionInfoClear zeroes its
                        // counters.
                        tStatusQ[session] = new CStatusQCesClient();
                        stSession[session].alarmInfo = AlarmInfo.NoConnect_Stay;
                        stSession[session].connectStatus = ConnectStatus.NoConnect_Stay;
                        stSession[session].CloseReason = 0;

                        //接続状態の初期化
                        prSessionInfoClear(session);
                    }
                }

                // セッション情報の表示内容をクリア
                prSessionGridInfoReView();

                // UDP通信部に台数を与える
                VR_AL700.frmConnectUdp.Instance.SessionListCount = _SessionListCount;

                // TCP通信部に台数を与える
                VR_AL700.frmConnectTcp.Instance.SessionListCount = _SessionListCount;

                // ポート番号設定
                VR_AL700.frmConnectUdp.ReceivePort = _UdpLocalPort;
                // The static ports are set before prConnectOpen below, so the opened connections
                // use the current values.
                VR_AL700.frmConnectUdp.SendPort = _UdpRemotePort;
                VR_AL700.frmConnectTcp.RemotePort = _TcpRemotePort;

                // リトライ間隔設定
                VR_AL700.frmConnectUdp.RetryInterval = _RetryInterval;

                // In CES mode one session is left out of the count. CL mode with 3 entries gives 3
                // and opens both the UDP and TCP side; CES mode with 1 session gives 0, opens
                // nothing and leaves _Running as it was.
                int connectCount = _SessionListCount;
                if (allStartMode == AllStartMode.CES)
                {
                    connectCount--;
                }

                //UDP及びTCPクライアント通信の起動
                if (connectCount > 0)
                {
                    VR_AL700.frmConnectUdp.Instance.prConnectOpen();
                    VR_AL700.frmConnectTcp.Instance.prConnectOpen();
                    _Running = true;
                }
                #endregion

                //セッションタブメイク
                prSelectSessionView();
                prSelectSessionChannelView();
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prALlSessionStart[ 099 ] ({0})", err.Message));
            }
            //再表示用タイマー起動
            tmrReView.Enabled = true;
        }

        /// <summary>
        /// シミュレータ動作開始処理
        /// </summary>
        private void prAllSessionStartModeCL()
        {
            // Every list entry becomes a TCP-watched row with logger and group ID 0, but its
            // RemotePort is the UDP remote port. Both counts are set before the loop, so if
            // IPAddress.Parse throws on entry k, rows from k on keep their earlier contents and
            // the counts still include them.
            try
            {
                // CL監視情報の設定
                _SessionListCount = _SessionInfoList.Count;
                _SessionListViewCount = _SessionInfoList.Count;

                // CL監視情報の作成
                for (int session = 0; session < _SessionListViewCount; session++)
                {
                    //監視装置ステータス
                    stSession[session].watchStatus = WatchStatus.Tcp;
                    VR_CM700CL.CConsts.VRInfo vrInfo = (VR_CM700CL.CConsts.VRInfo)_SessionInfoList[session];
                    stSession[session].VRName = vrInfo.Name;
                    stSession[session].RemoteIPAddress = IPAddress.Parse(vrInfo.IP);
                    stSession[session].RemotePort = _UdpRemotePort;
                    stSession[session].LoggerID = 0;
                    stSession[session].GroupID = 0;
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prAllSessionStartModeCL[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// シミュレータ動作開始処理
        /// </summary>
        private void prAllSessionStarModetCesCL(string CesIP)
        {
            try
            {
                // CES監視情報の作成;
                stSession[0].watchStatus = WatchStatus.CESCL;
                stSession[0].VRName = "VR-900CES";
                // IPAddress.Parse throws on a malformed CesIP; the counts are assigned after it,
                // so they then keep their previous values. LoggerID 999 and GroupID 99 are
                // restored by prConnectCloseView for this row.
                stSession[0].RemoteIPAddress = IPAddress.Parse(CesIP);
                stSession[0].RemotePort = _UdpRemotePort;
                stSession[0].LoggerID = 999;
                stSession[0].GroupID = 99;

                // CES監視情報の設定
                _SessionListCount = 1;
                _SessionListViewCount = 1;
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prAllSessionStarModetCesCL[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// シミュレータ動作開始処理
        /// </summary>
        public void prAllSessionStarModetCes(string CesIP)
        {
            //未使用
        }

        /// <summary>
        /// シミュレータ動作停止処理
        /// </summary>
        public void prAllSessionClose()
        {
            try
            {
                // Stops the sound and marks it off first; each non-local row is then reset to
                // NoInfo with cleared new-alarm flags and passed through prConnectCloseView, which
                // for a CESCL row also resets every CES-through row.
                _Running = false;
                _bNewAlarmOnAll = false;
                prSoundStop();
                _clientAlarmSoundStatus = ClientAlarmSoundStatus.Off;

                //UDP及びTCPクライアント通信の終了
                VR_AL700.frmConnectUdp.Instance.prConnectClose();
                VR_AL700.frmConnectTcp.Instance.prConnectClose();

                //セッション状態の初期化
                for (int session = 0; session < _SessionListViewCount; session++)
                {
                    if (stSession[session].watchStatus != WatchStatus.Local)
                    {
                        //接続状態の初期化
                        stSession[session].alarmInfo = AlarmInfo.NoInfo;
                        stSession[session].connectStatus = ConnectStatus.NoConnect_Stay;
                        stSession[session].NewAlarmOn = false;
                        stSession[session].NewAlarmOn_0x05 = false;
                        prConnectCloseView(session);
                    }
                }
                // ステータス表示グリッドビューの表示内容をクリア
                prSessionGridInfoReView();

                prSelectSessionView();

                prSelectSessionChannelView();
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prAllSessionClose[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 接続開始処理
        /// </summary>
        public void prConnectOpenView(int session)
        {
            // Called when a session connects: calls AllClear on its queue, zeroes its counts and
            // refreshes the detail form if it shows this session. The queue is used without a null
            // test, so a row without one throws and is only logged.
            try
            {
                //ステータスQのクリア
                tStatusQ[session].AllClear();
                //アラームカウントのリセット
                stSession[session].CountStatusQ = 0;
                stSession[session].CountStatusQ_0x05 = 0;
                prSelectSessionViewSwitch(session);
                prSelectSessionChannelViewSwitch(session);
                if (stSession[session].watchStatus == WatchStatus.CESCL)
                {
                    // For the CES link row, rows 1 onward are cleared and the view count cut to 1,
                    // so CES-through rows leave the grid until new session info adds them again;
                    // the cells are cleared before the count drops so no stale rows remain.
                    for (int i = 1; i < _SessionListViewCount; i++)
                    {
                        //ステータスQのクリア
                        if (tStatusQ[i] != null)
                        {
                            tStatusQ[i].AllClear();
                        }
                        //アラームカウントのリセット
                        stSession[i].CountStatusQ = 0;
                        stSession[i].CountStatusQ_0x05 = 0;
                    }
                    // ステータス表示グリッドビューの表示内容をクリア
                    prSessionGridInfoCellClear();
                    //表示件数を1にする
                    _SessionListViewCount = 1; 
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prConnectOpenView[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 接続終了処理
        /// </summary>
        public void prConnectCloseView(int session)
        {
            // Called when a session disconnects, and for each non-local row by prAllSessionClose.
            // For a CESCL row it restores IDs 999 and 99, resets each CES-through row to NoInfo
            // with logger and group ID 0, and requests the popup; unlike prConnectOpenView it
            // leaves _SessionListViewCount unchanged.
            try
            {
                //接続状態の初期化
                prSessionInfoClear(session);

                if (stSession[session].watchStatus == WatchStatus.CESCL)
                {
                    stSession[session].LoggerID = 999;
                    stSession[session].GroupID = 99;
                    for (int i = 1; i < _SessionListViewCount; i++)
                    {
                        //接続状態の初期化
                        stSession[i].alarmInfo = AlarmInfo.NoInfo;
                        stSession[i].connectStatus = ConnectStatus.NoConnect_Stay;
                        stSession[i].NewAlarmOn = false;
                        stSession[i].NewAlarmOn_0x05 = false;
                        //セッションの特定操作
                        prSessionInfoClear(i);
                        stSession[i].LoggerID = 0;
                        stSession[i].GroupID = 0;

                    }
                    _PopupRQ = true;
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prConnectCloseView[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 接続状態の初期化
        /// </summary>
        private void prSessionInfoClear(int session)
        {
            // Resets the counters, sequences, timestamps and product header of one row. Name,
            // address, IDs, alarm state and connect state are left for the callers to set.
            try
            {
                //接続状態の初期化
                stSession[session].Sender = CLIENT_ID;
                stSession[session].iCount.iRetry_Certify = 0;
                stSession[session].iCount.iRetryWait_Certify = 0;
                stSession[session].iCount.iRetry_Health = 0;
                stSession[session].iCount.iRetryWait_Health = 0;
                stSession[session].iCount.iRetry_DataSend = 0;
                stSession[session].iCount.iRetryWait_DataSend = 0;
                stSession[session].iCount.HealthSequence = 0;
                stSession[session].iCount.SendSequence = 0;
                stSession[session].iCount.RecvSequence = 0;
                stSession[session].connectStartTime = DateTime.MinValue;
                stSession[session].DbSequence = 0;
                stSession[session].ProductHeader = "";
                stSession[session].connectingTime = DateTime.MinValue;

                stSession[session].ChannelInfoTimeNew = DateTime.MinValue;

                stSession[session].AlarmInfoTimeNew = DateTime.MinValue;

                // New buffers are allocated rather than cleared: 12 board bytes and 96 channel
                // bytes. Any reference the status view still holds keeps the old data.
                stSession[session].BoardKind = new byte[12];
                stSession[session].ChannelStatus = new byte[96];

                // Local rows keep their queue and counts; a missing queue is skipped, not created.
                if (stSession[session].watchStatus != WatchStatus.Local)
                {
                    //ステータスQのクリア
                    if (tStatusQ[session] != null)
                    {
                        tStatusQ[session].AllClear();
                    }
                    //アラームカウントのリセット
                    stSession[session].CountStatusQ = 0;
                    stSession[session].CountStatusQ_0x05 = 0;
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSessionInfoClear[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 監視装置別情報処理
        /// </summary>
        public void prWatchStatusControl(int session)
        {
            try
            {
                switch (stSession[session].watchStatus)
                {
                    case WatchStatus.No:
                        //未監視
                        //処理不要
                        break;
                    case WatchStatus.Ping:
                        //Ping監視
                        //処理不要
                        break;
                    case WatchStatus.Tcp:
                        //機種TCP監視
                        //処理不要
                        break;
                    case WatchStatus.Udp:
                        //機種UDP監視
                        //処理不要
                        break;
                    case WatchStatus.Local:
                        //ローカルPC監視
                        //処理不要
                        break;
                    case WatchStatus.CESCL:
                        //CES
                        //処理不要
                        break;
                    case WatchStatus.CesThrough:
                        //CES経由のCL
                        //処理不要
                        break;
                    default:
                        //該当なし
                        break;
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prWatchStatusControl[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// アラームイベント受信処理
        /// </summary>
        public void prAddEventLog(int session, CEventLog.t_Event_Log eventlog)
        {
            // Entry point for received event logs. Channel-info events are kept out of the debug
            // log. A CESCL row hands the event to prAddEventLogCesClient, whose result is ignored
            // here; any other row stamps its own logger ID, and its group ID unless local, onto
            // the event before prAddEventLogMain.
            try
            {
                #region デバッグログ出力
                if (eventlog.Code != EVENT_CODE_CHANNEL_INFO)
                {
                    Program.WriteDebugLogForce(VR_AL700.LogWriteTo.PRC, (LogType)eventlog.Type, CLASS_NAME, string.Format("{0:D4}_(sid:{1}_{2})", eventlog.ID, session, eventlog.ID_Logger), string.Format("(0x{0:X8}){1} ({2})", eventlog.Code, eventlog.GetMessageCutCR(), stSession[session].VRName));
                }
                #endregion

                if (stSession[session].watchStatus == WatchStatus.CESCL)
                {
                    prAddEventLogCesClient(eventlog);
                }
                else
                {
                    if (stSession[session].watchStatus != WatchStatus.Local)
                    {
                        eventlog.ID_Group = (short)stSession[session].GroupID;
                    }
                    eventlog.ID_Logger = (short)stSession[session].LoggerID;
                    prAddEventLogMain(session, eventlog);
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prAddEventLog[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// アラームイベント受信処理
        /// </summary>
        private void prAddEventLogMain(int session, CEventLog.t_Event_Log eventlog)
        {
            // Processes one event for one row in a fixed order: channel-info events update channel
            // data and stop, events with Show 0 stop, and the rest are queued, then update channel
            // data and the detail view, then pass the alarm-change switch, the queue-count status
            // step and the mail step.
            try
            {
                #region 回線情報更新
                //回線情報更新
                if (eventlog.Code == EVENT_CODE_CHANNEL_INFO)
                {
                    //回線状態を保存
                    prChannelInfoNew(session, eventlog);
                    // Returning here keeps channel-info events out of the queue, Memo and alarm
                    // state.
                    return;
                }
                #endregion

                #region 除外システムログ
                //除外されたシステムログ
                if (eventlog.Show == 0)
                {
                    // Events with Show 0 change nothing, not even Memo.
                    return;
                }
                #endregion

                #region ステータスQ登録
                // Memo holds the latest queued event's message and notes and is shown in the
                // latest-log column.
                stSession[session].Memo = string.Format("{0} {1}", eventlog.Message, eventlog.Notes);
                // AddQueue's result decides whether the detail view is rebuilt here and, later,
                // whether a recovery may request closing the form.
                bool viewUpdate = tStatusQ[session].AddQueue(eventlog);
                stSession[session].CountStatusQ = tStatusQ[session].QueueCount;
                stSession[session].CountStatusQ_0x05 = tStatusQ[session].Count0x05Alarm;

                //ステータスクリア時再構成
                if (viewUpdate)
                {
                    prSelectSessionViewSwitch(session);
                }
                #endregion

                #region セッション毎表示
                // Non-status events on remote rows refresh channel data; for the two alarm-change
                // codes prChannelInfoNew resets ChannelInfoTimeNew to MinValue instead of storing
                // boards.
                if ((eventlog.Code & EVENT_CODE_KIND_MASK) != EVENT_CODE_KIND_STATUS &&
                   stSession[session].watchStatus != WatchStatus.Local)
                {
                    prChannelInfoNew(session, eventlog);
                    prSelectSessionViewSwitch(session);
                }
                #endregion

                // Cleared by the disconnect and alarm cases below so the queue-count step does not
                // overwrite the alarm state they set.
                bool bStatusView = true;
                #region 警報表示
                if ((eventlog.Code == EVENT_CODE_CHANGE_ALARM_AL_OUT || eventlog.Code == EVENT_CODE_CHANGE_ALARM_PRE_OUT))
                {
                    switch (eventlog.Type)
                    {
                        case EVENT_TYPE_INFO:
                        case EVENT_TYPE_NOTICE:
                            break;
                        // A recovery marks the row connected again, restarts its connection time
                        // and requests closing; the queue-count step below may still replace
                        // alarmInfo.
                        case EVENT_TYPE_RECOVER:
                            stSession[session].NewAlarmOn = false;
                            stSession[session].NewAlarmOn_0x05 = false;
                            stSession[session].alarmInfo = AlarmInfo.Connect_Stay;
                            stSession[session].connectStartTime = DateTime.Now;
                            _FromCloseRQ = true;
                            break;
                        case EVENT_TYPE_DISCONNECT:
                            // A disconnect clears the new-alarm flags but still requests the
                            // popup.
                            bStatusView = false;
                            stSession[session].connectStartTime = DateTime.MinValue;
                            stSession[session].NewAlarmOn = false;
                            stSession[session].NewAlarmOn_0x05 = false;
                            _NewAlarmSession = session;
                            _PopupRQ = true;

                            // Only a message identical to LOG_SESSION_ConnectTryNewNG_TimeOut
                            // yields NoConnect_NewTryNG; any other text yields
                            // NoConnect_ConnectedNG.
                            if (eventlog.Message == LOG_SESSION_ConnectTryNewNG_TimeOut)
                            {
                                stSession[session].alarmInfo = AlarmInfo.NoConnect_NewTryNG;
                            }
                            else
                            {
                                stSession[session].alarmInfo = AlarmInfo.NoConnect_ConnectedNG;
                            }
                            break;
                        // An alarm sets NewAlarmOn, and NewAlarmOn_0x05 from IsCode0x50Alarm; the
                        // second flag alone drives the sound in ALAlarmOnly mode.
                        case EVENT_TYPE_ALARM:
                            bStatusView = false;
                            stSession[session].connectStartTime = DateTime.MinValue;
                            stSession[session].NewAlarmOn = true;
                            stSession[session].NewAlarmOn_0x05 = eventlog.IsCode0x50Alarm();
                            _NewAlarmSession = session;
                            _PopupRQ = true;

                            if (eventlog.Message == LOG_SESSION_ConnectTryNewNG_TimeOut)
                            {
                                stSession[session].alarmInfo = AlarmInfo.NoConnect_NewTryNG;
                            }
                            else
                            {
                                stSession[session].alarmInfo = AlarmInfo.NoConnect_ConnectedNG;
                            }
                            break;
                        default:
                            break;
                    }
                }
                #endregion

                #region 実況・警報ステータス
                // Except after alarm-change disconnects and alarms, the queue count decides the
                // state: an empty queue means Connect_Stay or LocalWatchOK with flags cleared, any
                // entry means Connect_AlarmNow or LocalWatchNG. Closing is requested only when the
                // queue changed and the event is a recovery.
                if (bStatusView)
                {
                    #region 実況・警報ステータス更新
                    //--------------------------------------------------
                    // ステータスQの件数でセッションのアラーム状態を更新
                    //--------------------------------------------------
                    if (tStatusQ[session].QueueCount == 0)
                    {
                        stSession[session].NewAlarmOn = false;
                        stSession[session].NewAlarmOn_0x05 = false;
                        if (stSession[session].watchStatus == WatchStatus.Local)
                        {
                            stSession[session].alarmInfo = AlarmInfo.LocalWatchOK;
                        }
                        else
                        {
                            stSession[session].alarmInfo = AlarmInfo.Connect_Stay;
                        }

                        //アラーム解除
                        if (viewUpdate && eventlog.Type == EVENT_TYPE_RECOVER)
                        {
                            //表示ウインドウを閉じる
                            _FromCloseRQ = true;
                        }
                    }
                    else
                    {
                        if (stSession[session].watchStatus == WatchStatus.Local)
                        {
                            stSession[session].alarmInfo = AlarmInfo.LocalWatchNG;
                        }
                        else
                        {
                            stSession[session].alarmInfo = AlarmInfo.Connect_AlarmNow;
                        }

                        // A disconnect or alarm counts as new only when it is later than
                        // AlarmInfoTimeNew. With AlarmInfoTimeNew at 10:00:05, an event at
                        // 10:00:03 sets no flag and no popup, while one at 10:00:07 becomes the
                        // new mark, sets the flags and requests the popup.
                        if (eventlog.Type == EVENT_TYPE_DISCONNECT || eventlog.Type == EVENT_TYPE_ALARM)
                        {
                            if (stSession[session].AlarmInfoTimeNew < eventlog.LogDateTime)
                            {
                                stSession[session].AlarmInfoTimeNew = eventlog.LogDateTime;
                                stSession[session].NewAlarmOn = true;
                                stSession[session].NewAlarmOn_0x05 = eventlog.IsCode0x50Alarm();

                                _NewAlarmSession = session;
                                _PopupRQ = true;
                            }
                            else
                            {
                                viewUpdate = false;
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #region メール送信
                // Mail is queued only for a disconnect or alarm with the AL-out code on a row not
                // reached through CES, and only when SendReport is On; the CMailNotice is built
                // before that setting is checked.
                if (eventlog.Type == EVENT_TYPE_ALARM || eventlog.Type == EVENT_TYPE_DISCONNECT)
                {
                    //状変アラーム出力
                    if (eventlog.Code == EVENT_CODE_CHANGE_ALARM_AL_OUT && stSession[session].watchStatus != WatchStatus.CesThrough)
                    {
                        //メール送信
                        CMailNotice mail = new CMailNotice(_m_Setting);
                        if (_m_Setting.Alarm_Report.SendReport == SelectFlag.On)
                        {
                            mail.prAddSendQMail(session, eventlog);
                        }
                    }
                }
                #endregion
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prAddEventLogMain[ 099 ]({0})", err.Message));
            }
        }

        /// <summary>
        /// 回線情報の保存
        /// </summary>
        private void prChannelInfoNew(int session, CEventLog.t_Event_Log eventlog)
        {
            // Alarm-change codes and board arrays that are null, empty or all zero clear
            // ChannelInfoTimeNew but keep the stored arrays; otherwise the event's arrays are
            // stored as references together with its time. In both cases the channel tab is
            // refreshed if it shows this session.
            try
            {
                //回線情報更新
                //回線情報ゼロ確認中
                //規定外イベントコード
                if (eventlog.Code == EVENT_CODE_CHANGE_ALARM_AL_OUT ||
                    eventlog.Code == EVENT_CODE_CHANGE_ALARM_PRE_OUT ||
                    !fcBoardInfo(eventlog.Board))
                {
                    stSession[session].ChannelInfoTimeNew = DateTime.MinValue;
                }
                else
                {
                    //回線情報を保存
                    stSession[session].BoardKind = eventlog.Board;
                    stSession[session].ChannelStatus = eventlog.Channel;
                    stSession[session].ChannelInfoTimeNew = eventlog.LogDateTime;
                }
                prSelectSessionChannelViewSwitch(session);
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prChannelInfoNew[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 回線情報受信履歴を保存
        /// </summary>
        public void prChannelView(int session)
        {
            // Records the receipt time as now without touching the arrays, and refreshes the
            // detail view if it shows this session.
            try
            {
                //回線情報受信時間
                stSession[session].ChannelInfoTimeNew = DateTime.Now;

                //セッション確認中
                prSelectSessionViewSwitch(session);
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prChannelView[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 回線情報ゼロの確認
        /// </summary>
        private bool fcBoardInfo(byte[] board)
        {
            // True only when some byte is non-zero: {0, 0, 3} gives true, {0, 0} gives false, and
            // null or empty gives false.
            if (board == null)
            {
                // 規定外
                return false;
            }
            if (board.Length < 1)
            {
                // 規定外
                return false;
            }
            for (int ii = 0; ii < board.Length; ii++)
            {
                if (board[ii] != 0)
                {
                    // 規定内（回線情報有）
                    return true;
                }
            }

            // 規定外（回線情報ゼロ）
            return false;
        }

        /// <summary>
        /// アラームイベント受信処理（CES経由）
        /// </summary>
        public bool prAddEventLogCesClient(CEventLog.t_Event_Log eventlog)
        {
            // Distributes events arriving over the CES link to rows by logger ID. It returns true
            // only when the alarm-change or default branch passed the event to prAddEventLogMain;
            // session-info handling falls through to false even when it succeeds.
            try
            {
                //データ確認
                switch (eventlog.Code)
                {
                    case EVENT_CODE_CES_SESSION_INFO:
                    case EVENT_CODE_CHANNEL_INFO:
                        // Session- and channel-info messages without the key are logged and
                        // dropped; otherwise the key is stripped before the message is used as
                        // device name or group list.
                        if (!fcCheckKey(eventlog.Message))
                        {
                            Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "",
                                string.Format("prAddEventLogCesClient[ 099 ](内部通信データキーチェックNG)_{0}_{1}_{2}_{3}",
                                eventlog.LogCode, eventlog.ID_Logger, eventlog.HostName, eventlog.Message));
                            return false;
                        }
                        eventlog.Message = fcCutKey(eventlog.Message);
                        break;
                    default:
                        break;
                }

                //送信イベントログを分配
                switch (eventlog.Code)
                {
                    case EVENT_CODE_CHANGE_ALARM_AL_OUT:      //実況アラーム
                    case EVENT_CODE_CHANGE_ALARM_PRE_OUT:     //実況アラーム
                        // The first row with a matching LoggerID takes the event, and an event
                        // with no match is dropped. For a CES-through row an alarm or disconnect
                        // first resets the row through prConnectCloseView, then the event is
                        // queued.
                        for (int session = 0; session < _SessionListViewCount; session++)
                        {
                            if (stSession[session].LoggerID == eventlog.ID_Logger)
                            {
                                if (eventlog.Type == EVENT_TYPE_ALARM || eventlog.Type == EVENT_TYPE_DISCONNECT)
                                {
                                    if (stSession[session].watchStatus == WatchStatus.CesThrough)
                                    {
                                        prConnectCloseView(session);
                                    }
                                }
                                prAddEventLogMain(session, eventlog);
                                return true;
                            }
                        }
                        break;
                    // Session and channel info either refresh the first row with the same LoggerID
                    // or, if none exists, fill a new row at index _SessionListViewCount with a
                    // fresh queue and grow the count by one. Channel info for a known row is also
                    // passed to prAddEventLogMain so its channel data is stored.
                    case EVENT_CODE_CES_SESSION_INFO:             //セッション情報
                    case EVENT_CODE_CHANNEL_INFO:                 //回線情報
                        //新規セッション判定
                        bool bSessionOnFirst = true;

                        //LoggerIDで既存セッションを確認
                        for (int session = 0; session < _SessionListViewCount; session++)
                        {
                            if (stSession[session].LoggerID == eventlog.ID_Logger)
                            {
                                //既存セッションの情報を更新
                                prEditEventLogSessionInfo(session, eventlog);
                                if (eventlog.Code == EVENT_CODE_CHANNEL_INFO)
                                {
                                    //回線情報はイベントログと同時に来ないので別途イベントを流しておく
                                    prAddEventLogMain(session, eventlog);
                                }
                                bSessionOnFirst = false;
                                break;
                            }

                        }

                        //新規追加のセッション
                        if (bSessionOnFirst)
                        {
                            // With all 501 rows in use the new session is logged and refused.
                            if (_SessionListViewCount >= MAX_SESSION_NUM)
                            {
                                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "",
                                    string.Format("prAddEventLogCesClient[ 099 ](セッション数オーバー)_{0}_{1}_{2}",
                                    eventlog.LogCode, eventlog.ID_Logger, eventlog.HostName));
                                return false;
                            }
                            // The row is filled before the count grows, so loops bounded by
                            // _SessionListViewCount only reach it once it holds data.
                            prEditEventLogSessionInfo(_SessionListViewCount, eventlog);
                            tStatusQ[_SessionListViewCount] = new CStatusQCesClient();
                            _SessionListViewCount++;
                        }
                        break;
                    default:
                        // Any other code goes to the first row with a matching LoggerID, or is
                        // dropped.
                        for (int session = 0; session < _SessionListViewCount; session++)
                        {
                            if (stSession[session].LoggerID == eventlog.ID_Logger)
                            {
                                prAddEventLogMain(session, eventlog);
                                return true;
                            }
                        }
                        break;
                }

            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prAddEventLogCesClient[ 099 ] ({0})", err.Message));
            }
            return false;
        }

        /// <summary>
        /// データ有効確認
        /// </summary>
        private bool fcCheckKey(string message)
        {
            // True when the message starts with the key: "_AL_x" passes, "_A" fails on length and
            // "xAL_" fails on content.
            if (message.Length < AL_DATA_MESSAGE_KEY.Length)
            {
                return false;
            }

            return (message.Substring(0, AL_DATA_MESSAGE_KEY.Length) == AL_DATA_MESSAGE_KEY);
        }

        /// <summary>
        /// データ有効確認除外
        /// </summary>
        private string fcCutKey(string message)
        {
            // Returns the text after the key; a message shorter than the key comes back unchanged.
            if (message.Length < AL_DATA_MESSAGE_KEY.Length)
            {
                return message;
            }

            return message.Substring(AL_DATA_MESSAGE_KEY.Length);
        }

        /// <summary>
        /// グループ情報チェック
        /// </summary>
        private void prGetGroupName(string message)
        {
            // Splits the group list on commas and stores field i as group i's name, turning the
            // <COMMA> placeholder back into a comma: "A,B<COMMA>C,D,E,F" names group 1 "B,C".
            // Fewer than six fields throws partway, leaving earlier groups updated, and the
            // caller's catch logs it.
            string[] sendGroupName = message.Split(',');
            for (int ii = 0; ii < tGroup.Length; ii++)
            {
                tGroup[ii].ID = ii;
                tGroup[ii].Name = sendGroupName[ii].Replace("<COMMA>", ",");
            }
        }

        /// <summary>
        /// Group entry filled by prGetGroupName; ID equals its position in tGroup.
        /// </summary>
        public struct t_Group
        {
            public int ID;
            public string Name;
        }
        /// <summary>
        /// Indexed by group ID; fcGroupIdToName accepts only IDs 1 to 5 of these six entries.
        /// </summary>
        public t_Group[] tGroup = new t_Group[MAX_ROWS_GROUP];

        /// <summary>
        /// セッション情報リフレッシュ処理
        /// </summary>
        private void prEditEventLogSessionInfo(int session, CEventLog.t_Event_Log eventlog)
        {
            // Copies CES session info into a row: LogDateTime into connectStartTime, ID_Logger,
            // ID_Group, Source into ProductHeader and UserName into GroupName. Row 0 is the CES
            // link itself, whose message carries the group list; any other row also takes HostName
            // as address and Message as name and becomes CES-through.
            try
            {
                //ID
                stSession[session].ID = session;
                //イベントログ画面表示用Idは使わないのでクリアしとく
                eventlog.ID = 0;
                //接続開始時刻
                stSession[session].connectStartTime = eventlog.LogDateTime;
                //装置ID
                stSession[session].LoggerID = eventlog.ID_Logger;
                //グループID
                stSession[session].GroupID = eventlog.ID_Group;
                //製品ヘッダー（製品名）
                stSession[session].ProductHeader = eventlog.Source;
                //グループ名
                stSession[session].GroupName = eventlog.UserName;

                if (session == 0)
                {
                    //セッション0番目のイベントログ、最新のグループ情報を持っている
                    prGetGroupName(eventlog.Message);
                }
                else
                {
                    //IPアドレス
                    stSession[session].RemoteIPAddress = IPAddress.Parse(eventlog.HostName);
                    //装置名Id
                    stSession[session].VRName = eventlog.Message;
                    //監視状態
                    stSession[session].watchStatus = WatchStatus.CesThrough;
                    //CES経由ＣＬ接続状態
                    if (eventlog.Notes.Length >= 4)
                    {
                        // The first two characters of Notes, read as a number, set alarmInfo and
                        // connectStatus to the same value, so "0300" gives 3 for both. Notes
                        // shorter than four characters leave both unchanged; a non-numeric prefix
                        // throws and is logged after the earlier fields were written.
                        stSession[session].alarmInfo = (AlarmInfo)short.Parse(eventlog.Notes.Substring(0, 2));
                        stSession[session].connectStatus = (ConnectStatus)short.Parse(eventlog.Notes.Substring(0, 2));
                    }
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prEditEventLogSessionInfo[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// グループIDの確認
        /// </summary>
        public bool fcCheckGroupID(int sendToGroupID, int eventlogGroupID)
        {
            #region アラームシミュレータではフィルタは不要のためチェックしない
            // Always true, so prMailGetStatuQEventlog applies no group filter.
            return true;
            #endregion
        }

        /// <summary>
        /// グループ名の取得
        /// </summary>
        public string fcSessionIdToGroupName(int session)
        {
            return stSession[session].GroupName;
        }

        /// <summary>
        /// グループIDよりグループ名を取得する 
        /// </summary>       
        public bool fcGroupIdToName(int groupID, ref string groupName)
        {
            //通信切断時にグループ情報が0が設定される
            groupName = "";
            // Accepts only IDs 1 to 5, the entries of tGroup other than 0; any other ID returns
            // false with an empty name. A valid ID whose stored name is exactly "" also returns
            // false.
            if (groupID <= 0 || groupID >= tGroup.Length)
            {
                return false;
            }
            groupName = tGroup[groupID].Name;
            if (tGroup[groupID].Name != "")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 処理設定変更処理
        /// </summary>
        public void prChangeSetting()
        {
            // Applies changed settings: shows the sound-stop button only when AlarmOut is on,
            // renews the sound against the new settings, then hides the detail form and selects
            // session 0 in it.
            try
            {
                // 音声アラーム有り
                if (_AlarmOut == true)
                {
                    btnAlarmSoundStop.Text = "アラーム音停止";
                    btnAlarmSoundStop.Visible = true;
                }
                else
                {
                    btnAlarmSoundStop.Visible = false;
                }

                //音声ステータス更新
                prSoundStatusRenew();


                #region [セッション確認中]
                //アラーム状態画面を非表示で切り替え
                prSelectSessionViewChenge(0, false);
                #endregion

            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prChangeSetting[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 本体画面を起動中か確認
        /// </summary>
        private void prSelectSessionViewSwitch(int session)
        {
            try
            {
                // Refreshes the detail form only when it shows this session. Invoke runs the
                // refresh on this form's UI thread when the caller is on another thread, and waits
                // for it to finish.
                if (session == frmAlarmStatusCesClient.Instance.SelectSessionId)
                {
                    delegatePrSelectSessionView selectview = prSelectSessionView;
                    if (this.InvokeRequired)
                    {
                        this.Invoke(selectview);
                    }
                    else
                    {
                        prSelectSessionView();
                    }
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSelectSessionViewSwitch[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 本体画面
        /// </summary>
        private delegate void delegatePrSelectSessionView();

        /// <summary>
        /// 本体画面
        /// </summary>
        private void prSelectSessionView()
        {
            try
            {
                frmAlarmStatusCesClient.Instance.prSelectSessionView();
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSelectSessionView[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 本体画面を起動中か確認
        /// </summary>
        private void prSelectSessionChannelViewSwitch(int session)
        {
            try
            {
                if (session == frmAlarmStatusCesClient.Instance.SelectSessionId)
                {
                    delegatePrSelectSessionChannelView selectview = prSelectSessionChannelView;
                    if (this.InvokeRequired)
                    {
                        this.Invoke(selectview);
                    }
                    else
                    {
                        prSelectSessionChannelView();
                    }
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSelectSessionChannelViewSwitch[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 本体画面-回線状態タブ
        /// </summary>
        private delegate void delegatePrSelectSessionChannelView();

        /// <summary>
        /// 本体画面-回線状態タブ
        /// </summary>
        private void prSelectSessionChannelView()
        {
            // Passes the selected session's board bytes, channel bytes and update time to the
            // detail form's channel tab, reading SelectSessionId for each of the three values.
            try
            {
                //回線状態タブの表示を更新
                frmAlarmStatusCesClient.Instance.prSetChannelView(
                    stSession[frmAlarmStatusCesClient.Instance.SelectSessionId].BoardKind,
                    stSession[frmAlarmStatusCesClient.Instance.SelectSessionId].ChannelStatus,
                    stSession[frmAlarmStatusCesClient.Instance.SelectSessionId].ChannelInfoTimeNew);
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSelectSessionChannelView[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// セッション確認中
        /// </summary>
        private void prSelectSessionViewChenge(int session, bool isShow)
        {
            // Selects the session in the detail form before refreshing it, so both refreshes read
            // the new selection. The channel tab is hidden for the CES link row, and the status
            // tab is opened when the row never stored channel data. The title shows the name alone
            // for a local row and name with address otherwise.
            try
            {
                if (!isShow)
                {
                    frmAlarmStatusCesClient.Instance.Visible = false;
                }
                frmAlarmStatusCesClient.Instance.SelectSessionId = session;
                frmAlarmStatusCesClient.Instance.prTabPageChannelStatusShow(stSession[session].watchStatus != WatchStatus.CESCL);
                if (stSession[session].ChannelInfoTimeNew == DateTime.MinValue)
                {
                    //アラーム状態タブを開く
                    frmAlarmStatusCesClient.Instance.prTabPageSelect(0);
                }
                prSelectSessionView();

                prSelectSessionChannelView();

                if (stSession[session].watchStatus == WatchStatus.Local)
                {
                    //ローカルPCはIPアドレスを確認しない
                    frmAlarmStatusCesClient.Instance.Text = string.Format(
                        "{0}",
                        stSession[session].VRName);
                }
                else
                {
                    //遠隔監視確認中
                    frmAlarmStatusCesClient.Instance.Text = string.Format(
                        "{0} ({1})",
                        stSession[session].VRName,
                        stSession[session].RemoteIPAddress);
                }
                if (isShow)
                {
                    // Setting TopMost and clearing it at once brings the form to the front without
                    // keeping it above other windows.
                    frmAlarmStatusCesClient.Instance.Show();
                    //前面に固定
                    frmAlarmStatusCesClient.Instance.TopMost = true;
                    frmAlarmStatusCesClient.Instance.TopMost = false;
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSelectSessionViewChenge[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// ポップアップ表示
        /// </summary>
        public void prPopup()
        {
            try
            {
                // 初回のみログ出力
                if (_IsPopupView == false)
                {
                    _IsPopupView = true;
                    Program.WriteDebugLogForce(LogWriteTo.ALM, CLASS_NAME, "", string.Format("ポップアップ表示：ON (session{0})", _NewAlarmSession));
                }
                // Uses the same TopMost toggle to raise this form without pinning it on top.
                base.Show();
                TopMost = true;
                TopMost = false;
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prPopup[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// グリッド初期設定
        /// </summary>
        private void prSessionInfoMakeGridView()
        {
            // Creates every column from the three arrays and all 501 rows up front, so rows never
            // need adding later; no column is sortable, which keeps row index equal to session
            // index.
            try
            {
                // 列数設定
                dgvSessionInfo.ColumnCount = stClmName.Length;

                // 列設定
                for (int ii = 0; ii <= stClmName.Length - 1; ii = ii + 1)
                {
                    dgvSessionInfo.Columns[ii].Name = stClmName[ii];
                    dgvSessionInfo.Columns[ii].HeaderText = stClmHeaderText[ii];
                    dgvSessionInfo.Columns[ii].Width = iClmWidth[ii];
                    dgvSessionInfo.Columns[ii].SortMode = DataGridViewColumnSortMode.NotSortable;
                }

                // IPアドレス列の幅変更不可
                dgvSessionInfo.Columns[COL_IPADDRESS].Resizable = DataGridViewTriState.False;


                // 行数設定
                dgvSessionInfo.RowCount = MAX_SESSION_NUM;

                //高さ設定
                dgvSessionInfo.ColumnHeadersHeight = GRIDVIEW_HEIGHT_ROW_HEADER;

                //行の高さ設定
                for (int ii = 0; ii < MAX_SESSION_NUM; ii = ii + 1)
                {
                    dgvSessionInfo.Rows[ii].Height = GRIDVIEW_HEIGHT_ROW;
                }

                //セルのフォーカスを消失させる
                dgvSessionInfo.CurrentCell = null;
            }

            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSessionInfoMakeGridView[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// グリッド構築(初期化)
        /// </summary>
        private void prSessionGridInfoCellClear()
        {
            // Empties the values of rows in use but resets the background of all rows. Call it
            // before lowering _SessionListViewCount, as prConnectOpenView does, or rows past the
            // new count keep their old values.
            try
            {
                for (int col = 0; col < dgvSessionInfo.ColumnCount; col++)
                {
                    for (int row = 0; row < _SessionListViewCount; row++)
                    {
                        dgvSessionInfo[col, row].Value = null;
                    }
                }

                for (int row = 0; row < dgvSessionInfo.RowCount; row++)
                {
                    dgvSessionInfo.Rows[row].DefaultCellStyle.BackColor = SystemColors.Window;
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSessionGridInfoCellClear[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// グリッド構築(再)
        /// </summary>
        private void prSessionGridInfoReView()
        {
            // Writes every column of each row in use from stSession, then colours the row by
            // alarmInfo and the alarm-count cell by NewAlarmOn. DbSequence shows as two-digit hex,
            // so 26 appears as "1A"; close-reason text comes from the UDP form.
            try
            {
                for (int session = 0; session < _SessionListViewCount; session++)
                {
                    dgvSessionInfo[COL_ID, session].Value = stSession[session].ID.ToString();
                    dgvSessionInfo[COL_NAME, session].Value = stSession[session].VRName;
                    dgvSessionInfo[COL_IPADDRESS, session].Value = fcSessionIPAddress(stSession[session].RemoteIPAddress);
                    dgvSessionInfo[COL_ALART_INFO, session].Value = fcSessionAlarmInfo(stSession[session].alarmInfo);
                    dgvSessionInfo[COL_PORT, session].Value = stSession[session].RemotePort.ToString();
                    dgvSessionInfo[COL_WATCH_STATUS, session].Value = fcSessionWatchStatus(stSession[session].watchStatus);
                    dgvSessionInfo[COL_WATCH_PRODUCT_NAME, session].Value = stSession[session].ProductHeader;
                    dgvSessionInfo[COL_LOGGER_ID, session].Value = stSession[session].LoggerID.ToString();
                    dgvSessionInfo[COL_GROUP_ID, session].Value = stSession[session].GroupID.ToString();
                    dgvSessionInfo[COL_GROUP_NAME, session].Value = stSession[session].GroupName;
                    dgvSessionInfo[COL_CONNECT_STATUS, session].Value = fcSessionConnectStatus(stSession[session].connectStatus);
                    dgvSessionInfo[COL_CLOSE_REASON, session].Value = VR_AL700.frmConnectUdp.Instance.fcCloseReasonCodeToText(stSession[session].CloseReason.ToString());
                    dgvSessionInfo[COL_CONNECT_START_TIME, session].Value = fcDateTimeView(stSession[session].connectStartTime);
                    // The connecting-time cell is computed from connectStartTime on every repaint,
                    // so it advances with each tick.
                    dgvSessionInfo[COL_CONNECTING_TIME, session].Value = fcSessionConnectingTime(stSession[session].connectStartTime);
                    dgvSessionInfo[COL_Q_CNT, session].Value = stSession[session].CountStatusQ.ToString();
                    dgvSessionInfo[COL_Q_CNT_0x05, session].Value = stSession[session].CountStatusQ_0x05.ToString();
                    dgvSessionInfo[COL_MEMO, session].Value = stSession[session].Memo;
                    dgvSessionInfo[COL_CHANEL_INFO_TIME_NEW, session].Value = fcDateTimeView(stSession[session].ChannelInfoTimeNew);
                    dgvSessionInfo[COL_ALARM_INFO_TIME_NEW, session].Value = fcDateTimeView(stSession[session].AlarmInfoTimeNew);

                    dgvSessionInfo[COL_DB_SEQUENCE, session].Value = stSession[session].DbSequence.ToString("X2");

                    dgvSessionInfo[COL_SENDER, session].Value = stSession[session].Sender;

                    dgvSessionInfo[COL_RETRY_11, session].Value = stSession[session].iCount.iRetry_Certify.ToString();
                    dgvSessionInfo[COL_RETRY_12, session].Value = stSession[session].iCount.iRetryWait_Certify.ToString();
                    dgvSessionInfo[COL_RETRY_21, session].Value = stSession[session].iCount.iRetry_Health.ToString();
                    dgvSessionInfo[COL_RETRY_22, session].Value = stSession[session].iCount.iRetryWait_Health.ToString();
                    dgvSessionInfo[COL_RETRY_41, session].Value = stSession[session].iCount.iRetry_DataSend.ToString();
                    dgvSessionInfo[COL_RETRY_42, session].Value = stSession[session].iCount.iRetryWait_DataSend.ToString();
                    dgvSessionInfo[COL_SEQ_HEALTH, session].Value = stSession[session].iCount.HealthSequence;
                    dgvSessionInfo[COL_SEQ_DATASEND, session].Value = stSession[session].iCount.SendSequence;
                    dgvSessionInfo[COL_SEQ_DATARECIVE, session].Value = stSession[session].iCount.RecvSequence;

                    dgvSessionInfo[COL_BOARD_KIND, session].Value = stSession[session].BoardKind;
                    dgvSessionInfo[COL_CHANEL_STATUS, session].Value = stSession[session].ChannelStatus;

                    dgvSessionInfo.Rows[session].DefaultCellStyle.ForeColor = fcAlarmInfoToColor(stSession[session].alarmInfo);
                    dgvSessionInfo.Rows[session].DefaultCellStyle.BackColor = fcAlarmInfoToBackColor(stSession[session].alarmInfo);
                    dgvSessionInfo[COL_Q_CNT, session].Style.BackColor = fcNewAlarmOnToColor(stSession[session].NewAlarmOn);
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(CLASS_NAME, string.Format("prSessionGridInfoReView[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 表示切替処理
        /// </summary>
        private void prDgvSessionInfoColumnsVisible(bool OnOff)
        {
            // Hiding restores the original widths and unfreezes the name column; showing freezes
            // the name column and auto-sizes all columns to the visible content.
            try
            {
                // 列幅処理
                if (OnOff == false)
                {
                    for (int ii = 0; ii <= stClmName.Length - 1; ii = ii + 1)
                    {
                        dgvSessionInfo.Columns[ii].Width = iClmWidth[ii];
                    }
                    // 固定表示の解除
                    dgvSessionInfo.Columns[COL_NAME].Frozen = false;
                }

                //Onの値を落とし込み
                dgvSessionInfo.Columns[COL_PORT].Visible = OnOff;
                dgvSessionInfo.Columns[COL_WATCH_STATUS].Visible = OnOff;
                dgvSessionInfo.Columns[COL_WATCH_PRODUCT_NAME].Visible = OnOff;
                dgvSessionInfo.Columns[COL_LOGGER_ID].Visible = OnOff;
                dgvSessionInfo.Columns[COL_GROUP_ID].Visible = OnOff;
                dgvSessionInfo.Columns[COL_GROUP_NAME].Visible = OnOff;

                dgvSessionInfo.Columns[COL_CONNECT_STATUS].Visible = OnOff;
                dgvSessionInfo.Columns[COL_CLOSE_REASON].Visible = OnOff;

                dgvSessionInfo.Columns[COL_CONNECT_START_TIME].Visible = OnOff;
                dgvSessionInfo.Columns[COL_CONNECTING_TIME].Visible = OnOff;

                dgvSessionInfo.Columns[COL_Q_CNT].Visible = OnOff;

                dgvSessionInfo.Columns[COL_Q_CNT_0x05].Visible = OnOff;

                dgvSessionInfo.Columns[COL_MEMO].Visible = OnOff;

                dgvSessionInfo.Columns[COL_CHANEL_INFO_TIME_NEW].Visible = OnOff;
                dgvSessionInfo.Columns[COL_ALARM_INFO_TIME_NEW].Visible = OnOff;

                dgvSessionInfo.Columns[COL_DB_SEQUENCE].Visible = OnOff;

                if (OnOff)
                {
                    // 列固定
                    dgvSessionInfo.Columns[COL_NAME].Frozen = true;

                    // 表示列にあわせて幅を調整する
                    dgvSessionInfo.AutoResizeColumns();
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(CLASS_NAME, string.Format("prDgvSessionInfoColumnsVisible[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// 表示切替処理(デバック用)
        /// </summary>
        private void prDgvSessionInfoColumnsVisibleDebug(bool OnOff)
        {
            // Like the normal toggle but also covers the ID, sender, retry, sequence, board and
            // channel columns. The constructor calls it with false and then the normal toggle with
            // false, leaving only name, address and status visible.
            try
            {
                //Onの値を落とし込み
                dgvSessionInfo.Columns[COL_ID].Visible = OnOff;
                dgvSessionInfo.Columns[COL_PORT].Visible = OnOff;
                dgvSessionInfo.Columns[COL_WATCH_STATUS].Visible = OnOff;
                dgvSessionInfo.Columns[COL_WATCH_PRODUCT_NAME].Visible = OnOff;
                dgvSessionInfo.Columns[COL_LOGGER_ID].Visible = OnOff;
                dgvSessionInfo.Columns[COL_GROUP_ID].Visible = OnOff;
                dgvSessionInfo.Columns[COL_GROUP_NAME].Visible = OnOff;

                dgvSessionInfo.Columns[COL_CONNECT_STATUS].Visible = OnOff;
                dgvSessionInfo.Columns[COL_CLOSE_REASON].Visible = OnOff;

                dgvSessionInfo.Columns[COL_CONNECT_START_TIME].Visible = OnOff;
                dgvSessionInfo.Columns[COL_CONNECTING_TIME].Visible = OnOff;

                dgvSessionInfo.Columns[COL_Q_CNT].Visible = OnOff;

                dgvSessionInfo.Columns[COL_Q_CNT_0x05].Visible = OnOff;

                dgvSessionInfo.Columns[COL_MEMO].Visible = OnOff;

                dgvSessionInfo.Columns[COL_CHANEL_INFO_TIME_NEW].Visible = OnOff;
                dgvSessionInfo.Columns[COL_ALARM_INFO_TIME_NEW].Visible = OnOff;

                dgvSessionInfo.Columns[COL_DB_SEQUENCE].Visible = OnOff;

                dgvSessionInfo.Columns[COL_SENDER].Visible = OnOff;

                dgvSessionInfo.Columns[COL_RETRY_11].Visible = OnOff;
                dgvSessionInfo.Columns[COL_RETRY_12].Visible = OnOff;
                dgvSessionInfo.Columns[COL_RETRY_21].Visible = OnOff;
                dgvSessionInfo.Columns[COL_RETRY_22].Visible = OnOff;
                dgvSessionInfo.Columns[COL_RETRY_41].Visible = OnOff;
                dgvSessionInfo.Columns[COL_RETRY_42].Visible = OnOff;
                dgvSessionInfo.Columns[COL_SEQ_HEALTH].Visible = OnOff;
                dgvSessionInfo.Columns[COL_SEQ_DATASEND].Visible = OnOff;
                dgvSessionInfo.Columns[COL_SEQ_DATARECIVE].Visible = OnOff;

                dgvSessionInfo.Columns[COL_BOARD_KIND].Visible = OnOff;
                dgvSessionInfo.Columns[COL_CHANEL_STATUS].Visible = OnOff;

            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(CLASS_NAME, string.Format("prDgvSessionInfoColumnsVisibleDebug[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// セッションID →[IPアドレス]
        /// </summary>
        private string fcSessionIPAddress(IPAddress ipaddress)
        {
            //取得IPが"127.0.0.1"の時
            if (ipaddress.ToString() == "127.0.0.1")
            {
                // The loopback address shows as dashes; any other address uses its normal text.
                return "---.---.---.---";
            }
            else
            {
                return ipaddress.ToString();
            }
        }

        /// <summary>
        /// 日付表示処理
        /// </summary>
        private string fcDateTimeView(DateTime dt)
        {
            // MinValue marks an unset time and shows as dashes.
            if (dt == DateTime.MinValue)
            {
                return "----/--/-- --:--:--";
            }
            else
            {
                return dt.ToString("yyyy/MM/dd HH:mm:ss");
            }
        }

        /// <summary>
        /// 接続継続時間
        /// </summary>
        private string fcSessionConnectingTime(DateTime dt)
        {
            if (dt == DateTime.MinValue)
            {
                return "--:--:--";
            }
            else
            {
                TimeSpan ts = DateTime.Now - dt;
                // Hours come from TotalHours and are not capped at 23: 26 h 5 min 9 s since the
                // start shows as "26:05:09".
                return string.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
            }
        }

        /// <summary>
        /// セッションID →[監視状態]
        /// </summary>
        private string fcSessionWatchStatus(WatchStatus watchStatus)
        {
            string viewtext = "";
            switch (watchStatus)
            {
                case WatchStatus.No:
                    viewtext = TXT_WATCH_STATUS_NO;
                    break;
                case WatchStatus.Local:
                    viewtext = TXT_WATCH_STATUS_LOCAL;
                    break;
                case WatchStatus.Ping:
                    viewtext = TXT_WATCH_STATUS_PING;
                    break;
                case WatchStatus.Tcp:
                    viewtext = TXT_WATCH_STATUS_TCP;
                    break;
                case WatchStatus.Udp:
                    viewtext = TXT_WATCH_STATUS_UDP;
                    break;
                case WatchStatus.CESCL:
                    viewtext = TXT_WATCH_STATUS_CES_CL;
                    break;
                case WatchStatus.CesThrough:
                    viewtext = TXT_WATCH_STATUS_CES_THROUGH;
                    break;
                default:
                    break;
            }
            return viewtext;
        }

        /// <summary>
        /// セッションID →[接続状態]
        /// </summary>
        public string fcSessionConnectStatus(ConnectStatus status)
        {
            string viewtext = "";
            switch (status)
            {
                case ConnectStatus.NoConnect_Stay:
                    viewtext = SESSION_STATUS_NO_CONNECT_STAY;
                    break;
                case ConnectStatus.NoConnect_ConnectTry:
                    viewtext = SESSION_STATUS_NO_CONNECT_CONNECT_TRY;
                    break;
                case ConnectStatus.NoConnect_ConnectRetryWait:
                    viewtext = SESSION_STATUS_NO_CONNECT_CONNECT_RETRY_WAIT;
                    break;
                case ConnectStatus.NoConnect_ConnectTry2:
                    viewtext = SESSION_STATUS_NO_CONNECT_CONNECT_TRY2;
                    break;
                case ConnectStatus.NoConnect_ConnectRetry2Wait:
                    viewtext = SESSION_STATUS_NO_CONNECT_CONNECT_RETRY2_WAIT;
                    break;
                case ConnectStatus.Connect_Stay:
                    viewtext = SESSION_STATUS_CONNECT_STAY;
                    break;
                case ConnectStatus.Connect_HealthTry:
                    viewtext = SESSION_STATUS_CONNECT_HEALTH_TRY;
                    break;
                case ConnectStatus.Connect_HealthRetryWait:
                    viewtext = SESSION_STATUS_CONNECT_HEALTH_RETRY_WAIT;
                    break;
                case ConnectStatus.Connect_DataSendTry:
                    viewtext = SESSION_STATUS_CONNECT_DATASEND_TRY;
                    break;
                case ConnectStatus.Connect_DataSendRetryWait:
                    viewtext = SESSION_STATUS_CONNECT_DATASEBD_RETRT_WAIT;
                    break;
                default:
                    break;
            }
            return viewtext;
        }

        /// <summary>
        /// セッションID →[アラーム状態]
        /// </summary>
        private string fcSessionAlarmInfo(AlarmInfo alarmInfo)
        {
            switch (alarmInfo)
            {
                case AlarmInfo.NoConnect_Stay:
                    return ALARMINFO_NO_CONNECT_STAY;
                case AlarmInfo.NoConnect_PingNG:
                    return ALARMINFO_NO_CONNECT_PING_NG;
                case AlarmInfo.NoConnect_NewTryNG:
                    return ALARMINFO_NO_CONNECT_NEW_TRY_NG;
                case AlarmInfo.NoConnect_ConnectedNG:
                    return ALARMINFO_NO_CONNECT_CONNECTED_NG;
                case AlarmInfo.Connect_Stay:
                    return ALARMINFO_CONNECT_STAY;
                case AlarmInfo.Connect_AlarmNow:
                    return ALARMINFO_CONNECT_ALARM_NOW;
                case AlarmInfo.Connect_AlarmNow_New:
                    return ALARMINFO_CONNECT_ALARM_NOW_NEW;
                case AlarmInfo.NoInfo:
                    return ALARMINFO_NO_INFO;
                case AlarmInfo.LocalWatchOK:
                    return ALARMINFO_LOCAL_WATCH_OK;
                case AlarmInfo.LocalWatchNG:
                    return ALARMINFO_LOCAL_WATCH_NG;
                // An unlisted value gives an empty status cell.
                default:
                    return "";
            }
        }


        /// <summary>
        /// セッションID →[アラーム状態のカラー設定]
        /// </summary>
        private Color fcAlarmInfoToColor(AlarmInfo alarminfo)
        {
            // Black is the default for unlisted values; no-connection and alarm states share red
            // text.
            Color viewColor = Color.Black;
            switch (alarminfo)
            {
                case AlarmInfo.Connect_Stay:
                    //黒
                    viewColor = Color.Black;
                    break;
                case AlarmInfo.LocalWatchOK:
                    //青
                    viewColor = Color.Blue;
                    break;
                case AlarmInfo.NoConnect_Stay:
                case AlarmInfo.NoConnect_NewTryNG:
                case AlarmInfo.NoConnect_ConnectedNG:
                case AlarmInfo.NoConnect_PingNG:
                    //赤
                    viewColor = Color.Red;
                    break;
                case AlarmInfo.Connect_AlarmNow:
                case AlarmInfo.Connect_AlarmNow_New:
                case AlarmInfo.LocalWatchNG:
                    //赤
                    viewColor = Color.Red;
                    break;
                case AlarmInfo.NoInfo:
                    //グレー
                    viewColor = Color.Gray;
                    break;
                default:
                    break;
            }
            return viewColor;
        }

        /// <summary>
        /// セッションID →[アラーム状態の背景カラー設定]
        /// </summary>
        private Color fcAlarmInfoToBackColor(AlarmInfo alarminfo)
        {
            // Only the no-connection states get a pink background; an unlisted value falls through
            // to the black default.
            Color backColor = Color.Black;
            switch (alarminfo)
            {
                case AlarmInfo.Connect_Stay:
                    backColor = SystemColors.Window;
                    break;
                case AlarmInfo.LocalWatchOK:
                    backColor = SystemColors.Window;
                    break;
                case AlarmInfo.NoConnect_Stay:
                case AlarmInfo.NoConnect_NewTryNG:
                case AlarmInfo.NoConnect_ConnectedNG:
                case AlarmInfo.NoConnect_PingNG:
                    backColor = Color.Pink;
                    break;
                case AlarmInfo.Connect_AlarmNow:
                case AlarmInfo.Connect_AlarmNow_New:
                case AlarmInfo.LocalWatchNG:
                    backColor = SystemColors.Window;
                    break;
                case AlarmInfo.NoInfo:
                    backColor = SystemColors.Window;
                    break;
                default:
                    break;
            }
            return backColor;
        }

        /// <summary>
        /// セッションID →[新規アラーム状態]
        /// </summary>
        private Color fcNewAlarmOnToColor(bool newAlarmOn)
        {
            if (newAlarmOn)
            {
                return Color.LightPink;
            }
            else
            {
                return SystemColors.Window;
            }
        }

        /// <summary>
        /// 接続確認処理
        /// </summary>
        private bool fcIsConnect(ConnectStatus connectStatus)
        {
            switch (connectStatus)
            {
                case ConnectStatus.Connect_Stay:
                case ConnectStatus.Connect_HealthTry:
                case ConnectStatus.Connect_HealthRetryWait:
                case ConnectStatus.Connect_DataSendTry:
                case ConnectStatus.Connect_DataSendRetryWait:
                    return true;
                case ConnectStatus.NoConnect_Stay:
                case ConnectStatus.NoConnect_FirstTry:
                case ConnectStatus.NoConnect_FirstTryWait:
                case ConnectStatus.NoConnect_ConnectTryNew:
                case ConnectStatus.NoConnect_ConnectTry:
                case ConnectStatus.NoConnect_ConnectRetryWait:
                case ConnectStatus.NoConnect_ConnectTry2:
                case ConnectStatus.NoConnect_ConnectRetry2Wait:
                default:
                    return false;
            }
        }

        /// <summary>
        /// 未アラーム確認処理
        /// </summary>
        /// <remarks>
        /// 未アラーム確認処理
        /// </remarks>
        private bool prNoAlarmCheck()
        {
            // True only when every row in use is Connect_Stay or LocalWatchOK. NoInfo counts as an
            // alarm here, so after prAllSessionClose the timer's countdown does not hide the form.
            bool noalarm = true;

            try
            {
                //-----------------------
                // アラーム時表示
                //-----------------------
                for (int session = 0; session < _SessionListViewCount; session++)
                {
                    if (stSession[session].alarmInfo != AlarmInfo.Connect_Stay && stSession[session].alarmInfo != AlarmInfo.LocalWatchOK)
                    {
                        noalarm = false;
                    }
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prNoAlarmCheck[ 099 ] ({0})", err.Message));
            }

            return noalarm;
        }

        /// <summary>
        /// 音声ステータス確認処理
        /// </summary>
        private void prSoundStatusRenew()
        {
            // Rebuilds the global new-alarm flag as the OR over rows in use, then moves the sound
            // between On and Off: it starts only when a new alarm exists and AlarmOut is on, and
            // stops when either is false. One row with NewAlarmOn and AlarmOut true while Off
            // starts the loop; clearing that flag stops it on the next call.
            try
            {
                bool newalarm = false;

                for (int session = 0; session < _SessionListViewCount; session++)
                {
                    // In ALAlarmOnly mode with sound enabled only the 0x05 flags count, so a row
                    // with NewAlarmOn but not NewAlarmOn_0x05 leaves the sound off.
                    if (_AlarmOutKind == eAlarmOutputKind.ALAlarmOnly && _AlarmOut)
                    {
                        newalarm |= stSession[session].NewAlarmOn_0x05;
                    }
                    else
                    {
                        newalarm |= stSession[session].NewAlarmOn;
                    }
                }

                _bNewAlarmOnAll = newalarm;

                // The button is enabled exactly while a new alarm exists; it is assigned only on a
                // change.
                if (btnAlarmSoundStop.Enabled != _bNewAlarmOnAll)
                {
                    btnAlarmSoundStop.Enabled = _bNewAlarmOnAll;
                }

                switch (_clientAlarmSoundStatus)
                {
                    case ClientAlarmSoundStatus.On:
                        // ＯＮ
                        if (_bNewAlarmOnAll == false || _AlarmOut == false)
                        {
                            prSoundStop();
                            _clientAlarmSoundStatus = ClientAlarmSoundStatus.Off;
                        }
                        break;
                    case ClientAlarmSoundStatus.Off:
                        // ＯＦＦ
                        if (_bNewAlarmOnAll == true && _AlarmOut == true)
                        {
                            prSoundPlayAlarm();
                            _clientAlarmSoundStatus = ClientAlarmSoundStatus.On;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(CLASS_NAME, string.Format("prSoundStatusRenew[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// アラーム開始処理
        /// </summary>
        private void prSoundPlayAlarm()
        {
            // Hands the alarm resource stream to the player for looping and closes the stream when
            // prPlayWaveSoundLoop returns.
            Stream soundstream = Resources.Alarm;
            _WaveSound.prPlayWaveSoundLoop(soundstream);
            soundstream.Close();
        }

        /// <summary>
        /// 音停止
        /// </summary>
        private void prSoundStop()
        {
            _WaveSound.prStopWaveSound();
        }

        private void prFormClose()
        {
            try
            {
                // Calls prFormClose on the detail form, then hides this form without closing it,
                // so this instance stays undisposed for Instance.
                VR_AL700.frmAlarmStatusCesClient.Instance.prFormClose();

                this.Visible = false;
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(CLASS_NAME, string.Format("prFormClose[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// アラーム監視シミュレータ画面のクローズ
        /// </summary>
        private void frmSessionMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            //Xボタン処理
            if (e.CloseReason == CloseReason.UserClosing)
            {
                //×ボタンでの終了
                e.Cancel = true;
            }
            // Only a user close is cancelled; other reasons let the close go ahead, and the form
            // is hidden first in either case.
            prFormClose();
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        private void btnFormClose_Click(object sender, EventArgs e)
        {
            prFormClose();
        }

        /// <summary>
        /// フォームのリサイズ
        /// </summary>
        private void frmSessionMain_Resize(object sender, EventArgs e)
        {
            // Minimising this form hides the detail form as well.
            if (this.WindowState == FormWindowState.Minimized)
            {
                frmAlarmStatusCesClient.Instance.Visible = false;
            }
        }

        /// <summary>
        /// アラーム音制御ボタン押下
        /// </summary>
        private void btnAlarmSoundStop_Click(object sender, EventArgs e)
        {
            // Clears the new-alarm flags of every row in use, which stops the sound through
            // prSoundStatusRenew; alarmInfo is left as it is, so rows stay shown in alarm.
            try
            {
                btnAlarmSoundStop.Enabled = false;
                for (int session = 0; session < _SessionListViewCount; session++)
                {
                    stSession[session].NewAlarmOn = false;
                    stSession[session].NewAlarmOn_0x05 = false;
                }
                _bNewAlarmOnAll = false;
                prSoundStatusRenew();
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("btnAlarmSoundStop_Click[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// ステータスボタン押下
        /// </summary>
        private void btnStatusView_Click(object sender, EventArgs e)
        {
            try
            {
                // -1 means no row chosen; the first row in use whose ID cell is selected opens the
                // detail form.
                int session = -1;

                for (int viewsession = 0; viewsession < _SessionListViewCount; viewsession++)
                {
                    if (dgvSessionInfo[COL_ID, viewsession].Selected)
                    {
                        session = viewsession;
                        break;
                    }
                }
                if (session >= 0)
                {
                    prSelectSessionViewChenge(session, true);
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("btnStatusView_Click[ 099 ] ({0})", err.Message));
            }
        }

        /// <summary>
        /// グリッドをダブルクリック
        /// </summary>
        private void dgvSessionInfo_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header clicks have row -1 and are ignored, as are rows whose address cell is empty,
            // such as rows past those in use; the session number comes from the row's ID cell.
            try
            {
                //選択列
                if (e.RowIndex < 0)
                {
                    return;
                }

                //"IPアドレス"
                if (dgvSessionInfo[COL_IPADDRESS, e.RowIndex].Value == null)
                {
                    return;
                }

                //選択ID
                int session = int.Parse(dgvSessionInfo[COL_ID, e.RowIndex].Value.ToString());

                //表示
                prSelectSessionViewChenge(session, true);
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("dgvSessionInfo_CellMouseDoubleClick[ 099 ]({0})", err.Message));
            }
        }

        /// <summary>
        /// ステータスボタンの活性確認
        /// </summary>
        private void dgvSessionInfo_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                // The detail button is enabled only when the current cell's row has non-empty
                // address text; no current cell disables it.
                if (dgvSessionInfo != null && dgvSessionInfo.CurrentCell != null)
                {
                    int row = dgvSessionInfo.CurrentCell.RowIndex;

                    if (dgvSessionInfo[COL_IPADDRESS, row].Value == null)
                    {
                        btnStatusView.Enabled = false;
                        return;
                    }

                    if (dgvSessionInfo[COL_IPADDRESS, row].Value.ToString() == "")
                    {
                        btnStatusView.Enabled = false;
                    }
                    else
                    {
                        btnStatusView.Enabled = true;
                    }
                }
                else
                {
                    btnStatusView.Enabled = false;
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("dgvSessionInfo_CurrentCellChanged[ 099 ]({0})", err.Message));
            }
        }

        /// <summary>
        /// 再表示タイマー
        /// </summary>
        private void tmrReView_Tick(object sender, EventArgs e)
        {
            try
            {
                // Disabled while working and re-enabled at the end; an exception skips the
                // re-enable, and the timer then stays stopped.
                tmrReView.Enabled = false;
                //画面表示中のみ
                if (this.Visible)
                {
                    // The grid is repainted only while this form is visible, but the sound and
                    // popup logic run on every tick.
                    prSessionGridInfoReView();
                }

                //サウンドパターン構築
                prSoundStatusRenew();

                //新規状態表示アクティブ(マルチセッション保持対策)
                if (_PopupRQ)
                {
                    // A popup request wins over a close request in the same tick and cancels any
                    // running countdown; a later close request must start it again.
                    _PopupRQ = false;

                    _FromCloseRQ_WaitCount = 0;
                    _FromCloseRQ_WaitCount_Enable = false;

                    //ポップアップ処理
                    prPopup();
                }
                else if (_FromCloseRQ == true)
                {
                    //画面クローズ要求
                    _FromCloseRQ = false;

                    // The close request starts the countdown only when no row is in alarm at that
                    // moment; the count continues from its current value rather than from zero.
                    if (prNoAlarmCheck() == true)
                    {
                        _FromCloseRQ_WaitCount_Enable = true;
                    }
                }

                //画面クローズ待ちカウント有効
                if (_FromCloseRQ_WaitCount_Enable)
                {
                    // See MAX_FROM_CLOSE_RQ_WAIT_COUNT for the tick count; the alarm check is
                    // repeated when the countdown expires, because an alarm may have arrived
                    // during the wait.
                    if (_FromCloseRQ_WaitCount++ > MAX_FROM_CLOSE_RQ_WAIT_COUNT)
                    {
                        _FromCloseRQ_WaitCount = 0;
                        _FromCloseRQ_WaitCount_Enable = false;

                        if (prNoAlarmCheck() == true)
                        {
                            //非表示にする
                            prFormClose();
                            Program.WriteDebugLogForce(LogWriteTo.ALM, CLASS_NAME, "", string.Format("ポップアップ表示：OFF (session{0})", _NewAlarmSession));
                        }
                    }
                }
                tmrReView.Enabled = true;
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("tmrReView_Tick[ 099 ]({0})", err.Message));
            }
        }

        #region 閉じるボタン
        private void btnFormClose_MouseHover(object sender, EventArgs e)
        {

        }

        private void btnFormClose_MouseLeave(object sender, EventArgs e)
        {

        }
        #endregion

        #region アラーム音確認ボタン
        private void btnConfirm_MouseHover(object sender, EventArgs e)
        {

        }

        private void btnConfirm_MouseLeave(object sender, EventArgs e)
        {

        }
        #endregion

        #region 接続先一覧DGV
        private void dgvSessionInfo_MouseHover(object sender, EventArgs e)
        {

        }

        private void dgvSessionInfo_MouseLeave(object sender, EventArgs e)
        {

        }
        #endregion

        #region メッセージビューLabel
        private void lblMessageView_Click(object sender, EventArgs e)
        {

        }

        private void lblMessageView_MouseHover(object sender, EventArgs e)
        {

        }

        private void lblMessageView_MouseLeave(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// メール送信バッファの取得
        /// </summary>
        /// <param name="idx">バッファ位置</param>
        /// <param name="sendMailBody">取得したセッション別イベントログ</param>
        /// <returns>取得できた場合true</returns>
        public bool prMailSendBufferGet(int idx, ref CMailNotice.tSessionEventlog sendMailBody)
        {
            bool ret = false;
            try
            {
                // Out-of-range indices, including every index while the buffer is empty, return
                // false and leave sendMailBody unchanged.
                if (idx < 0 || _SendMailBuffer.Count <= idx)
                {
                    return ret; ;
                }

                sendMailBody = _SendMailBuffer.sessionEvenglog[idx];

                ret = true;
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prMailSendBufferGet[ 099 ]({0})", err.Message));
            }
            return ret;
        }

        /// <summary>
        /// メール送信バッファの作成
        /// </summary>
        public void prMailSendBufferSet()
        {
            // Rebuilds the mail buffer from all queues. queIdx is passed as the session argument
            // and apSessionID as the queue position, so each session's queue is read from its last
            // position down to 0 before the next session: queues of 2 and 1 entries give (0,1),
            // (0,0), (1,0), three entries.
            try
            {
                //２回目以降のmailのクリアできない問題
                _SendMailBuffer.sessionEvenglog = null;
                _SendMailBuffer.Count = 0;

                // Fixed capacity; an extra entry throws, and the catch keeps the Count reached so
                // far.
                _SendMailBuffer.sessionEvenglog = new CMailNotice.tSessionEventlog[51102];
                int Session = 0;
                int queIdx = 0;
                int apSessionID = -1;
                CEventLog.t_Event_Log eventlog = new CEventLog.t_Event_Log();
                // Session stays 0 and only reaches the always-true group check.
                while (prMailGetStatuQEventlog(Session, ref queIdx, ref apSessionID, ref eventlog))
                {
                    _SendMailBuffer.sessionEvenglog[_SendMailBuffer.Count].Session = queIdx;
                    _SendMailBuffer.sessionEvenglog[_SendMailBuffer.Count].eventlog = eventlog;

                    //残りstatusのカウント
                    if (--apSessionID < 0)
                    {
                        queIdx++;
                    }
                    _SendMailBuffer.Count++;                  
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prMailSendBufferSet[ 099 ]({0})", err.Message));
            }
        }

        /// <summary>
        /// メール送信バッファのクリア
        /// </summary>
        public void prMailSendBufferClear()
        {
            try
            {
                if (_SendMailBuffer.sessionEvenglog == null)
                {
                    return;
                }
                else
                {
                    _SendMailBuffer.sessionEvenglog = null;
                    _SendMailBuffer.Count = 0;
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prMailSendBufferClear[ 099 ]({0})", err.Message));
            }
        }

        /// <summary>
        /// ステータスQからメール送信対象のイベントログを取得
        /// </summary>
        /// <param name="sendGroupID">送信先グループID</param>
        /// <param name="iApSessionID">検索開始セッション／取得したセッション</param>
        /// <param name="iApStatusQueue">ステータスQの参照位置</param>
        /// <param name="eventlog">取得したイベントログ</param>
        /// <returns>取得できた場合true</returns>
        private bool prMailGetStatuQEventlog(int sendGroupID, ref int iApSessionID, ref int iApStatusQueue, ref CEventLog.t_Event_Log eventlog)
        {
            try
            {
                // Scans from iApSessionID for the first row in use with a readable queue entry; on
                // success iApSessionID holds that row and iApStatusQueue the position read. A
                // negative or too large position moves to the newest entry, so 4 with three
                // entries becomes 2, and a skipped row resets it to -1.
                for (int session = iApSessionID; session < _SessionListViewCount; session++)
                {
                    //グループ確認
                    if (!fcCheckGroupID(sendGroupID, stSession[session].GroupID))
                    {
                        //コレクションなしで次へ
                        iApStatusQueue = -1;
                        continue;
                    }

                    //コレクションなし
                    if (tStatusQ[session].QueueCount == 0)
                    {
                        //コレクションなしで次へ
                        iApStatusQueue = -1;
                        continue;
                    }

                    //参照箇所初期化
                    if (iApStatusQueue < 0 || tStatusQ[session].QueueCount - 1 < iApStatusQueue)
                    {
                        iApStatusQueue = tStatusQ[session].QueueCount - 1;
                    }

                    //コレクションあり
                    if (!tStatusQ[session].prReadQeventlog(iApStatusQueue, ref eventlog))
                    {
                        //コレクションなしで次へ
                        iApStatusQueue = -1;
                        continue;
                    }
                    
                    iApSessionID = session;
                    return true;
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prMailGetStatuQEventlog[ 099 ]({0})", err.Message));
            }

            return false;
        }

        /// <summary>
        /// [詳細]画面起動
        /// </summary>
        private void lblDebugView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a right double-click in debug mode toggles the detail columns and shows or
            // closes the UDP and TCP connection forms.
            try
            {
                //右ボタンのみ
                if (e.Button != MouseButtons.Right)
                {
                    return; 
                }

                //デバッグモード時のみ画面起動する
                if (!Program.DebugMode)
                {
                    return;
                }

                _ViewSwitch = !_ViewSwitch;
                if (_ViewSwitch == true)
                {
                    if (Program.DebugMode)
                    {
                        prDgvSessionInfoColumnsVisibleDebug(true);
                    }
                    else
                    {
                        prDgvSessionInfoColumnsVisible(true);
                    }
                    VR_AL700.frmConnectUdp.Instance.Show();
                    VR_AL700.frmConnectTcp.Instance.Show();
                }
                else
                {
                    if (Program.DebugMode)
                    {
                        prDgvSessionInfoColumnsVisibleDebug(false);
                    }
                    else
                    {
                        prDgvSessionInfoColumnsVisible(false);
                    }
                    VR_AL700.frmConnectUdp.Instance.Close();
                    VR_AL700.frmConnectTcp.Instance.Close();
                }
            }
            catch (Exception err)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("lblDebugView_MouseDoubleClick[ 099 ]({0})", err.Message));
            }
        }
    }
}
