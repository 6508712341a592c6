/*
 * Sends status and alarm notification mails built from event log entries, using sender and
 * recipient settings copied once at construction. Alarm events go into a ring queue whose array
 * and positions are static, so every CSendMailQueue instance shares it. prSendSendQMail starts a
 * background thread that drains that queue, while prSendLife builds one status report from a
 * buffer held by frmSessionMain. Both paths first validate the sender, merge recipients into
 * _AlarmReportMailSame, and build one body per merged entry through prEditBodyEventlog, which
 * fills _tKindEdit before prEditBodySendBuffer formats the text. Each body then goes to
 * prSendMain2, which pauses, sends over SSL or plain CSmtp as configured, and retries after
 * three-minute waits.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net.Mail;
using System.Net;

using VR_AL700;
using VR_AL700CL;
using VR_Cryptography;
using SmtpSSL;

namespace VR_AL700CL
{
    /// <summary>
    /// CES状態通知メールの送信制御
    /// </summary>
    public class CMailNotice
    {
        //定数
        private const string CLASS_NAME = "SENDMAIL";                               //DEBUGログに記録するクラス名
        /// <summary>
        /// The value is given to Thread.Sleep in milliseconds at the start of every prSendMain2
        /// call, so 5000 is a five-second pause; the constructor replaces it with
        /// Program.MailSleep.
        /// </summary>
        public const int DEFAULT_SEND_SLEEP = 5000;                                 //メール送信にスリープを入れる制御（通常スリープなしの5000をセット）
        /// <summary>
        /// prSendMain2 counts only the failures after the first attempt against this limit, so 3
        /// allows up to four send attempts in total.
        /// </summary>
        private const int MAX_MAIL_SEND_RETRY_COUNT = 3;                            //メール送信失敗時、リトライする回数
        /// <summary>
        /// 3 * 60 * 1000 = 180000 milliseconds, the pause between a failed attempt and the next
        /// one.
        /// </summary>
        private const int SLEEP_MAIL_SEND_RETRY_WAIT = 3 * 60 * 1000;               //メール送信をリトライするときのスリープ時間

        /// <summary>
        /// Used as the subject of every mail, and also of the throwaway message that
        /// prCheckSendFrom builds only to validate an address.
        /// </summary>
        private const string TEXT_SUBJECT = "VR-AL900CL Mail Notification";            //メールの件名

        /// <summary>
        /// Sizes _tKindEdit with one slot per MailKind value from 0 to 4; both body loops walk the
        /// slots in that index order.
        /// </summary>
        private const int NUM_MAIL_KIND = 5;                                        //送信者種類の数
        /// <summary>
        /// Fixes how many recipient slots Init copies from the settings and the size of the merged
        /// table, which can never hold more entries than this.
        /// </summary>
        private const int NUM_ALARM_REPORT_MAIL = 15;                               //送信先アドレスの数
        /// <summary>
        /// Passed as the group argument of Program.WriteEventLog for the entries this class writes;
        /// the SSL failure entry passes the error number instead.
        /// </summary>
        private const int EVENT_LOG_GROUP_INDEX = 0x05000000;                       //イベントログのグループ番号

        /// <summary>
        /// Labels printed on the event line of alarm mails for each kind whose count is above zero;
        /// the constructor stores them in _tKindEdit[].Text.
        /// </summary>
        private const string TEXT_KIND_SYSTEM = "接続アラーム";
        private const string TEXT_KIND_BACKUP = "バックアップ";
        private const string TEXT_KIND_RECORD = "録音時間監視";
        private const string TEXT_KIND_CONNECT= "装置アラーム";  //2012.03.20
        private const string TEXT_KIND_KEEPALIVE = "状態報告";
        /// <summary>
        /// Returned by fcSendModeToText; only the two status modes print them in the body.
        /// </summary>
        private const string TEXT_MODE_STATUS_SEND_TIME_STRAT = "メール通報時間開始";
        private const string TEXT_MODE_WAIT_QUEUE_SEND = "アラーム通報";
        private const string TEXT_MODE_KEEP_ALIVE_SEND = "状態報告";

        // 2013/12/23 ユーザからLogが要望されたので処理を追加（INFソース参照）
        private const string LOG_SEND_MAIL = "メール送信完了";
        private const string LOG_SEND_CANNCEL = "メール送信キャンセル";
        private const string LOG_SEND_MAIL_NG = "メール送信失敗";

        /// <summary>
        /// The first two go to the event log with the offending address in parentheses, the third
        /// to the debug log; each is written only while a KeepAliveSend check is running.
        /// </summary>
        private const string LOGTEXT_SENDFROM_NG = "送信元アドレス不正";
        private const string LOGTEXT_SENDTO_NG = "送信先アドレス不正";
        private const string LOGTEXT_SENDTO_NONE = "有効送信先登録無し";

        //仮想結線のイベントコード
        private const int CODE_CALLING = 0x05100000;
        /// <summary>
        /// Events with either code are handled apart from all others in prEditBodyEventlog and are
        /// filed under AlarmSystem when their session is not in CesThrough watch status.
        /// </summary>
        private const int CODE_CALLING1 = 0x05100001;

        /// <summary>
        /// メールで送信できる割り込みの種類
        /// </summary>
        public enum MailKind
        {
            /// <summary>
            /// The values double as indexes into _tKindEdit, so they must stay between 0 and
            /// NUM_MAIL_KIND minus one.
            /// </summary>
            LifeCheck = 0,                      //状態報告
            AlarmSystem = 1,                    //割込みエラー(＋接続エラー)   //仕様変更 2012.02.14
            AlarmBackup = 2,                    //バックアップエラー
            AlarmRecord = 3,                    //録音時間監視
            AlarmConnectVR = 4                  //接続エラー                    //仕様変更 2012.02.14
        }
        /// <summary>
        /// メール送信パターン
        /// </summary>
        public enum SemdMode
        {
            /// <summary>
            /// WaitQueueSend reads events from the drained queue copy; the other two read
            /// frmSessionMain's mail send buffer through prGetSessionEventlog.
            /// </summary>
            WaitQueueSend = 0,
            StatusSendTimeStart = 1,
            KeepAliveSend = 2
        }

        /// <summary>
        /// SendMailQueue用の構造体
        /// </summary>
        public struct tSessionEventlog
        {
            /// <summary>
            /// Index into frmSessionMain.Instance.stSession, used to look up the session's name,
            /// address, group name and watch status while the body is written.
            /// </summary>
            public int Session;
            /// <summary>
            /// Its Code, ID_Group, LogDateTime and message text are what each body line is built
            /// from.
            /// </summary>
            public CEventLog.t_Event_Log eventlog;
        }

        /// <summary>
        /// 送信条件データ
        /// </summary>
        public struct t_Alarm_Report
        {
            public int SendReport;          //通報使用フラグ
            /// <summary>
            /// Any nonzero value turns on the start/end window checked by IsSendOnTime and
            /// IsSendStartTime; zero means no window at all.
            /// </summary>
            public int TimeSetting;         //時間タイプ
            public int StartTime_Hour;      //送信開始(時間：時)
            public int StartTime_Minute;    //送信開始(時間：分)
            public int EndTime_Hour;        //送信終了(時間：時)
            public int EndTime_Minute;      //送信終了(時間：分)
            public string POP3_Server;      //POP3サーバー名
            public int POP3_Port;           //POP3サーバーポート番号
            public string SMTP_Server;      //SMTPサーバー名
            public int SMTP_Port;           //SMTPサーバーポート番号
            public string Account;          //POP3アカウント名
            /// <summary>
            /// Both passwords in this struct hold the text returned by CCryptography.DecryptBytes,
            /// not the stored bytes.
            /// </summary>
            public string Password;         //POPパスワード
            public string MailAdr;          //送信元アドレス
            /// <summary>
            /// Compared against SelectFlag.Off, so any value other than Off counts as on.
            /// </summary>
            public int POPbeforeSMTP;       //POP before SMTP使用フラグ
            public int SMTPAuthentication;  //SMTP認証使用フラグ
            /// <summary>
            /// SmtpAuthentication uses the POP3 Account and Password when this equals
            /// SelectFlag.Off, and the SMTP pair otherwise.
            /// </summary>
            public int SMTPAccountPOP3;     //POP3アカウント使用フラグ
            public string SMTPAccount;      //SMTPアカウント
            public string SMTPPassword;     //SMTPパスワード
            public int CheckSendTime_Hour;   //状態報告定時通報時間(時)
            public int CheckSendTime_Minute; //状態報告定時通報時間(分)
            /// <summary>
            /// A value above zero, together with SMTPAuthentication equal to SelectFlag.On, selects
            /// CSendMailSsl and is handed to it as the encryption setting.
            /// </summary>
            public int SMTPEncryption;      //暗号化方式
        }

        /// <summary>
        /// 送信先データ
        /// </summary>
        public struct t_Alarm_Report_Mail
        {
            public int ID;                  //送信先アドレスに関連付けられるユニークID
            /// <summary>
            /// Slots whose Report equals SelectFlag.Off are skipped entirely when the merged
            /// recipient table is built.
            /// </summary>
            public int Report;              //通報先使用フラグ
            public string MailAdr;          //送信先アドレス
            /// <summary>
            /// In the alarm modes two recipients merge only when ID_Group, System, Backup and
            /// Record all match; Check is not compared there and is read only in KeepAliveSend
            /// mode.
            /// </summary>
            public int ID_Group;            //送信先条件(グループ単位)
            public int System;              //送信先条件(システムセッション)
            public int Record;              //送信先条件(録音時間監視)
            public int Backup;              //送信先条件(バックアップ)
            public int Check;               //送信先条件(定時通報)
        }

        /// <summary>
        /// メール送信区分データ
        /// </summary>
        public struct t_KindEdit
        {
            /// <summary>
            /// One slot per MailKind: Text is the label set in the constructor, while Count and
            /// kindMessage are rewritten by prEditBodyEventlog for each merged recipient before
            /// prEditBodySendBuffer reads them.
            /// </summary>
            public string kindMessage;
            public int Count;
            public string Text;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="setting">送信条件</param>
        public CMailNotice(CSetting.INFO_SETTING get_m_setting)
        {
            //初期設定
            Init(get_m_setting);

            // _SendSleep is overwritten here, so the DEFAULT_SEND_SLEEP field initializer only
            // applies until construction finishes.
            _SendSleep = Program.MailSleep;
            _tKindEdit[(int)CMailNotice.MailKind.AlarmSystem].Text = TEXT_KIND_SYSTEM;
            _tKindEdit[(int)CMailNotice.MailKind.AlarmBackup].Text = TEXT_KIND_BACKUP;
            _tKindEdit[(int)CMailNotice.MailKind.AlarmRecord].Text = TEXT_KIND_RECORD;
            _tKindEdit[(int)CMailNotice.MailKind.AlarmConnectVR].Text = TEXT_KIND_CONNECT;  //2012.03.20
            _tKindEdit[(int)CMailNotice.MailKind.LifeCheck].Text = TEXT_KIND_KEEPALIVE;

        }

        /// <summary>
        /// 初期設定
        /// </summary>
        /// <param name="setting">送信条件</param>
        private void Init(CSetting.INFO_SETTING get_m_setting)
        {
            // Any exception, such as a settings array shorter than NUM_ALARM_REPORT_MAIL, stops
            // the copy where it happens and is only logged, so later fields keep their default
            // values and the object is still created.
            try
            {
                _tAlarmReport.SendReport = (int)get_m_setting.Alarm_Report.SendReport;
                _tAlarmReport.TimeSetting = (int)get_m_setting.Alarm_Report.TimeSetting;
                _tAlarmReport.StartTime_Hour = get_m_setting.Alarm_Report.StartTime_Hour;
                _tAlarmReport.StartTime_Minute = get_m_setting.Alarm_Report.StartTime_Minute;
                _tAlarmReport.EndTime_Hour = get_m_setting.Alarm_Report.EndTime_Hour;
                _tAlarmReport.EndTime_Minute = get_m_setting.Alarm_Report.EndTime_Minute;
                _tAlarmReport.CheckSendTime_Hour = get_m_setting.Alarm_Report.CheckSendTime_Hour;
                _tAlarmReport.CheckSendTime_Minute = get_m_setting.Alarm_Report.CheckSendTime_Minute;
                _tAlarmReport.POP3_Server = get_m_setting.Alarm_Report.POP3_Server;
                _tAlarmReport.POP3_Port = get_m_setting.Alarm_Report.POP3_Port;
                _tAlarmReport.SMTP_Server = get_m_setting.Alarm_Report.SMTP_Server;
                _tAlarmReport.SMTP_Port = get_m_setting.Alarm_Report.SMTP_Port;
                _tAlarmReport.Account = get_m_setting.Alarm_Report.Account;
                // Decrypted once here; MailSend, SmtpAuthentication and the SSL path all use the
                // plain text held in _tAlarmReport.
                _tAlarmReport.Password = CCryptography.DecryptBytes(get_m_setting.Alarm_Report.Password);
                _tAlarmReport.MailAdr = get_m_setting.Alarm_Report.MailAdr;
                _tAlarmReport.POPbeforeSMTP = (int)get_m_setting.Alarm_Report.POPbeforeSMTP;
                _tAlarmReport.SMTPAuthentication = (int)get_m_setting.Alarm_Report.SMTPAuthentication;
                _tAlarmReport.SMTPAccountPOP3 = (int)get_m_setting.Alarm_Report.SMTPAccountPOP3;
                _tAlarmReport.SMTPAccount = get_m_setting.Alarm_Report.SMTPAccount;
                _tAlarmReport.SMTPPassword = CCryptography.DecryptBytes(get_m_setting.Alarm_Report.SMTPPassword);
                _tAlarmReport.SMTPEncryption = get_m_setting.Alarm_Report.SMTP_Encryption;

                // Copies exactly NUM_ALARM_REPORT_MAIL slots by index, so Alarm_Report_Mail must
                // have at least 15 entries.
                for (int i = 0; i < NUM_ALARM_REPORT_MAIL; ++i)
                {
                    _tAlarmReportMail[i].ID = get_m_setting.Alarm_Report_Mail[i].ID;
                    _tAlarmReportMail[i].Report = (int)get_m_setting.Alarm_Report_Mail[i].Report;
                    _tAlarmReportMail[i].MailAdr = get_m_setting.Alarm_Report_Mail[i].MailAdr;
                    _tAlarmReportMail[i].System = (int)get_m_setting.Alarm_Report_Mail[i].SystemReport;
                    _tAlarmReportMail[i].Backup = (int)get_m_setting.Alarm_Report_Mail[i].BackupReport;
                    _tAlarmReportMail[i].Record = (int)get_m_setting.Alarm_Report_Mail[i].RecordReport;
                    _tAlarmReportMail[i].Check = (int)get_m_setting.Alarm_Report_Mail[i].CheckReport;
                    _tAlarmReportMail[i].ID_Group = get_m_setting.Alarm_Report_Mail[i].ID_Group;
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(VR_AL700.LogWriteTo.ERR, CLASS_NAME, "", string.Format("Init[ 099 ] ({0})", ex.Message));
            }
        }

        /// <summary>
        /// 定時通報送信
        /// </summary>
        public void prSendLife()
        {
            try
            {
                // The status report runs in KeepAliveSend mode, so every recipient with Check on
                // is merged into one entry and invalid addresses are written to the event log.
                SemdMode mode = SemdMode.KeepAliveSend;
                // Returning here happens before prMailSendBufferSet and also skips the
                // prMailSendBufferClear call at the end.
                if (!prCheckAndSetAddressTable(mode))
                {
                    return;
                }
                // In KeepAliveSend mode prGetSessionEventlog never reads this array, so it stays
                // empty with a count of 0; the events come from frmSessionMain's buffer instead.
                tSessionEventlog[] _SendMailQueueTemp = new tSessionEventlog[CSendMailQueue.MAX_SEND_MAIL_QUEUE];   //メール送信一時格納域
                int _SendMailQueueTempCount = 0;
                // Must run before the loop, because in this mode prEditBodyEventlog reads its
                // events through frmSessionMain.Instance.prMailSendBufferGet.
                frmSessionMain.Instance.prMailSendBufferSet();
                // After a KeepAliveSend check _AlarmReportMailSameCount is 1, so this loop sends a
                // single mail whose recipient field holds every Check address joined with ", ".
                for (int i = 0; i < _AlarmReportMailSameCount; ++i)
                {
                    string mBody = "";
                    if (prEditBodyEventlog(i, ref mBody, mode, _SendMailQueueTemp, _SendMailQueueTempCount))
                    {
                        // The result of prSendMain2 is not checked; a failed send shows only in
                        // the logs it writes.
                        prSendMain2(_AlarmReportMailSame[i].MailAdr, mBody);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(VR_AL700.LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSendLife[ 099 ] ({0})", ex.Message));
            }
            // Placed after the try/catch so the buffer is cleared even when an exception was
            // caught while building or sending.
            frmSessionMain.Instance.prMailSendBufferClear();
        }

        /// <summary>
        /// メール送信キューに追加する
        /// </summary>
        /// <param name="session">セッション番号</param>
        /// <param name="eventlog">イベントログ</param>
        /// <returns>[true]正常(false)異常</returns>
        public bool prAddSendQMail(int session, CEventLog.t_Event_Log eventlog)
        {
            // Only queues the event; nothing is sent until prSendSendQMail runs. A full queue
            // drops its oldest entry inside prAddQ, so false here means an exception, not a full
            // queue.
            try
            {
                //メール送信キューに追加する
                tSessionEventlog work = new tSessionEventlog();
                work.Session = session;
                work.eventlog = eventlog;
                this._CSendMailQueue.prAddQ(work);
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(VR_AL700.LogWriteTo.ERR, CLASS_NAME, "", string.Format("prAddSendQMail[ 099 ] ({0})", ex.Message));
                return false;
            }
            return true;
        }
        /// <summary>
        /// メール送信キューに溜まったイベントログの送信開始
        /// </summary>
        /// <returns>[true]正常(false)異常</returns>
        public bool prSendSendQMail()
        {
            // A previous drain thread in any state other than Stopped or StopRequested makes this
            // return false without starting another, and events added meanwhile stay queued for a
            // later call.
            try
            {
                //メール送信キューに溜まったイベントログの送信開始
                if (_ThreadSendMailQueue != null
                    && (_ThreadSendMailQueue.ThreadState & (ThreadState.Stopped | ThreadState.StopRequested)) == 0)
                {
                    return false;
                }
                _ThreadSendMailQueue = new Thread(new ThreadStart(prSendSendQMailThread));
                // A background thread does not keep the process alive, so a send still in
                // progress, including a retry pause, ends when the application exits.
                _ThreadSendMailQueue.IsBackground = true;
                _ThreadSendMailQueue.Start();
                return true;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(VR_AL700.LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSendSendQMail[ 099 ] ({0})", ex.Message));
                return false;
            }
        }
        /// <summary>
        /// メール送信キューに溜まったイベントログの送信処理（Thread）
        /// </summary>
        public void prSendSendQMailThread()
        {
            try
            {
                // An empty queue ends the thread before the addresses are checked, so no log
                // entries are written.
                if (this._CSendMailQueue.Count == 0)
                {
                    return;
                }

                SemdMode mode = SemdMode.WaitQueueSend;
                // When the sender or recipient check fails the queued events stay in place,
                // because the queue is read only after this check passes.
                if (!prCheckAndSetAddressTable(mode))
                {
                    return;
                }
                // One slot more than the queue holds, for the read that reaches the write position
                tSessionEventlog[] _SendMailQueueTemp = new tSessionEventlog[CSendMailQueue.MAX_SEND_MAIL_QUEUE + 1];   //メール送信一時格納域
                int _SendMailQueueTempCount = 0;
                int ap = 0;
                // Copies the queue from its oldest entry, wrapping past the last slot, until
                // prReadQ returns false; reading up to the write position also clears the queue, so
                // the entries are owned by this send from here on.
                for (ap = 0; _CSendMailQueue.prReadQ((_CSendMailQueue.OldAP + ap) % _CSendMailQueue._MaxQueue, ref _SendMailQueueTemp[ap], true); ap++)
                {
                }

                // Nothing valid was read, so no mail is built.
                if (ap == 0)
                {
                    return;
                }
                // ap is now the number of copied entries. Example: with OldAP 98 and three entries
                // queued, slots 98, 99 and 100 are copied, the read at slot 0 hits the write
                // position, returns false and clears the queue, leaving ap at 3.
                _SendMailQueueTempCount = ap;
                // One mail is built per merged recipient entry; an entry whose filters select none
                // of the queued events gets no mail, because prEditBodyEventlog returns false in
                // this mode.
                for (int i = 0; i < _AlarmReportMailSameCount; ++i)
                {
                    string mBody = "";
                    if (prEditBodyEventlog(i, ref mBody, mode, _SendMailQueueTemp, _SendMailQueueTempCount))
                    {
                        prSendMain2(_AlarmReportMailSame[i].MailAdr, mBody);
                    }
                }

                _SendMailQueueTemp = null;
                _SendMailQueueTempCount = 0;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(VR_AL700.LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSendSendQMailThread[ 099 ] ({0})", ex.Message));
            }
        }

        /// <summary>
        /// 送信条件時間かどうか
        /// </summary>
        public bool IsSendOnTime
        {
            get
            {
                // With TimeSetting 0 every moment counts as inside the window.
                if (this._tAlarmReport.TimeSetting != 0)
                {
                    DateTime now = DateTime.Now;
                    //開始と終了時刻は日付を分割して総分で判定
                    int target = now.Hour * 60 + now.Minute;
                    // For example a start of 9:30 becomes 570 and an end of 17:45 becomes 1065;
                    // fcRangeInOutCheck then compares both with the current minute of the day.
                    int start = this._tAlarmReport.StartTime_Hour * 60 + this._tAlarmReport.StartTime_Minute;
                    int end = this._tAlarmReport.EndTime_Hour * 60 + this._tAlarmReport.EndTime_Minute;

                    if (!fcRangeInOutCheck(start, target, end))
                    {
                        return false;
                    }

                }
                return true;
            }
        }
        /// <summary>
        /// 送信条件時間の開始時間かどうか
        /// </summary>
        public bool IsSendStartTime
        {
            get
            {
                if (this._tAlarmReport.TimeSetting != 0)
                {
                    DateTime now = DateTime.Now;
                    // True only during the single minute that matches the configured start hour
                    // and minute, and only when TimeSetting is nonzero.
                    if ((now.Hour == this._tAlarmReport.StartTime_Hour)
                        && (now.Minute == this._tAlarmReport.StartTime_Minute)
                        && (!IsLifeCheckTime)   //定時通報時刻と開始時間が一致した場合、Status情報はメールの定時通報メールにのみ送る
                    )
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 定時通報時間かどうか
        /// </summary>
        public bool IsLifeCheckTime
        {
            get
            {
                DateTime now = DateTime.Now;
                // Compares hour and minute only, so the property stays true for the whole matching
                // minute and does not depend on TimeSetting.
                if ((now.Hour == this._tAlarmReport.CheckSendTime_Hour)
                    && (now.Minute == this._tAlarmReport.CheckSendTime_Minute))
                {
                    return true;
                }
                return false;
            }
        }
        // Work
        private int _AlarmReportMailSameCount;                                                      //重複分を削除した送信先アドレスの数
        /// <summary>
        /// Refilled from index 0 by prCheckAndSetSameAddress on every send; only the first
        /// _AlarmReportMailSameCount entries belong to the current send, and slots beyond them keep
        /// older contents.
        /// </summary>
        private t_Alarm_Report_Mail[] _AlarmReportMailSame = new t_Alarm_Report_Mail[NUM_ALARM_REPORT_MAIL];  //重複分を削除した送信先アドレス

        //--引数を保持する変数 void prSendLife()用 --
        private t_KindEdit[] _tKindEdit = new t_KindEdit[NUM_MAIL_KIND];                            //メール送信区分データ

        // ----Thread化するとき Global宣言
        private CSendMailQueue _CSendMailQueue = new CSendMailQueue();         //メール送信キュー定義
        /// <summary>
        /// This struct and _tAlarmReportMail are written only by Init, so settings changed after
        /// construction are not seen by this object.
        /// </summary>
        private t_Alarm_Report _tAlarmReport;                               //送信条件データ
        /// <summary>
        /// Kept so prSendSendQMail can tell whether the previous drain thread has finished.
        /// </summary>
        private Thread _ThreadSendMailQueue;                                  //スレッド化したメール送信キューを制御する
        private int _SendSleep = DEFAULT_SEND_SLEEP;                        //Mail.DLLの不具合に対処するためスリープタイマーをかける
        private t_Alarm_Report_Mail[] _tAlarmReportMail = new t_Alarm_Report_Mail[NUM_ALARM_REPORT_MAIL];       //送信先データ

        /// <summary>
        /// A ring buffer with MAX_SEND_MAIL_QUEUE + 1 slots, of which at most MAX_SEND_MAIL_QUEUE
        /// hold queued entries; because the array and positions are static, every instance reads
        /// and writes the same queue.
        /// </summary>
        public class CSendMailQueue
        {
            //制約事項
            public const int MAX_SEND_MAIL_QUEUE = 100;             //メール送信キュー件数

            //変数
            private static CMailNotice.tSessionEventlog[] _tQueue = new CMailNotice.tSessionEventlog[MAX_SEND_MAIL_QUEUE + 1];     //メール送信キュー
            /// <summary>
            /// _OldAP is the slot of the oldest entry and _NextAP the slot the next write uses;
            /// with _Count above zero the queued entries run from _OldAP up to but not including
            /// _NextAP, wrapping at _MaxQueue.
            /// </summary>
            private static int _Count;                               //メール送信キュー滞留数
            private static int _OldAP;                               //メール送信キュー送り
            private static int _NextAP;                              //メール送信キュー戻り
            /// <summary>
            /// prAddQ and prReadQ hold this for their whole body, so a read that clears the queue
            /// cannot interleave with a write.
            /// </summary>
            private static readonly object _Lock = new object();    //書込みと読込み(全クリアを含む)の排他
            public int Count
            {
                get
                {
                    return _Count;
                }
            }
            public int OldAP
            {
                get
                {
                    return _OldAP;
                }
            }
            public int NextAP
            {
                get
                {
                    return _NextAP;
                }
            }

            //テスト用定義
            public int _MaxQueue = MAX_SEND_MAIL_QUEUE + 1;            //メール送信キュー定義最大数
            public int _MaxQueueValid = MAX_SEND_MAIL_QUEUE;           //メール送信キュー有効最大数

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public CSendMailQueue()
            {
            }
            /// <summary>
            /// メール送信キュー全クリア
            /// </summary>
            public void prAllClearQ()
            {
                // Takes no lock itself; when reached from prReadQ it runs under _Lock. A fresh
                // array replaces the old one, so entries from before the clear cannot be read
                // again.
                _Count = 0;
                _OldAP = 0;
                _NextAP = 0;
                _tQueue = null;
                _tQueue = new CMailNotice.tSessionEventlog[MAX_SEND_MAIL_QUEUE + 1];
            }
            /// <summary>
            /// メール送信キュー書込み
            /// </summary>
            /// <param name="se">メール送信キュー書込み情報</param>
            public void prAddQ(CMailNotice.tSessionEventlog se)
            {
                // Example: after 100 adds from empty, _OldAP is 0, _NextAP is 100 and _Count is
                // 100; the 101st add writes slot 100, wraps _NextAP to 0 and, since the count is
                // full, moves _OldAP to 1, so slot 0 leaves the queued range and is overwritten by
                // the next add.
                lock (_Lock)
                {
                    // The backing array has the ring's _MaxQueue slots, positions 0 to 100.
                    _tQueue[_NextAP] = se;
                    _NextAP++;
                    if (_NextAP >= _MaxQueue)
                    {
                        _NextAP = 0;
                    }

                    // _Count stops at _MaxQueueValid; past that point each write discards the
                    // oldest entry instead of failing.
                    if (_Count == _MaxQueueValid)
                    {
                        _OldAP++;
                        if (_OldAP >= _MaxQueue)
                        {
                            _OldAP = 0;
                        }
                    }
                    else
                    {
                        _Count++;
                    }
                }
            }
            /// <summary>
            /// メール送信キュー読込み
            /// </summary>
            /// <param name="ap">アクセスポインタ</param>
            /// <param name="se">メール送信キュー情報</param> 
            /// <param name="isAllClearOnNew">最終まで読んだら読込みキューを全クリアするかどうか true:クリアする</param>
            /// <returns>false:ソースポインタエラー/有効データなし true:正常</returns>
            public bool prReadQ(int ap, ref CMailNotice.tSessionEventlog se, bool isAllClearOnNew)
            {
                // Returns false for a position outside the array, an empty queue, or a position
                // equal to the write slot; only the last case can clear the queue, and only when
                // isAllClearOnNew is true.
                lock (_Lock)
                {
                    // Positions from 0 up to _MaxQueue minus one are accepted; anything outside
                    // returns false.
                    if (ap < 0 || ap >= _MaxQueue)
                    {
                        return false;
                    }
                    // An empty queue returns false before the write-slot test, so nothing is
                    // cleared in that case.
                    if (_Count == 0)
                    {
                        return false;
                    }
                    if (ap == _NextAP)
                    {
                        //読込みポインタが書込みポインタに追いついた
                        if (isAllClearOnNew)
                        {
                            // Clearing here lets a reader that walks from _OldAP to _NextAP with
                            // the flag set take every entry in one pass.
                            prAllClearQ();
                        }
                        return false;
                    }
                    // Traces with a wrapped ring: with _OldAP 1 and _NextAP 0, slot 50 passes the
                    // outer test because 50 >= 0 but fails the inner one because 50 is not below
                    // 1, so it is read; with _OldAP 60 and _NextAP 40, slot 50 satisfies both
                    // tests and is rejected.
                    if (_OldAP > ap || ap >= _NextAP)
                    {
                        if (_NextAP <= ap && ap < _OldAP)
                        {
                            //有効データの範囲外
                            return false;
                        }
                    }
                    se = _tQueue[ap];
                    return true;
                }
            }
        }

        /// <summary>
        /// 送信条件の判定
        /// </summary>
        /// <param name="iStart">開始時刻</param>
        /// <param name="iNow">現在</param>
        /// <param name="iEnd">終了時刻</param>
        /// <returns>true 条件に合致  false 合致しない</returns>
        private bool fcRangeInOutCheck(int iStart, int iNow, int iEnd)
        {
            //スケジュールと現在が合っている場合
            if (iStart <= iNow && iNow <= iEnd)
            {
                // Plain window, start not after end: for 9:00 to 17:00, that is 540 to 1020, a
                // time of 12:00 gives 720 and passes here.
                return true;
            }
            //スケジュールをまたいでもまだ現在より終了時間が手前
            else if (iNow <= iEnd && iEnd <= iStart)
            {
                //開始と終了時刻は日付を分割して総分で判定
                return true;
            }
            //スケジュールをまたぎ終了時間も過ぎた場合
            else if (iEnd <= iStart && iStart <= iNow)
            {
                //開始と終了時刻は日付を分割して総分で判定
                return true;
            }

            // The two earlier tests cover a window across midnight: with 22:00 to 6:00, that is
            // 1320 to 360, 1:00 gives 60 and passes the second, 23:00 gives 1380 and passes the
            // third, and 12:00 gives 720 and reaches this false. A start equal to the end passes
            // for every minute, because one of those two tests always holds.
            return false;
        }

        /// <summary>
        /// [AlarmReportMailSame]の送信元判定＆送信先の重複削除
        /// </summary>
        /// <param name="mode">メール送信パターン</param>
        /// <returns>true 送信先あり  false 無し</returns>
        private bool prCheckAndSetAddressTable(CMailNotice.SemdMode mode)
        {
            // The sender is checked before the recipients, so a bad sender returns false without
            // touching _AlarmReportMailSame or its count.
            bool ret = false;
            try
            {
                // Outside KeepAliveSend these failures write nothing, so queued alarm sends end
                // quietly and only the status report logs the bad address.
                if (!prCheckSendFrom(_tAlarmReport.MailAdr))
                {
                    //送信元が不正
                    if (mode == SemdMode.KeepAliveSend)
                    {
                        Program.WriteEventLog(CLASS_NAME, LogType.Exclamation, EVENT_LOG_GROUP_INDEX, LogCode.ERR, "", LOGTEXT_SENDFROM_NG + "(" + _tAlarmReport.MailAdr + ")");
                    }
                    return false;
                }
                if (!prCheckAndSetSameAddress(mode))
                {
                    //送信先アドレスの重複削除を行う
                    if (mode == SemdMode.KeepAliveSend)
                    {
                        Program.WriteDebugLog(CLASS_NAME, LOGTEXT_SENDTO_NONE);
                    }
                    return false;
                }
                ret = true;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prCheckAndSetAddressTable[ 099 ] ({0})", ex.Message));
            }
            return ret;
        }

        /// <summary>
        /// メール送信元判定
        /// </summary>
        /// <param name="mSendFromTo">[chekMSG]確認するメッセージデータ</param>
        /// <returns></returns>
        private bool prCheckSendFrom(string mSendFromTo)
        {
            try
            {
                // The MailMessage constructor parses both addresses, so a null or malformed
                // address throws and yields false; the same address serves as sender and recipient
                // and the object is discarded. Recipient slots are checked with this method as
                // well.
                new MailMessage(mSendFromTo, mSendFromTo, TEXT_SUBJECT, "check");
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// [AlarmReportMail]をチェックして送信先の同じアドレスを無くす
        /// </summary>
        /// <param name="mode">メール送信パターン</param>
        /// <returns>true 送信先あり  false 無し</returns>
        private bool prCheckAndSetSameAddress(CMailNotice.SemdMode mode)
        {
            try
            {
                // In the alarm modes sameCount is the number of merged entries; in KeepAliveSend
                // it counts matching recipients, which all share entry 0.
                int sameCount = 0;
                for (int i = 0; i < _tAlarmReportMail.Length; ++i)
                {
                    // Disabled slots, and below them slots with an invalid address, are skipped
                    // without taking an entry.
                    if (_tAlarmReportMail[i].Report != (int)SelectFlag.Off)
                    {
                        if (!prCheckSendFrom(_tAlarmReportMail[i].MailAdr))
                        {
                            //送信先が不正
                            if (mode == SemdMode.KeepAliveSend)
                            {
                                Program.WriteEventLog(CLASS_NAME, LogType.Exclamation, EVENT_LOG_GROUP_INDEX, LogCode.ERR, "", LOGTEXT_SENDTO_NG + "(" + _tAlarmReportMail[i].MailAdr + ")");
                            }
                            continue;
                        }

                        //今まで調べた分に同じがあったか false=なし
                        bool isFind = false;

                        if (mode == SemdMode.WaitQueueSend ||
                            mode == SemdMode.StatusSendTimeStart)
                        {
                            for (int j = 0; j < sameCount; j++)
                            {
                                if (_AlarmReportMailSame[j].System == _tAlarmReportMail[i].System
                                    && _AlarmReportMailSame[j].Backup == _tAlarmReportMail[i].Backup
                                    && _AlarmReportMailSame[j].Record == _tAlarmReportMail[i].Record
                                    && _AlarmReportMailSame[j].ID_Group == _tAlarmReportMail[i].ID_Group
                                    )
                                {
                                    //真のとき=同じがあった
                                    isFind = true;

                                    // Addresses are joined with ", ", which MailMessage accepts as
                                    // a recipient list, so one mail reaches all of them. Example:
                                    // A and B with System On, Backup Off, Record Off and group 1,
                                    // plus C with System Off, give two entries, "A, B" and "C".
                                    _AlarmReportMailSame[j].MailAdr = _AlarmReportMailSame[j].MailAdr + ", " + _tAlarmReportMail[i].MailAdr;

                                    break;
                                }
                            }

                            if (!isFind)
                            {
                                //今までの分になかった
                                _AlarmReportMailSame[sameCount] = _tAlarmReportMail[i];
                                sameCount++;
                            }
                        }
                        else if (mode == SemdMode.KeepAliveSend)
                        {
                            // Each Check recipient joins entry 0; the first one also resets that
                            // entry's flags to On and its group to 0, so flags left by an earlier
                            // alarm-mode run do not filter the status report.
                            if (_tAlarmReportMail[i].Check != (int)SelectFlag.Off)
                            {
                                sameCount++;
                                if (sameCount == 1)
                                {
                                    _AlarmReportMailSame[0].MailAdr = _tAlarmReportMail[i].MailAdr;
                                    _AlarmReportMailSame[0].Report = (int)SelectFlag.On;
                                    _AlarmReportMailSame[0].System = (int)SelectFlag.On;
                                    _AlarmReportMailSame[0].Backup = (int)SelectFlag.On;
                                    _AlarmReportMailSame[0].Record = (int)SelectFlag.On;
                                    _AlarmReportMailSame[0].Check = (int)SelectFlag.On;
                                    _AlarmReportMailSame[0].ID_Group = 0;
                                }
                                else
                                {
                                    _AlarmReportMailSame[0].MailAdr = _AlarmReportMailSame[0].MailAdr + ", " + _tAlarmReportMail[i].MailAdr;
                                }
                            }
                        }
                    }
                }

                // In KeepAliveSend the count is forced to 1 because every address sits in entry 0;
                // in the other modes it is the number of merged entries, and zero means no mail.
                if (mode == SemdMode.KeepAliveSend)
                {
                    if (sameCount == 0)
                    {
                        return false;
                    }
                    _AlarmReportMailSameCount = 1;  //状態報告メールはひとまとめに送るので 2012.03.26
                }
                else
                {
                    _AlarmReportMailSameCount = sameCount;
                    if (_AlarmReportMailSameCount == 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(VR_AL700.LogWriteTo.ERR, CLASS_NAME, "", string.Format("prCheckAndSetAddressTable[ 099 ] ({0})", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// prEditBodyEventlog (prSendSendQMailThreadの内容を切り出しただけ)
        /// </summary>
        /// <param name="seBuffer"></param>
        /// <returns></returns>
        private bool prGetSessionEventlog(int idx, ref CMailNotice.tSessionEventlog se, CMailNotice.SemdMode mode, CMailNotice.tSessionEventlog[] _SendMailQueueTemp, int _SendMailQueueTempCount)
        {
            // idx counts up from 0 and a false result ends the read loop in prEditBodyEventlog; in
            // WaitQueueSend the bound is the copied count, so slots past it in the temporary array
            // are never read.
            switch (mode)
            {
                case SemdMode.WaitQueueSend:
                    if (idx < _SendMailQueueTempCount && _SendMailQueueTemp != null)
                    {
                        se = _SendMailQueueTemp[idx];
                        return true;
                    }
                    return false;
                case SemdMode.StatusSendTimeStart:
                case SemdMode.KeepAliveSend:
                    // What is returned depends on frmSessionMain's buffer, which prSendLife sets
                    // before and clears after its sends.
                    return frmSessionMain.Instance.prMailSendBufferGet(idx, ref se);
            }
            return false;
        }

        /// <summary>
        /// イベント情報を出力用に編集（prSendSendQMailThreadの内容を切り出しただけ）
        /// </summary>
        /// <param name="mBody">メール本文</param>
        /// <returns></returns>
        private bool prEditBodyEventlog(int idxSame, ref string mBody, CMailNotice.SemdMode mode, CMailNotice.tSessionEventlog[] _SendMailQueueTemp, int _SendMailQueueTempCount)
        {
            // Walks every event for one merged recipient entry, files the selected ones into
            // _tKindEdit counts and texts, then builds the body; false means no mail for that
            // entry.
            bool ret=false;
            try
            {
                //今回送信メール件数
                int MailCandidateNum = 0;

                StringBuilder _SystemCommon = new StringBuilder();
                StringBuilder _SystemLocal = new StringBuilder();
                StringBuilder _SystemBackUp = new StringBuilder();
                StringBuilder _SystemRecord = new StringBuilder();
                string strMessage = "";
                int systemNum = 0;
                int backupNum = 0;
                int recordNum = 0;
                int checkNum = 0;

                //一時配列のインデックス
                int idx = -1;
                // idx starts at -1 because the loop pre-increments, so the first read is index 0;
                // oldSession starts at -1 so the first event always gets a session header.
                int oldSession = -1;
                CMailNotice.tSessionEventlog se = new CMailNotice.tSessionEventlog();
                while (prGetSessionEventlog(++idx, ref se, mode, _SendMailQueueTemp, _SendMailQueueTempCount))
                {

                    strMessage = prEditBodyOneLine(se);
                    // A header is added only when the session differs from the previous event's.
                    // Example: events from sessions 2, 2 and 3 get a header before the first and
                    // the third, so consecutive events share one header.
                    if (se.Session != oldSession)
                    {
                        oldSession = se.Session;
                        strMessage = prEditBodyOneLineSessionName(se.Session) + strMessage;
                    }

                    //仮想結線のアラームは仮想結線監視中以外のときだけ送る
                    if ((se.eventlog.Code == CODE_CALLING) ||
                        (se.eventlog.Code == CODE_CALLING1))
                    {
                        // These two codes count under AlarmSystem only when the session is not in
                        // CesThrough watch status and the entry's System flag is not Off; in
                        // CesThrough they fall through to the mode test below.
                        if (frmSessionMain.Instance.stSession[se.Session].watchStatus != WatchStatus.CesThrough)
                        {
                            if (_AlarmReportMailSame[idxSame].System == (int)SelectFlag.Off)
                            {
                                continue;
                            }
                            MailCandidateNum += 1;
                            systemNum += 1;
                            _SystemCommon.Append(strMessage);
                            continue;
                        }
                    }

                    // In KeepAliveSend every remaining event is added when the entry's Record flag
                    // is not Off, and its count is stored under AlarmConnectVR; in WaitQueueSend
                    // events other than the two codes above are not selected.
                    if (mode == SemdMode.KeepAliveSend)
                    {
                        if (_AlarmReportMailSame[idxSame].Record != (int)SelectFlag.Off)
                        {
                            MailCandidateNum += 1;
                            checkNum += 1;
                            _SystemRecord.Append(strMessage);
                        }
                    }
                }

                // Only the queue mode drops an entry with nothing selected; the status modes still
                // send a body, which then states that there is no alarm information.
                if (mode == SemdMode.WaitQueueSend && MailCandidateNum == 0)
                {
                    return false;
                }

                // These writes replace Count and kindMessage of every non-LifeCheck slot for each
                // entry, so values from the previous recipient do not carry into the next body.
                _tKindEdit[(int)MailKind.AlarmSystem].Count = systemNum;
                _tKindEdit[(int)MailKind.AlarmBackup].Count = backupNum;
                _tKindEdit[(int)MailKind.AlarmRecord].Count = recordNum;
                _tKindEdit[(int)MailKind.AlarmConnectVR].Count = checkNum;
                _tKindEdit[(int)MailKind.AlarmSystem].kindMessage = _SystemCommon.ToString();
                _tKindEdit[(int)MailKind.AlarmBackup].kindMessage = _SystemLocal.ToString();
                _tKindEdit[(int)MailKind.AlarmRecord].kindMessage = _SystemBackUp.ToString();
                _tKindEdit[(int)MailKind.AlarmConnectVR].kindMessage = _SystemRecord.ToString();

                mBody = prEditBodySendBuffer(mode, MailCandidateNum);

                ret = true;

            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prGetSessionEventlog[ 099 ] ({0})", ex.Message));
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// 1件分のイベント情報を出力用に編集
        /// </summary>
        /// <returns>イベント情報</returns>
        private string prEditBodyOneLine(CMailNotice.tSessionEventlog se)
        {
            string iGroupName = "";
            // The bracketed group name is added only when the session's watch status is CESCL and
            // fcGroupIdToName returns true.
            if (frmSessionMain.Instance.stSession[se.Session].watchStatus == WatchStatus.CESCL &&
                frmSessionMain.Instance.fcGroupIdToName(se.eventlog.ID_Group, ref iGroupName))
            {
                iGroupName = "[" + iGroupName + "]";
            }

            // Each event becomes two lines: the date, type text and the code as eight upper-case
            // hex digits, for example 255 printed as 0x000000FF, then the text from
            // GetMessageCutCR followed by the optional group.
            return string.Format("{0} {1}(0x{2:X8})\r\n{3}{4}\r\n",
                se.eventlog.LogDateTime,
                se.eventlog.GetLogTypeString(),
                se.eventlog.Code,
                se.eventlog.GetMessageCutCR(),
                iGroupName);
        }

        /// <summary>
        /// セッション名生成
        /// </summary>
        /// <param name="session">セッション番号</param>
        /// <returns>セッション名</returns>
        private string prEditBodyOneLineSessionName(int session)
        {
            // A null or empty GroupName gives "VRName(address)"; any other value is added in
            // square brackets after the address.
            if (frmSessionMain.Instance.stSession[session].GroupName == "" || frmSessionMain.Instance.stSession[session].GroupName == null)
            {
                return string.Format("{0}({1})\r\n",
                    frmSessionMain.Instance.stSession[session].VRName,
                    frmSessionMain.Instance.stSession[session].RemoteIPAddress);
            }
            return string.Format("{0}({1})[{2}]\r\n",
                frmSessionMain.Instance.stSession[session].VRName,
                frmSessionMain.Instance.stSession[session].RemoteIPAddress,
                frmSessionMain.Instance.stSession[session].GroupName);
        }

        /// <summary>
        /// 送信バッファイベント情報を出力用に編集
        /// </summary>
        /// <returns>イベント情報</returns>
        private string prEditBodySendBuffer(SemdMode mode, int count)
        {
            // The body follows a fixed order: computer name, event line, the data collection
            // section in KeepAliveSend when session 0 is CESCL, then the alarm section.
            StringBuilder iBody = new StringBuilder();
            iBody.AppendLine("[コンピュータ名]");
            // prTryGetHostName returns an empty string on failure, which leaves this line blank.
            iBody.AppendLine(prTryGetHostName());

            iBody.AppendLine("");
            iBody.AppendLine("[イベント]");
            switch (mode)
            {
                case SemdMode.WaitQueueSend:
                    // Lists the label of each kind whose count is above zero, in MailKind index
                    // order, separated by spaces.
                    for (int i = 0; i < NUM_MAIL_KIND; ++i)
                    {
                        if (_tKindEdit[i].Count > 0)
                        {
                            iBody.Append(_tKindEdit[i].Text + " ");
                        }

                    }
                    iBody.Append("\r\n");
                    break;
                case SemdMode.StatusSendTimeStart:
                case SemdMode.KeepAliveSend:
                    iBody.AppendLine(fcSendModeToText(mode));
                    break;
                default:
                    break;
            }


            //modeが状態通知の場合は、現在の状態も送信する（CESCLの場合のみ）
            if (mode == SemdMode.KeepAliveSend && frmSessionMain.Instance.stSession[0].watchStatus == WatchStatus.CESCL)
            {
                // Only session 0's watch status decides whether this section is added, and its
                // text comes from frmStatusView's current CesStatusInfo.
                frmStatusView.tCesStatusInfo _CesStatusInfo = frmStatusView.Instance.CesStatusInfo;

                iBody.AppendLine("");
                iBody.AppendLine("[データ収集]");
                iBody.AppendLine(_CesStatusInfo.downLoad.EditCesStatusInfo);
            }

            iBody.AppendLine("");
            iBody.AppendLine("[アラーム情報]");

            // count is the number of selected events from prEditBodyEventlog; when it is positive,
            // the kindMessage texts of kinds with a positive count are appended in index order.
            if (count == 0)
            {
                iBody.AppendLine("アラーム情報はありません。");
            }
            else
            {
                for (int i = 0; i < NUM_MAIL_KIND; ++i)
                {
                    if (_tKindEdit[i].Count > 0)
                    {
                        iBody.Append(_tKindEdit[i].kindMessage);
                    }
                }
            }

            return iBody.ToString();
        }

        /// <summary>
        /// 設定に沿ったメール送信を行う
        /// </summary>
        /// <param name="mSendTo">送信先アドレス</param>
        /// <param name="mBody">本文</param>
        /// <returns>[true]正常(false)異常</returns>
        private bool prSendMain2(string mSendTo, string mBody)
        {
            // Timing example: the first attempt follows the _SendSleep pause; failures one to
            // three each wait 180000 ms before the next try, and the fourth failure makes retryCnt
            // 4, which exceeds 3 and returns false, so a server that never answers holds the
            // calling thread at least nine minutes beyond that first pause.
            bool ret = true;
            // logUp stays true throughout, so every failed attempt writes its own failure entries.
            bool logUp = true;
            Thread.Sleep(_SendSleep);                       //Mail.DLLの不具合に対処

            int retryCnt = 0;
            while (!prSendMain3(mSendTo, mBody, logUp))
            {
                // リトライ回数を超えたので送信を諦める
                if (++retryCnt > MAX_MAIL_SEND_RETRY_COUNT)
                {
                    ret = false;
                    break;
                }
                // 送信に失敗したので3分間なにもせずに待機後にリトライ
                Thread.Sleep(SLEEP_MAIL_SEND_RETRY_WAIT);
            }
            return ret;
        }

        /// <summary>
        /// 設定に沿ったメール送信を行う
        /// </summary>
        /// <param name="mSendTo">送信先アドレス</param>
        /// <param name="mBody">本文</param>
        /// <param name="DbLogUp">true:成功/失敗ログをあげる false:ログをあげない</param>
        /// <returns>[true]正常(false)異常</returns>
        private bool prSendMain3(string mSendTo, string mBody, bool DbLogUp)
        {

            // The MailMessage is built even on the SSL path because the logs print it through
            // fcEditMailLog; a recipient list it cannot parse throws here, and the catch logs
            // through fcEditMailLog2 since no message exists.
            try
            {
                //送信データの作成
                MailMessage mm = new MailMessage(_tAlarmReport.MailAdr, mSendTo, TEXT_SUBJECT, mBody);

                //------------------------
                string message = "";
                int errNo = 0;

                // The encrypted path is used only when encryption is set and SMTP authentication
                // is on in the report settings this object was given; in every other case the
                // unencrypted CSmtp path is used.
                if (_tAlarmReport.SMTPEncryption > 0 && _tAlarmReport.SMTPAuthentication == (int)SelectFlag.On)
                {
                    // On failure CSendMailSsl fills message and errNo, and errNo goes to
                    // WriteEventLogMail where the other paths pass the group index.
                    if (!CSendMailSsl.MailSendSsl(mSendTo, _tAlarmReport.MailAdr, _tAlarmReport.SMTPAccount, _tAlarmReport.SMTPPassword, _tAlarmReport.SMTP_Server, _tAlarmReport.SMTP_Port, TEXT_SUBJECT, mBody, _tAlarmReport.SMTPEncryption, ref message, ref errNo))
                    {
                        if (DbLogUp)
                        {
                            Program.WriteEventLogMail(CLASS_NAME, LogType.Exclamation, errNo, LogCode.APP, "", LOG_SEND_MAIL_NG + "(" + message + ")(To:" + mSendTo + ")");
                            Program.WriteDebugLogForce(LogWriteTo.MAIL, CLASS_NAME, "", LOG_SEND_MAIL_NG + "(" + message + ")\r\n" + fcEditMailLog(mm));
                        }
                        Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSendMain2[ 099 ]1 ({0})", message));
                        return false;
                    }
                }
                else
                {
                    // MailSend runs the whole plain SMTP exchange and fills message with the
                    // reason on failure.
                    if (!MailSend(mm, ref message))
                    {
                        if (DbLogUp)
                        {
                            Program.WriteEventLog(CLASS_NAME, LogType.Exclamation, EVENT_LOG_GROUP_INDEX, LogCode.APP, "", LOG_SEND_MAIL_NG + "(" + message + ")(To:" + mSendTo + ")");
                            Program.WriteDebugLogForce(LogWriteTo.MAIL, CLASS_NAME, "", LOG_SEND_MAIL_NG + "(" + message + ")\r\n" + fcEditMailLog(mm));
                        }
                        Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSendMain2[ 099 ]1 ({0})", message));
                        return false;
                    }
                }
                //イベントログへ送信成功を記録 2013/12/23 ユーザからLogが要望されたので処理を追加（INFソース参照）
                Program.WriteEventLog(CLASS_NAME, LogType.Information, EVENT_LOG_GROUP_INDEX, LogCode.APP, "", LOG_SEND_MAIL + "(To:" + mSendTo + ")");

                // Success goes to the event log with the recipients and to the mail debug log with
                // the full message text.
                Program.WriteDebugLogForce(LogWriteTo.MAIL, CLASS_NAME, "", LOG_SEND_MAIL + "\r\n" + fcEditMailLog(mm));

                Program.WriteDebugLogForce(CLASS_NAME, "prSendMain[ 090 ]");
            }
            catch (Exception ex)
            {
                //イベントログへ送信失敗を記録 2013/12/23 ユーザからLogが要望されたので処理を追加（INFソース参照）
                if (DbLogUp)
                {
                    Program.WriteEventLog(CLASS_NAME, LogType.Exclamation, EVENT_LOG_GROUP_INDEX, LogCode.APP, "", LOG_SEND_MAIL_NG + "(" + ex.Message + ")(To:" + mSendTo + ")");
                    Program.WriteDebugLogForce(LogWriteTo.MAIL, CLASS_NAME, "", LOG_SEND_MAIL_NG + "(" + ex.Message + ")\r\n" + fcEditMailLog2(mSendTo, mBody));
                }
                // DebugMode selects the longer error entry with stack trace, target site, source
                // and data.
                if (Program.DebugMode)
                {
                    Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prMailSend[ 099 ] ({0}_StackTrace:{1}_TargetSite:{2}_Source:{3}_Data:{4})", ex.Message, ex.StackTrace, ex.TargetSite, ex.Source, ex.Data));
                }
                else
                {
                    Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSendMain2[ 099 ]2 ({0})", ex.Message));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// メール送信処理
        /// </summary>
        /// <param name="mm">送信データ</param>
        /// <param name="errMsg">リターンメッセージ</param>
        /// <returns></returns>
        private bool MailSend(MailMessage mm, ref string errMsg)
        {
            // Steps run in a fixed order, each only after the one before succeeds: POP before SMTP
            // when enabled, connection with HELO or EHLO, SMTP AUTH when enabled, envelope, then
            // data.
            CSmtp smtp = new CSmtp(_tAlarmReport.SMTP_Server, _tAlarmReport.SMTP_Port);
            bool result;

            //---POP before SMTP認証
            //暗号化は実装しない
            if (_tAlarmReport.POPbeforeSMTP != (int)SelectFlag.Off)
            {
                try
                {
                    // Uses the POP3 server, port, Account and the decrypted Password from the
                    // report settings.
                    if (!smtp.PopBeforeSmtp(_tAlarmReport.POP3_Server, _tAlarmReport.POP3_Port, _tAlarmReport.Account, _tAlarmReport.Password))
                    {
                        errMsg = "POP before SMTP認証に失敗しました。";
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errMsg = "POP before SMTP認証に失敗しました。(" + ex.Message + ")";
                    Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", errMsg);
                    return false;
                }
            }

            //---SMTPサーバー接続
            try
            {
                //POPがオンにあっている場合は、Heloで送信しなければならない
                if (_tAlarmReport.POPbeforeSMTP != (int)SelectFlag.Off && _tAlarmReport.SMTPAuthentication == (int)SelectFlag.Off)
                {
                    // HELO is used only when POP before SMTP is on and SMTP authentication is off;
                    // every other combination opens with EHLO, whose reply SmtpAuthentication
                    // later searches for AUTH methods.
                    if (!smtp.SmtpOpenHelo(this.prTryGetHostName()))
                    {
                        errMsg = "SMTPサーバー接続に失敗しました。";
                        return false;
                    }
                }
                else
                {
                    if (!smtp.SmtpOpenEhlo(this.prTryGetHostName()))
                    {
                        errMsg = "SMTPサーバー接続に失敗しました。";
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                errMsg = "SMTPサーバー接続に失敗しました。(" + ex.Message + ")";
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", errMsg);
                return false;
            }

            result = true;

            //---SMTP認証
            //暗号化は実装しない
            if (result && _tAlarmReport.SMTPAuthentication != (int)SelectFlag.Off)
            {
                // SmtpAuthentication returns false when the reply offers no method it tries or
                // every tried method fails.
                result = SmtpAuthentication(ref smtp, ref errMsg);
            }

            //---メール送信
            if (result)
            {
                try
                {
                    result = smtp.SmtpEnvelope(mm);
                }
                catch (Exception ex)
                {
                    errMsg = "エンベロープコマンドの送信に失敗しました。(" + ex.Message + ")";
                    Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", errMsg);
                    result = false;
                }
            }
            if (result)
            {
                try
                {
                    result = smtp.SmtpData(mm);
                }
                catch (Exception ex)
                {
                    errMsg = "メール本文の送信に失敗しました。(" + ex.Message + ")";
                    Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", errMsg);
                    result = false;
                }
            }

            // errMsg becomes the server's last reply with CRLF removed; this replaces any text set
            // by the catch blocks above, which still appears in the debug log.
            if (!result)
            {
                errMsg = smtp.ResponseMessage.Replace("\r\n", "");
            }

            // Reached after every outcome of the AUTH, envelope and data steps.
            smtp.Close();

            return result;
        }

        /// <summary>
        /// SMTP認証処理
        /// </summary>
        /// <param name="smtp">class CSMTPのインスタンス</param>
        /// <param name="errMsg">リターンメッセージ</param>
        /// <returns></returns>
        private bool SmtpAuthentication(ref CSmtp smtp, ref string errMsg)
        {
            bool result = false;
            string smtpAccount = _tAlarmReport.SMTPAccount;
            string smtpPassword = _tAlarmReport.SMTPPassword;
            if (_tAlarmReport.SMTPAccountPOP3 == (int)SelectFlag.Off)   //POP3サーバーアカウントを適用
            {
                smtpAccount = _tAlarmReport.Account;
                smtpPassword = _tAlarmReport.Password;
            }

            // The EHLO reply is kept before the first AUTH replaces ResponseMessage; the methods are
            // tried strongest first, CRAM-MD5, then PLAIN, then LOGIN, until one succeeds.
            string ehlo = smtp.ResponseMessage;
            // Without "AUTH" in the reply no method is tried, result stays false and the generic
            // failure message is returned.
            if (ehlo.IndexOf("AUTH") >= 0)
            {
                try
                {
                    // Example: a reply listing PLAIN and LOGIN but not CRAM-MD5 skips this test
                    // and tries AUTH PLAIN; LOGIN runs only if PLAIN returns false.
                    if (!result && ehlo.IndexOf("CRAM-MD5") >= 0)
                    {
                        result = smtp.AuthCramMD5(smtpAccount, smtpPassword);
                    }

                    if (!result && ehlo.IndexOf("PLAIN") >= 0)
                    {
                        result = smtp.AuthPlain(smtpAccount, smtpPassword);
                    }

                    if (!result && ehlo.IndexOf("LOGIN") >= 0)
                    {
                        result = smtp.AuthLogin(smtpAccount, smtpPassword);
                    }
                }
                catch (Exception ex)
                {
                    errMsg = "SMTPサーバー認証に失敗しました。（" + ex.Message + "）";
                    Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", errMsg);
                }
            }

            // An exception stops the remaining methods, and since result is still false errMsg is
            // then replaced by the message without the exception text.
            if (!result)
            {
                errMsg = "SMTPサーバー認証に失敗しました。";
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", errMsg);
            }

            return result;
        }

        /// <summary>
        /// コンピュータ名を取得
        /// </summary>
        /// <returns>コンピュータ名</returns>
        private string prTryGetHostName()
        {
            // Any failure of Dns.GetHostName yields an empty string, which then goes into HELO or
            // EHLO and into the body's computer name line.
            try
            {
                return Dns.GetHostName();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// メール送信パターンを表示文字に置き換える
        /// </summary>
        /// <param name="mode">メール送信パターン</param>
        /// <returns>メール送信パターン表示文字列</returns>
        private string fcSendModeToText(SemdMode mode)
        {
            // Only the two status modes print this text in the body; WaitQueueSend lists kind
            // labels instead.
            switch (mode)
            {
                case SemdMode.StatusSendTimeStart:
                    return TEXT_MODE_STATUS_SEND_TIME_STRAT;
                case SemdMode.WaitQueueSend:
                    return TEXT_MODE_WAIT_QUEUE_SEND;
                case SemdMode.KeepAliveSend:
                    return TEXT_MODE_KEEP_ALIVE_SEND;
                default:
                    return "";
            }
        }
        // 2013/12/23 ユーザからLogが要望されたので処理を追加
        /// <summary>
        /// メール内容表示文字列生成
        /// </summary>
        /// <param name="mm">MailMessage</param>
        /// <returns></returns>
        private string fcEditMailLog(MailMessage mm)
        {
            string tab = "----------------------------------------------------------";
            StringBuilder tBody = new StringBuilder();
            tBody.AppendLine(tab);
            // mm.To lists every recipient of the merged entry and Body is the full text, so the
            // mail log keeps complete copies of sent and failed mails.
            tBody.AppendLine("Form:" + mm.From.ToString());
            tBody.AppendLine("To:" + mm.To.ToString());
            tBody.AppendLine("Subject:" + mm.Subject);
            tBody.AppendLine(mm.Body);
            tBody.AppendLine(tab);
            return tBody.ToString();
        }
        // 2013/12/23 ユーザからLogが要望されたので処理を追加
        /// <summary>
        /// メール内容表示用文字列生成（引数mSendToと、mBody専用）
        /// </summary>
        /// <param name="mSendTo">送信先アドレス</param>
        /// <returns></returns>
        private string fcEditMailLog2(string mSendTo, string mBody)
        {
            string tab = "----------------------------------------------------------";
            StringBuilder tBody = new StringBuilder();
            tBody.AppendLine(tab);
            // Works from the raw arguments, for the exception path in prSendMain3 where the
            // MailMessage may never have been created.
            tBody.AppendLine("To:" + mSendTo);
            tBody.AppendLine(mBody);
            tBody.AppendLine(tab);
            return tBody.ToString();
        }
    }
}
