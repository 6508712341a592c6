/*
 * Exercises the program's alarm and status mail end to end: each test builds report settings,
 * installs them on the UI thread, and forces the main form's once-a-minute pass so queued events
 * or a due status report are sent. The stub SMTP server started through Peers saves every mail it
 * accepts, and the tests read those mails back to check recipients, sender, subject and body.
 * Failures are checked through the mail log instead. Each test uses its own port so that no two
 * stub servers collide, and Dispose restores the default settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using VR_AL700;
using VR_AL700CL;
using VR_Cryptography;
using Xunit;

// Alarm and status mail: frmMain's minute pass, CMailNotice, 002 for TLS and CSmtp for plain mail,
// against stubs/smtp (and dovecot for POP before SMTP)
[Collection("App")]
public class MailTests : IDisposable
{
    /// <summary>
    /// The shared App fixture of the "App" collection, so these tests run one at a time against the
    /// same running program and its REC2 peer.
    /// </summary>
    readonly App _app;
    public MailTests(App app) { _app = app; }

    // each test applies its report settings; the defaults come back after it
    public void Dispose() { Apply(new CSetting().m_Setting); }

    /// <summary>
    /// Builds settings that send to the stub server on the given port. Recipient 0 has every kind
    /// ticked, while recipient 1 has only Report. The tests expect only recipient 0 to receive both
    /// the disconnect alarm and the status report, so Report alone does not bring those mails to
    /// recipient 1.
    /// </summary>
    static CSetting.INFO_SETTING Report(int port)
    {
        var s = new CSetting().m_Setting;
        s.Alarm_Report.SendReport = SelectFlag.On;
        s.Alarm_Report.SMTP_Server = "localhost";
        s.Alarm_Report.SMTP_Port = port;
        s.Alarm_Report.MailAdr = "alarm@example.com";
        s.Alarm_Report.SMTPAccount = "smtpuser";
        // The passwords are stored encrypted through CCryptography, the form the settings hold
        // them in.
        s.Alarm_Report.SMTPPassword = CCryptography.EncryptString("smtppass");
        s.Alarm_Report.SMTPAccountPOP3 = SMTPAccountPOP3Use.Smtp;
        s.Alarm_Report.POP3_Server = "127.0.0.1";
        s.Alarm_Report.POP3_Port = 11110;
        s.Alarm_Report.Account = "popuser";
        s.Alarm_Report.Password = CCryptography.EncryptString("poppass");
        s.Alarm_Report_Mail[0].MailAdr = "ops0@example.com";
        s.Alarm_Report_Mail[0].Report = SelectFlag.On;
        s.Alarm_Report_Mail[0].SystemReport = SelectFlag.On;
        s.Alarm_Report_Mail[0].CheckReport = SelectFlag.On;
        s.Alarm_Report_Mail[1].MailAdr = "ops1@example.com";
        s.Alarm_Report_Mail[1].Report = SelectFlag.On;
        s.Alarm_Report_Mail[1].SystemReport = SelectFlag.Off;
        s.Alarm_Report_Mail[1].CheckReport = SelectFlag.Off;
        return s;
    }

    void Apply(CSetting.INFO_SETTING s)
    {
        // Both the main form's settings and the static frmSessionMain.m_Setting get the same
        // object, so every reader sees the same values.
        _app.Ui(() => { _app.Main._Settings.m_Setting = s; frmSessionMain.m_Setting = s; });
    }

    // the timer's once-a-minute pass runs at its next tick
    void MinutePass()
    {
        // The field is private, so it is reached through reflection. If it were renamed, GetField
        // would return null and SetValue would throw a NullReferenceException.
        _app.Ui(() => typeof(frmMain).GetField("_LastCheckedTimeMinute", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(_app.Main, -1));
    }

    [Fact]
    public void DisconnectAlarmIsMailedToItsRecipientsInsideTheSendWindow()
    {
        var s = Report(12620);
        s.Alarm_Report.TimeSetting = SelectFlag.On;
        // The window is set two to three hours ahead, so the current time falls outside it.
        // AddHours carries over midnight: at 23:30 the start hour is 1 and the end hour is 2.
        DateTime later = DateTime.Now.AddHours(2);
        s.Alarm_Report.StartTime_Hour = later.Hour;
        s.Alarm_Report.EndTime_Hour = later.AddHours(1).Hour;
        using (var smtp = new Peers.Smtp(12620, ""))
        {
            try
            {
                Apply(s);
                // stSession[1] is the session the assertions on REC2 follow. The alarm can only be
                // raised once that session has connected.
                App.WaitUntil(() => frmSessionMain.Instance.stSession[1].connectStatus == ConnectStatus.Connect_Stay, 40, "REC2 connected");
                _app.Rec2.Stop();
                App.WaitUntil(() => frmSessionMain.Instance.stSession[1].alarmInfo == AlarmInfo.NoConnect_ConnectedNG, 60, "disconnect alarm");

                // outside the send window nothing is sent
                MinutePass();
                // Gives the forced pass time to run, so that the empty result means it declined to
                // send and not that it had not run yet.
                Thread.Sleep(4000);
                Assert.Empty(smtp.Mails());

                // the window opens: one mail, to the recipient ticked for connect alarms only
                s.Alarm_Report.StartTime_Hour = DateTime.Now.AddHours(-1).Hour;
                // Around midnight the start hour can exceed the end hour: at 00:30 the start is 23
                // and the end is 1.
                s.Alarm_Report.EndTime_Hour = DateTime.Now.AddHours(1).Hour;
                Apply(s);
                MinutePass();
                var mail = smtp.WaitMails(1, 30).Single();
                Assert.Equal(new[] { "ops0@example.com" }, mail.To);
                Assert.Equal("alarm@example.com", mail.From);
                Assert.Equal("VR-AL900CL Mail Notification", mail.Subject);
                Assert.Contains("[イベント]", mail.Body);
                Assert.Contains("接続アラーム", mail.Body);
                Assert.Contains("REC2", mail.Body);
                // A short wait before counting again confirms that no second mail for the same
                // alarm follows.
                Thread.Sleep(2000);
                Assert.Single(smtp.Mails());
            }
            finally
            {
                // REC2 is restarted even on failure, so later tests in the collection find it
                // connected.
                _app.Rec2.Start();
            }
        }
    }

    [Fact]
    public void StatusReportIsMailedAtItsTimeToItsRecipients()
    {
        var s = Report(12621);
        using (var smtp = new Peers.Smtp(12621, ""))
        {
            // Hour and minute are read separately. At 10:59:59.999 they can come out as 10 and 0
            // if the minute turns between the two reads.
            s.Alarm_Report.CheckSendTime_Hour = DateTime.Now.Hour;
            s.Alarm_Report.CheckSendTime_Minute = DateTime.Now.Minute;
            Apply(s);
            MinutePass();
            var mail = smtp.WaitMails(1, 30).Single();
            Assert.Equal(new[] { "ops0@example.com" }, mail.To);
            Assert.Contains("[アラーム情報]", mail.Body);
        }
    }

    // disconnect events of REC2 (one by default) queued as frmSessionMain queues them, then
    // frmMain's minute pass with the report settings s
    void SendQueue(CSetting.INFO_SETTING s, params string[] messages)
    {
        // With no messages given, one default disconnect event is queued.
        foreach (string message in messages.Length == 0 ? new[] { "通話録音装置と接続できません。" } : messages)
        {
            var ev = new CEventLog.t_Event_Log();
            ev.LogDateTime = DateTime.Now;
            ev.Code = 0x05100000;
            ev.Type = 2;
            ev.Show = 1;
            ev.Source = "AL900CL";
            ev.Message = message;
            ev.Notes = "";
            // A new CMailNotice is made for every event, yet the full-queue test expects all of
            // them in one mail, so the queue outlives each instance.
            new CMailNotice(s).prAddSendQMail(1, ev);
        }
        Apply(s);
        MinutePass();
    }

    [Fact]
    public void AFullQueueMailsItsNewestHundredEvents()
    {
        using (var smtp = new Peers.Smtp(12627, ""))
        {
            // 101 events before the send: the oldest gives way, the other 100 go in one mail
            SendQueue(Report(12627), Enumerable.Range(1, 101).Select(i => "event-" + i.ToString("D3")).ToArray());
            string body = smtp.WaitMails(1, 30).Single().Body;
            Assert.DoesNotContain("event-001", body);
            Assert.Contains("event-002", body);
            Assert.Contains("event-101", body);
        }
    }

    [Theory]
    [InlineData(1, "--secure --auth PLAIN --user smtpuser --pass smtppass")]
    [InlineData(2, "--starttls --auth LOGIN --user smtpuser --pass smtppass")]
    [InlineData(0, "--auth CRAM-MD5 --user smtpuser --pass smtppass")]
    public void EncryptionAndAuthentication(int encryption, string server)
    {
        // The ports run from 12622 to 12624 for encryption 0 to 2, stopping just below the 12625
        // used by PopBeforeSmtp.
        var s = Report(12622 + encryption);
        s.Alarm_Report.SMTPAuthentication = SelectFlag.On;
        s.Alarm_Report.SMTP_Encryption = encryption;
        using (var smtp = new Peers.Smtp(12622 + encryption, server))
        {
            SendQueue(s);
            var mail = smtp.WaitMails(1, 30).Single();
            // User is the account the stub server saw authenticate, which shows that the decrypted
            // SMTP account was used.
            Assert.Equal("smtpuser", mail.User);
            Assert.Equal(new[] { "ops0@example.com" }, mail.To);
        }
    }

    [Fact]
    public void PopBeforeSmtp()
    {
        var s = Report(12625);
        s.Alarm_Report.POPbeforeSMTP = SelectFlag.On;
        using (var smtp = new Peers.Smtp(12625, ""))
        {
            // an alarm message "." stands on a line of its own in the body, which arrives whole
            SendQueue(s, ".");
            var mail = smtp.WaitMails(1, 30).Single();
            Assert.Equal(new[] { "ops0@example.com" }, mail.To);
            // SMTP ends the data at a line holding only ".", so the sender must double it. The
            // stub then gives back the single "." within the body.
            Assert.Contains("\r\n.\r\n", mail.Body);

            // a wrong POP3 password fails the send in seconds
            var added = App.LogAdded(LogWriteTo.MAIL);
            s.Alarm_Report.Password = CCryptography.EncryptString("wrong");
            SendQueue(s);
            App.WaitUntil(() => added().Contains("POP before SMTP認証に失敗"), 30, "POP failure logged");
            // The failed POP login must stop the SMTP send, so only the earlier mail exists.
            Assert.Single(smtp.Mails());
        }
    }

    [Fact]
    public void WrongPasswordIsLogged()
    {
        var s = Report(12626);
        s.Alarm_Report.SMTPAuthentication = SelectFlag.On;
        s.Alarm_Report.SMTPPassword = CCryptography.EncryptString("wrong");
        var added = App.LogAdded(LogWriteTo.MAIL);
        using (var smtp = new Peers.Smtp(12626, "--auth PLAIN --user smtpuser --pass smtppass"))
        {
            SendQueue(s);
            // The failure log entry must name the recipient the send was for.
            App.WaitUntil(() => added().Contains("メール送信失敗") && added().Contains("ops0@example.com"), 30, "failure logged");
            Assert.Empty(smtp.Mails());
        }
    }
}
