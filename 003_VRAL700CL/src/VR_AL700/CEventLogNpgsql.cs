/*
 * Reads the newest event-log rows from PostgreSQL through a caller-owned CPostgreSQL object and
 * turns them into CEventLog.t_Event_Log structs. Read first calls Connect, which opens the
 * database and waits until it is no longer busy. It then binds the row limit to :p01, runs the
 * select in the log schema, and copies each DataRow into Row. Both methods return the CPostgreSQL
 * error code, with 0 meaning success, and copy the error text into ErrorMessage. On any failure
 * Row keeps whatever it held from the last successful read.
 */
using System;
using System.Data;
using System.Threading;
using DatabaseLibrary_Npgsql;

namespace VR_AL700
{
    /// <summary>
    /// 監視サーバのイベントログ("VR-700-Log"."t_EventLog")を PostgreSQL から読む
    /// </summary>
    public class CEventLogNpgsql
    {
        /// <summary>
        /// The inner query takes the newest :p01 rows by descending ID, and the outer query puts
        /// them back in ascending order. With IDs 1 to 500 and a limit of 100, Row holds 401 to
        /// 500, oldest first. The schema name is inserted with string.Format.
        /// </summary>
        private const string SQL_SELECT_EVENTLOG =
            "SELECT * FROM (SELECT * FROM \"{0}\".\"t_EventLog\" ORDER BY \"ID\" DESC LIMIT :p01) AS t ORDER BY \"ID\"";

        private DeviceType _DeviceType;
        private int _SearchLimitNum = CTcpConn.MAX_DB_LOGREAD;
        private CEventLog.t_Event_Log[] _Row = new CEventLog.t_Event_Log[0];
        private string _ErrorMessage = "";

        public CEventLogNpgsql(DeviceType deviceType)
        {
            _DeviceType = deviceType;
        }

        /// <summary>
        /// 読み込む件数の上限(新しいものから)
        /// </summary>
        public int SearchLimitNum
        {
            get { return _SearchLimitNum; }
            set { _SearchLimitNum = value; }
        }

        /// <summary>
        /// 読み込んだイベントログ(古い順)
        /// </summary>
        public CEventLog.t_Event_Log[] Row
        {
            get { return _Row; }
        }

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
        }

        /// <summary>
        /// データベースに接続する
        /// </summary>
        /// <returns>0:成功 それ以外:CPostgreSQLのエラーコード</returns>
        public int Connect(ref CPostgreSQL db)
        {
            db.Open();
            // Busy-waits in 10 ms steps until the asynchronous open leaves STATUS_BUSY. There is
            // no timeout, so this returns only when the status changes.
            while (db.Status == CPostgreSQL.STATUS_BUSY)
            {
                Thread.Sleep(10);
            }
            _ErrorMessage = db.ErrorMessage;
            return db.ErrorCode;
        }

        /// <summary>
        /// データベースに接続してイベントログを読み込む
        /// </summary>
        /// <returns>0:成功 それ以外:CPostgreSQLのエラーコード</returns>
        public int Read(ref CPostgreSQL db)
        {
            int ret = Connect(ref db);
            if (ret != 0)
            {
                return ret;
            }

            PARAMETER_INFO param = new PARAMETER_INFO();
            param.Count = 1;
            param.Type = new DbType[] { DbType.Int32 };
            param.Size = new int[] { 0 };
            param.Direction = new ParameterDirection[] { ParameterDirection.Input };
            // Boxed as Int32, matching the DbType above, and bound to :p01 in the SQL.
            param.Value = new object[] { _SearchLimitNum };
            db.ParameterInfo = param;
            db.ExecuteSelect(string.Format(SQL_SELECT_EVENTLOG, CPostgreSQL.CONN_INFO_SCHEMA_LOG), CPostgreSQL.TYPE_BINDING, false, false);
            if (db.ErrorCode != 0)
            {
                _ErrorMessage = db.ErrorMessage;
                return db.ErrorCode;
            }

            DataTable dt = db.ReturnDataTable;
            // The array is replaced only after the query succeeds, so a failed read leaves the
            // previous rows visible through Row.
            _Row = new CEventLog.t_Event_Log[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow r = dt.Rows[i];
                // The boxed value must be exactly a long to unbox, and it is then converted to
                // ulong. Each direct cast below likewise needs the exact column type. A DBNull in
                // any of these columns throws InvalidCastException.
                _Row[i].ID = (ulong)(long)r["ID"];
                _Row[i].LogDateTime = (DateTime)r["LogDateTime"];
                _Row[i].Source = (string)r["Source"];
                _Row[i].HostName = (string)r["HostName"];
                _Row[i].UserName = (string)r["UserName"];
                _Row[i].Type = (short)r["Type"];
                _Row[i].SubType = (short)r["SubType"];
                _Row[i].Show = (short)r["Show"];
                _Row[i].Operation = (short)r["Operation"];
                _Row[i].Code = (int)r["Code"];
                _Row[i].SubCode = (int)r["SubCode"];
                _Row[i].LogCode = (short)r["LogCode"];
                _Row[i].Message = (string)r["Message"];
                _Row[i].Notes = (string)r["Notes"];
                _Row[i].ID_Logger = (int)r["ID_Logger"];
                _Row[i].ID_Group = (int)r["ID_Group"];
                _Row[i].LogRead = (int)r["LogRead"];
                // Using "as" makes a DBNull or non-byte[] value become null instead of throwing.
                _Row[i].Board = r["Board"] as byte[];
                _Row[i].Channel = r["Channel"] as byte[];
            }
            _ErrorMessage = "";
            return 0;
        }
    }
}
