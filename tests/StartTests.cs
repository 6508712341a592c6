using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VR_AL700;
using VR_AL700CL;
using VR_CM700CL;
using Xunit;

// 003's start: Program.Main (process), frmMain's tray menu, settings file and log files
[Collection("App")]
public class StartTests
{
    readonly App _app;
    public StartTests(App app) { _app = app; }

    static Process StartExe()
    {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VR_AL700CL.exe");
        var psi = new ProcessStartInfo("mono", $"\"{exe}\" /DEBUG") { UseShellExecute = false };
        return Process.Start(psi);
    }

    [Fact]
    public void FirstStartWritesDefaultsLaterStartLoadsThem()
    {
        byte[] saved = File.ReadAllBytes(App.SettingPath);
        try
        {
            File.Delete(App.SettingPath);
            var first = StartExe();
            App.WaitUntil(() => File.Exists(App.SettingPath) && new FileInfo(App.SettingPath).Length > 0, 30, "settings file");
            var setting = (CSetting)CSerialize.LoadFromBinaryFile(App.SettingPath);
            Assert.Equal(51100, setting.SettingValue.PortAlarm400);
            Assert.Empty(setting.VRList);

            first.Kill();
            first.WaitForExit();

            // a later start loads the file: a changed value stays as it is
            setting.SettingValue.PortAlarm400 = 12345;
            CSettingFile.Save(CConsts.AppType.Alarm, setting);
            var later = StartExe();
            System.Threading.Thread.Sleep(5000);
            later.Kill();
            later.WaitForExit();
            Assert.Equal(12345, ((CSetting)CSerialize.LoadFromBinaryFile(App.SettingPath)).SettingValue.PortAlarm400);
        }
        finally
        {
            File.WriteAllBytes(App.SettingPath, saved);
        }
    }

    [Fact]
    public void TrayMenuAndLogFiles()
    {
        var items = _app.Ui(() => _app.Main._notifyIcon.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
        Assert.Equal(new[] { "システム監視(&W)", "UDP通信モニタ(&U)", "TCP通信モニタ(&T)", "", "設定(&S)", "接続先(&C)", "メール通報(&M)", "登録値(&D)", "", "終了(&X)" }, items);
        Assert.Same(_app.Ui(() => _app.Main._notifyIcon.ContextMenuStrip), _app.Ui(() => _app.Main.ContextMenuStrip));
        Assert.True(_app.Ui(() => _app.Main.Visible));
        var reg = _app.Ui(() => ((ToolStripMenuItem)_app.Main.ContextMenuStrip.Items[7]).DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
        Assert.Equal(new[] { "エクスポート(&E)", "インポート(&I)", "初期化(&R)" }, reg);

        App.WaitUntil(() => Directory.Exists(CLogFile.GetLogFolder(LogWriteTo.TRC).Replace('\\', '/')), 20, "TRC log");
        string alm = File.ReadAllText(Path.Combine(CLogFile.GetLogFolder(LogWriteTo.ALM).Replace('\\', '/'), DateTime.Now.ToString("yyyyMMdd") + ".log"));
        Assert.Contains("アプリケーション起動", alm);
    }

    [Fact]
    public void InitAsksThenResetsToDefaults()
    {
        CSetting before = _app.Main._Settings;
        try
        {
            _app.Answer("No");
            _app.Ui(() => Item("初期化(&R)").PerformClick());
            Assert.Same(before, _app.Main._Settings);

            _app.Answer("Yes");
            _app.Ui(() => Item("初期化(&R)").PerformClick());
            Assert.NotSame(before, _app.Main._Settings);
            Assert.Empty(_app.Main._Settings.VRList);
            Assert.Empty(((CSetting)CSerialize.LoadFromBinaryFile(App.SettingPath)).VRList);
        }
        finally
        {
            CSettingFile.Save(CConsts.AppType.Alarm, before);
            _app.Ui(() => { _app.Main._Settings = before; App.Find<Button>(_app.Main).First(b => b.Text == "Reset").PerformClick(); });
        }
    }

    ToolStripMenuItem Item(string text)
    {
        return ((ToolStripMenuItem)_app.Main.ContextMenuStrip.Items[7]).DropDownItems.Cast<ToolStripMenuItem>().First(i => i.Text == text);
    }
}
