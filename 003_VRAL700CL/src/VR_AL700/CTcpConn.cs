/*
 * Polls one remote recorder over TCP each time prTcpConnect is called. A background thread waits,
 * connects and starts a receiver thread. It then sends a certify request, holds the socket open
 * for the stay time, closes it and turns whatever arrived into event logs. The receiver thread
 * fills a 128 KB buffer until the socket is closed and splits it into length-prefixed frames in
 * _RecvInfoNew. prGenerateEventlog then updates the shared session status in frmSessionMain and
 * either parses alarm frames or reads the recorder's PostgreSQL event table. It drops alarms
 * cancelled by later recoveries and writes only events that differ from the status queues, with
 * _FlagSetNew and _FlagSetOld carrying alarm state between cycles.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using VR_AL700CL;
using DatabaseLibrary_Npgsql;

namespace VR_AL700
{
    /// <summary>
    /// An instance keeps its fields across cycles: the flag sets, receive slots, DB sequence state,
    /// DB error count and event ID counter. A later prTcpConnect on the same instance is therefore
    /// judged against the previous cycle.
    /// </summary>
    public class CTcpConn
    {
        /// <summary>
        /// TcpRead　受信件数
        /// </summary>
        private const int MAX_RECEIVE_COUNT = 128;
        /// <summary>
        /// Each Receive call asks for at most this many bytes. The read loop runs MAX_RECEIVE_COUNT
        /// (128) times, so the offset can reach at most 128 × 1024 = 131072, which is exactly
        /// MAX_RECEIVE_BUFFER.
        /// </summary>
        private const int MAX_RECEIVE_SIZE = 1024;
        /// <summary>
        /// Size of the single receive buffer. Frames are cut out of it only after the read loop
        /// ends, so a frame split across two Receive calls is still found whole.
        /// </summary>
        private const int MAX_RECEIVE_BUFFER = 128 * 1024;

        public const string CLASS_NAME = "TCPCONN";
        private const string ENCODING_NAME = "Shift_JIS";
        /// <summary>
        /// Number of frame slots in _RecvInfoNew and _RecvInfoOld. Frame splitting stops once this
        /// many frames are stored, and later frames in the buffer are dropped.
        /// </summary>
        private const int MAX_RECV_BUFFER = 110;

        /// <summary>
        /// 電文データサイズ：シーケンシャルNo
        /// </summary>
        private const int DATASIZE_SEQ = 4;
        /// <summary>
        /// 電文データサイズ：イベントコード
        /// </summary>
        private const int DATASIZE_CODE = 4;
        /// <summary>
        /// 電文データサイズ：イベント詳細コード
        /// </summary>
        private const int DATASIZE_CODE_EX = 4;
        /// <summary>
        /// 電文データサイズ：アラーム状態コード
        /// </summary>
        private const int DATASIZE_MODE = 4;
        /// <summary>
        /// 電文データサイズ：イベント種別   (0:イベント、1:スタート、2:ストップ、3:エラー)
        /// </summary>
        private const int DATASIZE_TYPE = 4;
        /// <summary>
        /// 電文データサイズ：日付データ
        /// </summary>
        private const int DATASIZE_DATETIME = 16;
        /// <summary>
        /// 電文データサイズ：チャンネルデータフィールド
        /// </summary>
        private const int DATASIZE_CHANNEL = 128;
        /// <summary>
        /// 電文データサイズ：イベントメッセージフィールド
        /// </summary>
        private const int DATASIZE_MESSAGE = 256;
        /// <summary>
        /// 電文データサイズ：注記フィールド
        /// </summary>
        private const int DATASIZE_NOTES = 256;
        /// <summary>
        /// 電文データサイズ：アラームデータフィールド（システム機能異常）
        /// YYYYMMDDhhmmssnn 4+4+16+128+256+256=664
        ///                                 +12=676
        /// </summary>
        private const int DATASIZE_ALL_ALARM_SYSTEM = 676;
        /// <summary>
        /// 電文データサイズ：アラームデータフィールド（バックアップ失敗）
        /// </summary>
        private const int DATASIZE_ALL_ALARM_BACKUP = 292;
        /// <summary>
        /// 電文データサイズ：アラームデータフィールド（録音データ）
        /// </summary>
        private const int DATASIZE_ALL_ALARM_CHANEL = 164;

        /// <summary>
        /// 受信電文サイズ：Header部固定部
        /// </summary>
        private const int TEXTLEN_LENGTH = 6;
        /// <summary>
        /// 受信電文サイズ：Header部宛先
        /// </summary>
        private const int TEXTLEN_DESTINATION = 7;
        /// <summary>
        /// 受信電文サイズ：Header部送信元
        /// </summary>
        private const int TEXTLEN_SENDER = 7;
        /// <summary>
        /// 受信電文サイズ：Header部機能コード
        /// </summary>
        private const int TEXTLEN_COMMAND = 4;
        /// <summary>
        /// 受信電文サイズ：Header部シーケンス番号
        /// </summary>
        private const int TEXTLEN_SEQUENCE = 2;
        /// <summary>
        /// 受信電文サイズ：Header部リトライ情報
        /// </summary>
        private const int TEXTLEN_RETRY = 1;
        /// <summary>
        /// 受信電文サイズ：Header部（sum）
        /// </summary>
        private const int TEXTLEN_HEADER = TEXTLEN_LENGTH + TEXTLEN_DESTINATION + TEXTLEN_SENDER + TEXTLEN_COMMAND + TEXTLEN_SEQUENCE + TEXTLEN_RETRY;
        /// <summary>
        /// 受信電文サイズ：メッセージデータ部固定部：長さ
        /// </summary>
        private const int TEXTLEN_LENGTH_MESSAGE = 4;
        /// <summary>
        /// 受信電文サイズ：ユーザデータ部固定部：長さ
        /// </summary>
        private const int TEXTLEN_LENGTH_USER = 4;
        /// <summary>
        /// 受信電文サイズ：ユーザデータ部　サブデータ部：長さ
        /// </summary>
        private const int TEXTLEN_LENGTH_SUB_DATA = 4;
        /// <summary>
        /// 受信電文サイズ：ユーザデータ部　リプライコード
        /// </summary>
        private const int TEXTLEN_RESULT_REPLY = 4;
        /// <summary>
        /// 受信電文サイズ：ユーザデータ部　終了理由コード(VR-320は4桁)
        /// </summary>
        private const int TEXTLEN_ENDREASON = 4;
        /// <summary>
        /// 受信電文サイズ：ユーザデータ部　プロダクトヘッダー
        /// </summary>
        private const int TEXTLEN_PRODUCT_HEADER = 10;
        /// <summary>
        /// 送信電文部 ACS端末
        /// </summary>
        private const string SERVER_ID = "DVR0001";
        /// <summary>
        /// 送信電文部 ACT端末
        /// </summary>
        private const string CLIENT_ID = "DAL9999";
        /// <summary>
        /// DCL対応 送信電文部 ACT端末
        /// </summary>
        private const string CLIENT_ID2 = "DCL9999";

        /// <summary>
        /// prCheckCertify compares only the first character of a reply against these codes. Any
        /// reply starting with '9' is rejected, and for the HEADER_KEY_VR700 family a leading '1'
        /// (1000 or 1100) sets _DbAlarmOn.
        /// </summary>
        private const string RESULT_REPLY_OK = "0000";
        private const string RESULT_REPLY_OK_ALARM_ON = "1000";
        private const string RESULT_REPLY_OK_ALARM_ON_DB_ERROR = "1100";
        private const string RESULT_REPLY_NG_COMMAND_ERROR = "9000";
        private const string RESULT_REPLY_NG = "9999";

        /// <summary>
        /// バイナリデータ部：アラーム（システム）
        /// </summary>
        private const int TEXTLEN_ALARM_SYSTEM = 676;
        /// <summary>
        /// バイナリデータ部：アラーム（バックアップ）
        /// </summary>
        private const int TEXTLEN_ALARM_BACKUP = 292;
        /// <summary>
        /// バイナリデータ部：アラーム（録音情報）
        /// </summary>
        private const int TEXTLEN_ALARM_RECORD = 164;
        /// <summary>
        /// バイナリデータ部：アラーム（種類）
        /// </summary>
        private const int TEXTLEN_ALARM_KIND = 1;

        /// <summary>
        /// ニーモニック
        /// </summary>
        private const string COMMAND_CERTIFY_RQ = "6200";
        /// <summary>
        /// The certify request and its answer share the same command code, so prCheckCertify
        /// accepts only frames whose command equals the code this class sends.
        /// </summary>
        private const string COMMAND_CERTIFY_ANS = "6200";
        private const string COMMAND_HEALTH_RQ = "6205";
        private const string COMMAND_HEALTH_ANS = "6205";
        private const string COMMAND_SYSTEM_ALARM = "6201";
        private const string COMMAND_BACKUP_ALARM = "6202";
        private const string COMMAND_RECORD_ALARM = "6203";
        private const string COMMAND_ALARM_CLEAR = "6204";
        private const string ALARM_KIND_SYSTEM = "0";
        private const string ALARM_KIND_BACKUP = "1";
        private const string ALARM_KIND_RECORD = "2";

        private const int MAX_HEALTH_RETRY_COUNT = 1;

        // プロダクトヘッダーテーブル
        private const string HEADER_KEY_VRL1 = "VR-L1";
        private const string HEADER_KEY_VR400 = "VR-4";
        private const string HEADER_KEY_VR500 = "VR-5";
        private const string HEADER_KEY_VR600 = "VR-6";
        private const string HEADER_KEY_VR700 = "VR-7";
        private const string HEADER_KEY_VR800 = "VR-8";
        private const string HEADER_KEY_VR900 = "VR-9";
        private const string HEADER_KEY_VRMP100 = "VR-MP1";
        private const string HEADER_KEY_VRFTF10 = "VR-FTF";

        /// <summary>
        /// DB ログ制限数
        /// </summary>
        public const int MAX_DB_LOGREAD = 100;

        // 10060:TCP通信の接続要求に対して、所定の時間が経過しても正しい応答がなかった
        private const int CONNECT_ERROR_CODE_NO_ANS = 10060;
        // 10061:確立された接続は、接続先のPCによって明示的に拒否された
        //        または、ファイアウォールで遮断された(iptables設定NG)
        private const int CONNECT_ERROR_CODE_SERVER_REJECT = 10061;


        private const int VR500_RETRY_REBOOT_ON_HOUR = 2;
        private const int VR500_RETRY_REBOOT_OFF_HOUR = 5;

        /// <summary>
        /// With the value 1, a single failed DB connection in the NoAlarm or NoChange paths makes
        /// the next cycle's fcSelectDbCheckVr700 return DbConnect unconditionally.
        /// </summary>
        private const int MAX_DB_CONNECT_RETRY_COUNT = 1;
        /// <summary>
        /// Created fresh in each prTcpCommunication run and shared with the Receiving thread, Send
        /// and Close. Those methods assume the connect step has already assigned it.
        /// </summary>
        private Socket _TcpSocket = null;
        /// <summary>
        /// Flags for the cycle in progress. prGenerateEventlog copies them into _FlagSetOld at the
        /// end, and because the type is a struct that assignment is a snapshot.
        /// </summary>
        private recvDataFlagSet _FlagSetNew;
        private recvDataFlagSet _FlagSetOld;
        private int _SessionID;
        private string _RemoteIP;
        private int _RemotePort;
        private EndPoint _remoteEndPoint;
        /// <summary>
        /// Each slot holds one complete frame, length prefix included. Slot 0 is expected to be the
        /// certify reply and alarm frames follow from slot 1.
        /// </summary>
        private Receive_Info[] _RecvInfoNew = new Receive_Info[MAX_RECV_BUFFER];
        private Receive_Info[] _RecvInfoOld = new Receive_Info[MAX_RECV_BUFFER];
        private int _ConnectStartWait;
        private int _ConnectStayTime;
        private int _ConnectedErrRetryNum;
        private int _ConnectNewRetryNum;
        /// <summary>
        /// Count of frames stored in _RecvInfoNew during this cycle. prTcpConnect resets it and
        /// prGenerateEventlog reads it after the receiver has run.
        /// </summary>
        private int _recvCount;
        /// <summary>
        /// Sender ID and product header come from the certify reply in prCheckCertify. The product
        /// header selects every product-specific branch later in the cycle, so it must be set
        /// before prGenerateEventlog reaches those branches.
        /// </summary>
        private string _SenderID;
        private string _ProductHeader;
        private CStatusQCesClient _NowStatusQ = new CStatusQCesClient();
        /// <summary>
        /// Per-instance counter stamped into each event by prEventlogBufferWrite. It is
        /// post-incremented, so the first event gets ID 0.
        /// </summary>
        private ulong _EventLogIdCount = 0;

        /// <summary>
        /// Set by prCheckCertify when the recorder's DB sequence differs from the session's stored
        /// value or is 0. prGenerateEventlog also forces it true on a fresh connection, and
        /// fcSelectDbCheckVr700 uses it to decide whether to read the database.
        /// </summary>
        private bool _DbSeqChenge;
        private int _DbSequence;
        private bool _DbAlarmOn;

        private string _TcpSocketErrMessage = "";
        private int _ConnectErrorCode = 0;

        /// <summary>
        /// Incremented only when a DB connection test fails in the NoAlarm or NoChange paths. It is
        /// reset on DB success and on every connect-NG cycle.
        /// </summary>
        private int _DbConnectErrorCount;

        /// <summary>
        /// These write-only properties must be set before prTcpConnect. RemoteIP and RemotePort
        /// build the endpoint, and SessionID indexes frmSessionMain.Instance.stSession throughout
        /// the class.
        /// </summary>
        public int SessionID
        {
            set { _SessionID = value; }
        }
        public string RemoteIP
        {
            set { _RemoteIP = value; }
        }
        public int RemotePort
        {
            set { _RemotePort = value; }
        }
        /// <summary>
        /// ConnectStartWait and ConnectStayTime are passed straight to Thread.Sleep, so they are
        /// milliseconds. The stay time is the whole window in which replies can arrive before the
        /// socket is closed.
        /// </summary>
        public int ConnectStartWait
        {
            set { _ConnectStartWait = value; }
        }
        public int ConnectStayTime
        {
            set { _ConnectStayTime = value; }
        }
        /// <summary>
        /// Used by prSessionConnectNG as the number of tolerated consecutive failures before the
        /// session is switched to NoConnect_ConnectRetryWait.
        /// </summary>
        public int ConnectedErrRetryNum
        {
            set { _ConnectedErrRetryNum = value; }
        }
        public int ConnectNewRetryNum
        {
            set { _ConnectNewRetryNum = value; }
        }

        /// <summary>
        /// Clears counts and alarm flags in both flag sets. TcpConnectOK is not touched by
        /// prFlagReset and starts false as the struct default.
        /// </summary>
        public CTcpConn()
        {
            prFlagReset(ref _FlagSetOld);
            prFlagReset(ref _FlagSetNew);
        }

        /// <summary>
        /// Returns as soon as the communication thread has started, so true means only that the
        /// attempt was launched. A malformed RemoteIP makes IPAddress.Parse throw, which is logged
        /// and gives false.
        /// </summary>
        public bool prTcpConnect(CStatusQCesClient NowStatusQ)
        {
            bool Ret = false;
            try
            {
                _NowStatusQ = NowStatusQ;
                _recvCount = 0;
                // This endpoint is used by Send's SendTo. prTcpCommunication parses the same
                // address and port again for Connect.
                _remoteEndPoint = new IPEndPoint(IPAddress.Parse(_RemoteIP), _RemotePort);
                System.Threading.Thread Thread_TcpCommunication = new System.Threading.Thread(new System.Threading.ThreadStart(prTcpCommunication));
                // As a background thread it does not keep the process alive on exit.
                Thread_TcpCommunication.IsBackground = true;                                    // スレッドを隠す
                Thread_TcpCommunication.Start();
                Ret = true;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prTcpConnect[ 099 ] ({0})", ex.Message));
            }
            return Ret;
        }

        /// <summary>
        /// Takes the struct by ref so the caller's field is changed rather than a copy.
        /// </summary>
        private void prFlagReset(ref recvDataFlagSet FlagSetInit)
        {
            FlagSetInit.RecvCount = 0;
            FlagSetInit.RecvAlarmCount = 0;
            FlagSetInit.AlarmSystemOn = false;
            FlagSetInit.AlarmBackupOn = false;
            FlagSetInit.AlarmRecordOn = false;
        }

        /// <summary>
        /// Runs one whole poll cycle on its own thread in a fixed order: wait, connect, start the
        /// receiver, send the certify request, wait for replies, close. Every path ends in
        /// prGenerateEventlog from the finally block.
        /// </summary>
        private void prTcpCommunication()
        {
            try
            {
                // Delays the connect by ConnectStartWait milliseconds.
                System.Threading.Thread.Sleep(_ConnectStartWait);
                if (Program.DebugMode)
                {
                    Program.WriteDebugLogForce(LogWriteTo.TRC, CLASS_NAME, _RemoteIP, "ConnectTryStart");
                }
                _TcpSocketErrMessage = "";
                _TcpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Connect blocks. A refused or timed-out connect throws SocketException and goes
                // to the first catch with TcpConnectOK false.
                _TcpSocket.Connect(new IPEndPoint(IPAddress.Parse(_RemoteIP), _RemotePort));

                // 宛先通知後に必ずスレッドを起動して受信待ちを実施する
                System.Threading.Thread Thread_Receiving = new System.Threading.Thread(new System.Threading.ThreadStart(Receiving));
                // The receiver is started before the certify request is sent, so the reply cannot
                // arrive before anyone is reading.
                Thread_Receiving.IsBackground = true;                                    // スレッドを隠す
                Thread_Receiving.Start();

                // Marks the TCP link as up for prGenerateEventlog even if no valid reply comes
                // back. That case is judged later from the received frames.
                _FlagSetNew.TcpConnectOK = true;
                // Send rethrows on failure, which lands in the general catch and clears
                // TcpConnectOK.
                Send(prEditCertify());
                // All replies must arrive within this sleep. Anything sent by the recorder after
                // it is lost when the socket is closed.
                System.Threading.Thread.Sleep(_ConnectStayTime);

                // Closing the socket is what ends the Receiving thread's read loop, which is
                // blocked in Receive.
                Close();

                // Gives the Receiving thread time to split the buffer into _RecvInfoNew and set
                // _recvCount before the finally block hands them to prGenerateEventlog.
                System.Threading.Thread.Sleep(1000);
            }
            catch (SocketException sockEx)
            {
                _FlagSetNew.TcpConnectOK = false;
                // Keeps the Winsock error code, such as the 10060 or 10061 constants above. Only
                // 10061 gets the extra marker in the trace line.
                _ConnectErrorCode = sockEx.ErrorCode;
                switch (_ConnectErrorCode)
                {
                    case CONNECT_ERROR_CODE_SERVER_REJECT:
                        Program.WriteDebugLogForce(LogWriteTo.TRC, CLASS_NAME, _RemoteIP, string.Format("{0}:＃＃＃{1}", sockEx.ErrorCode, sockEx.Message));
                        break;
                    default:
                        Program.WriteDebugLogForce(LogWriteTo.TRC, CLASS_NAME, _RemoteIP, string.Format("{0}:{1}", sockEx.ErrorCode, sockEx.Message));
                        break;
                }
                // The return still passes through the finally block, so a failed connect also ends
                // in prGenerateEventlog, which then takes the connect-NG path.
                return;
            }
            catch (Exception ex)
            {
                _FlagSetNew.TcpConnectOK = false;
                Program.WriteDebugLogForce(LogWriteTo.TRC, CLASS_NAME, _RemoteIP, string.Format("prTcpCommunication[ 099 ] ({0})", ex.Message));
                return;
            }
            finally
            {
                // 接続、送信、切断のどこで失敗してもソケットは閉じる
                if (_TcpSocket != null) { _TcpSocket.Close(); }
                // Runs after every attempt, successful or not, so session status and event logs
                // are updated once per cycle.
                prGenerateEventlog();
            }
        }

        /// <summary>
        /// Encodes the text with Encoding.Default and sends it to _remoteEndPoint over the
        /// connected socket. Failures are logged twice and rethrown as a plain Exception carrying
        /// only the message.
        /// </summary>
        public void Send(string SendString)
        {
            byte[] bSendString = System.Text.Encoding.Default.GetBytes(SendString);
            try
            {
                // データの送信
                _TcpSocket.SendTo(bSendString, _remoteEndPoint);
                LogOut(LogDirection.Send, System.Net.IPAddress.Parse(_RemoteIP), _RemotePort, SendString);
            }
            catch (Exception ex)
            {
                LogOut(LogDirection.Error, System.Net.IPAddress.Parse(_RemoteIP), _RemotePort, string.Format("{0}({1})", ex.Message,SendString));
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("Send[ 099 ] ({0})",ex.Message));
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Runs on its own thread. It first reads raw bytes until the socket is closed or 128 reads
        /// have completed, then scans the buffer for length-prefixed frames and stores them in
        /// _RecvInfoNew. The scan happens only after reading stops.
        /// </summary>
        private void Receiving()
        {
            // Zero-filled at allocation, so bytes past the last read stay 0 and the scanner skips
            // them.
            byte[] bData = new byte[MAX_RECEIVE_BUFFER];
            int i;
            int offset = 0;
            int receiveSize = MAX_RECEIVE_SIZE;
            int readSize = 0;
            SocketFlags flags = new SocketFlags();
            SocketError tError = SocketError.Success;
            int retrycount = 0;
            try
            {
                // The loop has no exit on a zero-byte read. It ends when 128 reads have completed
                // or when the socket is disposed and Receive throws.
                for (int count = 0; count < MAX_RECEIVE_COUNT; count++)
                {
                    // This overload reports socket errors through tError instead of throwing
                    // SocketException. Once the socket has been closed by prTcpCommunication, a
                    // call throws ObjectDisposedException, which leaves the loop through the empty
                    // catch.
                    readSize = _TcpSocket.Receive(bData, offset, receiveSize, flags,out tError);
                    // Reads are appended back to back, so frames end up contiguous in bData
                    // whatever the packet boundaries were.
                    offset += readSize;
                    retrycount = count;
                }
            }
            catch (ObjectDisposedException)
            {
                //閉じられた場合うんたらいう例外が発生する
            }
            catch (Exception ex)
            {
                
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("Receiving1[ 099 ] ({0})", ex.Message));
            }
            // Frame scan starts at the beginning of the buffer. It runs whether reading ended
            // normally, by disposal or by another exception.
            i = 0;

            try
            {
                // データ整形取得
                while ((i + TEXTLEN_LENGTH) < bData.Length)
                {
                    // ヘッダー吐き出し(6)までの間に0のとき空振りデータ・・・
                    if (bData[i] == 0)
                    {
                        // Zero bytes are padding left from the pre-filled buffer or between
                        // frames. Skipping one at a time realigns on the next frame start.
                        i++;
                    }
                    else if ((bData[i + TEXTLEN_LENGTH] != 'D') &&
                                (bData[i + TEXTLEN_LENGTH] != 'A') &&
                                (bData[i + TEXTLEN_LENGTH] != 'J'))
                    {
                        //Length&Destination&Sender まではCheckproductHeaderじゃない 7文字目だよ。
                        i++;
                    }
                    else
                    {
                        // 長さフィールド取得
                        int recvSize = 0;
                        // The first six bytes are the decimal total frame length, prefix included.
                        // For the request built by prEditCertify, "000024" gives 24, so 24 bytes
                        // from i are copied and i moves past them. A non-numeric or zero prefix
                        // advances by one byte.
                        if (Int32.TryParse(System.Text.Encoding.Default.GetString(bData, i, TEXTLEN_LENGTH), out recvSize) && (recvSize > 0))
                        {
                            // 受信パケット長が不正な場合の例外処理
                            if (((i + recvSize) > bData.Length) || (_recvCount >= _RecvInfoNew.Length))
                            {
                                // A frame running past the buffer, or a 111th frame when only 110
                                // slots exist, stops the scan. Frames already stored are kept.
                                break;
                            }
                            // Each slot gets its own array, so later reuse of bData cannot change
                            // a stored frame.
                            _RecvInfoNew[_recvCount].bData = new byte[recvSize];
                            for (int j2 = 0; j2 < recvSize; j2++)
                            {
                                _RecvInfoNew[_recvCount].bData[j2] = bData[i + j2];
                            }
                            _recvCount++;
                            i += recvSize;
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                // Logs the number of frames stored and the index of the last read attempt, not the
                // number of bytes.
                LogOut(LogDirection.Receive, System.Net.IPAddress.Parse(_RemoteIP), _RemotePort, string.Format("受信数:{0}, 件数:{1}", _recvCount,retrycount));
                Program.WriteDebugLogForce(CLASS_NAME, "Receiving[ 090 ]");
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("Receiving2[ 099 ] ({0})", ex.Message));
            }
        }

        /// <summary>
        /// Shuts down both directions and closes the socket. Any error is rethrown as a plain
        /// Exception with only its message.
        /// </summary>
        public void Close()
        {
           try
            {
            _TcpSocket.Shutdown(SocketShutdown.Both);
            _TcpSocket.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Builds the 24-character certify request: length "000024", SERVER_ID (7), a client ID (7)
        /// and the command (4), giving 6+7+7+4 = 24, which matches the prefix.
        /// </summary>
        private string prEditCertify()
        {
            StringBuilder Sendstr = new StringBuilder();
            Sendstr.Append("000024");
            Sendstr.Append(SERVER_ID);
            // DCL対応
            if(frmSessionMain.Instance.stSession[_SessionID].LoggerType == 6 ||
               frmSessionMain.Instance.stSession[_SessionID].LoggerType == 7 ||
               frmSessionMain.Instance.stSession[_SessionID].LoggerType == 100 ||
               frmSessionMain.Instance.stSession[_SessionID].LoggerType == 101)
            {
                // Sessions whose LoggerType is 6, 7, 100 or 101 identify themselves with
                // CLIENT_ID2; every other type uses CLIENT_ID.
                Sendstr.Append(CLIENT_ID2);
            }
            else
            {
                Sendstr.Append(CLIENT_ID);
            }
            Sendstr.Append(COMMAND_CERTIFY_RQ);
            return Sendstr.ToString();
        }

        /// <summary>
        /// Same 24-character layout as prEditCertify but with _SenderID as the client field. It is
        /// only meaningful after prCheckCertify has stored a sender ID.
        /// </summary>
        private string prEditHealthCheck()
        {
            StringBuilder Sendstr = new StringBuilder();
            Sendstr.Append("000024");
            Sendstr.Append(SERVER_ID);
            Sendstr.Append(_SenderID);
            Sendstr.Append(COMMAND_HEALTH_RQ);
            return Sendstr.ToString();
        }

        /// <summary>
        /// Same 24-character layout with _SenderID and command "1001".
        /// </summary>
        private string prEditVr500CloseRequest()
        {
            StringBuilder Sendstr = new StringBuilder();
            Sendstr.Append("000024");
            Sendstr.Append(SERVER_ID);
            Sendstr.Append(_SenderID);
            Sendstr.Append("1001");
            return Sendstr.ToString();
        }

        /// <summary>
        /// Turns one cycle's result into session status changes and event logs. It first validates
        /// the connection and certify reply, which also sets the product header. It then gathers
        /// candidate alarms, either from received frames or from the database for the
        /// HEADER_KEY_VR700 family. Alarms cancelled by later recoveries are dropped, candidates
        /// are sorted by time and compared with the status queues, and only new events are written
        /// before the flag state is saved.
        /// </summary>
        private void prGenerateEventlog()
        {
            try
            {
                bool FlagSelectDbCheck = true;

                CheckEventLog[] tCheckEventLog;
                // Slot 0 of tCheckEventLog lines up with frame slot 0, the certify reply. It stays
                // with OK false, so only slots 1 and above can become events.
                tCheckEventLog = new CheckEventLog[MAX_RECEIVE_COUNT];
                CheckEventLog[] tCheckEventLogTemp;
                tCheckEventLogTemp = new CheckEventLog[MAX_RECEIVE_COUNT];
                int recvDataCount = 0;

                byte[] Board;
                byte[] Channel;
                // Defaults used for the closing channel info log when no parsed event carries
                // board and channel data. Both arrays start zero-filled.
                Board = new byte[12];
                Channel = new byte[96];
                DateTime textDate;

                // RecvCount starts as the number of frames received. Alarm flags carry over from
                // the previous cycle and are changed only by successfully parsed alarm frames.
                _FlagSetNew.RecvCount = _recvCount;
                _FlagSetNew.AlarmSystemOn = _FlagSetOld.AlarmSystemOn;
                _FlagSetNew.AlarmRecordOn = _FlagSetOld.AlarmRecordOn;
                _FlagSetNew.AlarmBackupOn = _FlagSetOld.AlarmBackupOn;

                // Connect failure: prSessionConnectNG advances the retry state and returns true
                // only when the session has just been switched to retry-wait. The NG event is
                // therefore written once per transition, not every cycle.
                if ((_FlagSetNew.TcpConnectOK == false))
                {
                    if (prSessionConnectNG())
                    {
                        prEditEventLogConnectNG();
                    }

                    // DB接続NG回数初期化
                    _DbConnectErrorCount = 0;

                    return;

                }

                // The first frame must be a valid certify reply. prCheckCertify also sets
                // _SenderID, _ProductHeader, _DbAlarmOn, _DbSequence and _DbSeqChenge, which
                // everything below depends on.
                if ((_FlagSetNew.RecvCount == 0) || (prCheckCertify(_RecvInfoNew[0].bData) == false))
                {
                    if (prSessionConnectNG())
                    {
                        prEditEventLogConnectNG();
                    }

                    // DB接続NG回数初期化
                    _DbConnectErrorCount = 0;

                    return;
                }

                // True only when the session has just moved into Connect_Stay. The connect-OK log
                // is written, queue comparison is skipped for this cycle, and a database read is
                // requested for the HEADER_KEY_VR700 family.
                if (prSessionConnectOK())
                {
                    prEditEventLogConnectOK();
                    FlagSelectDbCheck = false;
                    _DbSeqChenge = true;
                }


                //eventlog新規ログ追加がない場合は比較しない
                List<CStatusQCesClient> StatusQRelayed = prStatusQRelayed();
                // FlagSelectDbCheck stays true only when the connection is not new and at least
                // one relevant status queue holds entries, that is, when there are earlier alarms
                // to compare against.
                if (StatusQRelayed.TrueForAll(q => q.QueueCount == 0))
                {
                    FlagSelectDbCheck = false;
                }

                // プロダクトヘッダー VR-700系はデータベースから取得
                if (_ProductHeader.IndexOf(HEADER_KEY_VR700) == 0 || _ProductHeader.IndexOf(HEADER_KEY_VR800) == 0 || _ProductHeader.IndexOf(HEADER_KEY_VR900) == 0 || _ProductHeader.IndexOf(HEADER_KEY_VRMP100) == 0 || _ProductHeader.IndexOf(HEADER_KEY_VRFTF10) == 0)
                {
                    SelectDbCheckVr700 ret;
                    // FlagSelectDbCheck is passed as "alarms currently shown".
                    // fcSelectDbCheckVr700 compares it with _DbAlarmOn to choose whether to read
                    // the database.
                    ret = fcSelectDbCheckVr700(FlagSelectDbCheck);
                    switch (ret)
                    {
                        case SelectDbCheckVr700.DbConnect:
                            // ログにデータベース検索要求
                            string Logstr = "";
                            Logstr = string.Format("DB検索開始({0}[{1:D2}])", frmSessionMain.Instance.stSession[_SessionID].VRName, _DbSequence);
                            LogOut(LogDirection.Send, System.Net.IPAddress.Parse(_RemoteIP), 0, Logstr);

                            // On success the database rows fill slots 1 and up and raise
                            // RecvCount, then flow through the same recovery and comparison steps
                            // as parsed alarm frames.
                            if (prLogReadNpgsql(ref tCheckEventLog, ref Logstr))
                            {
                                LogOut(LogDirection.Receive, System.Net.IPAddress.Parse(_RemoteIP), 0, Logstr);
                                // DB接続NG回数初期化
                                _DbConnectErrorCount = 0;
                            }
                            else
                            {
                                // On failure slot 1 is replaced by a single DB-error event marked
                                // OK.
                                tCheckEventLog[1].eventlog = prEditEventLogDbErr(Logstr);
                                tCheckEventLog[1].OK = true;
                                //最後ログチェック、イベントログ　セッションイベントログ　入り変化確認
                                CEventLog.t_Event_Log EventlogCheck = new CEventLog.t_Event_Log();
                                if ((_NowStatusQ != null) && (_NowStatusQ.QueueCount > 0))
                                {
                                    // If the head of the queue already holds a DB-error event with
                                    // the same code and message, that stored record is reused. Its
                                    // time then matches exactly in the queue comparison below, so
                                    // the error is not written again each cycle.
                                    _NowStatusQ.prReadQeventlog(0, ref EventlogCheck);
                                    if ((EventlogCheck.Code == tCheckEventLog[1].eventlog.Code) && (EventlogCheck.Message == tCheckEventLog[1].eventlog.Message))
                                    {
                                        tCheckEventLog[1].eventlog = EventlogCheck;
                                    }
                                    else
                                    {
                                        LogOut(LogDirection.Error, System.Net.IPAddress.Parse(_RemoteIP), 0, Logstr);
                                    }
                                }
                                else
                                {
                                    LogOut(LogDirection.Error, System.Net.IPAddress.Parse(_RemoteIP), 0, Logstr);
                                }
                                // Limits the later loops to slots 0 and 1, so only the DB-error
                                // event is considered.
                                _FlagSetNew.RecvCount = 2;
                            }
                            break;

                        case SelectDbCheckVr700.NoAlarm:
                            // DB接続してDB更新のみ
                            if (prConnectNpgsql())
                            {
                                _DbConnectErrorCount = 0;
                            }
                            else
                            {
                                _DbConnectErrorCount++;
                            }
                            // Leaves no alarm slots. When FlagSelectDbCheck is true, every queued
                            // entry then fails to match and is turned into a recovery log by
                            // prEventlogChengeClear.
                            _FlagSetNew.RecvCount = 1;
                            break;
                        case SelectDbCheckVr700.NoChange:
                            // なにもしないが接続したよ
                            // 接続したログを投入
                            if (prConnectNpgsql())
                            {
                                _DbConnectErrorCount = 0;
                            }
                            else
                            {
                                _DbConnectErrorCount++;
                            }
                            // NoChange ends the cycle early with the default zeroed board and
                            // channel arrays. Queued alarms are left as they are and no comparison
                            // is made.
                            prEditEventLogConnectEnd(Board, Channel, "<ChanelInfo>");
                            // Arrays are reference types, so after this both fields name the same
                            // array of frames.
                            _RecvInfoOld = _RecvInfoNew;
                            _FlagSetOld = _FlagSetNew;
                            return;
                        default:
                            break;

                    }
                }
                else
                {
                    // RECV OKをチェック
                    for (int i = 1; i < _FlagSetNew.RecvCount; i++)
                    {
                        // Frames 1 and up are parsed into events. A frame that fails
                        // CheckReceiveText or has a command other than the three alarm commands
                        // gets OK false.
                        tCheckEventLog[i].OK = prEditEventLogAlarm(_RecvInfoNew[i], ref tCheckEventLog[i].eventlog);
                    }

                    textDate = DateTime.MinValue;
                    // Picks the board and channel arrays of the newest event that has them.
                    // Scanning downward with a strict ">" means that, among equal times, the
                    // highest slot wins.
                    for (int i = (_FlagSetNew.RecvCount - 1); i >= 0; i--)
                    {
                        if ((tCheckEventLog[i].eventlog.Board != null) && (tCheckEventLog[i].eventlog.LogDateTime > textDate))
                        {
                            textDate = tCheckEventLog[i].eventlog.LogDateTime;
                            Board = tCheckEventLog[i].eventlog.Board;
                            Channel = tCheckEventLog[i].eventlog.Channel;
                        }
                    }
                }
                // Recovery pass. Each OK event of Type 1 removes every OK event with an earlier
                // time that it clears, and then removes itself, so recoveries never reach the
                // output directly.
                for (int i = 0; (i < _FlagSetNew.RecvCount); i++)
                {
                    // リカバエラー
                    if (tCheckEventLog[i].OK && (tCheckEventLog[i].eventlog.Type == 1))
                    {
                        for (int j2 = 0; (j2 < _FlagSetNew.RecvCount); j2++)
                        {
                            if (tCheckEventLog[j2].OK && (i != j2))
                            {
                                if (tCheckEventLog[i].eventlog.LogDateTime > tCheckEventLog[j2].eventlog.LogDateTime)
                                {
                                    // An alarm is cleared if its code is identical, or if the
                                    // recovery code ends in 00 and the alarm's code with the low
                                    // byte and top bit masked off equals it. For example,
                                    // 0x092ABC00 clears an earlier 0x092ABC45, since 0x092ABC45 &
                                    // 0x7fffff00 = 0x092ABC00.
                                    if ((tCheckEventLog[i].eventlog.Code == tCheckEventLog[j2].eventlog.Code) ||
                                        ((((tCheckEventLog[i].eventlog.Code & 0x000000ff) == 0) &&
                                        ((tCheckEventLog[j2].eventlog.Code & 0x7fffff00) == tCheckEventLog[i].eventlog.Code))))
                                    {
                                        tCheckEventLog[j2].OK = false;
                                    }

                                    // For HEADER_KEY_VRL1 products the pair rules in
                                    // prCheckOnAlarmVrL1xx can also remove an earlier alarm. Once
                                    // removed, the "&" keeps it removed.
                                    if (_ProductHeader.IndexOf(HEADER_KEY_VRL1) == 0)
                                    {
                                        //VR-L1xxはエラー解除がアラームコードと違うタイミング送られてくる
                                        tCheckEventLog[j2].OK = tCheckEventLog[j2].OK & prCheckOnAlarmVrL1xx(tCheckEventLog[i].eventlog.Code, tCheckEventLog[j2].eventlog.Code);
                                    }

                                }
                            }
                        }
                        // Events with the same time as the recovery are not compared, so they
                        // survive.
                        tCheckEventLog[i].OK = false;
                    }
                }

                // Collects surviving events from slot 1 on into a dense array. recvDataCount ends
                // as their number.
                for (int j = 1; j < _FlagSetNew.RecvCount; j++)
                {
                    if (tCheckEventLog[j].OK)
                    {
                        tCheckEventLogTemp[recvDataCount++] = tCheckEventLog[j];
                    }
                }


                //時間昇順に整形(受信側送信順とソフト側の時系列が異なることがある)
                CheckEventLog templog = new CheckEventLog();
                // Bubble sort by LogDateTime, ascending. It swaps only on ">", so events with
                // equal times keep their order. For example, 10:02, 10:01, 10:03 becomes 10:01,
                // 10:02, 10:03 after the first pass.
                for (int i = 0; i < recvDataCount - 1; i++)
                {
                    for (int j = 0; j < recvDataCount - 1 - i; j++)
                    {
                        if (tCheckEventLogTemp[j].eventlog.LogDateTime > tCheckEventLogTemp[j + 1].eventlog.LogDateTime)
                        {
                            templog = tCheckEventLogTemp[j];
                            tCheckEventLogTemp[j] = tCheckEventLogTemp[j + 1];
                            tCheckEventLogTemp[j + 1] = templog;
                        }
                    }
                }

                // 監視サーバ経由の装置のアラームは各装置のステータスQにあるので、それぞれと比較する
                foreach (CStatusQCesClient NowStatusQ in StatusQRelayed)
                if (FlagSelectDbCheck)
                {
                    // Runs once per relayed queue, because the foreach body is this if statement.
                    // It happens only when FlagSelectDbCheck is true. Queued entries not found
                    // among the new events are turned into recovery logs, and new events found in
                    // a queue are flagged so they are not written again.
                    CEventLog.t_Event_Log[] pEventlog = new CEventLog.t_Event_Log[MAX_DB_LOGREAD];
                    int QueuCount = NowStatusQ.QueueCount;
                    int QueuIndex = 0;
                    for (int i = 0; i < QueuCount; i++)
                    {
                        CEventLog.t_Event_Log tEventlog;
                        tEventlog = new CEventLog.t_Event_Log();
                        // A read failure sets RecvCount to 2 in the saved flags and stops reading
                        // this queue.
                        if (NowStatusQ.prReadQeventlog(QueuIndex, ref tEventlog) == false)
                        {
                            _FlagSetNew.RecvCount = 2;
                            break;
                        }
                        bool SameFlag = false;
                        // A queued entry counts as the same event only if code, message and time
                        // all match exactly. A match is marked on every temp entry that equals it,
                        // not just the first.
                        for (int i2 = 0; i2 < recvDataCount; i2++)
                        {
                            // 一致する物はなしにする
                            if ((tEventlog.Code == tCheckEventLogTemp[i2].eventlog.Code) &&
                                (tEventlog.Message == tCheckEventLogTemp[i2].eventlog.Message) &&
                                (tEventlog.LogDateTime == tCheckEventLogTemp[i2].eventlog.LogDateTime))
                            {
                                tCheckEventLogTemp[i2].SameFlag = true;
                                SameFlag = true;
                            }
                        }
                        // 都合の悪い物は封じる
                        if (SameFlag == false)
                        {
                            // No longer reported: the queued alarm is re-added as a recovery
                            // record through prEventlogChengeClear.
                            prEventlogChengeClear(tEventlog);
                            //ちょっとだけウェイト
                            System.Threading.Thread.Sleep(10);
                            pEventlog[i] = tEventlog;
                        }
                        else
                        {
                            // The read index moves on only after a match. After a non-match the
                            // next iteration reads the same index again.
                            QueuIndex++;                        //一致の次からは書き込まない
                        }
                    }
                }

                // Events not found in any queue are new and are written with a fresh ID.
                for (int i = 0; i < recvDataCount; i++)
                {
                    if (tCheckEventLogTemp[i].SameFlag == false)
                    {
                        // Eventlog Write
                        prEventlogBufferWrite(tCheckEventLogTemp[i].eventlog);

                    }
                }

                // Every completed cycle ends with the channel info log and the snapshot of flags
                // and frames used by the next cycle. The early returns for connect NG skip this
                // snapshot.
                prEditEventLogConnectEnd(Board, Channel, "<ChanelInfo>");
                _RecvInfoOld = _RecvInfoNew;
                _FlagSetOld = _FlagSetNew;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prGenerateEventlog[ 099 ]({0})", ex.Message));
            }
        }

        /// <summary>
        /// VR-L1xx対応　重要アラーム解除チェック
        /// 重要またバックグランドチェックは個別にリカバする
        /// </summary>
        /// 
        /// <param name="CheckClearCode">チェックするクリアコードの元:解除側</param>
        /// <param name="CheckAlarmCode">チェックするクリアコードの先:発生側</param>
        private bool prCheckOnAlarmVrL1xx(int CheckClearCode, int CheckAlarmCode)
        {
            // Starts from true and ANDs four pair checks. The result is false if the clear code
            // and alarm code form any one of the pairs with low bytes 17/16, 19/18, 21/20 or
            // 23/22.
            bool CheckableBool = true;

            //新UIの解除条件は前のコード＋ハードの順で計算 L1xx VR-700

            //ブレーカ
            CheckableBool = CheckableBool & prClearCodeCheck(CheckClearCode, CheckAlarmCode, 17, 16);
            //スタックオーバー
            CheckableBool = CheckableBool & prClearCodeCheck(CheckClearCode, CheckAlarmCode, 19, 18);
            //オーバーフロー
            CheckableBool = CheckableBool & prClearCodeCheck(CheckClearCode, CheckAlarmCode, 21, 20);
            //FDDエラー
            CheckableBool = CheckableBool & prClearCodeCheck(CheckClearCode, CheckAlarmCode, 23, 22);



            // Used with "&" on the caller's OK flag, so false removes the earlier alarm and true
            // leaves it as it was.
            return CheckableBool;
        }

        /// <summary>
        /// VR-L1xx対応　重要アラーム解除詳細チェック
        /// </summary>
        /// 
        /// <param name="CheckClearCode">チェックするクリアコードの元:解除側</param>
        /// <param name="CheckAlarmCode">チェックするクリアコードの先:発生側</param>
        /// <param name="ClearCode">クリアコード</param>
        /// <param name="AlarmCode">アラームコード</param>
        private bool prClearCodeCheck(int CheckClearCode, int CheckAlarmCode, int ClearCode, int AlarmCode)
        {

            // The pair matches when both codes agree outside the low byte and top bit, the clear
            // code's low byte equals ClearCode and the alarm code's low byte equals AlarmCode. For
            // example, 0x09AB0011 with 0x09AB0010 and the pair 17/16 gives false.
            if (((CheckClearCode & 0x7fffff00) == (CheckAlarmCode & 0x7fffff00)) &&
                ((CheckClearCode & 0xff) == ClearCode) &&
                ((CheckAlarmCode & 0xff) == AlarmCode))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 録音部接続NG時のsessionStatusチェック
        /// </summary>
        private bool prSessionConnectNG()
        {
            // Advances the session's connect state after a failed cycle. It returns true only on
            // the cycle that switches the session to NoConnect_ConnectRetryWait, which is when the
            // caller writes the NG event. Exceptions are logged and give false.
            try
            {
                switch (frmSessionMain.Instance.stSession[_SessionID].connectStatus)
                {
                    case ConnectStatus.NoConnect_Stay:
                        // The counter is compared before it is incremented. With
                        // _ConnectNewRetryNum 2 the counter goes 0→1 and 1→2, and the third
                        // failure sees 2 ≥ 2, resets it and switches state.
                        if (frmSessionMain.Instance.stSession[_SessionID].iCount.iRetry_Certify >= _ConnectNewRetryNum)
                        {
                            frmSessionMain.Instance.stSession[_SessionID].iCount.iRetry_Certify = 0;
                            frmSessionMain.Instance.stSession[_SessionID].connectStatus = ConnectStatus.NoConnect_ConnectRetryWait;
                            frmSessionMain.Instance.prWatchStatusControl(_SessionID);
                            return true;
                        }
                        else
                        {
                            frmSessionMain.Instance.stSession[_SessionID].iCount.iRetry_Certify++;
                        }
                        break;
                    case ConnectStatus.NoConnect_ConnectTryNew:
                        if (frmSessionMain.Instance.stSession[_SessionID].iCount.iRetry_Certify >= _ConnectNewRetryNum)
                        {
                            frmSessionMain.Instance.stSession[_SessionID].iCount.iRetry_Certify = 0;
                            frmSessionMain.Instance.stSession[_SessionID].connectStatus = ConnectStatus.NoConnect_ConnectRetryWait;
                            frmSessionMain.Instance.prWatchStatusControl(_SessionID);
                            return true;
                        }
                        else
                        {
                            frmSessionMain.Instance.stSession[_SessionID].iCount.iRetry_Certify++;
                        }
                        break;
                    case ConnectStatus.NoConnect_ConnectRetryWait:
                        // Already waiting to retry: only frmSessionMain's status handling is
                        // invoked and no new NG log is written.
                        frmSessionMain.Instance.prWatchStatusControl(_SessionID);
                        break;
                    case ConnectStatus.Connect_Stay:
                        // The first failure after being connected only enters the health retry
                        // state. No counter is incremented and no log is written.
                        frmSessionMain.Instance.stSession[_SessionID].connectStatus = ConnectStatus.Connect_HealthRetryWait;
                        break;
                    case ConnectStatus.Connect_HealthRetryWait:
                        // Here the counter is incremented before the compare. With
                        // _ConnectedErrRetryNum 2, the second and third failures count 1 and 2, so
                        // the third failure after Connect_Stay disconnects the session.
                        frmSessionMain.Instance.stSession[_SessionID].iCount.iRetryWait_Health++;
                        if (frmSessionMain.Instance.stSession[_SessionID].iCount.iRetryWait_Health >= _ConnectedErrRetryNum)
                        {
                            frmSessionMain.Instance.stSession[_SessionID].iCount.iRetryWait_Health = 0;
                            frmSessionMain.Instance.stSession[_SessionID].connectStatus = ConnectStatus.NoConnect_ConnectRetryWait;
                            // セッションの接続ビュー表示
                            frmSessionMain.Instance.prConnectCloseView(_SessionID);
                            return true;
                        }
                        break;
                }
                return false;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSessionConnectNG[ 099 ]({0})", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// 録音部接続したsessionStatusチェック
        /// </summary>
        private bool prSessionConnectOK()
        {
            try
            {
                // Records the sender ID and product header from the certify reply on the session
                // before the state switch. Product-specific code such as prEditEventLogAlarm reads
                // them from there.
                frmSessionMain.Instance.stSession[_SessionID].Sender = _SenderID;
                frmSessionMain.Instance.stSession[_SessionID].ProductHeader = _ProductHeader;
                switch (frmSessionMain.Instance.stSession[_SessionID].connectStatus)
                {
                    // Any not-connected state becomes Connect_Stay and returns true, so the
                    // connect-OK log is written only on this transition.
                    case ConnectStatus.NoConnect_Stay:
                    case ConnectStatus.NoConnect_ConnectTryNew:
                    case ConnectStatus.NoConnect_ConnectRetryWait:
                        frmSessionMain.Instance.stSession[_SessionID].connectStatus = ConnectStatus.Connect_Stay;
                        // セッションの接続ビュー表示
                        frmSessionMain.Instance.prConnectOpenView(_SessionID);
                        return true;
                    case ConnectStatus.Connect_HealthRetryWait:
                        // Recovering from health retries clears that counter without reporting a
                        // new connection.
                        frmSessionMain.Instance.stSession[_SessionID].iCount.iRetryWait_Health = 0;
                        frmSessionMain.Instance.stSession[_SessionID].connectStatus = ConnectStatus.Connect_Stay;
                        break;
                    case ConnectStatus.Connect_Stay:
                        break;
                }
                return false;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prSessionConnectOK[ 099 ]({0})", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Eventlog編集登録
        /// </summary>
        private void prEventlogBufferWrite(CEventLog.t_Event_Log eventlog)
        {
            try
            {
                // The ID is assigned before the host fields so every written event gets a unique
                // per-instance number.
                eventlog.ID = _EventLogIdCount++;
                // 監視サーバのログ(ホスト名あり)は、経由する装置のID・名前のまま渡す
                if (frmSessionMain.Instance.stSession[_SessionID].watchStatus != WatchStatus.CESCL || eventlog.HostName == null)
                {
                    // For sessions that are not CESCL, or for relayed logs without a host name,
                    // the event is stamped with this connection's IP and the session's logger and
                    // group IDs, and the user name is cleared.
                    eventlog.HostName = _RemoteIP;
                    eventlog.ID_Logger = frmSessionMain.Instance.stSession[_SessionID].LoggerID;
                    eventlog.ID_Group = frmSessionMain.Instance.stSession[_SessionID].GroupID;
                    eventlog.UserName = "";
                }
                // frmSessionMain receives the event under this session's index.
                frmSessionMain.Instance.prAddEventLog(_SessionID, eventlog);
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prEventlogBufferWrite[ 099 ]({0})", ex.Message));
            }
        }


        /// <summary>
        /// バッファクリアのログ
        /// </summary>
        private void prEventlogChengeClear(CEventLog.t_Event_Log eventlog)
        {
            try
            {
                // Reuses the stored record with the current time, a Type of 1 and the message
                // wrapped as a recovery. It is added directly, so its ID and host fields stay
                // those of the queued entry.
                eventlog.LogDateTime = System.DateTime.Now;
                eventlog.Notes = string.Format("{0}ログ１件クリア", eventlog.GetLogTypeString());
                eventlog.Message = string.Format("アラーム復旧「{0}」", eventlog.Message);
                eventlog.Type = 1;
                frmSessionMain.Instance.prAddEventLog(_SessionID, eventlog);
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prEventlogChengeClear[ 099 ]({0})", ex.Message));
            }
        }

        /// <summary>
        /// Builds a Type 1 event with fixed code, source and message and writes it through
        /// prEventlogBufferWrite so it gets an ID and host stamp.
        /// </summary>
        private void prEditEventLogConnectOK()
        {
            try
            {
                CEventLog.t_Event_Log eventlog;
                eventlog = new CEventLog.t_Event_Log();
                eventlog.LogDateTime = System.DateTime.Now;
                eventlog.Code = 0x05100000;
                eventlog.Source = "AL900CL";
                eventlog.SubCode = 0x00000000;
                eventlog.Show = 1;
                eventlog.SubType = 2;
                // Type 1 is the value the recovery pass in prGenerateEventlog treats as a
                // recovery.
                eventlog.Type = 1;
                eventlog.Message = string.Format("通話録音装置と接続を確認しました。");
                eventlog.Notes = "";
              
                prEventlogBufferWrite(eventlog);
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prEditEventLogConnectOK[ 099 ]({0})", ex.Message));
            }

        }

        /// <summary>
        /// 接続NG時
        /// </summary>
        private void prEditEventLogConnectNG()
        {
            try
            {
                CEventLog.t_Event_Log eventlog;
                eventlog = new CEventLog.t_Event_Log();
                eventlog.LogDateTime = System.DateTime.Now;
                eventlog.Code = 0x05100000;
                eventlog.Source = "AL900CL";
                eventlog.SubCode = 0x00000000;
                eventlog.Show = 1;
                eventlog.SubType = 2;
                // Same code as the connect-OK event but Type 3.
                eventlog.Type = 3;
                // A non-empty _TcpSocketErrMessage replaces the default text. The Notes field
                // always repeats whichever message was chosen.
                if (_TcpSocketErrMessage == "")
                {
                    eventlog.Message = string.Format("通話録音装置との接続を確認できません。\r\n通話録音装置の起動およびネットワーク接続を確認してください。");
                }
                else
                {
                    eventlog.Message = _TcpSocketErrMessage;
                }
                eventlog.Notes = eventlog.Message;

                prEventlogBufferWrite(eventlog);
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prEditEventLogConnectOK[ 099 ]({0})", ex.Message));
            }
        }

        /// <summary>
        /// VR-320追加用　DB読込エラー時
        /// </summary>
        /// <returns>CEventLog.t_Event_Log</returns>
        private CEventLog.t_Event_Log prEditEventLogDbErr(string note)
        {
            // The event is only built and returned, not written. prGenerateEventlog places it in
            // slot 1 so it goes through the normal comparison and is written only when not already
            // queued.
            CEventLog.t_Event_Log eventlog = new CEventLog.t_Event_Log();
            try
            {
                eventlog.LogDateTime = System.DateTime.Now;
                eventlog.Code = 0x05100006;
                eventlog.Source = "AL900CL";
                eventlog.SubCode = 0x00000000;
                eventlog.Show = 1;
                eventlog.SubType = 2;
                eventlog.Type = 3;
                eventlog.Message = string.Format("データベースアクセスに失敗したため、アラーム情報を取得できません。\r\n通話録音装置のデータベースおよびネットワーク接続を確認してください。");
                // Notes carries the DB error text from prLogReadNpgsql.
                eventlog.Notes = note;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prEditEventLogConnectOK[ 099 ]({0})", ex.Message));
            }
            return eventlog;
        }
        

        /// <summary>
        /// チャンネル情報のログを登録する
        /// </summary>
        private void prEditEventLogConnectEnd(byte[] Board, byte[] Channel, string Notes)
        {
            // Writes a Type 1 event holding the board and channel arrays chosen by
            // prGenerateEventlog. It closes every completed cycle.
            try
            {
                CEventLog.t_Event_Log eventlog;
                eventlog = new CEventLog.t_Event_Log();
                eventlog.LogDateTime = System.DateTime.Now;
                eventlog.Code = 0x05F00002;
                eventlog.Source = "AL900CL";
                eventlog.SubCode = 0x00000000;
                eventlog.Show = 1;
                eventlog.Type = 1;
                eventlog.Board = Board;
                eventlog.Channel = Channel;
                eventlog.Message = "";
                eventlog.Notes = Notes;

                prEventlogBufferWrite(eventlog);
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prEditEventLogConnectEnd[ 099 ]({0})", ex.Message));
            }
        }

        /// <summary>
        /// 受信電文分析領域
        /// </summary>
        private bool prEditEventLogAlarm(Receive_Info recvInfo, ref CEventLog.t_Event_Log eventlog)
        {
            // 固定取得のみ
            int offset = 0;
            
            try
            {
                stHeader header;
                stData textData;
                header = new stHeader();
                textData = new stData();

                // Frames that fail header parsing or have an unknown command give false, and the
                // caller marks the slot as not OK.
                if (CheckReceiveText(recvInfo.bData, ref header, ref textData) == false)
                {
                    return false;
                }

                // 電文チェック
                recvDataFlagSet recvFlagTemp = _FlagSetNew;
                // Alarm flags are set on a copy of _FlagSetNew and committed only after the whole
                // frame has parsed. A frame that throws part way leaves the flags unchanged.
                switch (header.Command)
                {
                    case COMMAND_SYSTEM_ALARM: // System
                        recvFlagTemp.AlarmSystemOn = true;
                        eventlog.SubType = 1;
                        eventlog.Show = 1;
                        break;
                    case COMMAND_BACKUP_ALARM: // Backup
                        recvFlagTemp.AlarmBackupOn = true;
                        eventlog.SubType = 0;
                        eventlog.Show = 1;
                        break;
                    case COMMAND_RECORD_ALARM: // Record
                        recvFlagTemp.AlarmRecordOn = true;
                        eventlog.SubType = 0;
                        eventlog.Show = 0;
                        break;
                    // Certify, health and alarm-clear frames are not events here.
                    default: // Other
                        return false;
                }

                byte[] bData;
                // Payload layout follows the DATASIZE_* constants: five 4-byte fields (20), a
                // 16-byte date, then for some commands a 128-byte channel block, 256-byte message
                // and 256-byte notes. System: 20+16+128+256+256 = 676. Backup, which has no
                // channel block: 20+16+256 = 292. Record, which has no message: 20+16+128 = 164.
                bData = textData.bAlarmData;
                // The first 4-byte field is skipped. The second becomes SubCode.
                fc4byteToInt(bData, ref offset);
                eventlog.SubCode = fc4byteToInt(bData, ref offset);                         //secsor no
                fc4byteToInt(bData, ref offset);
                // SubCode as eight uppercase hex digits, which the code-conversion methods read
                // character by character.
                string StrCode = eventlog.SubCode.ToString("X8");              
                // The fourth 4-byte field is formatted as at least four decimal digits; the third
                // is skipped just before it.
                string Str400Code = string.Format("{0:D4}",fc4byteToInt(bData, ref offset));

                // The fifth field is cast to Int16 and mapped to the event Type. A recovery maps
                // to 1, which drives the recovery pass and the "00" code suffix.
                eventlog.Type = fcEventlogType((System.Int16)fc4byteToInt(bData, ref offset), header.Command);
                if (_ProductHeader.IndexOf(HEADER_KEY_VRL1) == 0)
                {
                    eventlog.Code = fcVrEventlogL1xxto700(StrCode);
                }
                else
                {
                    eventlog.Code = fcVR700Eventlog(Str400Code, StrCode, eventlog.Type);
                }

                // For HEADER_KEY_VR600 products this result replaces the code computed just above.
                if (_ProductHeader.IndexOf(HEADER_KEY_VR600) == 0)
                {
                    eventlog.Code = fcVrEventlog600to700(Str400Code, StrCode, eventlog.Type);
                }

                // The date is eight little-endian 2-byte fields. Day of week is read and
                // discarded.
                int year = fc2byteToInt(bData, ref offset);
                int month = fc2byteToInt(bData, ref offset);
                fc2byteToInt(bData, ref offset); //day of week
                int day = fc2byteToInt(bData, ref offset);
                int hour = fc2byteToInt(bData, ref offset);
                int minute = fc2byteToInt(bData, ref offset);
                int second = fc2byteToInt(bData, ref offset);
                int nanosec = fc2byteToInt(bData, ref offset);
                // The last field is passed as milliseconds. A value above 999 or an impossible
                // date makes the constructor throw, which is caught and rejects the frame.
                System.DateTime dt = new DateTime(year, month, day, hour, minute, second, nanosec);

                eventlog.LogDateTime = dt;

                // The 128-byte channel block is read only for system and record alarms and not for
                // HEADER_KEY_VR600 products. Otherwise the offset does not move past it.
                if ((header.Command != COMMAND_BACKUP_ALARM) && (_ProductHeader.IndexOf(HEADER_KEY_VR600) != 0))
                {
                    fc128byteToChanelInfo(bData, ref eventlog.Channel, ref eventlog.Board, ref offset);
                }

                eventlog.Message = "";
                if (header.Command != COMMAND_RECORD_ALARM)
                {
                    if (eventlog.SubCode != 0)
                    {
                        // The message is cut at the first zero byte but the offset still moves a
                        // full 256 bytes, so the notes field stays aligned. Str400Code is a
                        // string, so the X8 format leaves its decimal digits as they are.
                        eventlog.Message = string.Format("{0} (No.{1:X8}-{2:X8})", System.Text.Encoding.Default.GetString(fcGetSubBytes(bData, ref offset, DATASIZE_MESSAGE, true)), Str400Code, eventlog.SubCode);
                    }
                    else
                    {
                   
                        eventlog.Message = string.Format("{0} (No.{1:X8})", System.Text.Encoding.Default.GetString(fcGetSubBytes(bData, ref offset, DATASIZE_MESSAGE, true)), Str400Code);
                     
                    }
                }
                eventlog.Notes = "";
                if (header.Command == COMMAND_SYSTEM_ALARM)
                {
                    // Only system alarms carry the 256-byte notes field.
                    eventlog.Notes = System.Text.Encoding.Default.GetString(fcGetSubBytes(bData, ref offset, DATASIZE_NOTES, true));
                }

                eventlog.Source = frmSessionMain.Instance.stSession[_SessionID].ProductHeader;

                // サーバー送信前　最終処理
                _FlagSetNew = recvFlagTemp;
                // Counts alarm frames parsed successfully in this cycle.
                _FlagSetNew.RecvAlarmCount ++;
                
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prEditEventLogAlarm[ 099 ] ({0})", ex.Message));
                return false;
            }
            return true;
        }


        /// <summary>
        /// VR海動用
        /// </summary>
        private int fcVR700Eventlog(string str400Code, string strSubCode, System.Int16 logtype)
        {
            // Builds an eight-digit hex code that always starts with "09" from the decimal code
            // string and SubCode's hex string. Codes equal to "1017", or starting with '0'
            // followed by a non-zero digit, use the arithmetic branch; all others use a plain
            // digit copy.
            string Message = "";

            // レコーダの録音開始終了
            if ((str400Code == "1017")||
                ((str400Code[0] == '0') && (str400Code[1] != '0')))
            {
                //16進数4桁［末尾4桁］/10進数3桁［先頭2桁］*2
                int intp;
                int intqs;
                int intqf;

                // Characters 1 to 5 of the SubCode string become digits by subtracting '0'.
                // Characters 6 and 7 are copied unchanged into the result.
                int intq1 = strSubCode[1] - '0';
                int intq2 = strSubCode[2] - '0';
                int intq3 = strSubCode[3] - '0';
                int intq4 = strSubCode[4] - '0';
                int intq5 = strSubCode[5] - '0';

                // For q1 below 3: qs = q1×35 and qf = q2×16. Otherwise qs = q1×15+60 and qf is 0
                // when q2 is 0, else q2×3+6. For example, q1=4, q2=2, q3=1 gives 120+12+1 = 133,
                // written as "85".
                if (intq1 < 3)
                {                                                                                       
                    intqs = intq1 * 35;
                    intqf = intq2 * 16;
                }
                else
                {
                    intqs = (intq1 * 15) + 60;
                    if (intq2 == 0)
                    {
                        intqf = 0;
                    }
                    else
                    {
                        intqf = (intq2 * 3) + 6;
                    }
                }

                // p is written as two hex digits. Only the first character of r's hex text is used
                // below.
                intp = intqf + intqs + intq3;
                string strP = intp.ToString("X2");
                
                int intr = (intq4 * 10) + intq5;
                string strR = intr.ToString("X1");

                // Example: str400Code "0123" and SubCode "001205AB" give q1=0, q2=1, q3=2, q4=0,
                // q5=5, so p = 16+0+2 = 18 ("12") and r = 5. The result is "090125AB", that is
                // 0x090125AB.
                Message = string.Format("09{0}{1}{2}{3}{4}{5}",
                    str400Code[0], strP[0], strP[1], strR[0], strSubCode[6], strSubCode[7]);
                return System.Convert.ToInt32(Message, 16);
            }

            // Recoveries (Type 1) end in "00". For example, "2045" with SubCode "00ABC123" gives
            // 0x092ABC00 for a recovery and 0x092ABC45 otherwise, and the recovery rule in
            // prGenerateEventlog pairs the two by masking the low byte.
            if (logtype == 1)
            {
                Message = string.Format("09{0}{1}{2}{3}00",
                        str400Code[0], strSubCode[1], strSubCode[2], strSubCode[3]);
            }
            else
            {
                Message = string.Format("09{0}{1}{2}{3}{4}{5}",
                        str400Code[0], strSubCode[1], strSubCode[2], strSubCode[3], str400Code[2], str400Code[3]);
            }
            return System.Convert.ToInt32(Message, 16);
        }

        /// <summary>
        /// Same layout as the plain branch of fcVR700Eventlog but without the arithmetic case. The
        /// first code digit, SubCode characters 1–3, then "00" for recoveries or code digits 2–3
        /// otherwise.
        /// </summary>
        private int fcVrEventlog600to700(string str600Code, string strSubCode, System.Int16 logtype)
        {
            string Message = "";

            if (logtype == 1)
            {
                Message = string.Format("09{0}{1}{2}{3}00",
                        str600Code[0], strSubCode[1], strSubCode[2], strSubCode[3]);
            }
            else
            {
                Message = string.Format("09{0}{1}{2}{3}{4}{5}",
                        str600Code[0], strSubCode[1], strSubCode[2], strSubCode[3], str600Code[2], str600Code[3]);
            }
            return System.Convert.ToInt32(Message, 16);
        }

        /// <summary>
        /// VR海動用:VR-L1xx
        /// </summary>
        private int fcVrEventlogL1xxto700(string strSubCode)
        {
            // Keeps SubCode characters 2–7 after the "09" prefix and drops the first two. For
            // example, "0012ABCD" gives 0x0912ABCD.
            string Message = "";
            
            //Vr-L1xx　先頭は9に固定　上位2バイトは2バイト目に
            Message = string.Format("09{0}{1}{2}{3}{4}{5}",
                    strSubCode[2], strSubCode[3], strSubCode[4], strSubCode[5], strSubCode[6], strSubCode[7]);
            return System.Convert.ToInt32(Message, 16);
        }

        /// <summary>
        /// VR海動用
        /// </summary>
        private int fc4byteToInt(byte[] bb, ref int offset)
        {
            // Reads four bytes as little-endian. Bytes 78 56 34 12 become "12345678", that is
            // 0x12345678. If the top bit is set, Convert.ToInt32 returns the negative
            // two's-complement value, and the offset always advances by 4.
            string src = String.Format("{0:X2}{1:X2}{2:X2}{3:X2}",
                     bb[offset + 3], bb[offset + 2], bb[offset + 1], bb[offset]);
            offset += 4;
            return System.Convert.ToInt32(src, 16);
        }

        /// <summary>
        /// VR海動用
        /// </summary>
        private int fc2byteToInt(byte[] bb, ref int offset)
        {
            // Reads two bytes as little-endian, so bytes 01 02 give 0x0201 = 513. The result is
            // always 0–65535 and the offset advances by 2.
            string src = String.Format("{0:X2}{1:X2}",
                     bb[offset + 1], bb[offset]);
            offset += 2;
            return System.Convert.ToInt32(src, 16);
        }

        /// <summary>
        /// VR海動用
        /// </summary>
        private System.Int16 fcEventlogType(System.Int16 vr400type, string Command)
        {
            // System and record alarms map 0→1 (recovery), 1→2, 2→3 and 3→0. Any other value falls
            // out of the inner switch and gives 0, and backup alarms are always 2.
            switch (Command)
            {
                case COMMAND_SYSTEM_ALARM:        //System
                case COMMAND_RECORD_ALARM:    //Record
                    switch (vr400type)
                    {
                        //VR-700 ( 1-レベルA, 2-レベルB, 3-レベルC, 0-その他)
                        case 0:         //正常にもどったとき
                            return 1;
                        case 1:         //レベルA
                            return 2;
                        case 2:         //レベルB
                            return 3;
                        case 3:         //レベルC
                            return 0;
                    }
                    break;
                case COMMAND_BACKUP_ALARM:    //Backup
                    return 2;
                default:
                    return 0;
            }
            return 0;
        }

        /// <summary>
        /// VR海動用
        /// </summary>
        private byte fcEventlogChannel(byte vr400channel)
        {
            // Maps 0→0, 1→1, 2→3 and 3→2, which swaps 2 and 3. Any other value becomes 0.
            switch (vr400channel)
            {
                //VR-700 ( 1-レベルA, 2-レベルB, 3-レベルC, 0-その他)
                case 0:         //正常にもどったとき
                    return 0;
                case 1:         //レベルA
                    return 1;
                case 2:         //レベルB
                    return 3;
                case 3:         //レベルC
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// VR海動用
        /// </summary>
        private void fc128byteToChanelInfo(byte[] ch400, ref byte[] chanel, ref byte[] board, ref int offset)
        {
            // Both work arrays have 96 entries but only the first 64 are filled, and the unfilled
            // rest stays zero.
            byte[] chTemp = new byte[96];
            byte[] brdTemp = new byte[96];
            try
            {
                // Reads 64 byte pairs, which is 128 bytes and matches DATASIZE_CHANNEL. The first
                // byte of each pair is mapped by fcEventlogChannel; the second is kept raw only to
                // work out which boards are present.
                for (int i = 0; i < 64; i++)
                {
                    brdTemp[i] = fcEventlogChannel(ch400[offset++]);
                    chTemp[i] = ch400[offset++];
                }

                //DataBase Connect専用にする//
                byte[] tboard = new byte[12];
                // The board table always has 12 entries, all zero unless the product header
                // matches one of the cases below.
                for (int i = 0; i < tboard.Length; i++)
                {
                    tboard[i] = 0;
                }
                // The match is against the full 10-character product header, so the literals
                // include trailing spaces and a header that differs only in padding uses the
                // default.
                switch (_ProductHeader)
                {
                    case "VR-464    ":
                        // Eight groups of eight channels: a board is marked 3 when the first raw
                        // byte of its group is non-zero. The next two cases do the same with
                        // groups of 24 (two boards, marked 1) and groups of 4 (eight boards,
                        // marked 2).
                        for (int i = 0; i < 8; i++)
                        {
                            if (chTemp[8 * i] != 0)
                            {
                                tboard[i] = 3;
                            }
                        }
                        break;
                    case "VR-448PRI ":
                        for (int i = 0; i < 2; i++)
                        {
                            if (chTemp[24 * i] != 0)
                            {
                                tboard[i] = 1;
                            }
                        }
                        break;
                    case "VR-432BRI ":
                        for (int i = 0; i < 8; i++)
                        {
                            if (chTemp[4 * i] != 0)
                            {
                                tboard[i] = 2;
                            }
                        }
                        break;
                    case "VR-408    ":
                    case "VR-508A   ":
                        tboard[0] = 3;
                        break;
                    case "VR-508H   ":
                        tboard[0] = 4;
                        break;
                    case "VR-508BRI ":
                        tboard[0] = 2;
                        break;
                    default:
                        break;
                }

                // The mapped first bytes become the event's Channel array. If anything above
                // throws, neither ref array is replaced.
                chanel = brdTemp;
                board = tboard;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prEditEventLogAlarm[ 099 ] ({0})",ex.Message));
            }

        }

        /// <summary>
        /// 認証応答チェック
        /// </summary>
        /// <param name="bData">Byte型配列受信データ列</param>
        /// <returns>true:OK/false:NG</returns>
        private bool prCheckCertify(byte[] bData)
        {
            // Validates slot 0 as the certify reply and records the recorder's identity and DB
            // state for the rest of the cycle. Returns false for a parse failure, another command
            // or a rejected result code.
            try
            {
                stHeader header;
                stData textData;
                header = new stHeader();
                textData = new stData();

                if (CheckReceiveText(bData, ref header, ref textData) == false)
                {
                    return false;
                }

                // 6200以外はNG
                if (header.Command != COMMAND_CERTIFY_ANS)
                {
                    return false;
                }

                // Stored before the result code is checked, so even a rejected reply updates
                // _SenderID and _ProductHeader.
                _SenderID = textData.Sender;
                _ProductHeader = textData.ProductHeader;

                // NGはNG
                if (textData.ResultReply.ToCharArray()[0] == RESULT_REPLY_NG.ToCharArray()[0])
                {
                    // Any reply whose first character is '9', such as 9000 or 9999, is rejected.
                    return false;
                }

                // HEADER_KEY_VRL1 products accept only an exact "0000". Other products, apart from
                // the HEADER_KEY_VR700 family handled next, accept any reply not starting with
                // '9'.
                if (textData.ProductHeader.IndexOf(HEADER_KEY_VRL1) == 0)
                {
                    //VR-L1XX だけ0000以外はNG
                    if (textData.ResultReply != RESULT_REPLY_OK)
                    {
                        return false;
                    }
                }
                else if (textData.ProductHeader.IndexOf(HEADER_KEY_VR700) == 0 || textData.ProductHeader.IndexOf(HEADER_KEY_VR800) == 0 || textData.ProductHeader.IndexOf(HEADER_KEY_VR900) == 0 || textData.ProductHeader.IndexOf(HEADER_KEY_VRMP100) == 0 || textData.ProductHeader.IndexOf(HEADER_KEY_VRFTF10) == 0)
                {
                    //認証OKの時でVR-700シリーズはアラーム有り無しが分かる。完全なOKと認識して良い。
                    _DbAlarmOn = (textData.ResultReply.ToCharArray()[0] == RESULT_REPLY_OK_ALARM_ON.ToCharArray()[0]);
                    // Example: with 5 stored on the session, a reply of 5 leaves _DbSeqChenge
                    // false; a reply of 6 sets it and stores 6. A reply of 0 always sets it.
                    _DbSequence = textData.nDbSequence;
                    if (frmSessionMain.Instance.stSession[_SessionID].DbSequence != _DbSequence || _DbSequence == 0)
                    {
                        //Sessionのシーケンスと異なる⇒異動有・0の場合はDbConectOKへ初期化状態、DbSequece初期化
                        // データベースアクセス異常もこの状態
                        _DbSeqChenge = true;
                        frmSessionMain.Instance.stSession[_SessionID].DbSequence = _DbSequence;
                    }
                    else
                    {
                        //前回と同じシーケンス
                        _DbSeqChenge = false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("prCheckCertify[ 099 ]({0})", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// 受信データを解析する
        /// </summary>
        private bool CheckReceiveText(byte[] bData, ref stHeader header, ref stData data)
        {
            // Decodes the frame header and the command-specific fields into the two ref structs.
            // Any parse or range exception is logged and gives false.
            try
            {
                // The whole frame is decoded with Encoding.Default so text fields can be cut by
                // character offset, while alarm payloads are cut from the raw bytes.
                string recvText = System.Text.Encoding.Default.GetString(bData);
                int offset = 0;
                // Requires 27 bytes, the full TEXTLEN_HEADER, although only the first 24 are
                // consumed below.
                if (bData.Length < TEXTLEN_HEADER)
                {
                    return false;
                }

                // A non-numeric length prefix makes Int32.Parse throw, which is caught and gives
                // false.
                header.Length = System.Int32.Parse(fcGetSubstring(recvText, ref offset, TEXTLEN_LENGTH));
                header.Destination = fcGetSubstring(recvText, ref offset, TEXTLEN_DESTINATION);
                // The field width is TEXTLEN_DESTINATION, which equals TEXTLEN_SENDER (7). Length,
                // destination, sender and command occupy bytes 0–5, 6–12, 13–19 and 20–23, and the
                // body starts at 24.
                header.Sender = fcGetSubstring(recvText, ref offset, TEXTLEN_DESTINATION);
                header.Command = fcGetSubstring(recvText, ref offset, TEXTLEN_COMMAND);
                
                // Only frames whose sender field is SERVER_ID are accepted.
                if (header.Sender != SERVER_ID)
                {
                    return false;
                }

                switch (header.Command)
                {
                    case COMMAND_CERTIFY_ANS:
                        data.ResultReply = fcGetSubstring(recvText, ref offset, TEXTLEN_RESULT_REPLY);
                        data.Sender = fcGetSubstring(recvText, ref offset, TEXTLEN_SENDER);
                        data.ProductHeader = fcGetSubstring(recvText, ref offset, TEXTLEN_PRODUCT_HEADER);
                        if ((data.ProductHeader.IndexOf(HEADER_KEY_VR700) == 0) ||
                            (data.ProductHeader.IndexOf(HEADER_KEY_VR800) == 0) ||
                            (data.ProductHeader.IndexOf(HEADER_KEY_VR900) == 0) ||
                            (data.ProductHeader.IndexOf(HEADER_KEY_VRMP100) == 0) ||
                            (data.ProductHeader.IndexOf(HEADER_KEY_VRFTF10) == 0))
                        {
                            // The two characters after the product header are the DB sequence,
                            // parsed as decimal without advancing the offset.
                            data.nDbSequence = int.Parse(recvText.Substring(offset, 2));
                        }
                        break;
                    case COMMAND_HEALTH_ANS:
                        data.ResultReply = fcGetSubstring(recvText, ref offset, TEXTLEN_RESULT_REPLY);
                        break;
                    case COMMAND_SYSTEM_ALARM:
                        // The payload is taken from byte offset 24 without zero cutting. A frame
                        // shorter than 676 bytes after the header yields a shorter array, and
                        // reading past its end in prEditEventLogAlarm throws and rejects the
                        // frame.
                        data.bAlarmData = fcGetSubBytes(bData, ref offset, TEXTLEN_ALARM_SYSTEM, false);
                        break;
                    case COMMAND_BACKUP_ALARM:
                        data.bAlarmData = fcGetSubBytes(bData, ref offset, TEXTLEN_ALARM_BACKUP, false);
                        break;
                    case COMMAND_RECORD_ALARM:
                        data.bAlarmData = fcGetSubBytes(bData, ref offset, TEXTLEN_ALARM_RECORD, false);
                        break;
                    case COMMAND_ALARM_CLEAR:
                        data.AlarmKind = fcGetSubstring(recvText, ref offset, TEXTLEN_ALARM_KIND);
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("CheckReceiveText[ 099 ] ({0})", ex.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 受信文字列からデータ解析用文字列を切り出す
        /// </summary>
        /// <param name="data">string:文字列取得用バッファデータ</param>
        /// <param name="offset">int:文字列データ格納開始レジストリ番号</param>
        /// <param name="len">int:要求データレジストリ数</param>
        /// <returns>string:受信しているバイナリデータから変換された文字列</returns>
        private string fcGetSubstring(string data, ref int offset, int len)
        {
            // Throws ArgumentOutOfRangeException when the string is too short. Every caller sits
            // inside a try that turns this into a rejected frame.
            string str = data.Substring(offset, len);
            offset += len;
            return str;
        }

        /// <summary>
        /// 受信データからデータ解析用バイト列を切り出す
        /// </summary>
        /// <param name="bData">byte[]:文字列取得用バッファデータ</param>
        /// <param name="offset">int:文字列データ格納開始レジストリ番号</param>
        /// <param name="len">int:要求データレジストリ数</param>
        /// <param name="zeroCut">bool:データ長ゼロ切り対応有無</param>
        /// <returns>byte[]:アラームデータ文字情報</returns>
        private byte[] fcGetSubBytes(byte[] bData, ref int offset, int len, bool zeroCut)
        {
            // rlen is the requested length limited to what remains. For example, a 256-byte field
            // with 300 bytes left gives 256, and with 100 left gives 100.
            int rlen = (len < (bData.Length - offset)) ? len : (bData.Length - offset);

            int retByte = rlen;

            // The search for a terminating zero starts at index 1, so a zero in the first byte is
            // kept as a one-byte result.
            if (zeroCut == true)
            {
                int szByte = rlen;
                //現在データが突っ込まれている最新の配列数
                for (int i = 1; i < rlen; i++)
                {
                    if(bData[offset + i] == 0)
                    {
                        szByte = i;
                        break;
                    }
                }
                retByte = szByte; 
            }

            byte[] rData = new byte[retByte];
            for (int i = 0; i < retByte; i++)
            {
                rData[i] = bData[offset + i];
            }
            // The offset advances by the full rlen even when the result was cut short, which keeps
            // following fields aligned. For example, a zero at index 5 of a 256-byte field returns
            // 5 bytes and still moves the offset 256.
            offset += rlen;
            return rData;
        }

        /// <summary>
        /// Tests that the recorder's PostgreSQL database can be opened. The event class is chosen
        /// from the product header prefix: HEADER_KEY_VR800, HEADER_KEY_VR900, HEADER_KEY_VRMP100,
        /// otherwise VR700. True means Connect returned 0 and the connection was closed.
        /// </summary>
        private bool prConnectNpgsql()
        {
            CEventLogNpgsql evnw;
            if (_ProductHeader.IndexOf(HEADER_KEY_VR800) == 0)
            {
                evnw = new CEventLogNpgsql(DeviceType.VR800);
            }
            else if (_ProductHeader.IndexOf(HEADER_KEY_VR900) == 0)
            {
                evnw = new CEventLogNpgsql(DeviceType.VR900);
            }
            // MPシリーズ
            else if (_ProductHeader.IndexOf(HEADER_KEY_VRMP100) == 0)
            {
                evnw = new CEventLogNpgsql(DeviceType.MP100SV);
            }
            else
            {
                evnw = new CEventLogNpgsql(DeviceType.VR700);
            }
            // Connects to the same host as the TCP session on CPostgreSQL.CONN_INFO_PORT.
            CPostgreSQL evDB = new CPostgreSQL(_RemoteIP, CPostgreSQL.CONN_INFO_PORT);
            evnw.SearchLimitNum = MAX_DB_LOGREAD;

            try
            {
                if (evnw.Connect(ref evDB) != 0)
                {
                    return false;
                }
                evDB.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// このセッションのステータスQと、監視サーバ(CESCL)なら経由する装置(CesThrough)のステータスQ
        /// </summary>
        private List<CStatusQCesClient> prStatusQRelayed()
        {
            // The session's own queue is always first. For a CESCL session, the queues of every
            // CesThrough session that has one are added, so relayed alarms are compared against
            // the device they came through.
            List<CStatusQCesClient> list = new List<CStatusQCesClient>();
            list.Add(_NowStatusQ);
            if (frmSessionMain.Instance.stSession[_SessionID].watchStatus != WatchStatus.CESCL)
            {
                return list;
            }
            for (int session = 0; session < frmSessionMain.Instance._SessionListViewCount; session++)
            {
                if (frmSessionMain.Instance.stSession[session].watchStatus == WatchStatus.CesThrough && frmSessionMain.Instance.tStatusQ[session] != null)
                {
                    list.Add(frmSessionMain.Instance.tStatusQ[session]);
                }
            }
            return list;
        }

        /// <summary>
        /// Reads the recorder's event table with the class chosen by product header, which here
        /// also covers HEADER_KEY_VRFTF10. Rows are stored as OK candidates, and LogMsg returns
        /// either a summary with the row count or the error text.
        /// </summary>
        private bool prLogReadNpgsql(ref CheckEventLog[] tCheckEventLogTemp, ref string LogMsg)
        {
            CEventLogNpgsql evnw;
            if (_ProductHeader.IndexOf(HEADER_KEY_VR800) == 0)
            {
                evnw = new CEventLogNpgsql(DeviceType.VR800);
            }
            else if (_ProductHeader.IndexOf(HEADER_KEY_VR900) == 0)
            {
                evnw = new CEventLogNpgsql(DeviceType.VR900);
            }
            // MPシリーズ
            else if (_ProductHeader.IndexOf(HEADER_KEY_VRMP100) == 0)
            {
                evnw = new CEventLogNpgsql(DeviceType.MP100SV);
            }
            // VR-FTF10
            else if (_ProductHeader.IndexOf(HEADER_KEY_VRFTF10) == 0)
            {
                evnw = new CEventLogNpgsql(DeviceType.FTF10);
            }
            else
            {
                evnw = new CEventLogNpgsql(DeviceType.VR700);
            }
            CPostgreSQL evDB = new CPostgreSQL(_RemoteIP, CPostgreSQL.CONN_INFO_PORT);
            evnw.SearchLimitNum = MAX_DB_LOGREAD;

            try
            {
                //専用クラスで読み込む
                if (evnw.Read(ref evDB) == 0)
                {
                    // Copying is bounded by both the row count and the candidate array length.
                    for (int i = 0; i < System.Math.Min(evnw.Row.Length, tCheckEventLogTemp.Length); i++)
                    {
                        // コネクション エラーはデータベースアクセス異常として処理するが続行によりNG
                        if (i < evnw.Row.Length)
                        {
                            // Rows start at slot 1 because slot 0 stands for the certify reply.
                            // Each row adds one to RecvCount, so the later loops in
                            // prGenerateEventlog include it.
                            tCheckEventLogTemp[i + 1].eventlog = evnw.Row[i];
                            tCheckEventLogTemp[i + 1].OK = true;
                            _FlagSetNew.RecvCount++;
                        }
                    }
                }
                else
                {
                    // A non-zero Read result returns the library's error message, and the caller
                    // turns it into the DB-error event.
                    LogMsg = evnw.ErrorMessage;
                    return false;
                }
                evDB.Close();
            }
            catch (Exception ex)
            {
                LogMsg = string.Format("DB検索失敗({0})", ex.Message);
                return false;
            }
            LogMsg = string.Format("DB検索終了({0}:{1}件)", frmSessionMain.Instance.stSession[_SessionID].VRName, evnw.Row.Length);
            return true;
        }

        /// <summary>
        /// VR-700DB検索判定
        /// </summary>
        /// <param name="ViewAlarmOn">画面でアラーム有表示中</param>
        /// <returns></returns>
        private SelectDbCheckVr700 fcSelectDbCheckVr700(bool ViewAlarmOn)
        {
            // Decides how the HEADER_KEY_VR700 family is handled this cycle. After a DB failure it
            // always reads. With a changed sequence it reads when the recorder reports alarms and
            // only tests the connection when it doesn't. With an unchanged sequence it reads when
            // shown alarms are absent but the recorder reports some, and tests when alarms are
            // shown but the recorder reports none. Otherwise it returns NoChange.
            SelectDbCheckVr700 Ret = SelectDbCheckVr700.NoChange;

            // 前回DB接続NGの場合はDB検索
            if (_DbConnectErrorCount >= MAX_DB_CONNECT_RETRY_COUNT)
            {
                return SelectDbCheckVr700.DbConnect;
            }

            if (_DbSeqChenge)
            {
                //VR-700/600VOIP　データベースシーケンス変更有
                if (_DbAlarmOn)
                {
                    //VR-700/600VOIP　データベースに接続してログ格納
                    Ret = SelectDbCheckVr700.DbConnect;
                }
                else
                {
                    //VR-700/600VOIP　通信確認のみでイベント情報なし
                    Ret = SelectDbCheckVr700.NoAlarm;
                }
            }
            else
            {
                //DBでアラーム有入れ替わり確認
                //画面表示アラーム有　無　の逆ならDB接続
                if (ViewAlarmOn == false && _DbAlarmOn)
                {
                    // 接続してDB検索
                    Ret = SelectDbCheckVr700.DbConnect;
                }
                if (ViewAlarmOn && (_DbAlarmOn == false))
                {
                    // メモリにアラームありからDBはアラーム無しへの変化
                    Ret = SelectDbCheckVr700.NoAlarm;
                }
            }

            return Ret;
        }

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="Direction"></param>
        /// <param name="IPAddr"></param>
        /// <param name="Port"></param>
        /// <param name="Message"></param>
        private void LogOut(LogDirection Direction, System.Net.IPAddress IPAddr, int Port, string Message)
        {
            // Formats one trace line: a direction tag, two spaces, the port padded to width 5, a
            // space and the message, logged under the given IP.
            try
            {
                System.Text.StringBuilder SB = new StringBuilder();
                switch (Direction)
                {
                    case LogDirection.Send:
                        SB.Append("送信⇒");
                        break;
                    case LogDirection.Receive:
                        SB.Append("←受信");
                        break;
                    case LogDirection.Error:
                        SB.Append("エラー");
                        break;
                    default:
                        SB.Append("　　　");
                        break;
                }
                SB.Append(" ");
                SB.Append(" ");
                // Callers pass 0 for database entries, which prints five spaces instead of a port
                // so the columns still line up.
                if (Port == 0)
                {
                    SB.Append("".PadLeft(5));
                }
                else
                {
                    SB.Append(Port.ToString().PadRight(5));
                }
                SB.Append(" ");
                SB.Append(Message);

                Program.WriteDebugLogForce(LogWriteTo.TRC, CLASS_NAME, IPAddr.ToString(), SB.ToString());
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", string.Format("LogOut[ 099 ]({0})",ex.Message));
            }
            
        }

        #region " 構造体 "

        /// <summary>
        /// A value type: assigning _FlagSetNew to _FlagSetOld or to a local copies every field,
        /// which is how prEditEventLogAlarm stages changes and how cycles are snapshotted.
        /// </summary>
        public struct recvDataFlagSet
        {
            public int RecvCount;
            public int RecvAlarmCount;
            public bool TcpConnectOK;
            public bool AlarmSystemOn;
            public bool AlarmBackupOn;
            public bool AlarmRecordOn;
        }

        /// <summary>
        /// OK marks a candidate still eligible to be written after the recovery pass. SameFlag
        /// marks one already present in a status queue.
        /// </summary>
        public struct CheckEventLog
        {
            public CEventLog.t_Event_Log eventlog;
            public bool OK;
            public bool SameFlag;
        }

        public enum ReceiveInfoFlag
        {
            /// <summary>Wait:待ち</summary>
            Wait,
            /// <summary>受信有</summary>
            Received,
            /// <summary>Error:エラー</summary>
            Error = 99
        }

        /// <summary>
        /// Selects the tag LogOut prints before each trace line.
        /// </summary>
        private enum LogDirection
        {
            Send = 0,
            Receive,
            Error,
            Other
        }

        /// <summary>
        /// Result of fcSelectDbCheckVr700: read events from the database, only test the connection
        /// (dropping shown alarms), or leave the shown state unchanged.
        /// </summary>
        private enum SelectDbCheckVr700
        {
            DbConnect,
            NoAlarm,
            NoChange
        }

        /// <summary>
        /// 受信データ構造体
        /// </summary>
        public struct Receive_Info
        {
            /// <summary>
            /// 受信バッファ　文字列データサイズではない。暫定で1kｘ128に吐き出された数
            /// </summary>
            public byte[] bData;
        }

        /// <summary>
        /// 共通
        /// </summary>
        private struct stHeader
        {
            /// <summary>
            /// Length is the parsed six-digit total frame length. Destination and Sender are the
            /// 7-character IDs, and Command is the 4-character code that selects the body layout.
            /// </summary>
            public int Length;
            public string Destination;
            public string Sender;
            public string Command;
        }

        private struct stData
        {
            /// <summary>
            /// Only the fields for the received command are filled: certify replies set
            /// ResultReply, Sender, ProductHeader and sometimes nDbSequence; alarm frames set
            /// bAlarmData; alarm-clear frames set AlarmKind.
            /// </summary>
            public string ResultReply;
            public string Sender;
            public string ProductHeader;
            public byte[] bAlarmData;
            public string AlarmKind;
            /// <summary>
            /// Filled only for the HEADER_KEY_VR700 family of product headers; otherwise it keeps
            /// its default of 0.
            /// </summary>
            public int nDbSequence;
        }

        #endregion
    }

}
