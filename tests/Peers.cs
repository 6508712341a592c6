/*
 * Starts the stub peers kept in the repository's stubs directory and reads back what they
 * received. The Smtp server is a node process writing each accepted mail as a numbered JSON file
 * into its own temporary directory. Mail parses one such file with regular expressions and decodes
 * the ISO-2022-JP subject and body. WaitPort connects repeatedly until a peer's port opens, or
 * closes, so that callers only go on once the peer is ready.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

// Starts the test peers of stubs/ and reads what they received
static class Peers
{
    public static readonly string Root = FindRoot();

    /// <summary>
    /// Walks up from the test binaries to the first directory that contains "stubs". If none
    /// exists, GetDirectoryName eventually returns null and Path.Combine throws.
    /// </summary>
    static string FindRoot()
    {
        var dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static void WaitPort(int port, bool open = true)
    {
        // 100 tries 100 ms apart, about 10 seconds plus connect time, before a TimeoutException.
        for (int i = 0; i < 100; i++)
        {
            bool up;
            // A refused connection counts as closed. With open set to false, the method instead
            // waits for the port to stop accepting.
            try { using (var c = new TcpClient("127.0.0.1", port)) up = true; } catch (SocketException) { up = false; }
            if (up == open) return;
            Thread.Sleep(100);
        }
        throw new TimeoutException("port " + port);
    }

    public sealed class Smtp : IDisposable
    {
        public readonly string OutDir = Path.Combine(Path.GetTempPath(), "smtp-" + Guid.NewGuid().ToString("N"));
        readonly Process _proc;

        public Smtp(int port, string options)
        {
            _proc = Process.Start(new ProcessStartInfo("node",
                $"\"{Path.Combine(Root, "stubs", "smtp", "server.js")}\" {port} \"{OutDir}\" {options}") { UseShellExecute = false });
            WaitPort(port);
        }

        public List<Mail> Mails()
        {
            var list = new List<Mail>();
            if (!Directory.Exists(OutDir)) return list;
            var files = Directory.GetFiles(OutDir, "*.json");
            // The files are sorted numerically, so 10.json comes after 9.json, as a string sort
            // would not place it. A name that is not an integer makes int.Parse throw.
            Array.Sort(files, (a, b) => int.Parse(Path.GetFileNameWithoutExtension(a)).CompareTo(int.Parse(Path.GetFileNameWithoutExtension(b))));
            foreach (var f in files) list.Add(new Mail(File.ReadAllText(f)));
            return list;
        }

        public List<Mail> WaitMails(int count, int seconds = 10)
        {
            // Polls every 100 ms. It returns whatever is there when time runs out, even fewer than
            // count, and callers' Single() then fails.
            for (int i = 0; i < seconds * 10 && Mails().Count < count; i++) Thread.Sleep(100);
            return Mails();
        }

        /// <summary>
        /// Kill throws InvalidOperationException once the process has already exited, which this
        /// ignores.
        /// </summary>
        public void Dispose() { try { _proc.Kill(); _proc.WaitForExit(); } catch (InvalidOperationException) { } }
    }

    // {from, to, user, data} written by stubs/smtp/server.js, with the ISO-2022-JP subject and body decoded
    public sealed class Mail
    {
        public string From, User, Subject, Body;
        public List<string> To = new List<string>();

        public Mail(string json)
        {
            From = Field(json, "from");
            User = Field(json, "user");
            foreach (Match m in Regex.Matches(Regex.Match(json, "\"to\":\\[(.*?)\\]").Groups[1].Value, "\"(.*?)\""))
                To.Add(m.Groups[1].Value);
            // Regex.Unescape turns JSON escapes such as \r\n back into characters.
            var data = Regex.Unescape(Field(json, "data"));
            var jis = Encoding.GetEncoding("iso-2022-jp");
            // Headers end at the first blank line. Without one, IndexOf gives -1 and Substring
            // throws.
            var split = data.IndexOf("\r\n\r\n");
            var sub = Regex.Match(data.Substring(0, split), @"Subject: =\?iso-2022-jp\?B\?(.*?)\?=", RegexOptions.IgnoreCase);
            Subject = sub.Success ? jis.GetString(Convert.FromBase64String(sub.Groups[1].Value)) : null;
            // ISO-8859-1 maps each character from 0 to 255 back to one byte, recovering the raw
            // bytes before they are decoded as ISO-2022-JP.
            Body = jis.GetString(Encoding.GetEncoding("iso-8859-1").GetBytes(data.Substring(split + 4)));
        }

        static string Field(string json, string name)
        {
            var m = Regex.Match(json, "\"" + name + "\":(null|\"((?:\\\\.|[^\"\\\\])*)\")");
            // A JSON null gives null. A missing field leaves both groups empty, so it gives "".
            return m.Groups[1].Value == "null" ? null : m.Groups[2].Value;
        }
    }

    public static void StartPop3(int port)
    {
        var p = Process.Start(new ProcessStartInfo("bash", $"\"{Path.Combine(Root, "stubs", "pop3", "start.sh")}\" {port}") { UseShellExecute = false });
        // Waits for start.sh to finish, then for the POP3 port to accept connections.
        p.WaitForExit();
        WaitPort(port);
    }
}
