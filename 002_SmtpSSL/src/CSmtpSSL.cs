/*
 * Speaks SMTP, plus a short POP3 login, directly over a TcpClient by writing raw protocol lines
 * and reading the replies. A connection is either plain, using a StreamReader/StreamWriter over
 * the NetworkStream, or TLS through an SslStream opened at connect time or after STARTTLS on the
 * same socket. Whether _StreamSSL is null decides which path SendAndReceiveSsl takes. Callers
 * follow the order SmtpOpenEhlo, an Auth method, SmtpEnvelopeSSL, SmtpDataSsl, CloseSsl, and each
 * exchange leaves the server's reply in _ResponseMsg for the next step. Failures set the static
 * CSendMailSsl.ResultCode and surface as exceptions carrying only a prefixed message.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Net.Security;
using System.Globalization;

namespace SmtpSSL
{
	/// <summary>
	/// SMTPSSLオブジェクトクラス
	/// </summary>
	public class CSmtpSsl
	{
		static CSmtpSsl(){}

		#region		プロパティ

		// SMTPプロトコル
		// エンコーディング名
		const string ENCODING_NAME				= "iso-2022-jp";
		// 改行コード
		const string CRLF						= "\r\n";
		// SMTTPソケット・タイムアウト秒
		const int	SMTP_SOCKET_TIME_OUT		= 30;

		// POPプロトコル
		// ユーザー名送信
		const string POP3_COMMAND_USER			= "USER {0}\r\n";
		// パスワード送信
		const string POP3_COMMAND_PASS			= "PASS {0}\r\n";
		// コネクション切断
		const string POP3_COMMAND_QUIT			= "QUIT\r\n";

		// POP3 結果コード（成功と言う単語が応答文にあれば、成功と判断する）
		const string POP3_RESULT_CODE_OK		= "+OK";

		// SMTP 結果コード（応答先頭の3バイト評価）
		const string SMTP_RESULT_CODE_READY					= "220";
		/// <summary>
		/// These codes are matched with IndexOf over the whole reply text, not only its first three
		/// characters, so a reply is accepted if, for example, "250" appears anywhere in any of its
		/// lines.
		/// </summary>
		const string SMTP_RESULT_CODE_CLOSING				= "221";
		const string SMTP_RESULT_CODE_AUTH_SUCCESS			= "235";
		const string SMTP_RESULT_CODE_ACTION_OK_COMPLETED	= "250";
		const string SMTP_RESULT_CODE_COMMAND_RESPONSE		= "334";
		const string SMTP_RESULT_CODE_START_MAIL_INPUT		= "354";
		/// <summary>
		/// Not a reply code: it is searched for in the first EHLO reply to decide whether the
		/// server offers STARTTLS.
		/// </summary>
		const string SMTP_RESULT_STRTTLS					= "STARTTLS";

		// 送信コマンド
		const string SMTP_COMMAND_EHLO	= "EHLO {0}\r\n";
		const string SMTP_COMMAND_HELO	= "HELO {0}\r\n";
		const string SMTP_COMMAND_AUTH	= "AUTH {0}\r\n";
		/// <summary>
		/// AUTH PLAIN payload before Base64: the account is written twice, as authorization and
		/// authentication identity, separated by NULs and followed by the password, so account "u"
		/// with password "p" gives "u\0u\0p".
		/// </summary>
		const string SMTP_COMMAND_PLAIN	= "{0}\0{0}\0{1}";
		const string SMTP_COMMAND_MAIL	= "MAIL FROM:<{0}>\r\n";
		const string SMTP_COMMAND_RCPT	= "RCPT TO:<{0}>\r\n";
		const string SMTP_COMMAND_DATA	= "DATA\r\n";
		const string SMTP_COMMAND_PERIOD = ".\r\n";
		const string SMTP_COMMAND_QUIT	= "QUIT\r\n";
		const string SMTP_COMMAND_STARTTLS	= "STARTTLS\r\n";

		// 送信データ
		const string SMTP_DATA_DATE		= "Date: {0} +0900 (JST)\r\n"; // Dateヘッダ
		const string SMTP_DATA_FROM		= "From: {0}\r\n"; // Fromヘッダ
		const string SMTP_DATA_TO		= "To: {0}\r\n"; // Toヘッダ
		/// <summary>
		/// Encoded-word form: the charset name and the Base64 of the subject's ISO-2022-JP bytes
		/// are inserted, which keeps the header 7-bit.
		/// </summary>
		const string SMTP_DATA_SUBJECT	= "Subject: =?{0}?B?{1}?=\r\n"; // Subjectヘッダ
		const string SMTP_DATA_MIME_VER	= "MIME-Version: 1.0\r\n";
		const string SMTP_DATA_CONTENT_TYPE	= "Content-Type: text/plain; charset={0}\r\n";
		/// <summary>
		/// Declares 7bit; the body is passed through Convert7bit before it is sent.
		/// </summary>
		const string SMTP_DATA_CONTENT_TRANSFER_ENCODING = "Content-Transfer-Encoding: 7bit\r\n";

		// 認証タイプ
		public const string SMTP_AUTH_DATA_AUTH			= "AUTH";
		/// <summary>
		/// All of these are searched as plain substrings of the EHLO reply by CSendMailSsl, so
		/// "LOGIN" matches wherever those letters occur in that text.
		/// </summary>
		public const string SMTP_AUTH_DATA_LOGIN		= "LOGIN";
		public const string SMTP_AUTH_DATA_PLAIN		= "PLAIN";
		public const string SMTP_AUTH_DATA_CRAM_MD5		= "CRAM-MD5";
	
		// 応答結果コード
		private const int RESULT_CODE_OPEN_ERR					= 0x05200101;
		private const int RESULT_CODE_SSL_OPEN_ERR				= 0x05200102;
		private const int RESULT_CODE_SSL_STARTTLS_OPEN_ERR		= 0x05200103;
		private const int RESULT_CODE_OPEN_OTHER_ERR			= 0x05200199;

		private const int RESULT_CODE_STARTTLS_NOT_SUPPORTED	= 0x05200201;
		private const int RESULT_CODE_STARTTLS_CMD_ERR			= 0x05200301;
		private const int RESULT_CODE_EHLO_ERR					= 0x05200401;

		private const int RESULT_CODE_ENVELOPE_ERR				= 0x05200801;
		private const int RESULT_CODE_TEXTSEND_ERR				= 0x05200901;
		private const int RESULT_CLOSE_ERR						= 0x05201001;

		// 送信処理
		private string				_SmtpServer		= "127.0.0.1"; // Sendmailサーバー
		/// <summary>
		/// Created by Open or OpenSsl; OpenStartTls reuses it and wraps its stream without
		/// reconnecting.
		/// </summary>
		private System.Net.Sockets.TcpClient		_Socket = null; // TcpClient
		/// <summary>
		/// Null until OpenSsl or OpenStartTls runs. SendAndReceiveSsl and the close logic at the
		/// end of SmtpOpenEhlo both branch on whether it is null.
		/// </summary>
		private System.Net.Security.SslStream			_StreamSSL = null; // SSLストリーム
		/// <summary>
		/// Set only by Open. Receive polls its DataAvailable, so plain receiving needs Open to have
		/// run; in the implicit TLS path it stays null.
		/// </summary>
		private System.Net.Sockets.NetworkStream				_Stream = null; // ストリーム
		/// <summary>
		/// Both use ISO-2022-JP and serve only the plain exchanges; once an SslStream exists,
		/// traffic goes through _StreamSSL instead.
		/// </summary>
		private StreamReader		_Reader = null; // StreamReaderオブジェクト
		private StreamWriter		_Writer = null; // StreamWriterオブジェクト

		// SMTPサーバーから受信した応答内容
		private string				_ResponseMsg = String.Empty;

		// SMTPポート番号
		private int					_SmtpPort;

		/// <summary>
		/// Static, so one flag is shared by all instances. SmtpOpenEhlo resets it to false and, in
		/// STARTTLS mode, sets it from the first EHLO reply.
		/// </summary>
		private static bool	_StartTlsSupported;

		/// <summary>
		/// 応答メッセージプロパティ
		/// </summary>
		public string ResponseMessage
		{
			get
			{
				return _ResponseMsg;
			}
		}

		/// <summary>
		/// STARTTLSサポートプロパティ
		/// </summary>
		public static bool StartTlsSupported
		{
			get
			{
				return _StartTlsSupported;
			}
		}

		#endregion
		#region		開始・終了		

		/// <summary>
		/// CSmtp_SSLコンストラクタ
		/// </summary>
		public CSmtpSsl(string smtpServer, int smtpPort)
		{
			_SmtpServer = smtpServer;
			_SmtpPort = smtpPort;
		}
	
		#endregion

		#region		基本送受信処理

		/// <summary>
		/// TcpClientオープン処理
		/// </summary>
		/// <param name="hostName">mailサーバー</param>
		/// <param name="port">ポート番号(NORMAL:25 POP/SSL:995 SMTP/SSL:465 SUBMISSION:587)</param>
		private void Open(string hostName, int port)
		{
			try
			{
				_Socket = new TcpClient();
				// SMTP_SOCKET_TIME_OUT is in seconds, so multiplying by 1000 gives milliseconds
				// (30 000); this bounds each blocking read on the socket. It is set before
				// Connect, so it is already in force for the first read.
				_Socket.ReceiveTimeout = SMTP_SOCKET_TIME_OUT * 1000;
				_Socket.Connect(hostName, port);
				_Stream = _Socket.GetStream();

				_Reader = new StreamReader(_Stream, Encoding.GetEncoding(ENCODING_NAME));
				_Writer = new StreamWriter(_Stream, Encoding.GetEncoding(ENCODING_NAME));
			}
			catch(Exception ex)
			{
				// Any failure is recorded as the open-other code and rethrown as a plain Exception
				// that keeps only the message.
				CSendMailSsl.ResultCode = RESULT_CODE_OPEN_OTHER_ERR;
				throw new Exception(string.Format("メールサーバー接続エラー：{0}", ex.Message));
			}
		}

		/// <summary>
		/// TcpClientオープン処理(Ssl)
		/// </summary>
		/// <param name="hostName">mailサーバー</param>
		/// <param name="port">ポート番号(NORMAL:25 POP/SSL:995 SMTP/SSL:465 SUBMISSION:587)</param>
		private void OpenSsl(string hostName, int port)
		{
			try
			{
				_Socket = new TcpClient();
				_Socket.ReceiveTimeout = SMTP_SOCKET_TIME_OUT * 1000;
				_Socket.Connect(hostName, port);
                // No validation callback is passed, so the SslStream applies its default
                // certificate checks. AuthenticateAsClient(hostName) checks the server certificate
                // against hostName and throws if the handshake or the check fails.
                _StreamSSL = new System.Net.Security.SslStream(_Socket.GetStream());

				_StreamSSL.AuthenticateAsClient(hostName);
			}
			catch(Exception ex)
			{
				CSendMailSsl.ResultCode = RESULT_CODE_OPEN_OTHER_ERR;
				throw new Exception(string.Format("メールサーバー接続エラー：{0}", ex.Message));
			}
		}

		/// <summary>
		/// TcpClientオープン処理(SslStream認証のみ)
		/// </summary>
		/// <param name="hostName">mailサーバー</param>
		/// <param name="port">ポート番号</param>
		private void OpenStartTls(string hostName, int port)
		{
			try
			{
                // Reuses the socket opened by Open and wraps the same NetworkStream, so it must
                // run only after the server has answered STARTTLS with 220. The port argument is
                // not used here.
                _StreamSSL = new System.Net.Security.SslStream(_Socket.GetStream());

				_StreamSSL.AuthenticateAsClient(hostName);
			}
			catch(Exception ex)
			{
				CSendMailSsl.ResultCode = RESULT_CODE_OPEN_OTHER_ERR;
				throw new Exception(string.Format("メールサーバー接続エラー：{0}", ex.Message));
			}
		}

		/// <summary>
		/// SMTPコマンド送信処理
		/// </summary>
		/// <param name="command">送信コマンド</param>
		private void Send(string command)
		{
			try
			{
				_Writer.Write (command); // コマンド送信
				// Flush pushes the command out of the StreamWriter's buffer. Without it, Receive
				// would wait for a reply to a command the server never received.
				_Writer.Flush ();

			}
			catch(Exception ex)
			{
                throw new Exception(string.Format("メール送信エラー：{0}", ex.Message));
            }
		}

		/// <summary>
		/// SMTPコマンド送信処理(Ssl)
		/// </summary>
		/// <param name="command">送信コマンド</param>
		private void SendSSL(string command)
		{
			try
			{
                // Commands are turned into ISO-2022-JP bytes here because SslStream writes bytes;
                // on the plain path, _Writer applies the same encoding.
                byte[] data = Encoding.GetEncoding(ENCODING_NAME).GetBytes(command);
                _StreamSSL.Write(data);
            }
			catch(Exception ex)
			{
                throw new Exception(string.Format("メール送信エラー：{0}", ex.Message));
            }
		}

		/// <summary>
		/// SMTPコマンドレシーブ処理
		/// </summary>
		/// <returns>SMTPサーバー応答メッセージ</returns>
		private string Receive()
		{
			StringBuilder resultMsg = new StringBuilder();

			try
			{
				// タイムアウトを検知するまで受信準備状態を確認する
				DateTime sendDate = DateTime.Now;
				// Spins without sleeping until the NetworkStream reports data, throwing a timeout
				// based on the time since sendDate. Only then does ReadLine start, and ReadLine
				// itself is bounded by ReceiveTimeout.
				while(_Stream.DataAvailable == false)
				{
					if((DateTime.Now - sendDate).Seconds > SMTP_SOCKET_TIME_OUT)
					{
						throw new Exception("メール受信タイムアウト");
					}
				}

                string buff = string.Empty;
                // Lines are collected until one ends the reply, and the CRLF that ReadLine strips
                // is appended back. For the lines "250-host", "250-AUTH LOGIN" and "250 OK", all
                // three are kept, and the loop stops at "250 OK" because its fourth character is a
                // space.
                while(  (buff = _Reader.ReadLine()) != null )
				{
					resultMsg.Append(buff).Append(CRLF); // StringBuilder

					// SMTP応答メッセージは以下のいづれかの書式にしたがう
					// ----
					// XXX - Error message
					// XXX Error message
					// -------------------
					// POP3の応答(+OK / -ERR)は1行で終わる
					if (buff.StartsWith(POP3_RESULT_CODE_OK) || buff.StartsWith("-ERR"))
					{
						break;
					}
					// A line of three characters or fewer, such as a bare "354", also ends the
					// reply, and a closed connection (ReadLine returning null) ends the loop too.
					if (buff.Length > 3)
					{
						if (buff.Substring(3, 1) == " ")
						{
							break;
						}
					}
					else
					{
						break; // 4バイト目がない場合もLoopを抜ける
					}

				}

				return resultMsg.ToString();
			}
			catch(Exception ex)
			{
                throw new Exception(string.Format("メール受信エラー：{0}", ex.Message));
            }
		}

		/// <summary>
		/// SMTPコマンドレシーブ処理(Ssl)
		/// </summary>
		/// <returns>SMTPサーバー応答メッセージ</returns>
		private string ReceiveSsl()
		{
			// Unlike Receive, this reads raw byte chunks of up to 1024 from the SslStream and
			// decodes each chunk with ISO-2022-JP. Chunks are concatenated until the text ends
			// with a final reply line.
			int Count = 0;
			byte[] Buff = new Byte[1024];
			string resultMsg = string.Empty;
			string buff = string.Empty;

			// タイムアウトを検知するまで受信準備状態を確認する
			DateTime sendDate = DateTime.Now;

			try
			{
				while (Count == 0)
				{
					// A single Read may return only part of a reply. A read that fills all 1024
					// bytes, or a reply whose last line is not yet its final one ("250 OK", not
					// "250-..."), is taken as a sign that more data is pending.
					Count = _StreamSSL.Read(Buff, 0, Buff.Length);

					if (Count > 0)
					{
						resultMsg = Encoding.GetEncoding(ENCODING_NAME).GetString(Buff, 0, Count);
					}

					// The pattern accepts a last line of three digits, optionally followed by a
					// space and text, then CRLF at the very end. "250-A\r\n250 OK\r\n" matches
					// through "\n250 OK\r\n", while "250-A\r\n" does not, since a hyphen cannot
					// follow the digits.
					while (Count == (1024) || (Count > 0 && !System.Text.RegularExpressions.Regex.IsMatch(resultMsg, @"(^|\n)\d{3}( [^\n]*)?\r\n$")))
					{
						Array.Clear(Buff, 0, 1024);
						Count = _StreamSSL.Read(Buff, 0, 1024);
						if (Count > 0)
						{
							buff = Encoding.GetEncoding(ENCODING_NAME).GetString(Buff, 0, Count);
						}
						resultMsg += buff;
					}

					if ((DateTime.Now - sendDate).Seconds > SMTP_SOCKET_TIME_OUT)
					{
						throw new Exception("メール受信タイムアウト");
					}

				}

				return resultMsg;
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("メール受信エラー：{0}", ex.Message));
			}
		}

		/// <summary>
		/// TCPオープン＋レシーブ
		/// </summary>
		/// <param name="hostName">サーバー名</param>
		/// <param name="port">接続ポート</param>
		/// <param name="successRes">成功文字列</param>
		/// <returns></returns>
		private bool OpenAndReceive(string hostName, int port, string successRes)
		{
			try
			{
				Open(hostName, port); // ソケットオープン
				// The greeting is checked but not stored, so ResponseMessage keeps whatever it
				// held before. Any exception, including one from Receive, is recorded as the
				// open-other code, replacing codes set deeper.
				return Receive().IndexOf(successRes) >= 0;
			}
			catch(Exception ex)
			{
				CSendMailSsl.ResultCode = RESULT_CODE_OPEN_OTHER_ERR;
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// SSLオープン＋レシーブ
		/// </summary>
		/// <param name="hostName">サーバー名</param>
		/// <param name="port">接続ポート</param>
		/// <param name="successRes">成功文字列</param>
		/// <returns></returns>
		private bool OpenAndReceiveSsl(string hostName, int port, string successRes)
		{
			try
			{
				OpenSsl(hostName, port); // ソケットオープン

				// Same as OpenAndReceive, except that the greeting is read over TLS, so in
				// implicit TLS the 220 is read after the handshake.
				return ReceiveSsl().IndexOf(successRes) >= 0;
			}
			catch(Exception ex)
			{
				CSendMailSsl.ResultCode = RESULT_CODE_OPEN_OTHER_ERR;
				throw new Exception(ex.Message);
			}
		}
		/// <summary>
		/// SSLオープン
		/// </summary>
		/// <param name="hostName">サーバー名</param>
		/// <param name="port">接続ポート</param>
		/// <returns></returns>
		private bool OpenOnly(string hostName, int port)
		{
			// Connects with TLS without reading the greeting; it returns true or throws, never
			// false.
			try
			{
				OpenSsl(hostName, port); // ソケットオープン

				return true;
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// StartSSLオープン
		/// </summary>
		/// <param name="hostName">サーバー名</param>
		/// <param name="port">接続ポート</param>
		/// <returns></returns>
		private bool OpenOnlyStartTls(string hostName, int port)
		{
			try
			{
				// ここはOpenSslと異なる。
				OpenStartTls(hostName, port); // ソケットオープン
				// Returns true or throws; the handshake runs on the plain connection that is
				// already open.
				return true;
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// コマンド送信＋レシーブ
		/// </summary>
		/// <param name="command">SMTPコマンド</param>
		/// <param name="successRes">成功文字列</param>
		/// <returns></returns>
		private bool SendAndReceive(string command, string successRes)
		{
			// Cleared before the exchange so that, if Send or Receive throws, callers see an empty
			// reply instead of the previous one. Success means successRes occurs anywhere in the
			// reply.
			_ResponseMsg = String.Empty;

			try
			{
			
				Send(command);
				_ResponseMsg = Receive();
				return _ResponseMsg.IndexOf(successRes) >= 0;
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// コマンド送信＋レシーブ(Ssl)
		/// </summary>
		/// <param name="command">SMTPコマンド</param>
		/// <param name="successRes">成功文字列</param>
		/// <returns></returns>
		private bool SendAndReceiveSsl(string command, string successRes)
		{
			// Without an SslStream (sendType 0) the exchange goes over the plain stream.
			if (_StreamSSL == null) { return SendAndReceive(command, successRes); }

			_ResponseMsg = String.Empty;

			try
			{
			
				SendSSL(command);
				_ResponseMsg = ReceiveSsl();
				return _ResponseMsg.IndexOf(successRes) >= 0;
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

        private static bool OnRemoteCertificateValidationCallback(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // 証明書に問題がない場合のみOKを返します
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// TCPクローズ
        /// </summary>
        /// <returns></returns>
        public bool Close()
		{
			// Closes the plain stream and then the socket, and depends on _Stream from Open. When
			// _Stream is null, the exception is caught, the close code is written to
			// CSendMailSsl.ResultCode and false is returned.
			try
			{
				// 切断
				_Stream.Close();
				_Socket.Close();
				return true;
			}
			catch
			{
				CSendMailSsl.ResultCode = RESULT_CLOSE_ERR;
				return false;
			}
		}

		/// <summary>
		/// SslStreamクローズ
		/// </summary>
		/// <returns></returns>
		public bool CloseSsl()
		{
			// Closes the SslStream and then the socket. When no SslStream was opened, the call
			// ends in the catch, records the close code and returns false.
			try
			{
				// 切断
				_StreamSSL.Close();
				_Socket.Close();
				return true;
			}
			catch
			{
				CSendMailSsl.ResultCode = RESULT_CLOSE_ERR;
				return false;
			}
		}

		#endregion

		#region		認証処理
		/// <summary>
		/// SMTPサーバーへの接続処理
		/// </summary>
		/// <param name="hostName">ホスト名</param>
		/// <param name="sendType">送信方式(0:SSLなし, 1:SSL認証使用(465), 2:STARTTLS認証使用(587))</param>
		/// <returns>オープン成否</returns>
		public bool SmtpOpenEhlo(string hostName, int sendType)
		{
            bool ret = true;

            // Reset on each open because the flag is static and would otherwise still hold the
            // previous connection's result.
            _StartTlsSupported = false;
			if (ret)
			{
				// Mode 1 negotiates TLS before reading the greeting; modes 0 and 2 read the 220
				// greeting in plain text.
				if (sendType == (int)CSendMailSsl.SendType.Ssl)
				{
					ret = OpenAndReceiveSsl(_SmtpServer, _SmtpPort, SMTP_RESULT_CODE_READY);

					if (ret == false)
					{
						CSendMailSsl.ResultCode = RESULT_CODE_SSL_OPEN_ERR;
					}
				}
				else
				{
					ret = OpenAndReceive(_SmtpServer, _SmtpPort, SMTP_RESULT_CODE_READY);

					if (ret == false)
					{
						CSendMailSsl.ResultCode = RESULT_CODE_OPEN_ERR;
					}
				}
			}

			// STARTTLS path: plain EHLO, then STARTTLS, then a TLS handshake on the same socket,
			// then EHLO again over TLS. A missing STARTTLS keyword is reported by an exception,
			// not by a false return.
			if (sendType == (int)CSendMailSsl.SendType.StartTls && ret)
			{
				// The EHLO reply is judged only by whether it contains "STARTTLS", not by its 250
				// code.
				_StartTlsSupported = SendAndReceive(string.Format(SMTP_COMMAND_EHLO, hostName), SMTP_RESULT_STRTTLS);
				if (_StartTlsSupported == false)
				{
					CSendMailSsl.ResultCode = RESULT_CODE_STARTTLS_NOT_SUPPORTED;
					Close();
					throw new Exception("設定されているSMTPサーバーがSTARTTLSに対応していません。");
				}

				if (ret && _StartTlsSupported)
				{
					// The server must answer 220 before the handshake starts; otherwise the
					// STARTTLS command code is recorded and no TLS is attempted.
					ret = SendAndReceive(SMTP_COMMAND_STARTTLS, SMTP_RESULT_CODE_READY);
					if (ret)
					{
						ret = OpenOnlyStartTls(_SmtpServer, _SmtpPort);
						if (ret == false)
						{
							CSendMailSsl.ResultCode = RESULT_CODE_SSL_STARTTLS_OPEN_ERR;
						}
					}
					else
					{
						CSendMailSsl.ResultCode = RESULT_CODE_STARTTLS_CMD_ERR;
					}

					if (ret)
					{
						// After the handshake, EHLO is sent again over TLS. Its reply, left in
						// _ResponseMsg, is the one CSendMailSsl searches for AUTH mechanisms.
						ret = SendAndReceiveSsl(string.Format(SMTP_COMMAND_EHLO, hostName), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);
						if (ret == false)
						{
							// HELO is the fallback when EHLO gets no 250, and its reply then
							// replaces the EHLO reply in _ResponseMsg.
							ret = SendAndReceiveSsl(string.Format(SMTP_COMMAND_HELO, hostName), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);
							if (ret == false)
							{
								CSendMailSsl.ResultCode = RESULT_CODE_EHLO_ERR;
							}
						}
					}
				}
			}

			// In implicit-TLS and plain mode the greeting was already read, so only EHLO/HELO
			// remains.
			if (sendType != (int)CSendMailSsl.SendType.StartTls)
			{
				if (ret)
				{
					// In mode 1 this runs over TLS. In mode 0 it runs over the plain stream,
					// because SendAndReceiveSsl falls back when _StreamSSL is null.
					ret = SendAndReceiveSsl(string.Format(SMTP_COMMAND_EHLO, hostName), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);
					if (ret == false)
					{
						ret = SendAndReceiveSsl(string.Format(SMTP_COMMAND_HELO, hostName), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);
						if (ret == false)
						{
							CSendMailSsl.ResultCode = RESULT_CODE_EHLO_ERR;
						}
					}
				}
			}

			// Without an SslStream (plain mode, or STARTTLS before the handshake) only the plain
			// stream and the socket are closed, and the failure's own code is kept.
			if ( ret == false && _StreamSSL != null )
			{
				CloseSsl();
			}

			// In STARTTLS mode after a failed post-handshake EHLO, both closes run, CloseSsl first
			// and then Close. In implicit TLS only CloseSsl runs, and in plain mode only Close
			// runs.
			if (ret == false && (sendType == (int)CSendMailSsl.SendType.StartTls || _StreamSSL == null))
			{
				Close();
			}

			return ret;
		}

		/// <summary>
		/// SMTPサーバーへの接続処理
		/// </summary>
		/// <param name="hostName">ホスト名</param>
		/// <returns>オープン成否</returns>
		public bool SmtpOpenHelo(string hostName)
		{
			// Plain-only open: the greeting and then HELO, with no STARTTLS and no ResultCode set
			// on a false result. The connection is closed when either step fails.
			bool ret = true;

			if (ret)
			{
				ret = OpenAndReceive(_SmtpServer, _SmtpPort, SMTP_RESULT_CODE_READY);
			}

			if (ret)
			{
				ret = SendAndReceive(string.Format(SMTP_COMMAND_HELO, hostName), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);
			}

			if (ret == false)
			{
				Close();
			}

			return ret;
		}

		/// <summary>
		/// LOGIN認証処理
		/// 送受信順序は以下の通り
		/// Send:  AUTH LOGIN
		/// Recv: 334 VXNlcm5hbWU6
		/// Send:  ログイン名BASE64変換データ
		/// Recv: 334 UGFzc3dvcmQ6
		/// Send:  パスワードBASE64変換データ
		/// Recv: 235 2.7.0 Authentication successful
		/// </summary>
		/// <param name="account">アカウント名</param>
		/// <param name="password">パスワード</param>
		/// <returns>認証成功可否</returns>
		public bool AuthLogin(string account, string password)
		{
			// Each step runs only if the previous reply contained the expected code: 334 after
			// AUTH LOGIN and after the account, 235 after the password. ConvertBase64 appends
			// CRLF, so each Base64 value is sent as one line.
			bool ret = true;
			if (ret)
			{
				ret = SendAndReceive(string.Format(SMTP_COMMAND_AUTH, SMTP_AUTH_DATA_LOGIN), SMTP_RESULT_CODE_COMMAND_RESPONSE);
			}
			if (ret)
			{
				ret = SendAndReceive(ConvertBase64(account), SMTP_RESULT_CODE_COMMAND_RESPONSE);
			}
			if (ret)
			{
				ret = SendAndReceive(ConvertBase64(password), SMTP_RESULT_CODE_AUTH_SUCCESS);
			}
			return ret;
		}

		/// <summary>
		/// LOGIN認証処理
		/// 送受信順序は以下の通り
		/// Send:  AUTH LOGIN
		/// Recv: 334 VXNlcm5hbWU6
		/// Send:  ログイン名BASE64変換データ
		/// Recv: 334 UGFzc3dvcmQ6
		/// Send:  パスワードBASE64変換データ
		/// Recv: 235 2.7.0 Authentication successful
		/// </summary>
		/// <param name="account">アカウント名</param>
		/// <param name="password">パスワード</param>
		/// <returns>認証成功可否</returns>
		public bool AuthLoginSsl(string account, string password)
		{
			// Same sequence as AuthLogin, sent through SendAndReceiveSsl, so it uses TLS when an
			// SslStream exists and the plain stream otherwise.
			bool ret = true;
			if (ret)
			{
				ret = SendAndReceiveSsl(string.Format(SMTP_COMMAND_AUTH, SMTP_AUTH_DATA_LOGIN), SMTP_RESULT_CODE_COMMAND_RESPONSE);
			}
			if (ret)
			{
				ret = SendAndReceiveSsl(ConvertBase64(account), SMTP_RESULT_CODE_COMMAND_RESPONSE);
			}
			if (ret)
			{
				ret = SendAndReceiveSsl(ConvertBase64(password), SMTP_RESULT_CODE_AUTH_SUCCESS);
			}
			return ret;
		}
		/// <summary>
		/// PLAIN認証処理
		/// 送受信順序は以下の通り
		/// Send:  AUTH PLAIN
		/// Recv: 334
		/// Send:  ログイン名BASE64変換データ
		/// Recv: 235 2.7.0 Authentication successful
		/// </summary>
		/// <param name="account">アカウント名</param>
		/// <param name="password">パスワード</param>
		/// <returns>認証成功可否</returns>
		public bool AuthPlain(string account, string password)
		{
			// AUTH PLAIN is sent without an initial response. After the 334, the NUL-separated
			// credentials built from SMTP_COMMAND_PLAIN go as one Base64 line, which must be
			// answered with 235.
			bool ret = true;

			if (ret)
			{
				ret = SendAndReceive(string.Format(SMTP_COMMAND_AUTH, SMTP_AUTH_DATA_PLAIN), SMTP_RESULT_CODE_COMMAND_RESPONSE);
			}
			if (ret)
			{
				ret = SendAndReceive(ConvertBase64(string.Format(SMTP_COMMAND_PLAIN, account, password)), SMTP_RESULT_CODE_AUTH_SUCCESS);
			}
			return ret;
		}
		/// <summary>
		/// PLAIN認証処理
		/// 送受信順序は以下の通り
		/// Send:  AUTH PLAIN
		/// Recv: 334
		/// Send:  ログイン名BASE64変換データ
		/// Recv: 235 2.7.0 Authentication successful
		/// </summary>
		/// <param name="account">アカウント名</param>
		/// <param name="password">パスワード</param>
		/// <returns>認証成功可否</returns>
		public bool AuthPlainSsl(string account, string password)
		{
			// Same exchange as AuthPlain, routed through SendAndReceiveSsl.
			bool ret = true;

			if (ret)
			{
				ret = SendAndReceiveSsl(string.Format(SMTP_COMMAND_AUTH, SMTP_AUTH_DATA_PLAIN), SMTP_RESULT_CODE_COMMAND_RESPONSE);
			}
			if (ret)
			{
				ret = SendAndReceiveSsl(ConvertBase64(string.Format(SMTP_COMMAND_PLAIN, account, password)), SMTP_RESULT_CODE_AUTH_SUCCESS);
			}
			return ret;
		}

		/// <summary>
		/// CRAM-MD5認証処理
		/// 送受信順序は以下の通り
		/// Send:  AUTH CRAM-MD5
		/// Recv: 334 (BASE64変換されたチャレンジ文字列)
		/// Send:  ログイン名とチャレンジのHMAC-MD5結果を半角スペースで結合してBASE64変換したもの
		/// Recv: 235 2.7.0 Authentication successful
		/// </summary>
		/// <param name="account">アカウント名</param>
		/// <param name="password">パスワード</param>
		/// <returns>認証成功可否</returns>
		public bool AuthCramMD5(string account, string password)
        {
            bool ret = true;
            if (ret)
            {
                ret = SendAndReceive(string.Format(SMTP_COMMAND_AUTH, SMTP_AUTH_DATA_CRAM_MD5), SMTP_RESULT_CODE_COMMAND_RESPONSE);
            }
            if (ret)
            {
                // Substring(4) drops the "334 " prefix, leaving the Base64 challenge with its
                // trailing CRLF, which Convert.FromBase64String ignores as whitespace.
                ret = SendAndReceive(CramMd5String(_ResponseMsg.Substring(4), account, password), SMTP_RESULT_CODE_AUTH_SUCCESS);
            }
            return ret;
        }

        /// <summary>
        /// CRAM-MD5認証処理
        /// 送受信順序は以下の通り
        /// Send:  AUTH CRAM-MD5
        /// Recv: 334 (BASE64変換されたチャレンジ文字列)
        /// Send:  ログイン名とチャレンジのHMAC-MD5結果を半角スペースで結合してBASE64変換したもの
        /// Recv: 235 2.7.0 Authentication successful
        /// </summary>
        /// <param name="account">アカウント名</param>
        /// <param name="password">パスワード</param>
        /// <returns>認証成功可否</returns>
        public bool AuthCramMD5Ssl(string account, string password)
        {
            bool ret = true;
            if (ret)
            {
                ret = SendAndReceiveSsl(string.Format(SMTP_COMMAND_AUTH, SMTP_AUTH_DATA_CRAM_MD5), SMTP_RESULT_CODE_COMMAND_RESPONSE);
            }
            if (ret)
            {
                // Same challenge handling as AuthCramMD5; here _ResponseMsg is the reply read over
                // TLS or, without an SslStream, over the plain stream.
                ret = SendAndReceiveSsl(CramMd5String(_ResponseMsg.Substring(4), account, password), SMTP_RESULT_CODE_AUTH_SUCCESS);
            }
            return ret;
        }

        #endregion

        #region		メール送信処理

        /// <summary>
        /// 実メール送信処理(Ssl)
        /// </summary>
        /// <param name="mailMsg">メールメッセージ</param>
        /// <returns>送信処理成否</returns>
        public bool SmtpEnvelopeSSL(System.Net.Mail.MailMessage mailMsg)
        {
            // MailAddress.Address yields the bare address without any display name, and that is
            // what MAIL FROM and RCPT TO receive below.
            bool ret = true;

            // EHLO に対する応答のみで和名等の付加情報のあるアドレス(hoge<aaa@example.com>のような形式)
            // が指定されていた場合、MAIL FROM等で不正なアドレスのエラーが返ってくる可能性がある
            // メールアドレス以外を送らないように気をつけること
            if ( ret )
			{
                // MAIL FROM:の送信とレスポンス受信
                ret = SendAndReceiveSsl(string.Format(SMTP_COMMAND_MAIL, mailMsg.From.Address), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);
            }

			// Only the To collection is used, with each address sent as its own RCPT TO. The loop
			// stops at the first reply without 250, and that reply stays in _ResponseMsg for the
			// caller's error message.
			if ( ret )
			{
				foreach (MailAddress mailAddress in mailMsg.To)
				{
					// 配送できないアドレスがある場合もここで検知できる。
					ret = SendAndReceiveSsl(string.Format(SMTP_COMMAND_RCPT, mailAddress.Address), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);
					if ( ret == false )
					{
						break;
					}
				}

			}

            // A failure at MAIL FROM and a failure at any recipient record the same envelope code.
            if (!ret)
            {
                CSendMailSsl.ResultCode = RESULT_CODE_ENVELOPE_ERR;
            }

            return ret;

        }

        /// <summary>
        /// メール内容送信(Ssl)
        /// </summary>
        /// <param name="mailMsg">メールメッセージ</param>
        /// <returns>送信処理成否</returns>
        public bool SmtpDataSsl(System.Net.Mail.MailMessage mailMsg)
        {
            // Three exchanges in order: DATA expecting 354, the whole message expecting 250, and
            // QUIT expecting 221. On success the SMTP session ends here, so the caller only has to
            // close the connection afterwards.
            bool ret = true;

            // DATA命令-----------------------------------------
            if (ret)
            {
                //送信
                ret = SendAndReceiveSsl(SMTP_COMMAND_DATA, SMTP_RESULT_CODE_START_MAIL_INPUT);
            }
          
            // メール本文を送信
            if (ret)
            {
                // The payload from SmtpEditBody already ends with the "." line, so the 250 read
                // here is the server's acceptance of the whole message.
                ret = SendAndReceiveSsl(SmtpEditBody(mailMsg), SMTP_RESULT_CODE_ACTION_OK_COMPLETED);
            }

            // QUIT終了メッセージ ----------------------------
            if (ret)
            {
				// SMTPクローズ
				ret = SendAndReceiveSsl(SMTP_COMMAND_QUIT, SMTP_RESULT_CODE_CLOSING);
            }

			// A failure at DATA, at the message or at QUIT records the same text-send code.
			if (!ret)
			{
				CSendMailSsl.ResultCode = RESULT_CODE_TEXTSEND_ERR;
			}

			return ret;

        }

        /// <summary>
        /// メール本文の送信文字列編集処理
        /// </summary>
        /// <returns></returns>
        private string SmtpEditBody(System.Net.Mail.MailMessage mailMsg)
        {
            // Builds the complete DATA payload: headers, a blank line, the converted body and the
            // end-of-data line. The Date uses en-US names, so weekday and month are English
            // abbreviations, and the offset text is fixed by SMTP_DATA_DATE rather than taken from
            // the clock.
            StringBuilder mailBody = new StringBuilder();
            mailBody.AppendFormat(SMTP_DATA_DATE, DateTime.Now.ToString("ddd, dd MMM yyyy HH:mm:ss", new CultureInfo("en-US"))); // Dateヘッダ
            mailBody.AppendFormat(SMTP_DATA_FROM, mailMsg.From.Address); // Fromヘッダ
            mailBody.AppendFormat(SMTP_DATA_TO, this.EditToAddress(mailMsg.To)); // Toヘッダ
            // The empty line ending keeps the Base64 inside the encoded-word; SMTP_DATA_SUBJECT
            // supplies the CRLF after "?=".
            mailBody.AppendFormat(SMTP_DATA_SUBJECT, ENCODING_NAME, ConvertBase64(mailMsg.Subject, string.Empty)); // Subjectヘッダ
            mailBody.Append(SMTP_DATA_MIME_VER);
            mailBody.AppendFormat(SMTP_DATA_CONTENT_TYPE, ENCODING_NAME);
            mailBody.Append(SMTP_DATA_CONTENT_TRANSFER_ENCODING);
            // The leading CRLF produces the blank line that separates the headers from the body.
            // A body line that begins with "." gets a second one, so that it is not read as the end of data.
            mailBody.Append(string.Format("{0}{1}", CRLF, Convert7bit(mailMsg.Body)).Replace("\n.", "\n.."));
            // Writes CRLF "." CRLF, whose first CRLF ends the last body line, so a body "Hi" ends
            // the payload as "\r\nHi\r\n.\r\n". Because the dot-doubling Replace runs on text that
            // starts with the separating CRLF, a first body line beginning with "." is doubled as
            // well.
            mailBody.AppendFormat("{0}.{0}", CRLF);

            return mailBody.ToString(); // 本文

        }

		/// <summary>
		/// Default form used for protocol lines: the Base64 text followed by CRLF.
		/// </summary>
		private string ConvertBase64(string sourceStr)
		{
			return ConvertBase64(sourceStr, CRLF);
		}
		/// <summary>
		/// BASE64変換処理
		/// </summary>
		/// <param name="sourceStr">変換元文字列</param>
		/// <returns>変換後文字列(末尾に改行付き)</returns>
		private string ConvertBase64(string sourceStr, string endWith)
        {
            // Converts the text to ISO-2022-JP bytes before Base64, so credentials and subject are
            // encoded in that charset; "abc" becomes "YWJj" followed by endWith.
            Encoding enc = Encoding.GetEncoding(ENCODING_NAME); // エンコーディング
            return string.Format("{0}{1}", Convert.ToBase64String(enc.GetBytes(sourceStr)), endWith);
        }

        private string Convert7bit(string sourceStr)
        {
            // Turns the text into its ISO-2022-JP bytes and then back into a string with
            // Encoding.Default, so the returned characters follow the 7-bit byte sequence rather
            // than the original characters.
            Encoding enc = Encoding.GetEncoding(ENCODING_NAME); // エンコーディング
            return Encoding.Default.GetString(enc.GetBytes(sourceStr));
        }

        private string CramMd5String(string challenge, string account, string password)
        {
            // The challenge must be valid Base64; otherwise a FormatException reaches the caller's
            // catch.
            byte[] challengeBase64 = Convert.FromBase64String(challenge); // BASE64デコード

            // The HMAC key is the password's ASCII bytes, so characters outside ASCII become '?'
            // before hashing.
            HMACMD5 hmacs = new HMACMD5(Encoding.ASCII.GetBytes(password));
            byte[] hash = hmacs.ComputeHash(challengeBase64);
            hmacs.Clear();

            // BitConverter writes bytes as "A1-B2-..."; removing the dashes and lowercasing gives
            // the 32-character hex digest of the 16-byte HMAC-MD5, as "a1b2...".
            string cramMd5Result = BitConverter.ToString(hash).Replace("-", "").ToLower();

            // The response is "account hexdigest", which ConvertBase64 then encodes and ends with
            // CRLF.
            cramMd5Result = string.Format("{0} {1}", account, cramMd5Result);

            // BASE64エンコード
            return ConvertBase64(cramMd5Result);
        }
        #endregion

        /// <summary>
        /// Joins the bare addresses with ", " for the To header, so two recipients give "first,
        /// second". rcptTo[0] is read before Count is checked, so at least one recipient is
        /// required.
        /// </summary>
        private string EditToAddress(MailAddressCollection rcptTo)
        {
            StringBuilder mailBody = new StringBuilder();
            int i = 0;
            mailBody.AppendFormat("{0}", rcptTo[i++].Address);
            while (i < rcptTo.Count)
            {
                mailBody.AppendFormat(", {0}", rcptTo[i++].Address);
            }

            return mailBody.ToString();
        }

        #region		送信前受信処理
        /// <summary>
        /// 送信前受信処理
        /// </summary>
        /// <param name="port">ポート番号</param>
        /// <returns>処理成否</returns>
        public bool PopBeforeSmtp(string hostName, int port, string account, string password)
        {
            // Logs in to a POP3 server over plain TCP with USER and PASS and then sends QUIT, each
            // reply needing "+OK"; Receive stops at the single "+OK" or "-ERR" line. It reuses
            // this instance's socket fields and ends with Close, so it belongs before
            // SmtpOpenEhlo, which opens a fresh connection.
            bool ret = true;

            if (ret)
            {
                ret = OpenAndReceive(hostName, port, POP3_RESULT_CODE_OK); // POPオープン＋ハンドシェイク
            }

            if (ret)
            {
                ret = SendAndReceive(string.Format(POP3_COMMAND_USER, account), POP3_RESULT_CODE_OK); // ユーザー送信＋承諾受信
            }

            if (ret)
            {
                ret = SendAndReceive(string.Format(POP3_COMMAND_PASS, password), POP3_RESULT_CODE_OK); // パスワード送信＋承諾受信
            }

            if (ret)
            {
                ret = SendAndReceive(POP3_COMMAND_QUIT, POP3_RESULT_CODE_OK); // クローズ送信＋承諾受信
            }

            // Closes the POP3 connection both after success and after a step that returned false.
            Close(); // クローズ

            return ret;
        }
		#endregion
	}
}
