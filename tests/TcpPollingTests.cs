using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VR_AL700;
using VR_AL700CL;
using Xunit;

// /DEBUG: one session per VRList entry, polled by frmConnectTcp through CTcpConn against stubs/recorder
[Collection("App")]
public class TcpPollingTests
{
    readonly App _app;
    public TcpPollingTests(App app) { _app = app; }

    static frmSessionMain.stSessionInfo S(int i) { return frmSessionMain.Instance.stSession[i]; }
    static CStatusQCesClient Q(int i) { return frmSessionMain.Instance.tStatusQ[i]; }

    static CEventLog.t_Event_Log Entry(int session, int index)
    {
        var ev = new CEventLog.t_Event_Log();
        Assert.True(Q(session).prReadQeventlog(index, ref ev));
        return ev;
    }

    string Cell(string column, int row)
    {
        return _app.Ui(() => App.Find<DataGridView>(frmSessionMain.Instance).First()[column, row].Value as string);
    }

    static void Connected(int session)
    {
        App.WaitUntil(() => S(session).connectStatus == ConnectStatus.Connect_Stay, 40, "connected " + session);
    }

    [Fact]
    public void AlarmsOfTwoSessionsPopupSoundAndClear()
    {
        Connected(0);
        Connected(1);
        // CTcpConn sets the connect state before its connect event sets the alarm state
        App.WaitUntil(() => S(0).alarmInfo == AlarmInfo.Connect_Stay, 10, "alarm state of 0");
        Assert.Equal("VR-464    ", S(0).ProductHeader);
        Assert.Equal(2, _app.Ui(() => frmConnectTcp.Instance.SessionListCount));

        _app.Rec1.Send("add 6201 1234 0x01234500 2 fan stopped");
        _app.Rec2.Send("add 6202 2001 0x00100000 1 backup failed");
        App.WaitUntil(() => Q(0).QueueCount == 1 && Q(1).QueueCount == 1, 20, "alarms queued");
        var ev = Entry(0, 0);
        Assert.Equal(0x09112334, ev.Code);
        Assert.Equal((short)LogType.Error, ev.Type);
        Assert.StartsWith("fan stopped", ev.Message);
        Assert.Equal(0x09201001, Entry(1, 0).Code);
        Assert.Equal((short)LogType.Exclamation, Entry(1, 0).Type);

        App.WaitUntil(() => _app.Ui(() => frmSessionMain.Instance.Visible), 10, "popup");
        App.WaitUntil(() => Cell("alarmInfo", 0) == "アラーム中" && Cell("CountStatusQ", 0) == "1", 10, "grid");
        App.WaitUntil(() => File.Exists(App.SoundLog) && File.ReadAllText(App.SoundLog).Contains("loop=1"), 10, "sound");

        _app.Ui(() => App.Find<Button>(frmSessionMain.Instance).First(b => b.Text == "アラーム音停止").PerformClick());
        App.WaitUntil(() => File.ReadAllText(App.SoundLog).Contains("stop"), 10, "sound stopped");

        // 詳細: the alarm list, the selected alarm's detail, clearing all, 閉じる
        _app.Ui(() =>
        {
            var grid = App.Find<DataGridView>(frmSessionMain.Instance).First();
            grid.CurrentCell = grid["ID", 0];
            grid["ID", 0].Selected = true;
            App.Find<Button>(frmSessionMain.Instance).First(b => b.Text == "詳細").PerformClick();
        });
        var detail = _app.Ui(() => frmAlarmStatusCesClient.Instance);
        Assert.True(_app.Ui(() => detail.Visible));
        Assert.Equal("REC1 (127.0.0.1)", _app.Ui(() => detail.Text));
        var list = _app.Ui(() => App.Find<DataGridView>(detail).First());
        Assert.Equal("警告", _app.Ui(() => list[1, 0].Value as string));
        Assert.StartsWith("fan stopped", _app.Ui(() => App.Find<Label>(detail).First(l => l.Name == "lblAlarmMessage").Text));
        // 回線: the VR-464 frame's channel bytes give slot 1 an analogue board whose 8 channels are in use
        App.WaitUntil(() => _app.Ui(() => App.Find<Button>(detail).Any(b => b.Text.StartsWith(" 1 : アナログ"))), 10, "slot view");
        Assert.Equal(" 8 ( 8)", _app.Ui(() => App.Find<Label>(detail).First(l => l.Text.StartsWith(" 8 (")).Text));
        // the designer hides ｱﾗｰﾑﾘｾｯﾄ, so its handler is called as the button would
        _app.Ui(() => typeof(frmAlarmStatusCesClient).GetMethod("btnAlarmStatusReset_Click",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(detail, new object[] { null, null }));
        Assert.Equal("継続中のアラーム情報はありません。", _app.Ui(() => App.Find<Label>(detail).First(l => l.Name == "lblStatusMessage").Text));
        _app.Ui(() => App.Find<Button>(detail).First(b => b.Text == "閉じる").PerformClick());
        Assert.False(_app.Ui(() => detail.Visible));

        // the next poll sends the alarm again; once it is no longer sent it is cleared
        App.WaitUntil(() => Q(0).QueueCount == 1, 20, "alarm again");
        _app.Rec1.Send("remove 1234 0x01234500");
        _app.Rec2.Send("remove 2001 0x00100000");
        App.WaitUntil(() => Q(0).QueueCount == 0 && Q(1).QueueCount == 0, 20, "alarms cleared");
        App.WaitUntil(() => S(0).alarmInfo == AlarmInfo.Connect_Stay, 10, "state cleared");
    }

    [Fact]
    public void VrL1RecoveryClearsItsAlarm()
    {
        // a VR-L1 unit sends an alarm and, later, its recovery (level 0) with the same code: only
        // its other alarm is queued
        _app.Rec1.Stop();
        try
        {
            using (new Recorder("127.0.0.1", "--product VR-L100 --alarm 6201,1,0x00123400,2,down --alarm 6201,2,0x00123400,0,up --alarm 6201,3,0x00567800,2,other"))
            {
                App.WaitUntil(() => Enumerable.Range(0, Q(0).QueueCount).Any(i => Entry(0, i).Code == 0x09567800), 40, "VR-L1 alarm");
                Assert.Equal(1, Q(0).QueueCount);
            }
        }
        finally
        {
            _app.Rec1.Start();
        }
        App.WaitUntil(() => Q(0).QueueCount == 0, 40, "alarm cleared");
    }

    [Fact]
    public void StatusQueueUnderConcurrentAddsAndReadClear()
    {
        Func<int, short, CEventLog.t_Event_Log> log = (code, type) =>
        {
            var ev = new CEventLog.t_Event_Log();
            ev.SetFixedValue();
            ev.Code = code;
            ev.Type = type;
            return ev;
        };
        // two threads queue 250 alarms each at the same time: all 500 stay, in code order (ten
        // rounds, as two threads do not always overlap)
        CStatusQCesClient q;
        for (int round = 0; round < 10; round++)
        {
            q = new CStatusQCesClient();
            var start = new Barrier(2);
            var threads = new[] { 0, 1 }.Select(t => new Thread(() =>
            {
                start.SignalAndWait();
                for (int i = 0; i < 250; i++) q.AddQueue(log(0x09000000 + 2 * i + t, (short)LogType.Error));
            })).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());
            Assert.Equal(500, q.QueueCount);
            var ev = new CEventLog.t_Event_Log();
            Assert.Equal(Enumerable.Range(0x09000000, 500), Enumerable.Range(0, 500).Select(i => q.prReadQeventlog(i, ref ev) ? ev.Code : 0));
        }

        // a 0x05 alarm that was marked read and then cleared is no longer counted
        q = new CStatusQCesClient();
        q.AddQueue(log(0x05100000, (short)LogType.Error));
        Assert.Equal(1, q.Count0x05Alarm);
        q.SetLogReadClear();
        q.AddQueue(log(0x05100000, (short)LogType.Clear));
        Assert.Equal(0, q.QueueCount);
        Assert.Equal(0, q.Count0x05Alarm);
    }

    [Fact]
    public void DisconnectAlarmAfterRetriesAndRecovery()
    {
        Connected(1);
        _app.Rec2.Stop();
        App.WaitUntil(() => S(1).alarmInfo == AlarmInfo.NoConnect_ConnectedNG, 60, "disconnect alarm");
        Assert.Equal(0x05100000, Entry(1, 0).Code);
        App.WaitUntil(() => Cell("alarmInfo", 1) == "未接続", 10, "grid");
        _app.Rec2.Start();
        Connected(1);
        Assert.Equal(0, Q(1).QueueCount);
    }
}
