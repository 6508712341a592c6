/*
 * Holds the alarm-mail settings in a static INFO_SETTING snapshot and copies them to and from the
 * CSetting.INFO_SETTING structures. GetSettings first rebuilds m_Setting from the DEF_ constants
 * through Init. It then overwrites the single Alarm_Report record and all fifteen
 * Alarm_Report_Mail slots with the caller's values. UpdateAlarmReport and UpdateAlarmReportMail
 * copy the other way, field by field, into a CSetting record the caller passes by ref. Because
 * m_Setting is static, every instance reads and replaces the same snapshot, and the last
 * GetSettings call wins.
 */
namespace VR_AL700CL
{
    /// <summary>
    /// An instance carries only the caller name; the settings live in the static m_Setting, so
    /// creating a new CCesSetting neither resets nor copies them.
    /// </summary>
    public class CCesSetting
    {
        // *------------------------------------------------------------------------*
        // *       アラーム発報テーブルのデフォルト値
        // *
        // *------------------------------------------------------------------------*
        private const SelectFlag DEF_ALARM_REPORT_SEND_REPORT = SelectFlag.Off;
        /// <summary>
        /// Only INFO_SETTING.Init applies these defaults, and GetSettings overwrites every
        /// Alarm_Report field right after Init, so they survive only where Init runs without a
        /// following copy.
        /// </summary>
        private const SelectFlag DEF_ALARM_REPORT_TIME_SETTING = SelectFlag.Off;
        /// <summary>
        /// Times are kept as separate hour and minute ints, and nothing in this class checks their
        /// ranges, so any int copied in passes through unchanged; all of them start at 0.
        /// </summary>
        private const int DEF_ALARM_REPORT_START_TIME_HOUR = 0;
        private const int DEF_ALARM_REPORT_START_TIME_MINUTE = 0;
        private const int DEF_ALARM_REPORT_END_TIME_HOUR = 0;
        private const int DEF_ALARM_REPORT_END_TIME_MINUTE = 0;
        private const int DEF_ALARM_REPORT_CHECK_SEND_TIME_HOUR = 0;
        private const int DEF_ALARM_REPORT_CHECK_SEND_TIME_MINUTE = 0;
        /// <summary>
        /// Server names, account and address start as empty strings, not null, so these string
        /// fields are non-null right after Init.
        /// </summary>
        private const string DEF_ALARM_REPORT_POP3_SERVER = "";
        /// <summary>
        /// 110 and 25 are the usual POP3 and SMTP ports; 25 also matches the _SmtpPort default in
        /// CSmtp.
        /// </summary>
        private const int DEF_ALARM_REPORT_POP3_PORT = 110;
        private const string DEF_ALARM_REPORT_SMTP_SERVER = "";
        private const int DEF_ALARM_REPORT_SMTP_PORT = 25;
        private const string DEF_ALARM_REPORT_ACCOUNT = "";
        /// <summary>
        /// A byte[] constant can only be null, so Password and SMTPPassword start as null rather
        /// than as an empty array, and code reading a snapshot built by Init alone sees null.
        /// </summary>
        private const byte[] DEF_ALARM_REPORT_PASSWORD = null;
        private const string DEF_ALARM_REPORT_MAIL_ADDRESS = "";
        /// <summary>
        /// POP-before-SMTP and SMTP authentication both start off, with an empty SMTPAccount and a
        /// null SMTPPassword beside them.
        /// </summary>
        private const SelectFlag DEF_ALARM_REPORT_POP_BEFORE_SMTP = SelectFlag.Off;
        private const SelectFlag DEF_ALARM_REPORT_SMTP_AUTHENTICATION = SelectFlag.Off;
        private const SMTPAccountPOP3Use DEF_ALARM_REPORT_SMTP_ACCOUNT_POP3 = SMTPAccountPOP3Use.Smtp;
        private const string DEF_ALARM_REPORT_SMTP_ACCOUNT = "";
        private const byte[] DEF_ALARM_REPORT_SMTP_PASSWORD = null;

        // *------------------------------------------------------------------------*
        // *       アラーム発報メールテーブルのデフォルト値
        // *
        // *------------------------------------------------------------------------*
        private const SelectFlag DEF_ALARM_REPORT_MAIL_REPORT = SelectFlag.Off;
        /// <summary>
        /// Per-recipient defaults: an empty address and every report kind off; Init applies them to
        /// slots 0 to 4 only.
        /// </summary>
        private const string DEF_ALARM_REPORT_MAIL_MAIL_ADDRESS = "";
        private const SelectFlag DEF_ALARM_REPORT_MAIL_SYSTEM_REPORT = SelectFlag.Off;
        private const SelectFlag DEF_ALARM_REPORT_MAIL_BACKUP_REPORT = SelectFlag.Off;
        private const SelectFlag DEF_ALARM_REPORT_MAIL_RECORD_REPORT = SelectFlag.Off;
        private const SelectFlag DEF_ALARM_REPORT_MAIL_CHECK_LREPORT = SelectFlag.Off;

        /// <summary>
        /// SMTP_Encryption is a plain int, and 0 is the only value this class ever stores in it.
        /// </summary>
        private const int DEF_ALARM_ENCRYPTION = 0;               // 暗号化(デフォルト：なし)

        /// <summary>
        /// Static, so every CCesSetting instance shares it, and each GetSettings call replaces it
        /// with a new struct. Because INFO_SETTING is a struct, a caller that reads it gets a copy,
        /// but that copy still shares the same Alarm_Report_Mail array.
        /// </summary>
        public static CCesSetting.INFO_SETTING m_Setting;       // 設定情報
        /// <summary>
        /// The only constructor always replaces this initializer with its szSource argument.
        /// </summary>
        private string m_szSource = "700CES";                   // 呼び出し元

        // *------------------------------------------------------------------------*
        // *       CCesSettingクラス：コンストラクタ
        // *
        // *       szSource = 呼び出し元
        // *------------------------------------------------------------------------*
        public CCesSetting(string szSource)
        {
            m_szSource = szSource;
        }

        // *------------------------------------------------------------------------*
        // *       設定情報を取得する
        // *
        // *       引数        ：取得元の設定情報
        // *       返値        ：0
        // *------------------------------------------------------------------------*
        public int GetSettings(CSetting.INFO_SETTING get_m_setting)
        {
            // A new struct has a null Alarm_Report_Mail until Init allocates it, so Init must run
            // before either copy helper indexes the array.
            m_Setting = new CCesSetting.INFO_SETTING();
            // m_Setting must be both the receiver and the ref argument: Init allocates the array
            // on its own instance but fills the slots through the parameter, and here both refer
            // to the same static field.
            m_Setting.Init(ref m_Setting);

            // アラーム発報テーブル
            GetSettingAlarmReport(get_m_setting);
            // アラーム発報メールテーブル
            GetSettingAlarmReportMail(get_m_setting);

            // Always 0. Problems surface as exceptions instead; for example, a source with fewer
            // than fifteen mail entries makes the copy loop throw.
            return 0;
        }

        // *------------------------------------------------------------------------*
        // *       アラーム発報テーブルの設定を取得する
        // *
        // *------------------------------------------------------------------------*
        private void GetSettingAlarmReport(CSetting.INFO_SETTING get_m_setting)
        {
            // Field-by-field copy between two distinct struct types, written in place through the
            // static field. The byte[] Password and SMTPPassword values are references, so
            // m_Setting shares those arrays with the source record.
            m_Setting.Alarm_Report.SendReport           = get_m_setting.Alarm_Report.SendReport;
            m_Setting.Alarm_Report.TimeSetting          = get_m_setting.Alarm_Report.TimeSetting;
            m_Setting.Alarm_Report.StartTime_Hour       = get_m_setting.Alarm_Report.StartTime_Hour;
            m_Setting.Alarm_Report.StartTime_Minute     = get_m_setting.Alarm_Report.StartTime_Minute;
            m_Setting.Alarm_Report.EndTime_Hour         = get_m_setting.Alarm_Report.EndTime_Hour;
            m_Setting.Alarm_Report.EndTime_Minute       = get_m_setting.Alarm_Report.EndTime_Minute;
            m_Setting.Alarm_Report.CheckSendTime_Hour   = get_m_setting.Alarm_Report.CheckSendTime_Hour;
            m_Setting.Alarm_Report.CheckSendTime_Minute = get_m_setting.Alarm_Report.CheckSendTime_Minute;
            m_Setting.Alarm_Report.POP3_Server          = get_m_setting.Alarm_Report.POP3_Server;
            m_Setting.Alarm_Report.POP3_Port            = get_m_setting.Alarm_Report.POP3_Port;
            m_Setting.Alarm_Report.SMTP_Server          = get_m_setting.Alarm_Report.SMTP_Server;
            m_Setting.Alarm_Report.SMTP_Port            = get_m_setting.Alarm_Report.SMTP_Port;
            m_Setting.Alarm_Report.Account              = get_m_setting.Alarm_Report.Account;
            m_Setting.Alarm_Report.Password             = get_m_setting.Alarm_Report.Password;
            m_Setting.Alarm_Report.MailAdr              = get_m_setting.Alarm_Report.MailAdr;
            m_Setting.Alarm_Report.POPbeforeSMTP        = get_m_setting.Alarm_Report.POPbeforeSMTP;
            m_Setting.Alarm_Report.SMTPAuthentication   = get_m_setting.Alarm_Report.SMTPAuthentication;
            m_Setting.Alarm_Report.SMTPAccountPOP3      = get_m_setting.Alarm_Report.SMTPAccountPOP3;
            m_Setting.Alarm_Report.SMTPAccount          = get_m_setting.Alarm_Report.SMTPAccount;
            m_Setting.Alarm_Report.SMTPPassword         = get_m_setting.Alarm_Report.SMTPPassword;
            // A field added to either structure needs a matching line here, in UpdateAlarmReport
            // and in Init, because nothing copies the struct as a whole.
            m_Setting.Alarm_Report.SMTP_Encryption      = get_m_setting.Alarm_Report.SMTP_Encryption;
        }

        // *------------------------------------------------------------------------*
        // *       アラーム発報メールテーブルの設定を取得する
        // *
        // *------------------------------------------------------------------------*
        private void GetSettingAlarmReportMail(CSetting.INFO_SETTING get_m_setting)
        {
            // Copies fifteen slots, while Init defaults only five and UpdateAlarmReportMail writes
            // back only five, so slots 5 to 14 hold only what the source provides.
            for (int i = 0; i < 15; i++)
            {
                // ID and ID_Group are copied as well, so the source decides each slot's numbering
                // and overrides the ID = i that Init set.
                m_Setting.Alarm_Report_Mail[i].ID           = get_m_setting.Alarm_Report_Mail[i].ID;
                m_Setting.Alarm_Report_Mail[i].Report       = get_m_setting.Alarm_Report_Mail[i].Report;
                m_Setting.Alarm_Report_Mail[i].MailAdr      = get_m_setting.Alarm_Report_Mail[i].MailAdr;
                m_Setting.Alarm_Report_Mail[i].SystemReport = get_m_setting.Alarm_Report_Mail[i].SystemReport;
                m_Setting.Alarm_Report_Mail[i].BackupReport = get_m_setting.Alarm_Report_Mail[i].BackupReport;
                m_Setting.Alarm_Report_Mail[i].RecordReport = get_m_setting.Alarm_Report_Mail[i].RecordReport;
                m_Setting.Alarm_Report_Mail[i].CheckReport  = get_m_setting.Alarm_Report_Mail[i].CheckReport;
                m_Setting.Alarm_Report_Mail[i].ID_Group     = get_m_setting.Alarm_Report_Mail[i].ID_Group;
            }
        }

        // *------------------------------------------------------------------------*
        // *       アラーム発報テーブルの設定を更新する
        // *
        // *       引数        ：更新内容
        // *       　　　　　　：選択フラグ
        // *       　　　　　　：更新先
        // *       返値        ：0
        // *------------------------------------------------------------------------*
        public int UpdateAlarmReport(CCesSetting.TABLE_INFO_T_ALARM_REPORT t_Alarm_Report, SelectFlag Select, ref CSetting.INFO_SETTING.TABLE_INFO_T_ALARM_REPORT set_t_Alarm_Report)
        {
            // result is never changed, so the method returns 0 on every path.
            int result = 0;

            // Writes straight into the caller's CSetting record through the ref parameter, so the
            // change is visible after return without any further assignment.
            set_t_Alarm_Report.SendReport           = t_Alarm_Report.SendReport;
            set_t_Alarm_Report.TimeSetting          = t_Alarm_Report.TimeSetting;
            set_t_Alarm_Report.StartTime_Hour       = t_Alarm_Report.StartTime_Hour;
            set_t_Alarm_Report.StartTime_Minute     = t_Alarm_Report.StartTime_Minute;
            set_t_Alarm_Report.EndTime_Hour         = t_Alarm_Report.EndTime_Hour;
            set_t_Alarm_Report.EndTime_Minute       = t_Alarm_Report.EndTime_Minute;
            set_t_Alarm_Report.CheckSendTime_Hour   = t_Alarm_Report.CheckSendTime_Hour;
            set_t_Alarm_Report.CheckSendTime_Minute = t_Alarm_Report.CheckSendTime_Minute;
            set_t_Alarm_Report.POP3_Server          = t_Alarm_Report.POP3_Server;
            set_t_Alarm_Report.POP3_Port            = t_Alarm_Report.POP3_Port;
            set_t_Alarm_Report.SMTP_Server          = t_Alarm_Report.SMTP_Server;
            set_t_Alarm_Report.SMTP_Port            = t_Alarm_Report.SMTP_Port;
            set_t_Alarm_Report.Account              = t_Alarm_Report.Account;
            // Both password arrays are assigned by reference, so later changes to the source array
            // also show in the target record.
            set_t_Alarm_Report.Password             = t_Alarm_Report.Password;
            set_t_Alarm_Report.MailAdr              = t_Alarm_Report.MailAdr;
            set_t_Alarm_Report.POPbeforeSMTP        = t_Alarm_Report.POPbeforeSMTP;
            set_t_Alarm_Report.SMTPAuthentication   = t_Alarm_Report.SMTPAuthentication;
            set_t_Alarm_Report.SMTPAccountPOP3      = t_Alarm_Report.SMTPAccountPOP3;
            set_t_Alarm_Report.SMTPAccount          = t_Alarm_Report.SMTPAccount;
            set_t_Alarm_Report.SMTPPassword         = t_Alarm_Report.SMTPPassword;
            set_t_Alarm_Report.SMTP_Encryption      = t_Alarm_Report.SMTP_Encryption;

            return result;
        }

        // *------------------------------------------------------------------------*
        // *       アラーム発報メールテーブルの設定を更新する
        // *
        // *       引数        ：更新内容
        // *       　　　　　　：選択フラグ
        // *       　　　　　　：更新先
        // *       返値        ：0
        // *------------------------------------------------------------------------*
        public int UpdateAlarmReportMail(CCesSetting.TABLE_INFO_T_ALARM_REPORT_MAIL[] t_Alarm_Report_Mail, SelectFlag Select, ref CSetting.INFO_SETTING.TABLE_INFO_T_ALARM_REPORT_MAIL[] set_t_Alarm_Report_Mail)
        {
            int result = 0;

            // Writes back only entries 0 to 4. Both arrays must hold at least five elements, and
            // target entries 5 and up keep whatever they already held.
            for (int i = 0; i < 5; i++)
            {
                // Slots are matched by index, not by ID: the i-th input overwrites the i-th target
                // even if their ID values differ.
                set_t_Alarm_Report_Mail[i].ID           = t_Alarm_Report_Mail[i].ID;
                set_t_Alarm_Report_Mail[i].Report       = t_Alarm_Report_Mail[i].Report;
                set_t_Alarm_Report_Mail[i].MailAdr      = t_Alarm_Report_Mail[i].MailAdr;
                set_t_Alarm_Report_Mail[i].SystemReport = t_Alarm_Report_Mail[i].SystemReport;
                set_t_Alarm_Report_Mail[i].BackupReport = t_Alarm_Report_Mail[i].BackupReport;
                set_t_Alarm_Report_Mail[i].RecordReport = t_Alarm_Report_Mail[i].RecordReport;
                set_t_Alarm_Report_Mail[i].CheckReport  = t_Alarm_Report_Mail[i].CheckReport;
                set_t_Alarm_Report_Mail[i].ID_Group     = t_Alarm_Report_Mail[i].ID_Group;
            }

            // Always 0, like UpdateAlarmReport.
            return result;
        }

        /// <summary>
        /// A default instance has a null Alarm_Report_Mail; only Init gives it fifteen slots.
        /// </summary>
        public struct INFO_SETTING
        {
            // アラーム発報テーブルのフィールド数分構造体を作る
            public TABLE_INFO_T_ALARM_REPORT Alarm_Report;
            public TABLE_INFO_T_ALARM_REPORT_MAIL[] Alarm_Report_Mail;

            /// <summary>
            /// Resets the server record to the DEF_ values and allocates a fifteen-slot mail table.
            /// It fills only slots 0 to 4, with IDs 0 to 4, empty addresses, flags off and group 0.
            /// Slots 5 to 14 keep zero-initialised fields: ID 0, null MailAdr and ID_Group 0.
            /// </summary>
            public void Init(ref INFO_SETTING m_Setting)
            {
                int i;
                // アラーム発報テーブルの初期化
                m_Setting.Alarm_Report.SendReport           = DEF_ALARM_REPORT_SEND_REPORT;
                m_Setting.Alarm_Report.TimeSetting          = DEF_ALARM_REPORT_TIME_SETTING;
                m_Setting.Alarm_Report.StartTime_Hour       = DEF_ALARM_REPORT_START_TIME_HOUR;
                m_Setting.Alarm_Report.StartTime_Minute     = DEF_ALARM_REPORT_START_TIME_MINUTE;
                m_Setting.Alarm_Report.EndTime_Hour         = DEF_ALARM_REPORT_END_TIME_HOUR;
                m_Setting.Alarm_Report.EndTime_Minute       = DEF_ALARM_REPORT_END_TIME_MINUTE;
                m_Setting.Alarm_Report.CheckSendTime_Hour   = DEF_ALARM_REPORT_CHECK_SEND_TIME_HOUR;
                m_Setting.Alarm_Report.CheckSendTime_Minute = DEF_ALARM_REPORT_CHECK_SEND_TIME_MINUTE;
                m_Setting.Alarm_Report.POP3_Server          = DEF_ALARM_REPORT_POP3_SERVER;
                m_Setting.Alarm_Report.POP3_Port            = DEF_ALARM_REPORT_POP3_PORT;
                m_Setting.Alarm_Report.SMTP_Server          = DEF_ALARM_REPORT_SMTP_SERVER;
                m_Setting.Alarm_Report.SMTP_Port            = DEF_ALARM_REPORT_SMTP_PORT;
                m_Setting.Alarm_Report.Account              = DEF_ALARM_REPORT_ACCOUNT;
                m_Setting.Alarm_Report.Password             = DEF_ALARM_REPORT_PASSWORD;
                m_Setting.Alarm_Report.MailAdr              = DEF_ALARM_REPORT_MAIL_ADDRESS;
                m_Setting.Alarm_Report.POPbeforeSMTP        = DEF_ALARM_REPORT_POP_BEFORE_SMTP;

                m_Setting.Alarm_Report.SMTPAuthentication   = DEF_ALARM_REPORT_SMTP_AUTHENTICATION;
                m_Setting.Alarm_Report.SMTPAccountPOP3      = DEF_ALARM_REPORT_SMTP_ACCOUNT_POP3;
                m_Setting.Alarm_Report.SMTPAccount          = DEF_ALARM_REPORT_SMTP_ACCOUNT;
                m_Setting.Alarm_Report.SMTPPassword         = DEF_ALARM_REPORT_SMTP_PASSWORD;

                m_Setting.Alarm_Report.SMTP_Encryption = DEF_ALARM_ENCRYPTION;

                // アラーム発報メールテーブルの初期化
                Alarm_Report_Mail = new CCesSetting.TABLE_INFO_T_ALARM_REPORT_MAIL[15];

                // NO.1～5
                for (i = 0; i < 5; i++)
                {
                    // Writes through the ref parameter into the array that was just created on
                    // this instance; this reaches the same array only when the argument is the
                    // receiver itself, as in GetSettings.
                    m_Setting.Alarm_Report_Mail[i].ID = i;
                    m_Setting.Alarm_Report_Mail[i].Report = DEF_ALARM_REPORT_MAIL_REPORT;
                    m_Setting.Alarm_Report_Mail[i].MailAdr = DEF_ALARM_REPORT_MAIL_MAIL_ADDRESS;
                    m_Setting.Alarm_Report_Mail[i].SystemReport = DEF_ALARM_REPORT_MAIL_SYSTEM_REPORT;
                    m_Setting.Alarm_Report_Mail[i].BackupReport = DEF_ALARM_REPORT_MAIL_BACKUP_REPORT;
                    m_Setting.Alarm_Report_Mail[i].RecordReport = DEF_ALARM_REPORT_MAIL_RECORD_REPORT;
                    m_Setting.Alarm_Report_Mail[i].CheckReport = DEF_ALARM_REPORT_MAIL_CHECK_LREPORT;
                    m_Setting.Alarm_Report_Mail[i].ID_Group = 0;
                }
            }
        }


        // *------------------------------------------------------------------------*
        // *       アラーム発報メールテーブル構造体定義
        // *
        // *------------------------------------------------------------------------*
        public struct TABLE_INFO_T_ALARM_REPORT_MAIL
        {
            /// <summary>
            /// Init sets ID to the slot index, 0 to 4; GetSettings then replaces it with the
            /// source's value.
            /// </summary>
            public int ID;                              // ID
            public SelectFlag Report;                   // アラーム報告するか否か
            public string MailAdr;                      // メールアドレス
            public SelectFlag SystemReport;             // システムログを報告するか否か
            public SelectFlag BackupReport;             // バックアップログを報告するか否か
            public SelectFlag RecordReport;             // 記録ログを報告するか否か
            public SelectFlag CheckReport;              // 検査ログを報告するか否か
            public int ID_Group;                        // グループID

            /// <summary>
            /// Clears a slot's address and report flags but keeps its ID, and sets ID_Group to -1
            /// rather than the 0 that Init uses.
            /// </summary>
            public void Reset()
            {
                Report = SelectFlag.Off;                   // アラーム報告するか否か
                MailAdr = "";                              // メールアドレス
                SystemReport = SelectFlag.Off;             // システムログを報告するか否か
                BackupReport = SelectFlag.Off;             // バックアップログを報告するか否か
                RecordReport = SelectFlag.Off;             // 記録ログを報告するか否か
                CheckReport = SelectFlag.Off;              // 検査ログを報告するか否か
                ID_Group = -1;                              // グループID
            }
        }

        /// <summary>
        /// Server-side mail settings: plain ints for times and ports with no range checks, plus two
        /// credential pairs. SMTPAccount and SMTPPassword sit beside Account and Password, and
        /// SMTPAccountPOP3 selects between them.
        /// </summary>
        public struct TABLE_INFO_T_ALARM_REPORT
        {
            public SelectFlag  SendReport;                      // アラーム発報レポート送信
            public SelectFlag TimeSetting;                      // 時刻設定を行うか否か
            public int StartTime_Hour;                          // 開始時間時
            public int StartTime_Minute;                        // 開始時間分
            public int EndTime_Hour;                            // 終了時間時
            public int EndTime_Minute;                          // 終了時間分
            public string POP3_Server;                          // POPサーバーアドレス
            public int POP3_Port;                               // POPサーバーポート
            public string SMTP_Server;                          // SMTPサーバーアドレス
            public int SMTP_Port;                               // SMTPサーバーポート
            public string Account;                              // アカウント
            public byte[] Password;                              // パスワード
            public string MailAdr;                              // 自分のメールアドレス
            public SelectFlag POPbeforeSMTP;                    // POPbeforeSMTP認証
            public SelectFlag SMTPAuthentication;               // SMTP認証方式
            public SMTPAccountPOP3Use SMTPAccountPOP3;          // SMTPアカウントとPOP3アカウント設定切り分け
            public string SMTPAccount;                          // 追加SMTP認証アカウント
            public byte[] SMTPPassword;                          // 追加SMTP認証パスワード
            public int CheckSendTime_Hour;                      // 定時メール送信時間時
            public int CheckSendTime_Minute;                    // 定時メール送信時間分
            public int SMTP_Encryption;                         // 暗号化(デフォルト：なし)
        }

    }
}
