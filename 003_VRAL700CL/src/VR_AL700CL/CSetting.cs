/*
 * Holds the program's alarm settings in one serializable object and fills it with defaults when it
 * is constructed. The constructor writes the alarm output, port, log and CES values into
 * SettingValue, creates an empty VRList, and builds m_Setting through INFO_SETTING.Init. Init
 * fills the automatic alarm report server fields and the mail destination table. All defaults come
 * from the private constants, which the nested structs can read because they are declared inside
 * CSetting. Every type reachable from an instance carries [Serializable], so BinaryFormatter can
 * write the whole object graph.
 */
using System;
using System.Collections;

namespace VR_AL700CL
{
    /// <summary>
    /// Renaming, removing or retyping a serialized field changes the stored form, so settings files
    /// written earlier may then fail to deserialize.
    /// </summary>
    [Serializable()]

    public class CSetting
    {
        /// <summary>
        /// A struct field, so reading it out of the object gives a copy; change its members through
        /// this field to change the stored settings.
        /// </summary>
        public SettingStruct SettingValue;
        /// <summary>
        /// Starts empty from the constructor; anything added must also be serializable, or saving
        /// the object fails.
        /// </summary>
        public ArrayList VRList;                        // アラマリ (DataBaseに保存しない方法に変更)

        #region 初期値
        //オプション

        //アラーム出力
        private const bool DEF_ALARM_OUTPUT = true;
        private const eAlarmOutputKind DEF_ALARM_OUTPUT_KIND = eAlarmOutputKind.AllAlarm;
        private const int DEF_ALARM_INTERVAL = 3;
        private const int DEF_PORT_ALARM = 53030;
        private const int DEF_PORT_ALARM_400 = 51100;
        private const int DEF_PORT_ALARM_CLIENT = 53130;
        private const int DEF_LOG_SAVE_DAY = 3;

        //CES連携
        private const bool DEF_MODE_CES = true; /* CESのSECS/HSMS通信モードの初期値 * false :HSMS,true :SECS */
        private const string DEF_CES_IPADDRESS = "";

        //アラーム自動報告
        //サーバー設定
        public const int MAX_ROWS_ALARM_REP_MAIL = 15;              //メール報告先の件数(初期設定ファイル保存領域:メール報告先用)	
        private const SelectFlag DEF_ALARM_REPORT_SEND_REPORT = SelectFlag.Off;//送信
        private const SelectFlag DEF_ALARM_REPORT_TIME_SETTING = SelectFlag.Off;		//送信時間設定
        private const int DEF_ALARM_REPORT_START_TIME_HOUR = 0;	//開始時間・Hr		(0～23)
        private const int DEF_ALARM_REPORT_START_TIME_MINUTE = 0;	//開始時間・Min		(0～59)
        private const int DEF_ALARM_REPORT_END_TIME_HOUR = 0;		//終了時間・Hr
        private const int DEF_ALARM_REPORT_END_TIME_MINUTE = 0;		//終了時間・Min
        private const int DEF_ALARM_REPORT_CHECK_SEND_TIME_HOUR = 0;	//チェックレポート送信予定時間・Hr
        private const int DEF_ALARM_REPORT_CHECK_SEND_TIME_MINUTE = 0;//チェックレポート送信予定時間・Min

        private const string DEF_ALARM_REPORT_POP3_SERVER = "";	    //POP3サーバ
        private const int DEF_ALARM_REPORT_POP3_PORT = 110;	            //POP3ポート番号     
        private const string DEF_ALARM_REPORT_SMTP_SERVER = "";         //SMTPサーバ
        private const int DEF_ALARM_REPORT_SMTP_PORT = 25;	        //SMTPポート番号     
        private const string DEF_ALARM_REPORT_ACCOUNT = "";	            //アカウント名
        /// <summary>
        /// A const of array type can only be null, so both password defaults leave the byte arrays
        /// unset.
        /// </summary>
        private const byte[] DEF_ALARM_REPORT_PASSWORD = null;	            //アカウントパスワード
        private const string DEF_ALARM_REPORT_MAIL_ADDRESS = "";	//Mailアドレス
        private const SelectFlag DEF_ALARM_REPORT_POP_BEFORE_SMTP = SelectFlag.Off;//POPbeforeSMTP
        private const SelectFlag DEF_ALARM_REPORT_SMTP_AUTHENTICATION = SelectFlag.Off;//SMTP認証
        private const SMTPAccountPOP3Use DEF_ALARM_REPORT_SMTP_ACCOUNT_POP3 = SMTPAccountPOP3Use.Smtp;//SMTPでアカウント/POP3使用
        private const string DEF_ALARM_REPORT_SMTP_ACCOUNT = "";
        private const byte[] DEF_ALARM_REPORT_SMTP_PASSWORD = null;

        //報告先設定
        private const SelectFlag DEF_ALARM_REPORT_MAIL_REPORT = SelectFlag.Off; //送信
        private const string DEF_ALARM_REPORT_MAIL_MAIL_ADDRESS = "";	        //Mailアドレス
        private const SelectFlag DEF_ALARM_REPORT_MAIL_SYSTEM_REPORT = SelectFlag.Off;	//システムレポート(報告内容)			
        private const SelectFlag DEF_ALARM_REPORT_MAIL_BACKUP_REPORT = SelectFlag.Off;	//バックアップレポート(報告内容)			
        private const SelectFlag DEF_ALARM_REPORT_MAIL_RECORD_REPORT = SelectFlag.Off;	//記録レポート(報告内容)				
        private const SelectFlag DEF_ALARM_REPORT_MAIL_CHECK_LREPORT = SelectFlag.Off;	//チェックレポート(報告内容)			
        private const int DEF_ALARM_REPORT_MAIL_ID_GROUP = 0;			        //報告先のグループ										

        #endregion

        /// <summary>
        /// Runs only for a new CSetting; a deserialized one keeps the values stored in its file,
        /// since BinaryFormatter does not call constructors.
        /// </summary>
        public CSetting()
        {
            SettingValue.AlarmOutput = DEF_ALARM_OUTPUT;
            SettingValue.AlarmOutputKind = DEF_ALARM_OUTPUT_KIND;
            SettingValue.AlarmInterval = DEF_ALARM_INTERVAL;
            SettingValue.PortAlarmClient = DEF_PORT_ALARM_CLIENT;
            SettingValue.PortAlarm = DEF_PORT_ALARM;
            SettingValue.PortAlarm400 = DEF_PORT_ALARM_400;
            SettingValue.LogSaveDay = DEF_LOG_SAVE_DAY;
            VRList = new ArrayList();

            // m_Setting is a struct field, so Init runs on the field itself and the ref argument
            // points to that same field. The direct write of Alarm_Report_Mail inside Init and the
            // writes through the parameter therefore all land in m_Setting. Calling Init on one
            // struct while passing another would split those writes between two copies.
            m_Setting = new INFO_SETTING();
            m_Setting.Init(ref m_Setting);

            // CES連携
            SettingValue.CesConnectMode = DEF_MODE_CES;  /* false =HSMS / true = SECS */
            SettingValue.CesIPaddress = DEF_CES_IPADDRESS;

        }

        /// <summary>
        /// Every field here is assigned by the CSetting constructor, so a new object never relies
        /// on the struct's zero values.
        /// </summary>
        [Serializable]
        public struct SettingStruct
        {
            //オプション
            //アラーム出力
            public bool AlarmOutput;						//出力
            public eAlarmOutputKind AlarmOutputKind;		//出力対象
            public int AlarmInterval;				//出力インターバル
            public int PortAlarmClient;				    //ポート番号
            public int PortAlarm;				            //ポート番号
            public int PortAlarm400;				        //ポート番号
            public int LogSaveDay;                          //ログ保存日

            //CES連携
            public bool CesConnectMode;			           /* CESのSECS/HSMS通信モードの設定値 */
            public string CesIPaddress;			           /* CESのIPaddress */
        }

        /// <summary>
        /// 設定保持用構造体
        /// </summary>
        /*設定値*/
        public INFO_SETTING m_Setting;

        /// <summary>
        /// Groups the automatic alarm report settings: one server record and a table of mail
        /// destinations.
        /// </summary>
        [Serializable]
        public struct INFO_SETTING
        {
            //アラーム自動報告
            //サーバー設定
            public TABLE_INFO_T_ALARM_REPORT Alarm_Report;
            public TABLE_INFO_T_ALARM_REPORT_MAIL[] Alarm_Report_Mail;

            #region 初期化
            /// <summary>
            /// Writes the server defaults and the mail rows through the ref parameter, but
            /// allocates the table through this instance, so both must be the same storage, as the
            /// CSetting constructor arranges.
            /// </summary>
            public void Init(ref INFO_SETTING m_Setting)
            {
                int i = 0;
                //アラーム自動報告
                //サーバー設定
                m_Setting.Alarm_Report.SendReport = DEF_ALARM_REPORT_SEND_REPORT;
                m_Setting.Alarm_Report.TimeSetting = DEF_ALARM_REPORT_TIME_SETTING;
                m_Setting.Alarm_Report.StartTime_Hour = DEF_ALARM_REPORT_START_TIME_HOUR;
                m_Setting.Alarm_Report.StartTime_Minute = DEF_ALARM_REPORT_START_TIME_MINUTE;
                m_Setting.Alarm_Report.EndTime_Hour = DEF_ALARM_REPORT_END_TIME_HOUR;
                m_Setting.Alarm_Report.EndTime_Minute = DEF_ALARM_REPORT_END_TIME_MINUTE;
                m_Setting.Alarm_Report.CheckSendTime_Hour = DEF_ALARM_REPORT_CHECK_SEND_TIME_HOUR;
                m_Setting.Alarm_Report.CheckSendTime_Minute = DEF_ALARM_REPORT_CHECK_SEND_TIME_MINUTE;
                m_Setting.Alarm_Report.POP3_Server = DEF_ALARM_REPORT_POP3_SERVER;
                m_Setting.Alarm_Report.POP3_Port = DEF_ALARM_REPORT_POP3_PORT;
                m_Setting.Alarm_Report.SMTP_Server = DEF_ALARM_REPORT_SMTP_SERVER;
                m_Setting.Alarm_Report.SMTP_Port = DEF_ALARM_REPORT_SMTP_PORT;
                m_Setting.Alarm_Report.Account = DEF_ALARM_REPORT_ACCOUNT;
                m_Setting.Alarm_Report.Password = DEF_ALARM_REPORT_PASSWORD;
                m_Setting.Alarm_Report.MailAdr = DEF_ALARM_REPORT_MAIL_ADDRESS;
                m_Setting.Alarm_Report.POPbeforeSMTP = DEF_ALARM_REPORT_POP_BEFORE_SMTP;
                m_Setting.Alarm_Report.SMTPAuthentication = DEF_ALARM_REPORT_SMTP_AUTHENTICATION;
                m_Setting.Alarm_Report.SMTPAccountPOP3	= DEF_ALARM_REPORT_SMTP_ACCOUNT_POP3;
                m_Setting.Alarm_Report.SMTPAccount= DEF_ALARM_REPORT_SMTP_ACCOUNT;
                m_Setting.Alarm_Report.SMTPPassword = DEF_ALARM_REPORT_SMTP_PASSWORD;

                // A new array on each call, so any rows filled earlier are discarded.
                Alarm_Report_Mail = new TABLE_INFO_T_ALARM_REPORT_MAIL[MAX_ROWS_ALARM_REP_MAIL];
                // Only rows 0 to 4 of the 15 get defaults; rows 5 to 14 keep the element defaults,
                // for example ID 0 and MailAdr null.
                for (i = 0; i < 5; i++)
                {
                    // The row ID equals its index, so row 3 gets ID 3.
                    m_Setting.Alarm_Report_Mail[i].ID = i;
                    m_Setting.Alarm_Report_Mail[i].Report = DEF_ALARM_REPORT_MAIL_REPORT;
                    m_Setting.Alarm_Report_Mail[i].MailAdr = DEF_ALARM_REPORT_MAIL_MAIL_ADDRESS;
                    m_Setting.Alarm_Report_Mail[i].SystemReport = DEF_ALARM_REPORT_MAIL_SYSTEM_REPORT;
                    m_Setting.Alarm_Report_Mail[i].BackupReport = DEF_ALARM_REPORT_MAIL_BACKUP_REPORT;
                    m_Setting.Alarm_Report_Mail[i].RecordReport = DEF_ALARM_REPORT_MAIL_RECORD_REPORT;
                    m_Setting.Alarm_Report_Mail[i].CheckReport = DEF_ALARM_REPORT_MAIL_CHECK_LREPORT;
                    m_Setting.Alarm_Report_Mail[i].ID_Group = DEF_ALARM_REPORT_MAIL_ID_GROUP;
                }

            }

            #endregion

            [Serializable]
            public struct TABLE_INFO_T_ALARM_REPORT_MAIL
            {
                public int ID;
                public SelectFlag Report;
                public string MailAdr;
                public SelectFlag SystemReport;
                public SelectFlag BackupReport;
                public SelectFlag RecordReport;
                public SelectFlag CheckReport;
                public int ID_Group;

                /// <summary>
                /// 初期化
                /// </summary>
                public void Reset()
                {
                    // Restores every field except ID, so a cleared row keeps its position number;
                    // unlike Init, it sets ID_Group to -1 rather than the default 0.
                    Report = DEF_ALARM_REPORT_MAIL_REPORT;
                    MailAdr = DEF_ALARM_REPORT_MAIL_MAIL_ADDRESS;
                    SystemReport = DEF_ALARM_REPORT_MAIL_SYSTEM_REPORT;
                    BackupReport = DEF_ALARM_REPORT_MAIL_BACKUP_REPORT;
                    RecordReport = DEF_ALARM_REPORT_MAIL_RECORD_REPORT;
                    CheckReport = DEF_ALARM_REPORT_MAIL_CHECK_LREPORT;
                    ID_Group = -1;  // ID_Groupは編集モードで判定するため、-1をセットする。

                }
            }

            /// <summary>
            /// Init sets every field here except SMTP_Encryption, which therefore stays 0 on a new
            /// object.
            /// </summary>
            [Serializable]
            public struct TABLE_INFO_T_ALARM_REPORT
            {
                public SelectFlag SendReport;
                public SelectFlag TimeSetting;
                public int StartTime_Hour;
                public int StartTime_Minute;
                public int EndTime_Hour;
                public int EndTime_Minute;
                public string POP3_Server;
                public int POP3_Port;
                public string SMTP_Server;
                public int SMTP_Port;
                public string Account;
                public byte[] Password;
                public string MailAdr;
                public SelectFlag POPbeforeSMTP;
                public SelectFlag SMTPAuthentication;
                public SMTPAccountPOP3Use SMTPAccountPOP3;
                public string SMTPAccount;
                public byte[] SMTPPassword;
                public int CheckSendTime_Hour;
                public int CheckSendTime_Minute;
                public int SMTP_Encryption;
            }
        }


    }
}
