/*
 * Holds the shared constants of the database library and nothing else: fixed table and work-table
 * names, column names, numeric search-option codes, the numeric values stored in records,
 * placeholder strings for calls that carry no number, and the numeric return codes. There is no
 * state or logic here, so the constants can be used in any order. They are reached as
 * CSearchParam.NAME wherever queries are built or results are checked.
 */
namespace DatabaseLibrary_Npgsql
{
    #region CSearchParam - 検索条件格納クラス
    /// <summary>
    /// Has no fields, constructor or methods, only const members, so creating an instance gives
    /// nothing that the class name doesn't already give.
    /// </summary>
    public class CSearchParam
    {
        #region 定数

        #region DefaultValue
        /// <summary>
        /// The cap on index count is only a number here. The matching failure code is
        /// DB_OVER_MAX_INDEX_COUNT, defined further down.
        /// </summary>
        public const int MAX_INDEX_COUNT = 2000;  // 最大のインデックスはここで決定する
        /// <summary>
        /// No unit is attached to this value in this class, so check where it is used before
        /// changing it.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 30;	// デフォルトのタイムアウト
        #endregion

        #region Table Name
        public const string TAB_INDEX = "t_Index";
        public const string TAB_MEMO = "t_Memo";
        public const string TAB_DRIVE = "t_Drive";
        public const string TAB_RECPHONENUM = "t_RecPhoneNum";
        public const string TAB_SEARCHLOGGERLIST = "t_SearchLoggerList";
        public const string TAB_SEARCHGROUPLIST = "t_SearchGroupList";
        public const string TAB_PHONENUM = "t_PhoneNum";
        public const string TAB_PHONEGROUP_PHONENUM = "t_PhoneGroup_PhoneNum";
        #endregion

        #region WorkTable Name
        /// <summary>
        /// In PostgreSQL an unquoted identifier cannot start with '#'. Both work-table names must
        /// therefore appear as quoted identifiers in any SQL built from them.
        /// </summary>
        public const string WORK_TABLE = "#work_table";
        public const string WORK_TSEARCHABLE = "#work_searchtable";
        #endregion

        #region Column Name

        //t_Index
        public const string COL_ID = "ID";
        public const string COL_ID_LOGGER = "ID_Logger";
        public const string COL_ID_SUB = "ID_Sub";
        public const string COL_LOGGERTYPE = "LoggerType";
        public const string COL_LOGGERNAME = "LoggerName";
        public const string COL_DOWNLOAD = "Download";
        //t_Drive
        public const string COL_ID_SHARE = "ID_Drive";
        public const string COL_ID_DRIVESUB = "ID_DriveSub"; 
        //t_RecPhoneNum
        public const string COL_LINETYPE = "LineType";
        public const string COL_SLOTNO = "SlotNo";
        public const string COL_CHANNELNO = "ChannelNo";
        public const string COL_RECNUM = "RecNum";
        public const string COL_DEVICENAME = "DeviceName";
        public const string COL_DISPLAYNAME = "DisplayName"; 
        public const string COL_CHANNELCHARGENAME = "ChannelChargeName";
        public const string COL_SUBSCRIBERNUMBER = "SubscriberNumber";
        public const string COL_ADDRESS = "Address";
        public const string COL_SUBADDRESS = "SubAddress";
        public const string COL_PARTYADDRESS = "PartyAddress";
        public const string COL_PARTYSUBADDRESS = "PartySubAddress";
        public const string COL_DTMF = "DTMF";
        public const string COL_NAMEDISPLAY = "NameDisplay";
        public const string COL_EXTENSIONNUMBER = "ExtensionNumber";
        public const string COL_EXTENSIONNAME = "ExtensionName";
        public const string COL_OPERATORID = "OperatorId";
        public const string COL_OPERATORNAME = "OperatorName";
        public const string COL_OPERATORGROUPID = "OperatorGroupID";
        public const string COL_SOURCENAME = "SourceName";
        public const string COL_DESTINATIONNAME = "DestinationName";
        public const string COL_RECSTARTDATETIME = "RecStartDateTime";
        public const string COL_RECSTARTMILLISEC = "RecStartMillisec";
        public const string COL_RECENDDATETIME = "RecEndDateTime";
        public const string COL_RECENDMILLISEC = "RecEndMillisec";
        public const string COL_RECTIME = "RecTime";
        public const string COL_CALLINGCALLED = "CallingCalled";
        public const string COL_CALLTIME = "CallTime";
        public const string COL_ID_MEMO = "ID_Memo";
        public const string COL_FILESPLIT = "FileSplit";
        /// <summary>
        /// The name says reproduction, but the column value is "PlayFlag".
        /// </summary>
        public const string COL_REPRODUCTIONFLAG = "PlayFlag";
        public const string COL_CATEGORY = "Category";
        public const string COL_CATEGORYSTR = "CategoryStr";
        public const string COL_RECORDINGMETHOD = "RecordingMethod"; //録音モード
        public const string COL_SERVER = "Server";
        public const string COL_ID_MEDIA = "ID_Media";
        public const string COL_FILENUMBER = "FileNumber";
        public const string COL_FILEPOINTER = "FilePointer";
        public const string COL_FILESIZE = "FileSize";
        //t_Memo
        public const string COL_RECORD = "Record";
        public const string COL_TIMER = "Timer";
        public const string COL_MEMO = "Memo";
	    //t_Drive
        public const string COL_DRIVE = "Drive";
        //電話番号テーブル
	    public const string COL_PHONENUMCODE = "PhoneNumCode";
	    public const string COL_PHONENUM = "PhoneNum";
	    public const string COL_DIALIN = "Dialin";
	    //グループコード登録テーブル
        public const string COL_GROUPCODE = "GroupCode";


        #endregion

        #region オプション定数（VBのbas内で定義していたEnum）
        /// <summary>
        /// These are search-condition option codes, a separate numbering from the VALUE_ stored
        /// values below. For example, the condition code PLAY_FLAG_NON is 1, while the stored value
        /// VALUE_PLAY_FLAG_NON is 0. Mixing the two sets selects the wrong rows.
        /// </summary>
        public const int DISREGARD = 0;                 // 日時の条件	0
        public const int RECDATETIME_REC_START = 1;     // 日時の条件	1
        public const int RECDATETIME_TALKING = 2;       // 日時の条件	2
        public const int PLAY_FLAG_NON = 1;             // 再生フラグの条件	1
        public const int PLAY_FLAG_FINISHED = 2;        // 再生フラグの条件	2
        /// <summary>
        /// The three call-state codes are 1, 2 and 4, each a single bit, so they can be OR-ed
        /// together. For example, 2 | 4 = 6 asks for both called and calling.
        /// </summary>
        public const int CALL_NON_DETECTION = 1;        // 状態の条件	1
        public const int CALL_CALLED = 2;               // 状態の条件	2
        public const int CALL_CALLING = 4;              // 状態の条件	4
        /// <summary>
        /// The memo codes run 1, 2, 3 and are plain choices, not bits, so they must not be
        /// combined.
        /// </summary>
        public const int MEMO_NONE = 1;                 // メモの条件	1
        public const int MEMO_AND = 2;                  // メモの条件	2
        public const int MEMO_OR = 3;                   // メモの条件	3

        public const int VALUE_DIALIN_SELECT = 1;       // 着信	1

        public const int VALUE_PLAY_FLAG_NON = 0;             // 再生フラグの条件	1
        public const int VALUE_PLAY_FLAG_FINISHED = 1;        // 再生フラグの条件	2

        /// <summary>
        /// The call-state values stored in records run 0 to 13 as one sequence. They are not bit
        /// flags, so each record holds exactly one of these values.
        /// </summary>
        public const int VALUE_NON_DETECTION = 0;  // 状態の条件	1
        public const int VALUE_CALLED_ANSWER = 1;  // 状態の条件	2
        public const int VALUE_CALLED_LOSS = 2;  // 状態の条件	4
        public const int VALUE_CALLED_BUSY = 3;
        public const int VALUE_CALLED_OTHER = 4;
        public const int VALUE_CALLING_ANSWER = 5;
        public const int VALUE_CALLING_LOSS = 6;
        public const int VALUE_CALLING_BUSY = 7;
        public const int VALUE_CALLING_OTHER = 8;
        public const int VALUE_CALLED_FAX = 9;
        public const int VALUE_CALLED_DATA = 10;
        public const int VALUE_CALLING_FAX = 11;
        public const int VALUE_CALLING_DATA = 12;
        public const int VALUE_CALLING_NON_REVERSE = 13;

        public const int VALUE_MEMO_NONE = 0;                 // メモの条件	1

        /// <summary>
        /// Record presence is a two-state value, 0 for none and 1 for exists.
        /// </summary>
        public const int VALUE_RECORD_NONE = 0;
        public const int VALUE_RECORD_EXISTS = 1;

        //ユーザーから番号が送られて来ない場合があるので、その時のDBで使用する為の文字列
        public const string NUMBER_DISPLAY_STR_PRIVACY = "非通知";
        public const string NUMBER_DISPLAY_STR_COIN_CARD = "公衆電話";
        public const string NUMBER_DISPLAY_STR_OUT_OF_AREA = "表示圏外";
        public const string NUMBER_DISPLAY_STR_OTHER_SERVICE = "サービス競合";
        public const string NUMBER_DISPLAY_STR_RECEIVE_ERROR = "－－－－";

        /// <summary>
        /// Each one-letter code pairs with the NUMBER_DISPLAY_STR_ constant that has the same
        /// suffix. For example, "P" goes with NUMBER_DISPLAY_STR_PRIVACY. The two lists must be
        /// kept in step when a case is added.
        /// </summary>
        public const string NUMBER_DISPLAY_CHR_PRIVACY = "P";
        public const string NUMBER_DISPLAY_CHR_COIN_CARD = "C"; 
        public const string NUMBER_DISPLAY_CHR_OUT_OF_AREA = "O";
        public const string NUMBER_DISPLAY_CHR_OTHER_SERVICE = "S";
        public const string NUMBER_DISPLAY_CHR_RECEIVE_ERROR = "E";

        #endregion

        #region 関数の戻り値

        /// <summary>
        /// 0 means success and every other value is a failure. The failures are grouped by range: 1
        /// abort, 10 not found, 20 over the index limit, 100–101 command and status errors, 200
        /// select timeout, and 998–999 open and unknown errors.
        /// </summary>
        public const int DB_NO_ERROR = 0;
        public const int DB_ABORT = 1;
        public const int DB_NOT_FOUND = 10;
        public const int DB_OVER_MAX_INDEX_COUNT = 20;
        public const int DB_COMMAND_ERROR = 100;
        public const int DB_STATUS_ERROR = 101;
        public const int DB_SELECT_TIMEOUT = 200;
        public const int DB_OPEN_ERROR = 998;
        public const int DB_UNKNOWN_ERROR = 999;

        #endregion

        #endregion

    }
    #endregion
}
