/*
 * Drives the settings screens the way the tray menu opens them, on the shared App instance. A test
 * clicks a menu item, finds the form it opened, and fills controls by name or screen position.
 * Buttons are clicked through ClickAnswering, which returns the text of the message box that
 * follows. Results are checked in three places: the settings file on disk, frmSessionMain's static
 * fields and the main form's settings. Every control access goes through _app.Ui so it runs on the
 * program's UI thread. Dispose hands the saved bytes to App.Restore, so each test starts from the
 * same two-recorder list REC1/REC2.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VR_AL700CL;
using VR_CM700CL;
using Xunit;

// The settings screens as the tray menu opens them: 設定, 接続先, メール通報, 登録値
[Collection("App")]
public class SettingsTests : IDisposable
{
    readonly App _app;
    /// <summary>
    /// Read when xUnit constructs the class for a test, before that test changes anything.
    /// </summary>
    readonly byte[] _saved = File.ReadAllBytes(App.SettingPath);
    public SettingsTests(App app) { _app = app; }

    // the settings file and the program's settings come back as they were before each test
    public void Dispose() { _app.Restore(_saved); }

    /// <summary>
    /// Deserializes the file itself, so asserts see what reached disk rather than an in-memory
    /// copy.
    /// </summary>
    static CSetting Saved() { return (CSetting)CSerialize.LoadFromBinaryFile(App.SettingPath); }

    ToolStripMenuItem Menu(string text)
    {
        // Searches top-level items and one level of their drop-downs, so sub-items such as エクスポート
        // are found too. First throws if no text matches.
        return _app.Ui(() => _app.Main.ContextMenuStrip.Items.OfType<ToolStripMenuItem>()
            .SelectMany(i => new[] { i }.Concat(i.DropDownItems.OfType<ToolStripMenuItem>())).First(i => i.Text == text));
    }

    T Open<T>(string menu) where T : Form
    {
        _app.Ui(() => Menu(menu).PerformClick());
        // Single fails if the click opened no form of that type or more than one.
        return _app.Ui(() => Application.OpenForms.OfType<T>().Single());
    }

    void Set(Control form, string name, string text) { _app.Ui(() => App.Control<Control>(form, name).Text = text); }
    /// <summary>
    /// Takes the first button with that caption, searched through App.Find.
    /// </summary>
    Button Button(Control form, string text) { return _app.Ui(() => App.Find<Button>(form).First(b => b.Text == text)); }

    [Fact]
    public void SettingDialogChecksPortsAndRestartsMonitoring()
    {
        var frm = Open<frmSetting>("設定(&S)");
        // The menu item stays disabled while its dialog is open and is enabled again once the
        // dialog closes, as checked at the end of this test.
        Assert.False(_app.Ui(() => Menu("設定(&S)").Enabled));
        Set(frm, "txtPortAlarm400", "");
        // An empty port is rejected first. 65536, one above the largest TCP port, gets the second
        // message.
        Assert.Equal("ポート番号を入力してください。", _app.ClickAnswering(Button(frm, "OK")));
        Set(frm, "txtPortAlarm400", "65536");
        Assert.Equal("有効なポート番号を入力してください。", _app.ClickAnswering(Button(frm, "OK")));

        // a changed port asks first; No keeps the settings as they are
        Set(frm, "txtPortAlarm400", "12701");
        // The question comes only because the port changed. Answering No closes the dialog and
        // leaves the file's port at App.RecorderPort.
        Assert.Contains("通話録音装置の登録が変更されている", _app.ClickAnswering(Button(frm, "OK"), "No"));
        Assert.Equal(App.RecorderPort, Saved().SettingValue.PortAlarm400);
        Assert.True(_app.Ui(() => Menu("設定(&S)").Enabled));

        // Yes saves the sound settings and the port and restarts monitoring on it
        frm = Open<frmSetting>("設定(&S)");
        _app.Ui(() => App.Control<RadioButton>(frm, "rdbtnBeepAlOnly").Checked = true);
        Set(frm, "txtPortAlarm400", "12701");
        _app.ClickAnswering(Button(frm, "OK"), "Yes");
        Assert.Equal(12701, Saved().SettingValue.PortAlarm400);
        Assert.Equal(eAlarmOutputKind.ALAlarmOnly, Saved().SettingValue.AlarmOutputKind);
        // The static fields show that monitoring was restarted with the new port and sound
        // setting, not just that the file was written.
        Assert.Equal(12701, frmSessionMain.TcpRemotePort);
        Assert.Equal(eAlarmOutputKind.ALAlarmOnly, frmSessionMain.AlarmOutKind);
        Assert.Empty(_app.Ui(() => Application.OpenForms.OfType<frmSetting>().ToList()));

        // キャンセル closes without saving
        frm = Open<frmSetting>("設定(&S)");
        // Reopened, the dialog shows the saved port. The edit to 12702 is then dropped by キャンセル.
        Assert.Equal("12701", _app.Ui(() => App.Control<Control>(frm, "txtPortAlarm400").Text));
        Set(frm, "txtPortAlarm400", "12702");
        _app.Ui(() => Button(frm, "キャンセル").PerformClick());
        Assert.Equal(12701, Saved().SettingValue.PortAlarm400);
        Assert.True(_app.Ui(() => Menu("設定(&S)").Enabled));
    }

    [Fact]
    public void ConnectionTargetsAreEditedCheckedAndSaved()
    {
        var frm = Open<frmVRList>("接続先(&C)");
        var list = _app.Ui(() => App.Find<ListView>(frm).Single());
        Func<string[]> rows = () => _app.Ui(() => list.Items.Cast<ListViewItem>().Select(i => i.Text + "/" + i.SubItems[1].Text).ToArray());
        Assert.Equal(new[] { "REC1/127.0.0.1", "REC2/127.0.0.2" }, rows());
        // The text boxes are told apart by their vertical order: server address, device name, IP
        // address.
        var boxes = _app.Ui(() => App.Find<TextBox>(frm).OrderBy(t => t.Top).ToArray());
        TextBox ces = boxes[0], name = boxes[1], ip = boxes[2];

        Assert.Equal("装置名が入力されていません。", _app.ClickAnswering(Button(frm, "追加")));
        _app.Ui(() => name.Text = "REC3");
        Assert.Equal("IPアドレスが入力されていません。", _app.ClickAnswering(Button(frm, "追加")));
        _app.Ui(() => ip.Text = "127.0.0.300");
        Assert.Equal("有効なIPアドレスを入力してください。", _app.ClickAnswering(Button(frm, "追加")));
        _app.Ui(() => ip.Text = "127.0.0.2");
        Assert.Equal("装置名またはIPアドレスは使用されています。", _app.ClickAnswering(Button(frm, "追加")));
        _app.Ui(() => ip.Text = "127.0.0.3");
        _app.Ui(() => Button(frm, "追加").PerformClick());
        Assert.Equal(new[] { "REC1/127.0.0.1", "REC2/127.0.0.2", "REC3/127.0.0.3" }, rows());

        // change and delete work on the selected row
        Assert.Equal("装置が選択されていません。", _app.ClickAnswering(Button(frm, "削除")));
        // Selecting a row copies its values into the boxes, which is what 変更 and 削除 act on.
        _app.Ui(() => list.Items[2].Selected = true);
        Assert.Equal("REC3", _app.Ui(() => name.Text));
        // Renaming to another row's name is refused just like adding a duplicate.
        _app.Ui(() => name.Text = "REC2");
        Assert.Equal("装置名またはIPアドレスは使用されています。", _app.ClickAnswering(Button(frm, "変更")));
        _app.Ui(() => name.Text = "REC9");
        _app.Ui(() => Button(frm, "変更").PerformClick());
        Assert.Equal(new[] { "REC1/127.0.0.1", "REC2/127.0.0.2", "REC9/127.0.0.3" }, rows());
        _app.Ui(() => list.Items[0].Selected = true);
        _app.Ui(() => Button(frm, "削除").PerformClick());
        Assert.Equal(new[] { "REC2/127.0.0.2", "REC9/127.0.0.3" }, rows());

        // OK checks the server's address, asks, saves and restarts monitoring with the list
        _app.Ui(() => ces.Text = "server");
        // OK checks the server address box as well. "server" is not an IP address.
        Assert.Equal("有効なIPアドレスを入力してください。", _app.ClickAnswering(Button(frm, "OK")));
        _app.Ui(() => ces.Text = "127.0.0.1");
        Assert.Contains("通話録音装置の登録が変更されている", _app.ClickAnswering(Button(frm, "OK"), "Yes"));
        Assert.Equal("127.0.0.1", Saved().SettingValue.CesIPaddress);
        Assert.Equal(new[] { "REC2", "REC9" }, Saved().VRList.Cast<CConsts.VRInfo>().Select(v => v.Name).ToArray());
        // The restarted monitoring holds one session entry per remaining recorder.
        Assert.Equal(2, frmSessionMain.SessionInfoList.Count);
        Assert.True(_app.Ui(() => Menu("接続先(&C)").Enabled));

        // 閉じる keeps the saved list
        frm = Open<frmVRList>("接続先(&C)");
        Assert.Equal("127.0.0.1", _app.Ui(() => App.Find<TextBox>(frm).OrderBy(t => t.Top).First().Text));
        _app.Ui(() => Button(frm, "閉じる").PerformClick());
        Assert.True(_app.Ui(() => Menu("接続先(&C)").Enabled));
    }

    // メール通報 loads its values inside PleaseWaitForm
    SettingForm OpenMailSettings()
    {
        var form = _app.OpenModal<SettingForm>(() => Menu("メール通報(&M)").PerformClick());
        // The form opens with empty values. The test polls up to 30 s until PleaseWaitForm is gone
        // and the port box is filled.
        App.WaitUntil(() => _app.Ui(() => !Application.OpenForms.OfType<PleaseWaitForm>().Any() && App.Control<Control>(form, "text_SMTP_Port").Text != ""), 30, "values loaded");
        return form;
    }

    [Fact]
    public void MailSettingsAreSavedAndComeBack()
    {
        // an address box (CTextBox of the IP kind) caps a number too long for an int at 255
        Assert.Equal("255", _app.Ui(() => { var ip = new VR_AL700.CTextBox(); ip.TextBox_Type_State = 4; ip.Text = "12345678901"; return ip.Text; }));

        var form = OpenMailSettings();
        // The authentication list offers exactly these three mechanisms, in this order.
        Assert.Equal(new object[] { "LOGIN", "PLAIN", "CRAM-MD5" }, _app.Ui(() => App.Control<ComboBox>(form, "n_H_SMTP_Authentication_Type").Items.Cast<object>().ToArray()));
        _app.Ui(() =>
        {
            App.Control<CheckBox>(form, "check_SendReport").Checked = true;
            App.Control<CheckBox>(form, "check_SMTP_Authentication").Checked = true;
            App.Control<RadioButton>(form, "radio_SMTP_Set").Checked = true;
            // Index 2 is what comes back as SMTP_Encryption 2 in every copy checked below.
            App.Control<ComboBox>(form, "cboEncryptionType").SelectedIndex = 2;
        });
        Set(form, "text_SMTP_Name", "127.0.0.1");
        Set(form, "text_SMTP_Port", "2525");
        Set(form, "text_SMTP_Address", "not an address");
        Set(form, "text_SMTP_User", "smtpuser");
        Set(form, "text_SMTP_Password", "smtppass");
        // An invalid sender address is rejected before anything is saved.
        Assert.Equal("送信元アドレスが無効です。", _app.ClickAnswering(Button(form, "OK")));
        Set(form, "text_SMTP_Address", "alarm@example.com");

        // 通知設定: edit two recipients (with the edit form's checks), delete one, tick the other
        var notice = _app.OpenModal<Notification>(() => Button(form, "通知設定...").PerformClick());
        var list = _app.Ui(() => App.Control<ListView>(notice, "list_NoticeMail"));
        // For each of the first two recipients: open the edit form, check that a bad address is
        // refused, then store ops0 or ops1 with the system flag. Deselecting afterwards leaves the
        // next row as the only selection.
        foreach (var row in new[] { 0, 1 })
        {
            _app.Ui(() => list.Items[row].Selected = true);
            var edit = _app.OpenModal<NotificationMailEditForm>(() => Button(notice, "編集").PerformClick());
            Set(edit, "tbox_MailAdr", "bad@");
            Assert.Equal("通報先アドレスが無効です。", _app.ClickAnswering(Button(edit, "OK")));
            Set(edit, "tbox_MailAdr", "ops" + row + "@example.com");
            _app.Ui(() => App.Control<CheckBox>(edit, "check_System").Checked = true);
            _app.Ui(() => Button(edit, "OK").PerformClick());
            _app.Ui(() => list.Items[row].Selected = false);
        }
        _app.Ui(() => list.Items[1].Selected = true);
        _app.Ui(() => Button(notice, "削除").PerformClick());
        // After 削除 the second row stays in the list with an empty address, rather than being
        // removed.
        Assert.Equal(new[] { "ops0@example.com", "" }, _app.Ui(() => new[] { list.Items[0].SubItems[1].Text, list.Items[1].SubItems[1].Text }));
        _app.Ui(() =>
        {
            list.Items[0].Checked = true;
            App.Control<CheckBox>(notice, "check_Use").Checked = true;
            // Sets the end time to 21:30. Only the hour, 21, is checked afterwards.
            notice.dTP_NotificationEndTime.Value = DateTime.Today.AddHours(21).AddMinutes(30);
        });
        _app.Ui(() => Button(notice, "OK").PerformClick());

        _app.Ui(() => Button(form, "OK").PerformClick());
        // Waits up to 30 s for SettingForm to leave the open forms before reading the settings.
        App.WaitUntil(() => _app.Ui(() => !Application.OpenForms.OfType<SettingForm>().Any()), 30, "SettingForm closed");

        var report = _app.Main._Settings.m_Setting;
        // The same values must appear in the main form's settings, in frmSessionMain's static copy
        // and in the file.
        foreach (var s in new[] { report, frmSessionMain.m_Setting, Saved().m_Setting })
        {
            Assert.Equal(SelectFlag.On, s.Alarm_Report.SendReport);
            Assert.Equal("127.0.0.1", s.Alarm_Report.SMTP_Server);
            Assert.Equal(2525, s.Alarm_Report.SMTP_Port);
            Assert.Equal(2, s.Alarm_Report.SMTP_Encryption);
            Assert.Equal(SelectFlag.On, s.Alarm_Report.TimeSetting);
            Assert.Equal(21, s.Alarm_Report.EndTime_Hour);
            Assert.Equal("ops0@example.com", s.Alarm_Report_Mail[0].MailAdr);
            Assert.Equal(SelectFlag.On, s.Alarm_Report_Mail[0].Report);
            Assert.Equal(SelectFlag.On, s.Alarm_Report_Mail[0].SystemReport);
            Assert.Equal("", s.Alarm_Report_Mail[1].MailAdr ?? "");
        }
        // The password is stored encrypted. Decrypting it gives back the text typed into the form.
        Assert.Equal("smtppass", VR_Cryptography.CCryptography.DecryptBytes(report.Alarm_Report.SMTPPassword));

        // opened again, the screen shows the saved values
        form = OpenMailSettings();
        Assert.Equal("127.0.0.1", _app.Ui(() => App.Control<Control>(form, "text_SMTP_Name").Text));
        Assert.Equal("smtpuser", _app.Ui(() => App.Control<Control>(form, "text_SMTP_User").Text));
        Assert.Equal(2, _app.Ui(() => App.Control<ComboBox>(form, "cboEncryptionType").SelectedIndex));
        _app.Ui(() => Button(form, "キャンセル").PerformClick());
        Assert.True(_app.Ui(() => Menu("メール通報(&M)").Enabled));
    }

    [Fact]
    public void ExportWritesTheSettingsImportLoadsAFileAndRestarts()
    {
        // A unique temporary folder, removed with its files in the finally block.
        string dir = Path.Combine(Path.GetTempPath(), "vral-export-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            string export = Path.Combine(dir, "export.ini");
            // Queues the answer for the save dialog that the export opens, so the click below does
            // not block.
            _app.Answer("Save", export);
            _app.Ui(() => Menu("エクスポート(&E)").PerformClick());
            // The export is written in the same binary format as the settings file, so the same
            // loader reads it.
            Assert.Equal(new[] { "REC1", "REC2" }, ((CSetting)CSerialize.LoadFromBinaryFile(export)).VRList.Cast<CConsts.VRInfo>().Select(v => v.Name).ToArray());

            var other = new CSetting();
            other.SettingValue.PortAlarm400 = App.RecorderPort;
            other.SettingValue.CesConnectMode = false;
            other.VRList.Add(new CConsts.VRInfo { Name = "ONLY", IP = "127.0.0.1" });
            string import = Path.Combine(dir, "import.ini");
            // Saved to a given path, this file differs from the current settings in its list,
            // which holds only ONLY.
            CSettingFile.Save(import, other);
            _app.Answer("Open", import);
            _app.Ui(() => Menu("インポート(&I)").PerformClick());
            // The import replaces the in-memory settings, restarts monitoring with one session and
            // writes the settings file.
            Assert.Equal("ONLY", ((CConsts.VRInfo)_app.Main._Settings.VRList[0]).Name);
            Assert.Single(frmSessionMain.SessionInfoList);
            Assert.Equal("ONLY", ((CConsts.VRInfo)Saved().VRList[0]).Name);

            // a file that isn't a settings file shows the load failure and keeps the settings
            string junk = Path.Combine(dir, "junk.ini");
            File.WriteAllText(junk, "not a settings file");
            _app.Answer("Open", junk);
            // A second queued answer dismisses the failure message that the junk file raises.
            _app.Answer("OK");
            _app.Ui(() => Menu("インポート(&I)").PerformClick());
            Assert.Equal("登録値の取得に失敗しました。", _app.LastMessage);
            Assert.Equal("ONLY", ((CConsts.VRInfo)_app.Main._Settings.VRList[0]).Name);

            // and a settings file loads again after it
            _app.Answer("Open", export);
            _app.Ui(() => Menu("インポート(&I)").PerformClick());
            // Loading the earlier export brings back its two recorders, showing a failed import
            // does not block later ones.
            Assert.Equal(2, _app.Main._Settings.VRList.Count);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
