/*
 * Holds one event-log record as a mutable struct, plus helpers that stamp its creation fields and
 * turn its numeric Type, SubType and Message into display text. Rows are filled either by
 * CEventLogNpgsql.Read from the database or by callers that set the fields and then call
 * SetFixedValue.
 */
using System;

namespace VR_AL700
{
    /// <summary>
    /// イベントログ情報
    /// </summary>
    public class CEventLog
    {
        /// <summary>
        /// 既読フラグ (READ 未満は未読)
        /// </summary>
        public enum FlagLogRead
        {
            UNREAD = 0,
            READ = 1
        }

        /// <summary>
        /// イベントログ1件
        /// </summary>
        public struct t_Event_Log
        {
            public ulong ID;
            public DateTime LogDateTime;
            public string Source;
            public string HostName;
            public string UserName;
            public short Type;
            public short SubType;
            public short Show;
            public short Operation;
            public int Code;
            public int SubCode;
            public short LogCode;
            public string Message;
            public string Notes;
            public int ID_Logger;
            public int ID_Group;
            public int LogRead;
            public byte[] Board;
            public byte[] Channel;

            /// <summary>
            /// 発生日時、ホスト名、ユーザ名を設定する
            /// </summary>
            public void SetFixedValue()
            {
                LogDateTime = DateTime.Now;
                HostName = Environment.MachineName;
                UserName = Environment.UserName;
                LogRead = (int)FlagLogRead.UNREAD;
            }

            /// <summary>
            /// アラーム監視自身のコード(0x05xxxxxx)か
            /// </summary>
            public bool IsCode0x50Alarm()
            {
                // Keeps only the top byte of Code. For example, 0x05001234 masks to 0x05000000 and
                // gives true, while 0x06001234 gives false.
                return (Code & 0xFF000000) == 0x05000000;
            }

            /// <summary>
            /// ログ種類の表示文字列
            /// </summary>
            public string GetLogTypeString()
            {
                // Type is cast straight to LogType, so any value with no matching case, including
                // values outside the enum, falls to the default text.
                switch ((LogType)Type)
                {
                    case LogType.Information: return "情報";
                    case LogType.Clear: return "復旧";
                    case LogType.Exclamation: return "注意";
                    case LogType.Error: return "警告";
                    default: return "不明";
                }
            }

            /// <summary>
            /// アラーム種別(サブ種類)の表示文字列
            /// </summary>
            public string GetAlarmKindString()
            {
                // Any SubType other than System or Record, including undefined values, is shown
                // with the default text.
                switch ((LogSubType)SubType)
                {
                    case LogSubType.System: return "システム";
                    case LogSubType.Record: return "録音";
                    default: return "通常";
                }
            }

            /// <summary>
            /// 改行を除いたメッセージ
            /// </summary>
            public string GetMessageCutCR()
            {
                // A null Message gives an empty string. CR and LF are removed without inserting a
                // space, so "a\r\nb" becomes "ab".
                return (Message ?? "").Replace("\r", "").Replace("\n", "");
            }
        }
    }
}
