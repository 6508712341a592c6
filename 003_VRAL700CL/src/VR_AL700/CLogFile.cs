/*
 * Buffers log lines from any CLogFile instance in one static, lock-protected list. When
 * prLogWriteMain is called, it swaps that list out and appends the lines to one UTF-8 file per day
 * in a folder for each LogWriteTo value. The folders sit beside the alarm settings file. Once per
 * calendar day, the same call also deletes .log files whose last write time is older than
 * LogSaveDay days. WriteLog can be called from any thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using VR_CM700CL;

namespace VR_AL700
{
    /// <summary>
    /// ログファイル出力クラス
    /// WriteLogでバッファに貯めた行を、prLogWriteMain(タイマー)で保存先フォルダ別の日付ファイルへ書き出す
    /// </summary>
    public class CLogFile
    {
        private struct LogLine
        {
            public LogWriteTo WriteTo;
            public string Text;
        }

        // 全インスタンス共通の書き込みバッファ
        private static readonly object _Lock = new object();
        /// <summary>
        /// Replaced rather than cleared on each flush, so writers only hold the lock for an Add
        /// while file I/O runs on the detached list.
        /// </summary>
        private static List<LogLine> _Buffer = new List<LogLine>();
        /// <summary>
        /// High-water mark of lines waiting at one flush.
        /// </summary>
        private static int _MaxBufferWaitCount;
        /// <summary>
        /// MinValue makes the first flush after start run the old-file deletion.
        /// </summary>
        private static DateTime _LastDeleteDate = DateTime.MinValue;

        /// <summary>
        /// ログファイル保存日数
        /// </summary>
        public static int LogSaveDay = CConsts.DEF_SETTING_LOGFILE_SAVE;

        /// <summary>
        /// バッファの書き込み位置(書き出し待ちの行数)
        /// </summary>
        public int WriteAddrssBuffer
        {
            get { lock (_Lock) { return _Buffer.Count; } }
        }

        /// <summary>
        /// 1回の書き出しで待っていた最大行数
        /// </summary>
        public int MaxBufferWaitCount
        {
            get { return _MaxBufferWaitCount; }
        }

        /// <summary>
        /// ログを1行バッファに追加する
        /// </summary>
        public void WriteLog(LogWriteTo logWriteTo, LogType type, string className, string subInfo, string text)
        {
            // Tab-separated: millisecond timestamp, type, class name, sub-info, text. The time is
            // taken when the line is queued, not when it is written.
            string line = string.Format("{0:yyyy/MM/dd HH:mm:ss.fff}\t{1}\t{2}\t{3}\t{4}",
                DateTime.Now, type, className, subInfo, text);
            lock (_Lock)
            {
                _Buffer.Add(new LogLine { WriteTo = logWriteTo, Text = line });
            }
        }

        /// <summary>
        /// バッファのログをファイルへ書き出す
        /// </summary>
        public void prLogWriteMain()
        {
            List<LogLine> lines;
            lock (_Lock)
            {
                // Swapping under the lock hands every queued line to this flush exactly once.
                // Lines added afterwards go to the new list.
                lines = _Buffer;
                _Buffer = new List<LogLine>();
            }
            if (lines.Count > _MaxBufferWaitCount)
            {
                _MaxBufferWaitCount = lines.Count;
            }

            DateTime now = DateTime.Now;
            foreach (LogWriteTo writeTo in Enum.GetValues(typeof(LogWriteTo)))
            {
                StringBuilder sb = new StringBuilder();
                foreach (LogLine line in lines)
                {
                    if (line.WriteTo == writeTo) sb.Append(line.Text).Append("\r\n");
                }
                if (sb.Length > 0)
                {
                    // The file name comes from the flush time, not from each line's timestamp. A
                    // line queued just before midnight but flushed after it goes into the next
                    // day's file. For example, the folder gets a name like TRC\yyyyMMdd.log.
                    string path = GetLogFolder(writeTo) + @"\" + now.ToString("yyyyMMdd") + ".log";
                    CConsts.MakeParentDirectory(path);
                    File.AppendAllText(path, sb.ToString(), Encoding.UTF8);
                }
            }

            // 保存期間を過ぎたファイルを1日1回削除する
            if (_LastDeleteDate != now.Date)
            {
                _LastDeleteDate = now.Date;
                // With LogSaveDay = 7, files whose last write is before midnight seven days ago
                // are deleted.
                prDeleteOldFiles(now.Date.AddDays(-LogSaveDay));
            }
        }

        /// <summary>
        /// 保存先フォルダ(設定ファイルと同じフォルダの下)
        /// </summary>
        public static string GetLogFolder(LogWriteTo writeTo)
        {
            string setting = CConsts.GetSettingFilePath(CConsts.AppType.Alarm);
            // Takes everything before the last backslash of the settings path and adds the enum
            // name. For example, D:\App\setting.xml with TRC gives D:\App\TRC.
            return setting.Substring(0, setting.LastIndexOf('\\')) + @"\" + writeTo;
        }

        private void prDeleteOldFiles(DateTime limit)
        {
            foreach (LogWriteTo writeTo in Enum.GetValues(typeof(LogWriteTo)))
            {
                string folder = GetLogFolder(writeTo);
                if (!Directory.Exists(folder)) continue;
                foreach (string file in Directory.GetFiles(folder, "*.log"))
                {
                    // Age is judged by last write time, not by the date in the file name.
                    if (File.GetLastWriteTime(file) < limit) File.Delete(file);
                }
            }
        }
    }
}
