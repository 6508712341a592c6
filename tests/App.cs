using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VR_AL700CL;
using VR_CM700CL;
using Xunit;

// The program's tests share one process-wide program (its windows are singletons), so they run
// one after another in this collection.
[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<App> { }

// Starts the program as Program.Main does with /DEBUG (frmMain on its own UI thread under Xvfb),
// with a settings file whose recorders are stubs/recorder on 127.0.0.1 and 127.0.0.2.
public sealed class App : IDisposable
{
    public const int RecorderPort = 12700;
    public static readonly string SettingPath = CConsts.GetSettingFilePath(CConsts.AppType.Alarm);
    public static readonly string SoundLog = Environment.GetEnvironmentVariable("WINMM_STUB_LOG") ?? "/tmp/winmm-stub.log";
    public frmMain Main;
    public readonly Recorder Rec1 = new Recorder("127.0.0.1", "");
    public readonly Recorder Rec2 = new Recorder("127.0.0.2", "");

    public App()
    {
        var setting = new CSetting();
        setting.SettingValue.PortAlarm400 = RecorderPort;
        setting.SettingValue.CesConnectMode = false;
        setting.VRList.Add(new CConsts.VRInfo { Name = "REC1", IP = "127.0.0.1" });
        setting.VRList.Add(new CConsts.VRInfo { Name = "REC2", IP = "127.0.0.2" });
        CSettingFile.Save(CConsts.AppType.Alarm, setting);
        File.Delete(SoundLog);

        try { StartProgram(true, out Main); }
        catch (InvalidOperationException)
        {
            Dispose();
            throw;
        }
    }

    // Starts frmMain as Program.Main does, on a UI thread of its own; throws when it can't start
    public static Thread StartProgram(bool debug, out frmMain main)
    {
        var ready = new ManualResetEvent(false);
        Exception failed = null;
        frmMain started = null;
        var ui = new Thread(() =>
        {
            Program.DebugMode = debug;
            try { started = new frmMain(); started.Handle.ToString(); }
            catch (Exception e) { failed = e; }
            ready.Set();
            if (failed == null) Application.Run();
        });
        ui.SetApartmentState(ApartmentState.STA);
        ui.IsBackground = true;
        ui.Start();
        ready.WaitOne();
        main = started;
        if (failed != null) throw new InvalidOperationException("the program did not start (DISPLAY " + Environment.GetEnvironmentVariable("DISPLAY") + ")", failed);
        return ui;
    }

    public T Ui<T>(Func<T> f) { return (T)Main.Invoke(f); }
    public void Ui(Action a) { Main.Invoke(a); }

    public static void WaitUntil(Func<bool> cond, int seconds = 30, string what = "condition")
    {
        var sw = Stopwatch.StartNew();
        while (!cond())
        {
            if (sw.Elapsed.TotalSeconds > seconds) throw new TimeoutException(what);
            Thread.Sleep(100);
        }
    }

    // what today's log file of this folder gains from now on
    public static Func<string> LogAdded(VR_AL700.LogWriteTo to)
    {
        string log = Path.Combine(VR_AL700.CLogFile.GetLogFolder(to).Replace('\\', '/'), DateTime.Now.ToString("yyyyMMdd") + ".log");
        long start = File.Exists(log) ? new FileInfo(log).Length : 0;
        return () => File.Exists(log) ? System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(log).Skip((int)start).ToArray()) : "";
    }

    // The text of the last message box that Answer closed
    public string LastMessage;

    // Answers the next message box (or modal form, or file dialog with fileName) by clicking the
    // button with this text
    public void Answer(string buttonText, string fileName = null)
    {
        new Thread(() =>
        {
            for (int i = 0; i < 200; i++)
            {
                Thread.Sleep(100);
                bool done = Ui(() =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToList())
                    {
                        var b = Find<Button>(f).FirstOrDefault(x => x.Text.Replace("&", "") == buttonText && x.Visible);
                        if (b == null || !f.Modal) continue;
                        var text = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        LastMessage = text == null ? f.Text : (string)text.GetValue(f);
                        if (fileName != null) Find<ComboBox>(f).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                        b.PerformClick();
                        return true;
                    }
                    return false;
                });
                if (done) return;
            }
        }) { IsBackground = true }.Start();
    }

    // Clicks the button of a modal form whose handler shows a message box, answers it, and
    // returns the message
    public string ClickAnswering(Button button, string answer = "OK")
    {
        LastMessage = null;
        Answer(answer);
        Ui(() => button.PerformClick());
        return LastMessage;
    }

    // Opens a modal form through open (run on the UI thread without waiting) and returns it
    public T OpenModal<T>(Action open) where T : Form
    {
        Main.BeginInvoke(open);
        T form = null;
        WaitUntil(() => (form = Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null, 30, typeof(T).Name);
        return form;
    }

    // Unloads the AppDomain of a program that still runs (an unload that hangs is left behind); that
    // of a program that has ended stays loaded, as under Mono a domain made after an unload can abort
    // the run (marshal.c: mono_gchandle_target_equal)
    public static void Unload(AppDomain domain, bool ended)
    {
        if (!ended) System.Threading.Tasks.Task.Run(() => AppDomain.Unload(domain)).Wait(30000);
    }

    public static T Control<T>(Control form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true).Single();
    }

    // Puts the settings file and the program's settings back as they were in saved, and restarts
    // monitoring with them
    public void Restore(byte[] saved)
    {
        File.WriteAllBytes(SettingPath, saved);
        var setting = (CSetting)CSerialize.LoadFromBinaryFile(SettingPath);
        Ui(() => { Main.prConnectEnd(); Main._Settings = setting; Main.prConnectStart(); });
    }

    public static System.Collections.Generic.IEnumerable<T> Find<T>(Control root) where T : Control
    {
        foreach (Control c in root.Controls)
        {
            if (c is T) yield return (T)c;
            foreach (var d in Find<T>(c)) yield return d;
        }
    }

    public void Dispose()
    {
        Rec1.Dispose();
        Rec2.Dispose();
    }
}

// stubs/recorder/recorder.js on HOST:RecorderPort, driven through its standard input
public sealed class Recorder : IDisposable
{
    readonly string _host, _options;
    Process _proc;

    readonly int _port;

    public Recorder(string host, string options, int port = App.RecorderPort) { _host = host; _options = options; _port = port; Start(); }

    public void Start()
    {
        _proc = Process.Start(new ProcessStartInfo("node",
            $"\"{Path.Combine(Peers.Root, "stubs", "recorder", "recorder.js")}\" {_port} --host {_host} {_options}")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
        _proc.StandardOutput.ReadLine();
    }

    public void Send(string line)
    {
        _proc.StandardInput.WriteLine(line);
        _proc.StandardInput.Flush();
        _proc.StandardOutput.ReadLine();
    }

    public void Stop() { try { _proc.Kill(); _proc.WaitForExit(); } catch (InvalidOperationException) { } }
    public void Dispose() { Stop(); }
}
