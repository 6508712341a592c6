/*
 * Runs CSendMailSsl.MailSendSsl and CSmtpSsl against a local SMTP stub started through Peers.Smtp,
 * each test on its own port with its own flags, and against a POP3 peer. Send always posts the
 * same subject and body from the same sender and user. It varies only the port, sendType,
 * recipients and password, and AssertReceived checks the single mail the stub received. The body
 * holds a line of just "." and a line starting with "..", so comparing it exactly checks SMTP
 * dot-stuffing both ways.
 */
using System;
using SmtpSSL;
using Xunit;

// 002 の CSendMailSsl / CSmtpSsl を stubs/smtp (smtp-server) と dovecot に対して動かす
public class SmtpSslTests
{
    const string Subject = "アラーム通知 テスト";
    const string Body = "通話録音装置との接続を確認できません。\r\n.\r\n..line 3";

    static bool Send(int port, int sendType, string to, string pass, out string errMsg, out int code)
    {
        errMsg = ""; code = 0;
        return CSendMailSsl.MailSendSsl(to, "from@example.com", "user", pass, "localhost", port,
            Subject, Body, sendType, ref errMsg, ref code);
    }

    static void AssertReceived(Peers.Smtp smtp, string user, params string[] to)
    {
        // Assert.Single fails if the stub received no mail or more than one.
        var mail = Assert.Single(smtp.WaitMails(1));
        Assert.Equal("from@example.com", mail.From);
        Assert.Equal(to, mail.To);
        Assert.Equal(user, mail.User);
        Assert.Equal(Subject, mail.Subject);
        // Only trailing line breaks are trimmed. Dots and inner line breaks must come through
        // unchanged.
        Assert.Equal(Body, mail.Body.TrimEnd('\r', '\n'));
    }

    /// <summary>
    /// sendType 1 against stubs started with --secure, once for each offered mechanism list. The
    /// last row also passes --split to the stub.
    /// </summary>
    [Theory]
    [InlineData(12601, "CRAM-MD5,PLAIN,LOGIN")]
    [InlineData(12602, "PLAIN,LOGIN")]
    [InlineData(12603, "LOGIN")]
    [InlineData(12609, "PLAIN --split")]
    public void ImplicitTlsWithEachAuthMechanism(int port, string mechanisms)
    {
        using (var smtp = new Peers.Smtp(port, "--secure --auth " + mechanisms))
        {
            Assert.True(Send(port, 1, "to@example.com", "pass", out var err, out var code), err);
            // A successful send also reports code 0x05201100 through the ref parameter.
            Assert.Equal(0x05201100, code);
            AssertReceived(smtp, "user", "to@example.com");
        }
    }

    [Fact]
    public void ImplicitTlsWithoutAuthAndSeveralRecipients()
    {
        using (var smtp = new Peers.Smtp(12604, "--secure"))
        {
            Assert.True(Send(12604, 1, "a@example.com,b@example.com", "pass", out var err, out _), err);
            // Without --auth the stub records no user. The comma-separated To field arrives as two
            // recipients.
            AssertReceived(smtp, null, "a@example.com", "b@example.com");
        }
    }

    [Fact]
    public void StartTls()
    {
        using (var smtp = new Peers.Smtp(12605, "--starttls --auth PLAIN"))
        {
            Assert.True(Send(12605, 2, "to@example.com", "pass", out var err, out _), err);
            AssertReceived(smtp, "user", "to@example.com");
        }
        using (new Peers.Smtp(12606, "--auth PLAIN"))
        {
            // sendType 2 against a stub started without --starttls must fail and report code
            // 0x05200201.
            Assert.False(Send(12606, 2, "to@example.com", "pass", out _, out var code));
            Assert.Equal(0x05200201, code);
        }
    }

    [Fact]
    public void PlainConnection()
    {
        using (var smtp = new Peers.Smtp(12607, "--auth LOGIN"))
        {
            // sendType 0 sends without TLS to a stub started with LOGIN only.
            Assert.True(Send(12607, 0, "to@example.com", "pass", out var err, out _), err);
            AssertReceived(smtp, "user", "to@example.com");
        }
    }

    [Fact]
    public void WrongPasswordAndBadSendType()
    {
        using (var smtp = new Peers.Smtp(12608, "--secure --auth CRAM-MD5,PLAIN"))
        {
            Assert.False(Send(12608, 1, "to@example.com", "wrong", out var err, out var code));
            Assert.Equal(0x05200501, code);
            // The error text starts with the server's 535 reply.
            Assert.StartsWith("535", err);
            // sendType 3 fails as well, and the stub received no mail from either attempt.
            Assert.False(Send(12608, 3, "to@example.com", "pass", out _, out _));
            Assert.Empty(smtp.Mails());
        }
    }

    [Fact]
    public void PopBeforeSmtpLogsIn()
    {
        Peers.StartPop3(11110);
        Assert.True(new CSmtpSsl("127.0.0.1", 25).PopBeforeSmtp("127.0.0.1", 11110, "popuser", "poppass"));
        var sw = System.Diagnostics.Stopwatch.StartNew();
        Assert.False(new CSmtpSsl("127.0.0.1", 25).PopBeforeSmtp("127.0.0.1", 11110, "popuser", "wrong"));
        // The failed POP login must return within 30 s rather than wait for a reply after -ERR.
        Assert.True(sw.Elapsed.TotalSeconds < 30, "a -ERR reply was waited on");
    }
}
