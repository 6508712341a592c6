/*
 * Speaks SMTP and POP3 directly over a TcpClient to send plain-text mail encoded as ISO-2022-JP.
 * The caller constructs it with the SMTP server and port and may run PopBeforeSmtp first. It then
 * opens a session with SmtpOpenEhlo or SmtpOpenHelo, optionally authenticates with AuthLogin,
 * AuthPlain or AuthCramMD5, sends MAIL and RCPT through SmtpEnvelope, sends the message and QUIT
 * through SmtpData, and finishes with Close. Every exchange goes through SendAndReceive, which
 * writes one command, reads one reply (possibly multi-line) into _ResponseMsg and reports success
 * when the expected code appears in it. All steps share one set of socket, stream, reader and
 * writer fields, so only one connection can be live at a time.
 */
using System;
using System.Drawing.Imaging;
using System.Data;
using System.IO;
using System.Net.Sockets;
using System.Net.Mail;
using System.Text;
using System.Security.Cryptography;

namespace VR_AL700CL
{
    /// <summary>
    /// Each public step returns false on an unexpected reply code and throws a plain Exception on
    /// connection, I/O or timeout failure, so callers must handle both outcomes.
    /// </summary>
    public class CSmtp
    {
        /// <summary>
        /// The reader, the writer, the Subject and Base64 conversions and the body conversion all
        /// use this one encoding; ASCII commands pass through it unchanged.
        /// </summary>
        private const string ENCODING_NAME = "iso-2022-jp";   // エンコード文字・・・iso-2022-jp
        private const string CRLF = "\r\n";                   // 改行

        /// <summary>
        /// How many seconds Receive waits for the first byte of a reply before throwing.
        /// </summary>
        private const int SMTP_SOCKET_TIME_OUT = 30;          // ソケットタイムアウト・・・30[秒]

        private const string POP3_COMMAND_USER = "USER {0}" + CRLF;
        private const string POP3_COMMAND_PASS = "PASS {0}" + CRLF;
        private const string POP3_COMMAND_QUIT = "QUIT" + CRLF;

        /// <summary>
        /// Receive treats a line starting with this prefix, or with -ERR, as a complete one-line
        /// reply.
        /// </summary>
        private const string POP3_RESULT_CODE_OK = "+OK";                   // POP応答データ

        private const string SMTP_RESULT_CODE_READY = "220";                // SMTPサーバレスポンスコード(Ready)
        private const string SMTP_RESULT_CODE_CLOSING = "221";              // SMTPサーバレスポンスコード(Closing)
        private const string SMTP_RESULT_CODE_AUTH_SUCCESS = "235";         // SMTPサーバレスポンスコード(Auth Success)
        private const string SMTP_RESULT_CODE_ACTION_OK_COMPLETED = "250";  // SMTPサーバレスポンスコード(Action OK completed)
        /// <summary>
        /// A 334 reply carries the server's challenge text after the code, which AuthCramMD5 reads
        /// from _ResponseMsg.
        /// </summary>
        private const string SMTP_RESULT_CODE_COMMAND_RESPONSE = "334";     // SMTPサーバレスポンスコード(進行中)
        private const string SMTP_RESULT_CODE_START_MAIL_INPUT = "354";     // SMTPサーバレスポンスコード(Start Mail input)
        private const string SMTP_COMMAND_EHLO = "EHLO {0}" + CRLF;         // SMTP開始コマンド(EHLO)
        private const string SMTP_COMMAND_HELO = "HELO {0}" + CRLF;         // SMTP開始コマンド(HELO)
        private const string SMTP_COMMAND_AUTH = "AUTH {0}" + CRLF;         // SMTP開始コマンド(AUTH)
        /// <summary>
        /// AUTH PLAIN payload: the account appears twice, as both authorization and authentication
        /// identity, each followed by a NUL, then the password; account u and password p give u NUL
        /// u NUL p before Base64.
        /// </summary>
        private const string SMTP_COMMAND_PLAIN = "{0}" + "\0" + "{0}" + "\0" + "{1}";  // SMTP認証セットデータ(PLAIN)
        private const string SMTP_COMMAND_MAIL = "MAIL FROM:<{0}>" + CRLF;  // SMTPエンベロープコマンド(MAIL)
        private const string SMTP_COMMAND_RCPT = "RCPT TO:<{0}>" + CRLF;    // SMTPエンベロープコマンド(RCPT)
        private const string SMTP_COMMAND_DATA = "DATA" + CRLF;             // SMTPボディ開始コマンド
        private const string SMTP_COMMAND_PERIOD = "." + CRLF;              // SMTPボディ終了(.)
        private const string SMTP_COMMAND_QUIT = "QUIT" + CRLF;             // SMTPセッション終了コマンド

        /// <summary>
        /// The +0900 offset is fixed text here, so SmtpEditBody's local DateTime.Now is always
        /// written with it.
        /// </summary>
        private const string SMTP_DATA_DATE = "Date: {0} +0900 (JST)" + CRLF;                        // 日付
        private const string SMTP_DATA_FROM = "From: {0}" + CRLF;                                    // 送信者メールアドレス
        private const string SMTP_DATA_TO = "To: {0}" + CRLF;                                        // 送信先メールアドレス
        /// <summary>
        /// MIME encoded word: {0} takes the charset name and {1} the Base64 of the subject bytes in
        /// that charset.
        /// </summary>
        private const string SMTP_DATA_SUBJECT = "Subject: =?{0}?B?{1}?=" + CRLF;                   // メールタイトル
        private const string SMTP_DATA_MIME_VER = "MIME-Version: 1.0" + CRLF;                        // MIMEバージョン
        private const string SMTP_DATA_CONTENT_TYPE = "Content-Type: text/plain; charset={0}" + CRLF;// コンテンツタイプ
        /// <summary>
        /// 7bit fits ISO-2022-JP, whose encoded bytes all stay below 0x80.
        /// </summary>
        private const string SMTP_DATA_CONTENT_TRANSFER_ENCODING = "Content-Transfer-Encoding: 7bit" + CRLF; // コンテンツエンコーディング

        /// <summary>
        /// Mechanism names sent after AUTH; AuthLogin, AuthPlain and AuthCramMD5 each format their
        /// own one into SMTP_COMMAND_AUTH.
        /// </summary>
        public const string SMTP_AUTH_DATA_AUTH     = "AUTH";          // SMTP認証方式(AUTH)
        public const string SMTP_AUTH_DATA_LOGIN    = "LOGIN";         // SMTP認証方式(LOGIN)
        public const string SMTP_AUTH_DATA_PLAIN    = "PLAIN";         // SMTP認証方式(PLAIN)
        public const string SMTP_AUTH_DATA_CRAM_MD5 = "CRAM-MD5";      // SMTP認証方式(CRAM-MD5)

        // *------------------------------------------------------------------------*
        // *       SMTP・POP接続用にTCPCline生成
        // *
        // *------------------------------------------------------------------------*
        private TcpClient _Socket;
        /// <summary>
        /// Open creates all four and Close closes them together; they stay null until the first
        /// Open.
        /// </summary>
        private NetworkStream _Stream;
        private StreamReader _Reader;
        private StreamWriter _Writer;
        /// <summary>
        /// The constructor always replaces this value; SmtpOpenEhlo and SmtpOpenHelo connect here,
        /// while PopBeforeSmtp takes its own host and port.
        /// </summary>
        private string _SmtpServer = "127.0.0.1";
        // *------------------------------------------------------------------------*
        // *       SMTP・POP通信用ポート
        // *          デフォルト値 SMTPポート＝２５／POPポート＝１１０
        // *
        // *------------------------------------------------------------------------*
        private int _SmtpPort = 25;
        /// <summary>
        /// Holds the reply to the most recent SendAndReceive; OpenAndReceive checks the greeting
        /// without storing it here.
        /// </summary>
        private string _ResponseMsg = string.Empty; // 取得メッセージの保存

        // *------------------------------------------------------------------------*
        // *       SmtpErrorResult Property
        // *
        // *------------------------------------------------------------------------*
        public string ResponseMessage
        {
            // Empty before the first command, and empty after a send or receive that threw,
            // because SendAndReceive clears it first.
            get
            {
                return _ResponseMsg;
            }
        }

        // *------------------------------------------------------------------------*
        // *       CSmtpクラス：コンストラクタ
        // *
        // *       smtpServer = SMTPサーバアドレス
        // *       smtpPort   = SMTPポート番号
        // *------------------------------------------------------------------------*
        public CSmtp(string smtpServer, int smtpPort)
        {
            _SmtpServer = smtpServer;
            _SmtpPort = smtpPort;
        }

        // *------------------------------------------------------------------------*
        // *       SMTPサーバと「TCP接続」
        // *
        // *      引数        ：SMTPサーバのポートに接続
        // *      返値　　　　：None
        // *------------------------------------------------------------------------*
        private void Open(string hostName, int port)
        {
            // Any failure in connect or stream setup closes the client and is rethrown as a plain
            // Exception with a connection-error prefix, so the original exception type is not
            // kept.
            try
            {
                _Socket = new TcpClient();
                _Socket.Connect(hostName, port);
                _Stream = _Socket.GetStream();
                // The reader and the writer wrap the same NetworkStream, and both use ISO-2022-JP.
                _Reader = new StreamReader(_Stream, Encoding.GetEncoding(ENCODING_NAME));
                _Writer = new StreamWriter(_Stream, Encoding.GetEncoding(ENCODING_NAME));
            }
            catch (Exception excep)
            {
                _Socket.Close();
                throw new Exception(String.Format("メールサーバー接続エラー：{0}", excep.Message));
            }
        }

        // *------------------------------------------------------------------------*
        // *       SMTPコマンドを送信
        // *
        // *      引数        ：SMTP#コマンド
        // *      返値　　　　：None
        // *------------------------------------------------------------------------*
        private void Send(string command)
        {
            try
            {
                // Flushes at once so the server has the whole command before Receive starts
                // waiting.
                _Writer.Write(command);
                _Writer.Flush();
            }
            catch (Exception excep)
            {
                throw new Exception(String.Format("メール送信エラー：{0}", excep.Message));
            }
        }


        // *------------------------------------------------------------------------*
        // *       SMTP返事を受信
        // *
        // *      引数        ：None
        // *      返値　　　　：SMTP返事
        // *------------------------------------------------------------------------*
        private string Receive()
        {
            StringBuilder Buff = new StringBuilder();
            string Tmp = string.Empty;

            try
            {
                // The clock starts before polling, and the loop spins without sleeping until data
                // is available.
                DateTime timeOut = DateTime.Now;

                // TCPバッファをチェック
                while (!this._Stream.DataAvailable)
                {
                    // Throws after more than SMTP_SOCKET_TIME_OUT seconds with nothing received.
                    // This limit guards only the first byte: the ReadLine calls below block
                    // without it.
                    if ((DateTime.Now - timeOut).Seconds > SMTP_SOCKET_TIME_OUT)
                    {
                        throw new Exception(String.Format("メール受信タイムアウト"));
                    }
                }

                // TCPバッファに受信データがあるかぎり、Bufferに配置
                while ((Tmp = this._Reader.ReadLine()) != null)
                {
                    // Line ends are added back because ReadLine strips them; AuthCramMD5 later
                    // slices this stored text.
                    Buff.Append(Tmp).Append(CRLF);

                    // POP3の応答(+OK / -ERR)は1行で終わる
                    if (Tmp.StartsWith(POP3_RESULT_CODE_OK) || Tmp.StartsWith("-ERR"))
                    {
                        break;
                    }
                    else if (Tmp.Length <= 3)
                    {
                        break;
                    }
                    else if (Tmp.Substring(3, 1) == " ")
                    {
                        break;
                    }
                }

                return Buff.ToString();
            }
            catch (Exception excep)
            {
                // Timeouts and read errors both come out as one plain Exception with a
                // receive-error prefix.
                throw new Exception(String.Format("メール受信エラー：{0}", excep.Message));
            }
        }


        // *------------------------------------------------------------------------*
        // *       SMTPサーバと通信接続
        // *
        // *      引数        ：SMTPサーバアクセスするのホスト名
        // *                  ：SMTPサーバのポート番号
        // *                  ：SMTPレスポンスコード(３桁数値と空行の文字列)
        // *------------------------------------------------------------------------*
        private bool OpenAndReceive(string hostName, int port, string successRes)
        {
            // The greeting check is a substring search, so the expected code anywhere in the
            // greeting counts as success.
            try
            {
                // TCP接続要求
                this.Open(hostName, port);
                // TCP受信（メッセージ返信）
                return (Receive().IndexOf(successRes) >= 0);
            }
            catch (Exception excep)
            {
                // Rethrows with only the message, so callers always see a plain Exception.
                throw new Exception(excep.Message);
            }
        }

        // *------------------------------------------------------------------------*
        // *       SMTPサーバへ送信後、返信確認
        // *
        // *      引数        ：通信データ
        // *                  ：SMTPレスポンスコード(３桁数値と空行の文字列)
        // *      返値        ：正常・エラー
        // *------------------------------------------------------------------------*
        private bool SendAndReceive(string command, string successRes)
        {
            // Cleared first so that a send or receive that throws leaves no stale reply behind.
            this._ResponseMsg = string.Empty;
            try
            {
                // 送信
                this.Send(command);
                // 受信
                this._ResponseMsg = Receive();
                // 受信データ確認
                return (this._ResponseMsg.IndexOf(successRes) >= 0);
            }
            catch (Exception excep)
            {
                throw new Exception(excep.Message);
            }
        }

        // *------------------------------------------------------------------------*
        // *       SMTPサーバとのTCPポート接続をLAST ACK処理
        // *
        // *       引数        ：None
        // *       返値        ：None
        // *
        // *------------------------------------------------------------------------*
        public bool Close()
        {
            // Closes in the order reader, writer, stream, socket. Any exception, including the
            // NullReferenceException when nothing was ever opened, returns false and skips the
            // remaining closes.
            try
            {
                _Reader.Close();
                _Writer.Close();
                _Stream.Close();
                _Socket.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        // *------------------------------------------------------------------------*
        // *       SMTPサーバにEHLO（HELO）コマンドで接続を要請する
        // *
        // *       引数        ：ホスト名
        // *       返値        ：フラグ（サーバ接続が完了したらTrue、未完はFalse）
        // *
        // *------------------------------------------------------------------------*
        public bool SmtpOpenEhlo(string hostName)
        {
            // result starts true, and each step below runs only if the one before it succeeded.
            bool result = true;
            // SMTP・・・TCPポート接続要求
            if (result == true) result = this.OpenAndReceive(_SmtpServer, _SmtpPort, SMTP_RESULT_CODE_READY);
            // Saved before EHLO overwrites result. For example, a 220 greeting followed by a 500
            // reply to EHLO leaves ready true and result false, which triggers the HELO retry on
            // the same connection.
            bool ready = result;

            // EHLO送信
            if (result == true) result = this.SendAndReceive(string.Format(SMTP_COMMAND_EHLO, hostName), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);

            // EHLO送信失敗ならHELOで再送(サーバが220で受け付けた時だけ)
            if (ready && result == false) result = this.SendAndReceive(string.Format(SMTP_COMMAND_HELO, hostName), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);

            // Any failure closes the connection here, so callers need not call Close after a false
            // return.
            if (result == false) this.Close();

            return result;
        }

        // *------------------------------------------------------------------------*
        // *       SMTPサーバにHELOコマンドで接続を要請する
        // *
        // *       引数        ：ホスト名
        // *       返値        ：フラグ（サーバ接続が完了したらTrue、未完はFalse）
        // *
        // *------------------------------------------------------------------------*
        public bool SmtpOpenHelo(string hostName)
        {
            bool result = true;
            // SMTP・・・TCPポート接続要求
            if (result == true) result = this.OpenAndReceive(_SmtpServer, _SmtpPort, SMTP_RESULT_CODE_READY);

            // HELO送信
            if (result == true) result = this.SendAndReceive(string.Format(SMTP_COMMAND_HELO, hostName), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);

            // Same close-on-failure rule as SmtpOpenEhlo, but with no fallback after a failed
            // HELO.
            if (result == false) this.Close();

            return result;
        }

        // *------------------------------------------------------------------------*
        // *       SMTPサーバにAUTH LOGINコマンドで接続を要請する
        // *
        // *       引数        ：アカウント
        // *       　　　　　　：パスワード
        // *       返値        ：フラグ
        // *
        // *------------------------------------------------------------------------*
        public bool AuthLogin(string account, string password)
        {
            // Needs an open, greeted session. It sends AUTH LOGIN, then the Base64 account and the
            // Base64 password, each on its own line; it expects 334 twice and then 235, and stops
            // at the first mismatch.
            bool result = true;

            // AUTH LOGIN送信
            if (result == true) result = this.SendAndReceive(string.Format(SMTP_COMMAND_AUTH, SMTP_AUTH_DATA_LOGIN), SMTP_RESULT_CODE_COMMAND_RESPONSE);

            // AUTH LOGIN送信 - アカウント
            if (result == true) result = this.SendAndReceive(ConvertBase64(account), SMTP_RESULT_CODE_COMMAND_RESPONSE);

            // AUTH LOGIN送信 - パスワード
            if (result == true) result = this.SendAndReceive(ConvertBase64(password), SMTP_RESULT_CODE_AUTH_SUCCESS);

            // Unlike the open methods, a false result leaves the connection open, so the caller
            // must still Close.
            return result;
        }

        // *------------------------------------------------------------------------*
        // *       SMTPサーバにAUTH PLAINコマンドで接続を要請する
        // *
        // *       引数        ：アカウント
        // *       　　　　　　：パスワード
        // *       返値        ：フラグ
        // *
        // *------------------------------------------------------------------------*
        public bool AuthPlain(string account, string password)
        {
            // Sends AUTH PLAIN with no initial response, then sends the Base64 credentials as a
            // separate line once the server answers 334.
            bool result = true;

            // AUTH PLAIN送信
            if (result == true) result = this.SendAndReceive(string.Format(SMTP_COMMAND_AUTH, SMTP_AUTH_DATA_PLAIN), SMTP_RESULT_CODE_COMMAND_RESPONSE);

            // AUTH PLAIN送信 - データ
            if (result == true) result = this.SendAndReceive(ConvertBase64(string.Format(SMTP_COMMAND_PLAIN, account, password)), SMTP_RESULT_CODE_AUTH_SUCCESS);

            // As with AuthLogin, a false result leaves the connection open.
            return result;
        }

        // *------------------------------------------------------------------------*
        // *       SMTPサーバにAUTH CRAM-MD5コマンドで接続を要請する
        // *
        // *       引数        ：アカウント
        // *       　　　　　　：パスワード
        // *       返値        ：フラグ
        // *
        // *------------------------------------------------------------------------*
        public bool AuthCramMD5(string account, string password)
        {
            // The second step passes _ResponseMsg.Substring(4), which drops the code and its space
            // so only the Base64 challenge and its trailing CRLF remain; Convert.FromBase64String
            // ignores that whitespace.
            bool result = true;

            // AUTH CRAM-MD5送信
            if (result == true) result = this.SendAndReceive(string.Format(SMTP_COMMAND_AUTH, SMTP_AUTH_DATA_CRAM_MD5), SMTP_RESULT_CODE_COMMAND_RESPONSE);

            // AUTH CRAM-MD5送信 - データ
            if (result == true) result = this.SendAndReceive(CramMd5String(_ResponseMsg.Substring(4), account, password), SMTP_RESULT_CODE_AUTH_SUCCESS);

            // Any exception from decoding the challenge propagates, because CramMd5String runs
            // outside SendAndReceive's try.
            return result;
        }

        // *------------------------------------------------------------------------*
        // *       SMTPサーバに宛先情報（送信先・送信元）を送付
        // *
        // *       引数        ：メールデータ
        // *       返値        ：フラグ
        // *
        // *------------------------------------------------------------------------*
        public bool SmtpEnvelope(MailMessage mailMsg)
        {
            // MAIL FROM uses From.Address, so From must be set. Only the To collection is sent as
            // RCPT; CC and Bcc are never sent to the server.
            bool result = true;

            // MAIL・・・送信元を設定
            if (result == true) result = this.SendAndReceive(string.Format(SMTP_COMMAND_MAIL, mailMsg.From.Address), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);

            // RCPT・・・送信先を設定
            if (result == true)
            {
                // Stops at the first recipient whose reply lacks 250, returning false and leaving
                // later recipients unsent.
                foreach (MailAddress mailAdr in mailMsg.To)
                {
                    result = this.SendAndReceive(string.Format(SMTP_COMMAND_RCPT, mailAdr.Address), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);
                    if (result == false) break;
                }
            }
            return result;
        }

        // *------------------------------------------------------------------------*
        // *       SMTPサーバを使用してＥメールを送信する
        // *
        // *       引数        ：メールデータ
        // *       返値        ：フラグ
        // *
        // *------------------------------------------------------------------------*
        public bool SmtpData(MailMessage mailMsg)
        {
            // DATA must be accepted with 354 first. The body string already ends with the lone-dot
            // line, so the server answers it with 250.
            bool result = true;

            // DATA・・・BODY情報開始
            if (result == true) result = this.SendAndReceive(SMTP_COMMAND_DATA, SMTP_RESULT_CODE_START_MAIL_INPUT);

            // メール・・・BODY
            if (result == true) result = this.SendAndReceive(SmtpEditBody(mailMsg), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);

            // QUIT・・・SMTPセッション終了
            if (result == true) result = this.SendAndReceive(SMTP_COMMAND_QUIT, SMTP_RESULT_CODE_CLOSING);

            // QUIT is sent here, but the socket stays open until Close is called.
            return result;
        }
        
        // *------------------------------------------------------------------------*
        // *       Ｅメールの本文を編集する
        // *
        // *       引数        ：メールデータ
        // *       返値        ：本文文字列
        // *
        // *------------------------------------------------------------------------*
        private string SmtpEditBody(MailMessage mailMsg)
        {
            // Builds all headers and the body as one string sent in a single write. The Date uses
            // en-US day and month names whatever the machine's culture, and the encoded Subject
            // gets an empty suffix because SMTP_DATA_SUBJECT already ends in CRLF.
            StringBuilder Body = new StringBuilder();

            // 現在時刻
            Body.AppendFormat(SMTP_DATA_DATE, DateTime.Now.ToString("ddd, dd MMM yyyy HH:mm:ss", new System.Globalization.CultureInfo("en-US")));
            // 送信元アドレス
            Body.AppendFormat(SMTP_DATA_FROM, mailMsg.From.Address);
            // 送信先アドレス
            Body.AppendFormat(SMTP_DATA_TO, EditToAddress(mailMsg.To));

            // タイトル
            Body.AppendFormat(SMTP_DATA_SUBJECT, ENCODING_NAME, ConvertBase64(mailMsg.Subject, string.Empty));

            // コンテンツ情報
            Body.Append(SMTP_DATA_MIME_VER);
            // The declared charset is the same ISO-2022-JP used to encode the subject and the
            // body.
            Body.AppendFormat(SMTP_DATA_CONTENT_TYPE, ENCODING_NAME);
            Body.Append(SMTP_DATA_CONTENT_TRANSFER_ENCODING);

            // 本文
            // 「.」で始まる行は「.」を重ねる(データの終わりと読まれないように)
            Body.Append(String.Format("{0}{1}", CRLF, Convert7bit(mailMsg.Body)).Replace("\n.", "\n.."));
            // The body text starts with CRLF, which gives the blank line that ends the headers.
            // Because of that CRLF, a dot at the very start of the body is also preceded by a
            // newline and gets doubled: .x becomes ..x. This line then appends CRLF, dot, CRLF,
            // which ends the data.
            Body.AppendFormat("{0}.{0}", CRLF);

            return Body.ToString();
        }

        // *------------------------------------------------------------------------*
        // *       Base64変換
        // *
        // *       引数        ：変換前文字列
        // *       返値        ：Base64文字列
        // *
        // *------------------------------------------------------------------------*
        private string ConvertBase64(string sourceStr)
        {
            // The CRLF suffix makes the result a complete command line for the AUTH exchanges.
            return ConvertBase64(sourceStr, CRLF);
        }

        // *------------------------------------------------------------------------*
        // *       Base64変換
        // *
        // *       引数        ：変換前文字列
        // *　　　　　　　　　　：変換後fix文字列
        // *       返値        ：Base64文字列
        // *
        // *------------------------------------------------------------------------*
        private string ConvertBase64(string sourceStr, string endWith)
        {
            // The bytes come from ISO-2022-JP, so Japanese text is encoded in its escape-sequence
            // form before Base64, while ASCII text gives the same bytes as plain ASCII.
            Encoding MyEncode = Encoding.GetEncoding(ENCODING_NAME);
            return string.Format("{0}{1}", Convert.ToBase64String(MyEncode.GetBytes(sourceStr)), endWith);
        }

        // *------------------------------------------------------------------------*
        // *       7bit変換
        // *
        // *       引数        ：変換前文字列
        // *       返値        ：変換後文字列
        // *
        // *------------------------------------------------------------------------*
        private string Convert7bit(string sourceStr)
        {
            // Encodes the text to ISO-2022-JP bytes, then decodes those bytes with
            // Encoding.Default, so the string carries the already-encoded byte values as
            // characters.
            Encoding MyEncode = Encoding.GetEncoding(ENCODING_NAME);
            return Encoding.Default.GetString(MyEncode.GetBytes(sourceStr));
        }

        // *------------------------------------------------------------------------*
        // *       CRAM-MD5認証文字列変換
        // *
        // *       引数        ：challenge文字列
        // *　　　　　　　　　　：アカウント
        // *　　　　　　　　　　：パスワード
        // *       返値        ：暗号化文字列
        // *
        // *------------------------------------------------------------------------*
        private string CramMd5String(string challenge, string account, string password)
        {
            // A challenge that is not valid Base64 throws FormatException here.
            byte[] decodeChallenge = Convert.FromBase64String(challenge);
            // The HMAC key is the password's ASCII bytes.
            HMACMD5 hMAC_MD5 = new HMACMD5(Encoding.ASCII.GetBytes(password));
            byte[] hashValue = hMAC_MD5.ComputeHash(decodeChallenge);
            hMAC_MD5.Clear();

            // The digest is hex in lower case without separators: hash bytes AB and 01 give AB-01
            // from BitConverter, then ab01.
            string result = BitConverter.ToString(hashValue).Replace("-", "").ToLower();
            result = string.Format("{0} {1}", account, result);
            // The response is the account, a space and the digest, all in Base64 followed by CRLF.
            return ConvertBase64(result);
        }

        // *------------------------------------------------------------------------*
        // *       To文字列編集
        // *
        // *       引数        ：宛先メールアドレスコレクション
        // *       返値        ：宛先文字列
        // *
        // *------------------------------------------------------------------------*
        private string EditToAddress(MailAddressCollection rcptTo)
        {

            // Index 0 is read unconditionally, so the To collection must hold at least one
            // address. Later addresses are joined with a comma and a space: a and b give "a, b".
            StringBuilder To = new StringBuilder();
            int i = 0;
            To.AppendFormat("{0}", rcptTo[i++].Address);

            while (i < rcptTo.Count)
            {
                To.AppendFormat(", {0}", rcptTo[i++].Address);
            }

            return To.ToString();
        }

        // *------------------------------------------------------------------------*
        // *       POPBeforeSMTPを実施する
        // *
        // *       引数        ：ホスト名
        // *       　　　　　　：ポート番号
        // *       　　　　　　：アカウント
        // *       　　　　　　：パスワード
        // *       返値        ：フラグ
        // *
        // *------------------------------------------------------------------------*
        public bool PopBeforeSmtp(string hostName, int port, string account, string password)
        {
            // Opens its own connection to the given POP3 host and port through the shared stream
            // fields, so it must finish before SmtpOpenEhlo or SmtpOpenHelo opens the SMTP
            // session.
            bool result = true;

            // Each command needs +OK in its reply. A -ERR reply also ends Receive's read, but it
            // lacks +OK, so result turns false and the remaining commands are skipped.
            try
            {
                // TCP接続要求
                if (result == true) result = OpenAndReceive(hostName, port, POP3_RESULT_CODE_OK);

                // USER
                if (result == true) result = SendAndReceive(String.Format(POP3_COMMAND_USER, account), POP3_RESULT_CODE_OK);

                // PASS
                if (result == true) result = SendAndReceive(String.Format(POP3_COMMAND_PASS, password), POP3_RESULT_CODE_OK);

                // QUIT
                if (result == true) result = SendAndReceive(POP3_COMMAND_QUIT, POP3_RESULT_CODE_OK);
            }
            finally
            {
                // コマンドが例外で終わっても閉じる
                Close();
            }

            // Exceptions from any step still propagate after Close runs in finally; only a reply
            // without +OK comes back as false.
            return result;
        }

    }
}
