/*
 * Keeps a shared list of active alarm entries sorted by ascending event code, along with per-slot
 * counters, and decides whether a new event should sound the buzzer. AddQueue sends Error and
 * Exclamation events to InsertQueue, which either merges a repeat of a code or inserts a new
 * entry. It sends Clear events to DeleteQueue with a code range derived from the clear code.
 * Counter slots 0 and 1 are adjusted for each new entry and each deletion, while slots from 2 up
 * only have their StartID moved. Readers take the array and slot 0 through ReadQueue, or single
 * entries through prReadQeventlog, and SetLogReadClear marks entries read so later deletions leave
 * the zeroed display counters alone.
 */
using System;

namespace VR_AL700
{
    public class CStatusQCesClient
    {
        /// <summary>
        /// The array holds one slot more than the entry limit so the right shift in InsertQueue can
        /// write index CountTotal + 1; with 499 entries left after an eviction, the highest write
        /// lands on index 500.
        /// </summary>
        public const int MAX_QUEUE = 501;
        public const int MAX_SUB = 4;
        public const int MAX_VALID_QUEUE = 500;

        //プロセス内で複数スレッドからアクセスされるデータ
        private tStatusQueue[] _StatusQueue = new tStatusQueue[MAX_QUEUE];
        /// <summary>
        /// Slots 0 and 1 are both counted up and down for each entry, and slot 1's StartID and
        /// CountTotal bound the searches in InsertQueue and DeleteQueue; slots from 2 up only have
        /// their StartID shifted by inserts and deletes.
        /// </summary>
        private tAlarmKindCnt[] _StatusCount = new tAlarmKindCnt[MAX_SUB];

        // 読み書きの排他(キューを読み書きする公開メソッドはこのロックの中で行う)
        private readonly object _Lock = new object();

        private const string CLASS_NAME = "CSTATUSQ";

        /// <summary>
        /// AddQueue only inserts Error and Exclamation events, so this sum matches slot 0's
        /// CountTotal.
        /// </summary>
        public int QueueCount { get { return _StatusCount[0].CountError + _StatusCount[0].CountExclamation; } }
        public int Count0x05Alarm { get { return _StatusCount[0].Count0x05Alarm; } }

        public bool AllClear()
        {
            lock (_Lock)
            {
                try
                {
                    // Replacing both arrays resets every entry and counter, StartID values
                    // included, to zero; an array handed out earlier by ReadQueue keeps its old
                    // contents and is no longer updated.
                    _StatusCount = null;
                    _StatusCount = new tAlarmKindCnt[MAX_SUB];

                    _StatusQueue = null;
                    _StatusQueue = new tStatusQueue[MAX_QUEUE];

                }
                catch (Exception e)
                {
                    VR_AL700CL.Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", $"AllClear[ 099 ] ({e.Message})");	//EV_ACL_ERROR
                }

                // Returns true whether or not the reset threw; a failure only reaches the error
                // log.
                return true;
            }
        }

        //キューにログ情報を追加
        //戻り値：ブザービープ音発音の有無
        public bool AddQueue(CEventLog.t_Event_Log eventLog)
        {
            // InsertQueue takes no lock of its own and relies on this one; its eviction path calls
            // DeleteQueue, which locks the same object again, and Monitor allows that for the
            // thread already holding it.
            lock (_Lock)
            {
                bool isNew = false;

                try
                {
                    // Information and Unknown events change nothing and return false, so they
                    // never ask for a beep.
                    switch ((LogType)eventLog.Type)
                    {
                        case LogType.Information:
                        case LogType.Unknown:
                            break;
                        case LogType.Exclamation:
                        case LogType.Error:
                            // True only when InsertQueue added a new code; a repeat of a listed
                            // code only bumps its Count and LatestTime and returns false.
                            isNew = InsertQueue(eventLog);
                            break;
                        case LogType.Clear:
                            // The clear code and this length give the half-open range [Code, Code
                            // + length) to remove, so a code with a non-zero low byte clears only
                            // itself.
                            int length = 1;
                            if ((eventLog.Code & 0xFF) == 0)
                            {
                                // A zero low byte widens the range to codes sharing the upper
                                // three bytes, e.g. 0x03120400 removes 0x03120400 through
                                // 0x031204FE.
                                length = 0xFF;
                            }
                            if ((eventLog.Code & 0xFFFF) == 0 && (eventLog.Code & 0xFF000000) == 0x05000000)
                            {
                                // Only for codes whose top byte is 0x05, zero low 16 bits override
                                // the previous width, e.g. 0x05120000 removes 0x05120000 through
                                // 0x0512FFFE.
                                length = 0xFFFF;
                            }
                            if ((eventLog.Code & 0xFFFFFF) == 0 && (eventLog.Code & 0xFF000000) == 0x05000000)
                            {
                                // e.g. 0x05000000 gives length 0xFFFFFF, covering 0x05000000
                                // through 0x05FFFFFE.
                                length = 0xFFFFFF;
                            }
                            if (eventLog.Code == 0x05FF0000)
                            {
                                // 0x05FF0000 also passes the checks above but is replaced by the
                                // widest range: the code becomes 0 and the length int.MaxValue, so
                                // listed codes from 0 up to 0x7FFFFFFE match.
                                length = Convert.ToInt32("0x7FFFFFFF", 16);
                                eventLog.Code = 0;
                            }
                            // A clear beeps only when at least one entry was removed.
                            int count = DeleteQueue(eventLog, length);
                            if (count > 0)
                            {
                                isNew = true;
                            }
                            break;
                        default:
                            break;
                    }

                }
                catch (Exception e)
                {
                    VR_AL700CL.Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", $"AddQueue[ 099 ] ({e.Message})");	//EV_ACL_ERROR
                }

                // Stays false when an exception was logged before a result was set.
                return isNew;
            }
        }
        public bool SetLogReadClear()
        {
            lock (_Lock)
            {
                try
                {
                    // Only the range StartID .. CountTotal of slot 0 is marked as read; the
                    // per-kind totals stay the same, while only the displayed counters, and the
                    // 0x05 count that CountDown reduces for unread entries only, are zeroed.
                    int start = _StatusCount[0].StartID;
                    int count = _StatusCount[0].CountTotal;
                    for (int i = start; i < count; i++)
                    {
                        // Once an entry is READ, its later deletion no longer lowers the Output
                        // counters or Count0x05Alarm zeroed below, which keeps them from dropping
                        // under zero.
                        _StatusQueue[i].EventLog.LogRead = (int)CEventLog.FlagLogRead.READ;
                    }

                    _StatusCount[0].OutputCount = 0;
                    _StatusCount[0].OutputCountError = 0;
                    _StatusCount[0].OutputCountExclamation = 0;
                    _StatusCount[0].Count0x05Alarm = 0;

                    //オール画面はSTART=ALL、CNT=ALLのカウンタを減らさず、表示分のカウンタだけ0にする。

                    //ALL画面以外のカウンタ配置
                    //下から
                    //OUTPUT_CNT=未読＋既読[所属する全てのアラーム]
                    //INFORMATION_OUTPUT_COUNT=未読＋既読[情報のみ]
                    //EXCLAMATION_OUTPUT_CNT=未読＋既読[警報のみ]
                    //ERROR_OUTPUT_CNT=未読＋既読[エラーのみ]
                    for (int i = 1; i < _StatusCount.Length; i++)
                    {
                        // Slots from 1 up get the same display reset; their per-kind totals and
                        // StartID stay as they are.
                        _StatusCount[i].OutputCount = 0;
                        _StatusCount[i].OutputCountError = 0;
                        _StatusCount[i].OutputCountExclamation = 0;
                        _StatusCount[i].Count0x05Alarm = 0;
                    }

                }
                catch (Exception e)
                {
                    VR_AL700CL.Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", $"SetLogReadClear[ 099 ] ({e.Message})");	//EV_ACL_ERROR
                }

                return true;
            }
        }
        
        public bool ReadQueue(ref tStatusQueue[] statusQueue, ref tAlarmKindCnt statusCntAll)
        {
            lock (_Lock)
            {
                try
                {
                    // Hands out the internal array itself, so the caller sees entries that later
                    // calls may shift or overwrite, while the slot 0 counters are a struct copy
                    // taken under the lock.
                    statusQueue = _StatusQueue;
                    statusCntAll = _StatusCount[0];
                }
                catch (Exception e)
                {
                    VR_AL700CL.Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", $"ReadQueue[ 099 ] ({e.Message})");	//EV_ACL_ERROR
                }

                return true;
            }
        }

        //キューから指定ログ情報を削除
        public int DeleteQueue(CEventLog.t_Event_Log eventLog, int length)
        {
            lock (_Lock)
            {
                int deleteCount = 0;

                try
                {
                    // Because the list is sorted by code, the matching entries form one run that
                    // begins at start_num, which the shift below relies on.
                    const int pos_all = 1;

                    int start_num = -1;
                    if (_StatusCount[pos_all].CountTotal > 0)
                    {
                        // Scans from slot 1's StartID to StartID + CountTotal; with an empty slot
                        // 1 nothing is scanned and the method returns 0.
                        for (int i = _StatusCount[pos_all].StartID + _StatusCount[pos_all].CountTotal, j = _StatusCount[pos_all].StartID; j < i; j++)
                        {
                            if (eventLog.Code <= _StatusQueue[j].EventLog.Code && _StatusQueue[j].EventLog.Code < eventLog.Code + length)
                            {
                                deleteCount++;
                                // Both slots 0 and 1 lose the entry, with their Output counters
                                // and Count0x05Alarm reduced only if it was unread.
                                _StatusCount[0].CountDown((LogType)_StatusQueue[j].EventLog.Type, (CEventLog.FlagLogRead)_StatusQueue[j].EventLog.LogRead, _StatusQueue[j].EventLog.IsCode0x50Alarm());
                                _StatusCount[pos_all].CountDown((LogType)_StatusQueue[j].EventLog.Type, (CEventLog.FlagLogRead)_StatusQueue[j].EventLog.LogRead, _StatusQueue[j].EventLog.IsCode0x50Alarm());

                                // The zeroed code is overwritten by the left shift below.
                                _StatusQueue[j].EventLog.Code = 0;

                                if (start_num < 0)
                                {
                                    start_num = j;
                                }

                                // With length 1 this stops after the first match, so the eviction
                                // call from InsertQueue removes at most one entry.
                                if (deleteCount >= length)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // Since codes ascend, the first code at or beyond Code + length
                                // ends the scan early.
                                if ( _StatusQueue[j].EventLog.Code >= eventLog.Code + length )
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (deleteCount > 0)
                    {
                        // Entries after the removed run are shifted left by deleteCount; slot 0 was
                        // already reduced, so the loop copies up to the new total, reading from k + deleteCount.
                        for (int k = start_num; k < _StatusCount[0].CountTotal; k++)
                        {
                            _StatusQueue[k] = _StatusQueue[k + deleteCount];
                        }

                        // When slot 1 has no entries left, all its per-kind and display counters
                        // are forced to zero, whatever CountDown left in them.
                        if (_StatusCount[pos_all].CountTotal == 0)
                        {
                            // 対象の全アラーム合計がゼロの場合



                            _StatusCount[pos_all].CountError = 0;
                            _StatusCount[pos_all].CountExclamation = 0;
                            _StatusCount[pos_all].CountInformation = 0;
                            _StatusCount[pos_all].OutputCount = 0;
                            _StatusCount[pos_all].OutputCountError = 0;
                            _StatusCount[pos_all].OutputCountExclamation = 0;
                            _StatusCount[pos_all].OutputCountInformation = 0;
                            _StatusCount[pos_all].Count0x05Alarm = 0;
                        }

                        for (int l = pos_all + 1; l < _StatusCount.Length; l++)
                        {
                            // Later slots' start indexes move left by the number of removed
                            // entries, mirroring the increment in InsertQueue.
                            _StatusCount[l].StartID -= deleteCount;
                        }
                    }
                }
                catch (Exception ex)
                {
                    VR_AL700CL.Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", $"DeleteQueue[ 099 ] ({ex.Message})");	//EV_ACL_ERROR
                }

                // Returns how many entries were removed, or the count reached before an exception
                // was logged.
                return deleteCount;
            }
        }
        //キューにログ情報を追加
        //戻り値：新規キューへの挿入結果（false:既存、true:新規)
        private bool InsertQueue(CEventLog.t_Event_Log eventLog)
        {
            bool exists = false;

            const int pos_all = 1;

            try
            {
                // Defaults to the end of the list, for a code larger than every listed one.
                int insert = _StatusCount[0].CountTotal;
                DateTime now = eventLog.LogDateTime;
                if (_StatusCount[pos_all].CountTotal > 0)
                {
                    // Finds the first entry whose code is at least the new one; with codes 10, 20,
                    // 30, code 20 stops at index 1 as a repeat, and code 25 stops at index 2 as a
                    // new entry placed before 30.
                    for (int i = _StatusCount[pos_all].StartID; i < _StatusCount[pos_all].StartID + _StatusCount[pos_all].CountTotal; i++)
                    {
                        if (eventLog.Code <= _StatusQueue[i].EventLog.Code)
                        {
                            insert = i;
                            exists = (eventLog.Code == _StatusQueue[i].EventLog.Code);
                            // i + 1 is read without a bound check; the array has MAX_QUEUE = 501
                            // slots against at most MAX_VALID_QUEUE = 500 entries, leaving one
                            // spare slot.
                            if (exists || eventLog.Code != _StatusQueue[i + 1].EventLog.Code)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With slot 1 empty, the entry goes at slot 1's StartID.
                    insert = _StatusCount[pos_all].StartID;
                }

                if (exists)
                {
                    // A repeat refreshes only LatestTime and Count; OldestTime and all counters
                    // stay, and the method returns false.
                    _StatusQueue[insert].LatestTime = now;
                    _StatusQueue[insert].Count++;
                }
                else
                {
                    // すでにMAX_VALID_QUEUE件登録してた場合
                    if (_StatusCount[0].CountTotal == MAX_VALID_QUEUE)
                    {
                        // 古いログを議事的に既読とみなし削除する
                        // 削除するログを見つける
                        DateTime oldestTime = DateTime.MaxValue;
                        // At the 500-entry limit, the entry with the earliest LatestTime is
                        // evicted; on ties the lowest index wins, because only a strictly earlier
                        // time replaces the pick.
                        int delItem = 0;
                        for (int l = 0; l < _StatusCount[0].CountTotal; l++)
                        {
                            if (_StatusQueue[l].LatestTime < oldestTime)
                            {
                                delItem = l;
                                oldestTime = _StatusQueue[l].LatestTime;
                            }
                        }

                        // 削除する
                        DeleteQueue(_StatusQueue[delItem].EventLog, 1);
                        // 挿入場所を移動
                        if (insert > delItem)
                        {
                            // The eviction shifted everything after delItem one step left, so an
                            // insert point behind it moves with it.
                            insert--;
                        }
                    }

                    // Shifts entries from CountTotal down to insert one step right to open slot
                    // insert, e.g. with 3 entries and insert 1, indexes 3, 2 and 1 move to 4, 3
                    // and 2.
                    for (int m = _StatusCount[0].CountTotal; m >= insert; m--)
                    {
                        _StatusQueue[m + 1] = _StatusQueue[m];
                    }
                    _StatusQueue[insert].EventLog = eventLog;
                    _StatusQueue[insert].LatestTime = now;
                    _StatusQueue[insert].OldestTime = now;
                    _StatusQueue[insert].Count = 1;
                    
                    // Slots 0 and 1 both count the new entry in their totals and display counters.
                    _StatusCount[0].CountUp((LogType)eventLog.Type, eventLog.IsCode0x50Alarm());
                    _StatusCount[pos_all].CountUp((LogType)eventLog.Type, eventLog.IsCode0x50Alarm());

                    for (int n = pos_all + 1; n < _StatusCount.Length; n++)
                    {
                        // Later slots' StartID move right by one to follow the inserted entry.
                        _StatusCount[n].StartID++;
                    }
                }
            }
            catch (Exception ex)
            {
                VR_AL700CL.Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", $"InsertQueue[ 099 ] ({ex.Message})");	//EV_ACL_ERROR
            }
            // True for a new entry, and also when an exception was logged before exists was set.
            return !exists;
        }
        public bool prReadQeventlog(int idx, ref CEventLog.t_Event_Log eventlog)
        {
            lock (_Lock)
            {
                bool ret = true;
                try
                {
                    // The bound is the array size of 501, not the entry count, so an index past
                    // the last entry still returns true with whatever that slot holds.
                    if (0 <= idx && idx < _StatusQueue.Length)
                    {
                        eventlog = _StatusQueue[idx].EventLog;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                catch (Exception ex)
                {
                    VR_AL700CL.Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", $"prReadQeventlog[ 099 ] ({ex.Message})");	//EV_ACL_ERROR
                }

                // False only for an index outside the array.
                return ret;
            }
        }

        /// <summary>
        /// 種類別個数の区分(DeleteQueue に渡すと、その1件だけを削除する長さになる)
        /// </summary>
        public static class CountAlarmKind
        {
            public const int Information = 1;
        }

        //発生ログ情報
        public struct tStatusQueue
        {
            public CEventLog.t_Event_Log EventLog;
            /// <summary>
            /// Set on the first occurrence and on every repeat; InsertQueue evicts by the earliest
            /// of these.
            /// </summary>
            public DateTime LatestTime;
            /// <summary>
            /// Set only when the entry is first inserted.
            /// </summary>
            public DateTime OldestTime;
            /// <summary>
            /// Occurrences of this code, starting at 1 and raised on each repeat.
            /// </summary>
            public int Count;
        }

        // 表示系統別個数情報
        public struct tAlarmKindCnt
        {
            //終端(最終状態)
            public int StartID;
            /// <summary>
            /// CountTotal and the per-kind Count fields count stored entries, whether read or
            /// unread.
            /// </summary>
            public int CountTotal;
            public int CountInformation;
            public int CountExclamation;
            public int CountError;

            //表示件数
            public int OutputCount;
            /// <summary>
            /// These rise with each new entry, drop on deletion only for unread entries, and are
            /// zeroed by SetLogReadClear.
            /// </summary>
            public int OutputCountInformation;
            public int OutputCountExclamation;
            public int OutputCountError;

            public int Count0x05Alarm;

            // アラーム個数+1 を行う
            public void CountUp(LogType type, bool IsCode0x50Alarm)
            {
                // Every new entry raises CountTotal and OutputCount; only Error, Exclamation and
                // Information also raise their own pair.
                CountTotal++;
                OutputCount++;
                if (type == LogType.Error)
                {
                    CountError++;
                    OutputCountError++;
                }
                else if (type == LogType.Exclamation)
                {
                    CountExclamation++;
                    OutputCountExclamation++;
                }
                else if (type == LogType.Information)
                {
                    CountInformation++;
                    OutputCountInformation++;
                }

                if ( IsCode0x50Alarm)
                {
                    Count0x05Alarm += 1;
                }
            }

            // アラーム個数-1 を行う
            public void CountDown(LogType type, CEventLog.FlagLogRead logRead, bool IsCode0x50Alarm)
            {
                // e.g. deleting an unread Error drops CountTotal, CountError, OutputCount and
                // OutputCountError by one each, while a read one drops only CountTotal and
                // CountError.
                CountTotal--;
                if (type == LogType.Error)
                {
                    CountError--;

                    if (logRead < CEventLog.FlagLogRead.READ)
                    {
                        OutputCount--;
                        OutputCountError--;
                    }
                }
                else if (type == LogType.Exclamation)
                {
                    CountExclamation--;

                    if (logRead < CEventLog.FlagLogRead.READ)
                    {
                        OutputCount--;
                        OutputCountExclamation--;
                    }
                }
                else if (type == LogType.Information)
                {
                    CountInformation--;

                    if (logRead < CEventLog.FlagLogRead.READ)
                    {
                        OutputCount--;
                        OutputCountInformation--;
                    }
                }

                // Count0x05Alarm counts unread entries, as the Output counters do: it is only
                // reduced for unread entries, and SetLogReadClear zeroes it.
                if (IsCode0x50Alarm)
                {
                    if (logRead < CEventLog.FlagLogRead.READ)
                    {
                        Count0x05Alarm -= 1;
                    }
                }
            }
        };

    }
}
