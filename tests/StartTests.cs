/*
 * Checks the program's start and exit. The executable is launched under mono with /DEBUG to test
 * that a first start writes a default settings file and a later start keeps it. The tray menu, log
 * files and 初期化 are tested on the shared App. Single-instance start is tested with a mutex. The
 * exit question is answered through ProgramInDomain, which runs the program without /DEBUG in a
 * separate AppDomain so that Application.Exit ends only that copy. Tests reach that copy through a
 * cross-domain proxy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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
        // Runs the executable under mono with /DEBUG, in a separate process that the test kills
        // afterwards.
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
            // the program writes the file, then shifts its bytes: it loads once both are done
            CSetting setting = null;
            // Polls for up to 30 s, treating any load failure as not ready yet.
            App.WaitUntil(() => { try { setting = (CSetting)CSerialize.LoadFromBinaryFile(App.SettingPath); return true; } catch (Exception) { return false; } }, 30, "settings file");
            Assert.Equal(51100, setting.SettingValue.PortAlarm400);
            Assert.Empty(setting.VRList);

            first.Kill();
            first.WaitForExit();

            // a later start loads the file: a changed value stays as it is
            setting.SettingValue.PortAlarm400 = 12345;
            CSettingFile.Save(CConsts.AppType.Alarm, setting);
            var later = StartExe();
            // There is no event to wait for, so the program gets a fixed 5 s to load the file
            // before it is killed. The value must still be 12345 afterwards.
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
        // The tray icon and the main form share one menu object, so the other tests can reach it
        // through either.
        Assert.Same(_app.Ui(() => _app.Main._notifyIcon.ContextMenuStrip), _app.Ui(() => _app.Main.ContextMenuStrip));
        Assert.True(_app.Ui(() => _app.Main.Visible));
        // Item 7 is 登録値, whose drop-down holds export, import and reset.
        var reg = _app.Ui(() => ((ToolStripMenuItem)_app.Main.ContextMenuStrip.Items[7]).DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
        Assert.Equal(new[] { "エクスポート(&E)", "インポート(&I)", "初期化(&R)" }, reg);

        // GetLogFolder returns a backslash-separated path, so separators are changed to '/' before
        // checking the folder exists.
        App.WaitUntil(() => Directory.Exists(CLogFile.GetLogFolder(LogWriteTo.TRC).Replace('\\', '/')), 20, "TRC log");
        // The ALM log is one file per day, named yyyyMMdd.log by today's date.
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
            // Answering No leaves the very same settings object in place.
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
            // Restores both the file and the object, then clicks the main form's Reset button with
            // the old settings set.
            _app.Ui(() => { _app.Main._Settings = before; App.Find<Button>(_app.Main).First(b => b.Text == "Reset").PerformClick(); });
        }
    }

    [Fact]
    public void SecondStartExitsAtOnce()
    {
        // the first start holds the program's mutex; Mono shares named mutexes inside one process
        // only, so the second start runs Program.Main in its own AppDomain of this process
        using (var first = new Mutex(false, Program.PRODUCT_NAME))
        {
            // WaitOne(0) must succeed at once, so this test holds the mutex before the second
            // start.
            Assert.True(first.WaitOne(0));
            var domain = AppDomain.CreateDomain("second", null, AppDomain.CurrentDomain.SetupInformation);
            var second = Task.Run(() => domain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VR_AL700CL.exe")));
            // ExecuteAssembly returns when Main returns. Finishing within 15 s shows the second
            // start gave up on the held mutex.
            Assert.True(second.Wait(15000), "the second start kept running");
            // Released by the thread that took it, before the using block disposes it.
            first.ReleaseMutex();
        }
    }

    [Fact]
    public void ExitAsksAndYesEndsTheProgram()
    {
        var domain = AppDomain.CreateDomain("exit", null, AppDomain.CurrentDomain.SetupInformation);
        ProgramInDomain program = null;
        try
        {
            program = (ProgramInDomain)domain.CreateInstanceAndUnwrap(typeof(ProgramInDomain).Assembly.FullName, typeof(ProgramInDomain).FullName);
            program.Start();
            program.Exit("No");
            // After No, the program's UI thread must still be alive 2 s later.
            Assert.False(program.Ended(2000));
            // Captures the ALM log as it stands now. Calling added() later returns what was
            // written since.
            var added = App.LogAdded(LogWriteTo.ALM);
            program.Exit("Yes");
            Assert.True(program.Ended(20000), "the program kept running");
            Assert.Contains("アプリケーション終了", added());
        }
        finally
        {
            // App.Unload is told whether the program's thread actually ended.
            App.Unload(domain, program != null && program.Ended(0));
        }
    }

    ToolStripMenuItem Item(string text)
    {
        // Looks only in the drop-down of item 7, 登録値. Cast throws if that drop-down held anything
        // but menu items.
        return ((ToolStripMenuItem)_app.Main.ContextMenuStrip.Items[7]).DropDownItems.Cast<ToolStripMenuItem>().First(i => i.Text == text);
    }
}

// frmMain as Program.Main runs it (without /DEBUG), in an AppDomain of its own so that
// Application.Exit ends that program only
public class ProgramInDomain : MarshalByRefObject
{
    frmMain _main;
    Thread _ui;

    public void Start()
    {
        // Keeps the UI thread and main form that StartProgram hands back. Ended joins on that
        // thread and Exit invokes on that form.
        _ui = App.StartProgram(false, out _main);
    }

    // clicks 終了 and answers its question
    public void Exit(string answer)
    {
        // The answering thread is started before the click, because the click blocks inside Invoke
        // while the question is open.
        new Thread(() =>
        {
            // Polls every 100 ms, at most 100 times (about 10 s), and stops early if the UI thread
            // has ended.
            for (int i = 0; i < 100 && _ui.IsAlive; i++)
            {
                Thread.Sleep(100);
                bool done = (bool)_main.Invoke((Func<bool>)(() =>
                {
                    // Looks only at modal forms for a button whose caption equals the answer, and
                    // clicks it if found.
                    var b = Application.OpenForms.Cast<Form>().Where(f => f.Modal).SelectMany(f => App.Find<Button>(f)).FirstOrDefault(x => x.Text == answer);
                    b?.PerformClick();
                    return b != null;
                }));
                if (done) return;
            }
        }) { IsBackground = true }.Start();
        // This Invoke returns only after the click handler has finished, including the modal
        // question the other thread answers.
        _main.Invoke((Action)(() => _main._notifyIcon.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "終了(&X)").PerformClick()));
    }

    /// <summary>
    /// Joins the UI thread. A result of true means the program has ended within the given time.
    /// </summary>
    public bool Ended(int milliseconds) { return _ui.Join(milliseconds); }

    // runs f on the program's UI thread (f must capture nothing, so that it crosses the domains)
    public T Ui<T>(Func<T> f) { return (T)_main.Invoke(f); }
}
