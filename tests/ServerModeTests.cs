/*
 * Runs the alarm program as the monitoring server's client and checks it end to end. Each test
 * empties the event log table and saves a setting that points the program at a recorder stub
 * running in server mode. It then starts the program in an AppDomain of its own. The stub's log
 * command pushes event rows as JSON, and the tests read the session list back on the program's UI
 * thread to watch units appear, alarms rise and clear, and a database outage raise and drop its
 * own alarm. Dispose ends the program, unloads the domain and writes the saved settings bytes
 * back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Npgsql;
using VR_AL700;
using VR_AL700CL;
using VR_CM700CL;
using Xunit;

// Without /DEBUG: session 0 is the monitoring server (stubs/recorder --server on 127.0.0.2), whose
// event log CEventLogNpgsql reads from PostgreSQL at the server's address (a relay to the local
// PostgreSQL, so that the test can make the database refuse)
[Collection("App")]
public class ServerModeTests : IDisposable
{
    const int ServerPort = 12710;
    /// <summary>
    /// Read in the field initializer, before the constructor overwrites the settings file, so
    /// Dispose can restore the exact bytes.
    /// </summary>
    readonly byte[] _saved = File.ReadAllBytes(App.SettingPath);
    /// <summary>
    /// Started before the program, so the program's very first database reads already go through
    /// the relay that DatabaseErrorAlarmAndRecovery switches off.
    /// </summary>
    readonly PgRelay _db = new PgRelay();
    readonly Recorder _server;
    readonly AppDomain _domain;
    readonly ProgramInDomain _program;

    public ServerModeTests()
    {
        using (var conn = new NpgsqlConnection("Host=127.0.0.1;Username=vr-dbadmin;Password=<password>;Database=VR-700"))
        {
            conn.Open();
            // Rows left from earlier tests would otherwise come back as sessions or alarms in the
            // next reads.
            new NpgsqlCommand("TRUNCATE \"VR-700-Log\".\"t_EventLog\"", conn).ExecuteNonQuery();
        }
        var setting = new CSetting();
        setting.SettingValue.PortAlarm400 = ServerPort;
        setting.SettingValue.CesIPaddress = "127.0.0.2";
        CSettingFile.Save(CConsts.AppType.Alarm, setting);
        // Listens on the same address and port that the settings file now holds.
        _server = new Recorder("127.0.0.2", "--server", ServerPort);
        _domain = AppDomain.CreateDomain("server", null, AppDomain.CurrentDomain.SetupInformation);
        // The result is a proxy, so every later call on _program runs inside the other domain.
        _program = (ProgramInDomain)_domain.CreateInstanceAndUnwrap(typeof(ProgramInDomain).Assembly.FullName, typeof(ProgramInDomain).FullName);
        _program.Start();
    }

    public void Dispose()
    {
        // Application.Exit is called inside the program's domain. The lambda returns true only
        // because Ui needs a result.
        _program.Ui(() => { Application.Exit(); return true; });
        // Waits up to 20 s for the program's UI thread to end and passes that outcome to
        // App.Unload.
        App.Unload(_domain, _program.Ended(20000));
        _server.Dispose();
        _db.Dispose();
        File.WriteAllBytes(App.SettingPath, _saved);
    }

    void Log(int code, int type, int logger, string message, string notes = "")
    {
        _server.Send("log {\"LogDateTime\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\",\"Source\":\"VR-464\",\"HostName\":\"192.168.10." + logger +
            "\",\"UserName\":\"第" + logger + "グループ\",\"Type\":" + type + ",\"SubType\":0,\"Show\":1,\"Operation\":0,\"Code\":" + code +
            ",\"SubCode\":0,\"LogCode\":0,\"Message\":\"" + message + "\",\"Notes\":\"" + notes + "\",\"ID_Logger\":" + logger + ",\"ID_Group\":" + logger + ",\"LogRead\":0}");
    }

    /// <summary>
    /// One string per list row: watch status, VR name, group, alarm info and queue count joined by
    /// '|'. Tests match on these positions, for example the last field as the queue count.
    /// </summary>
    string[] Rows()
    {
        return _program.Ui(() => Enumerable.Range(0, frmSessionMain.Instance._SessionListViewCount)
            .Select(i => frmSessionMain.Instance.stSession[i]).Select(s => $"{s.watchStatus}|{s.VRName}|{s.GroupName}|{s.alarmInfo}|{s.CountStatusQ}").ToArray());
    }

    void WaitRows(Func<string[], bool> cond, string what)
    {
        // Polls for up to 40 s. On timeout it rethrows with the rows as they stand, so the failure
        // shows what the list held.
        try { App.WaitUntil(() => cond(Rows()), 40, what); }
        catch (TimeoutException) { throw new TimeoutException(what + ": " + string.Join(" / ", Rows())); }
    }

    [Fact]
    public void ServerConnectsAndUnitsJoinAsRelayedRows()
    {
        // Row 0 is the server's own session and must be the only row at first.
        WaitRows(r => r.Length == 1 && r[0].StartsWith("CESCL|VR-900CES|") && r[0].Contains("|Connect_Stay|"), "server connected");
        Assert.Equal("VR-900CES ", _program.Ui(() => frmSessionMain.Instance.stSession[0].ProductHeader));

        // A message starting with _AL_ and notes 0400 adds a relayed row named by the rest of the
        // message, as the assertion below shows.
        Log(0x05F00001, 0, 5, "_AL_受付1", "0400");
        Log(0x05F00001, 0, 6, "_AL_受付2", "0400");
        WaitRows(r => r.Length == 3, "relayed rows");
        Assert.Equal(new[] { "CesThrough|受付1|第5グループ", "CesThrough|受付2|第6グループ" }, Rows().Skip(1).Select(r => string.Join("|", r.Split('|').Take(3))).ToArray());
        Assert.Equal("192.168.10.5", _program.Ui(() => frmSessionMain.Instance.stSession[1].RemoteIPAddress.ToString()));

        // a session info row without the key is refused
        Log(0x05F00001, 0, 7, "受付3", "0400");
        // There is nothing to poll for when checking that a row does not appear, so the test waits
        // a fixed 5 s.
        Thread.Sleep(5000);
        Assert.Equal(3, Rows().Length);
    }

    [Fact]
    public void UnitAlarmPopsUpSoundsAndClears()
    {
        Log(0x05F00001, 0, 5, "_AL_受付1", "0400");
        WaitRows(r => r.Length == 2, "relayed row");
        // Deleting the sound log means the later checks see only what this alarm wrote.
        File.Delete(App.SoundLog);

        Log(0x09112334, (int)LogType.Error, 5, "ファン停止");
        // Row 1 is the unit's row. The trailing 1 is its queue count holding the alarm.
        WaitRows(r => r[1].EndsWith("|Connect_AlarmNow|1"), "alarm on the unit's row");
        App.WaitUntil(() => _program.Ui(() => frmSessionMain.Instance.Visible), 10, "popup");
        App.WaitUntil(() => File.Exists(App.SoundLog) && File.ReadAllText(App.SoundLog).Contains("loop=1"), 10, "sound");

        // the clear row hides the alarm row from the next reads, so the alarm leaves the unit's queue
        Log(0x09112334, (int)LogType.Clear, 5, "ファン復旧");
        WaitRows(r => r[1].EndsWith("|Connect_Stay|0"), "alarm cleared");
        App.WaitUntil(() => File.ReadAllText(App.SoundLog).Contains("stop"), 10, "sound stopped");
    }

    [Fact]
    public void DatabaseErrorAlarmAndRecovery()
    {
        WaitRows(r => r.Length == 1 && r[0].Contains("|Connect_Stay|"), "server connected");
        _db.Refuse = true;
        // True while status queue 0 has entries and the event read from position 0 carries code
        // 0x05100006.
        Func<bool> dbAlarm = () => _program.Ui(() =>
        {
            var ev = new CEventLog.t_Event_Log();
            return frmSessionMain.Instance.tStatusQ[0].QueueCount > 0 && frmSessionMain.Instance.tStatusQ[0].prReadQeventlog(0, ref ev) && ev.Code == 0x05100006;
        });
        // Allows up to 60 s for the refused connections to show up as that queued event.
        App.WaitUntil(dbAlarm, 60, "database error alarm");
        _db.Refuse = false;
        // A fresh log row is sent after reconnection is allowed again. The wait below then expects
        // the event to leave the queue.
        Log(0x05F00001, 0, 5, "_AL_受付1", "0400");
        App.WaitUntil(() => !dbAlarm(), 60, "database error cleared");
    }
}

// 127.0.0.2:5432 relayed to the local PostgreSQL; while Refuse is set, connections are closed at once
public sealed class PgRelay : IDisposable
{
    /// <summary>
    /// Bound to a fixed address and port, so only one relay can exist at a time.
    /// </summary>
    readonly TcpListener _listener = new TcpListener(IPAddress.Parse("127.0.0.2"), 5432);
    /// <summary>
    /// Set by the test thread and read by the accept thread, hence volatile.
    /// </summary>
    public volatile bool Refuse;

    public PgRelay()
    {
        _listener.Start();
        new Thread(() =>
        {
            // Dispose stops the listener, which makes AcceptTcpClient throw. The catches below
            // then end the loop quietly.
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    // A refused client is closed right after accept, and the loop keeps listening
                    // for the next one.
                    if (Refuse) { client.Close(); continue; }
                    // Each accepted client gets its own connection to the local PostgreSQL, with
                    // one Pipe thread per direction.
                    var db = new TcpClient("127.0.0.1", 5432);
                    Pipe(client, db);
                    Pipe(db, client);
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }) { IsBackground = true }.Start();
    }

    static void Pipe(TcpClient from, TcpClient to)
    {
        new Thread(() =>
        {
            // When either direction ends or fails, both sockets are closed, and that also ends the
            // copy running the other way.
            try { from.GetStream().CopyTo(to.GetStream()); } catch (Exception) { }
            from.Close();
            to.Close();
        }) { IsBackground = true }.Start();
    }

    public void Dispose() { _listener.Stop(); }
}
