/*
 * Sends one plain-text mail by driving a CSmtpSsl connection through fixed stages: connect and
 * greet with SmtpOpenEhlo, authenticate with the mechanisms the server advertised, send the
 * envelope with SmtpEnvelopeSSL, then send the content and QUIT with SmtpDataSsl, and finally call
 * CloseSsl. Each stage runs only if the previous one succeeded. Failure detail travels through the
 * static ResultCode, which CSmtpSsl sets deep inside its calls, and is copied into the caller's
 * resultCode. When no stage recorded a code, a catch block substitutes an unexpected-error code
 * for the stage that threw.
 */
using System;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace SmtpSSL
{
    public class CSendMailSsl
    {
        static CSendMailSsl() { }

        #region		プロパティ

        /// <summary>
        /// The numeric values match the int sendType taken by MailSendSsl: 0 plain, 1 TLS from
        /// connect, 2 STARTTLS upgrade. The range check in MailSendSsl uses StartTls as its upper
        /// bound.
        /// </summary>
        public enum SendType
        {
            None = 0,
            Ssl,        // SSL認証方式
            StartTls,    // StartTLS認証方式		
        };

        // 応答結果コード
        private const int RESULT_CODE_CRAM_MD5_AUTH_ERR = 0x05200501;
        private const int RESULT_CODE_PLAIN_AUTH_ERR = 0x05200601;
        private const int RESULT_CODE_LOGIN_AUTH_ERR = 0x05200701;
        private const int RESULT_UNEXPECTED_ERR = 0x05209901;  // 想定外のエラー
        private const int RESULT_UNEXPECTED_OPEN_ERR = 0x05209901;  // 想定外のエラー
        private const int RESULT_UNEXPECTED_AUTH_ERR = 0x05209902;  // 想定外のエラー
        private const int RESULT_UNEXPECTED_ENVELOPE_ERR = 0x05209903;  // 想定外のエラー
        private const int RESULT_UNEXPECTED_SEND_ERR = 0x05209904;  // 想定外のエラー

        // 正常終了コード
        private const int RESULT_CODE_NORMAL_END = 0x05201100;

        #endregion

        #region 応答結果コード
        /// <summary>
        /// One value for the whole process. CSmtpSsl writes it through ResultCode when a step
        /// fails, and it is reset to 0 at the start of every MailSendSsl call, so 0 means no step
        /// has reported a code yet.
        /// </summary>
        private static int	_ResultCode; // 結果コード

        /// <summary>
        /// 結果コードプロパティ
        /// </summary>
        public static int ResultCode
        {
            set
            {
                _ResultCode = value;
            }

            get
            {
                return _ResultCode;
            }
        }
        #endregion

        #region		メール送信処理

        /// <summary>
        /// メール送信処理
        /// </summary>
        /// <param name="send_to">送信先アドレス(複数指定の場合はカンマ区切りを予定)</param>
        /// <param name="send_from">送信元アドレス</param>
        /// <param name="account">SMTPアカウント</param>
        /// <param name="password">SMTPパスワード</param>
        /// <param name="smtp_server">SMTPサーバー</param>
        /// <param name="smtp_port">SMTPポート番号</param>
        /// <param name="subject">件名</param>
        /// <param name="body">本文</param>
        /// <param name="sendType">送信タイプ 0:SSL未使用 1:SSL認証使用 2:STARTTLS認証使用</param>
        /// <param name="errMsg">エラー文字列</param>
        /// <param name="resultCode">エラーコード			</param>
        /// <returns></returns>
        public static bool MailSendSsl(
            string send_to,
            string send_from,
            string account,
            string password,
            string smtp_server,
            int smtp_port,
            string subject,
            string body,
            int sendType,
            ref string errMsg,
            ref int resultCode
            )
        {
            try
            {
                // Cleared first so that the catch blocks below can tell a code recorded during
                // this send (non-zero) from none (0).
                _ResultCode = 0;

                // Anything outside 0..2 is refused before any connection, and errMsg and
                // resultCode are left untouched.
                if (sendType < 0 || sendType > (int)SendType.StartTls)
                {
                    return false;
                }

                // resultCode is zeroed only after the type check. From here on, an invalid address
                // in send_from or send_to makes the MailMessage constructor throw, and the outer
                // catch reports that as その他エラー.
                resultCode = 0;

                // 送信メール内容チェック
                MailMessage mailMsg = new MailMessage(send_from, send_to, subject, body);

                // SMTPオープン以下、送信処理
                CSmtpSsl smtp = new CSmtpSsl(smtp_server, smtp_port);
                bool ret;

                try
                {
                    // SMTPサーバーに接続し、SMTPコマンドを送信してレスポンスを得ます。
                    if (smtp.SmtpOpenEhlo(prTryGetHostName(), sendType) == false)
                    {
                        // A false return without an exception means the greeting or EHLO/HELO got
                        // no expected reply; SmtpOpenEhlo has already stored its specific code in
                        // _ResultCode.
                        errMsg = "SMTPサーバー接続に失敗しました。";
                        resultCode = _ResultCode;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // A zero _ResultCode means whatever threw recorded no code. Otherwise the code
                    // set inside CSmtpSsl, for example the STARTTLS-not-supported code set just
                    // before its exception, is passed on.
                    if (_ResultCode == 0)
                    {
                        resultCode = RESULT_UNEXPECTED_OPEN_ERR;	// 想定外のエラー
                    }
                    else
                    {
                        resultCode = _ResultCode;
                    }
                    errMsg = string.Format("SMTPサーバー接続に失敗しました。({0})", ex.Message);
                    return false;
                }

                ret = true;
                if (ret)
                {
                    // Relies on smtp.ResponseMessage still holding the last EHLO or HELO reply
                    // from SmtpOpenEhlo, because that text is where the advertised AUTH mechanisms
                    // are searched for.
                    ret = SmtpAuthenticationSsl(ref smtp, ref errMsg, account, password);
                }

                if (ret)
                {
                    // MAIL FROM, RCPT TOのエンベロープ送信処理を実行
                    try
                    {
                        // MAIL FROM and RCPT TO go over the SslStream, or over the plain stream
                        // when sendType 0 opened no SslStream.
                        ret = smtp.SmtpEnvelopeSSL(mailMsg);
                    }
                    catch (Exception ex)
                    {
                        if (_ResultCode == 0)
                        {
                            resultCode = RESULT_UNEXPECTED_ENVELOPE_ERR;	// 想定外のエラー
                        }
                        else
                        {
                            resultCode = _ResultCode;
                        }
                        errMsg = string.Format("エンベロープコマンドの送信に失敗しました。({0})", ex.Message);
                        ret = false;
                    }

                }

                if (ret)
                {
                    // メール本文送信
                    try
                    {
                        // SmtpDataSsl also sends QUIT, so after a true result the SMTP session is
                        // already ended and only CloseSsl remains.
                        ret = smtp.SmtpDataSsl(mailMsg);
                    }
                    catch (Exception ex)
                    {
                        if (_ResultCode == 0)
                        {
                            resultCode = RESULT_UNEXPECTED_SEND_ERR;	// 想定外のエラー
                        }
                        else
                        {
                            resultCode = _ResultCode;
                        }
                        errMsg = string.Format("メール本文の送信に失敗しました。({0})", ex.Message);
                        ret = false;
                    }
                }

                if (!ret)
                {
                    // On any failure, errMsg is replaced by the last server reply with its line
                    // breaks removed, so messages set by the catch blocks or by authentication
                    // give way to it. If the failure was an exception thrown during a send or
                    // receive, that reply is empty, because each exchange clears it first.
                    errMsg = smtp.ResponseMessage.Replace("\r\n", "");

                    // A code already placed in resultCode by a catch block is kept. Otherwise the
                    // code recorded in _ResultCode by the failing stage, such as the envelope or
                    // authentication code, is used.
                    if (resultCode < 1)
                    {
                        resultCode = _ResultCode;
                    }
                }
                else
                {
                    // Success is reported with a fixed completion code rather than with 0.
                    resultCode = RESULT_CODE_NORMAL_END;
                }

                smtp.CloseSsl();

                return ret;
            }
            catch (Exception ex)
            {
                // Reached for exceptions outside the staged try blocks, such as MailMessage
                // rejecting an address. In that case _ResultCode is normally still 0, so the
                // connection-stage unexpected code is reported.
                if (_ResultCode == 0)
                {
                    resultCode = RESULT_UNEXPECTED_OPEN_ERR;	// 想定外のエラー
                }
                else
                {
                    resultCode = _ResultCode;
                }
                errMsg = string.Format("その他エラー。({0})", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// SMTH認証処理
        /// 
        /// 参考：https://tools.ietf.org/html/rfc4954
        /// 
        /// 送受信順序は以下の通り
        /// C: AUTH LOGIN
        /// S: 334 VXNlcm5hbWU6
        /// C: user-name
        /// S: 334 UGFzc3dvcmQ6
        /// C: password
        /// S: 235 2.7.0 Authentication successful
        /// 
        /// </summary>
        /// <param name="smtp">SMTP</param>
        /// <param name="errMsg">エラーメッセージ</param>
        /// <param name="account">SMTPアカウント名</param>
        /// <param name="password">SMTPパスワード</param>
        /// <returns>true:成功 false:失敗</returns>
        private static bool SmtpAuthenticationSsl(ref CSmtpSsl smtp, ref string errMsg, string account, string password)
		{
			bool ret = true;

            // Authentication is attempted only if the current reply contains "AUTH". If it does
            // not, no AUTH command is sent and true is returned, so the send continues
            // unauthenticated.
            if (smtp.ResponseMessage.IndexOf(CSmtpSsl.SMTP_AUTH_DATA_AUTH) >= 0)
            {
                try
                {

                    // Mechanisms are tried in the order CRAM-MD5, PLAIN, LOGIN, each only if its
                    // name occurs in ResponseMessage. After a successful mechanism,
                    // ResponseMessage holds that mechanism's final reply, so the later IndexOf
                    // checks search that reply instead of the EHLO list.
                    if (ret && smtp.ResponseMessage.IndexOf(CSmtpSsl.SMTP_AUTH_DATA_CRAM_MD5) >= 0)
                    {
                        ret = smtp.AuthCramMD5Ssl(account, password);
                    }
                    // ret was true before the CRAM-MD5 attempt, so a false here comes only from
                    // that attempt. Each failure records its own mechanism code and returns at
                    // once, so a later mechanism is never tried as a fallback.
                    if (ret == false)
                    {
                        ResultCode = RESULT_CODE_CRAM_MD5_AUTH_ERR;
                        return ret;
                    }

                    if (ret && smtp.ResponseMessage.IndexOf(CSmtpSsl.SMTP_AUTH_DATA_PLAIN) >= 0)
                    {
                        ret = smtp.AuthPlainSsl(account, password);
                    }
                    if (ret == false)
                    {
                        ResultCode = RESULT_CODE_PLAIN_AUTH_ERR;
                        return ret;
                    }

                    if (ret && smtp.ResponseMessage.IndexOf(CSmtpSsl.SMTP_AUTH_DATA_LOGIN) >= 0)
                    {
                        ret = smtp.AuthLoginSsl(account, password);
                    }
                    if (ret == false)
                    {
                        ResultCode = RESULT_CODE_LOGIN_AUTH_ERR;
                        return ret;
                    }
                }
                catch (Exception ex)
                {
                    // Covers exceptions from the exchanges and from decoding a CRAM-MD5 challenge.
                    // MailSendSsl later replaces the message set here with the last server reply,
                    // because ret is false.
                    ResultCode = RESULT_UNEXPECTED_AUTH_ERR;	// 想定外のエラー
                    errMsg = string.Format("SMTPサーバー認証に失敗しました。（{0}）", ex.Message);
                    return false;
                }
            }

			if ( ret == false )
			{
				errMsg = "SMTPサーバー認証に失敗しました。";
			}

			return ret;
		}
		#endregion

		#region		ホスト名取得
		/// <summary>
		/// ホスト名取得
		/// </summary>
		/// <returns>ホスト名</returns>
		private static string prTryGetHostName()
		{
			try
			{
				// On failure the empty result makes the EHLO and HELO commands go out with an
				// empty domain, as "EHLO \r\n".
				return Dns.GetHostName();
			}
			catch
			{
				return "";
			}
		
		}
		#endregion

    }

}
