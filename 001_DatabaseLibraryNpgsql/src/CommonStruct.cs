/*
 * Shared value types for a database layer: PARAMETER_INFO describes command parameters,
 * TABLE_MAPPING pairs commands with table names, CONNECT_INFO holds the connection settings, and
 * SearchProcessStatus tracks whether a search or update is still running, finished, or failed.
 */
using System.Data;

namespace DatabaseLibrary_Npgsql
{
    /// <summary>
    /// コマンドパラメータ情報(:p01, :p02 ... の順に対応する)
    /// </summary>
    public struct PARAMETER_INFO
    {
        /// <summary>
        /// Parallel arrays indexed by parameter position, so index 0 binds to :p01. Count should
        /// equal every array's length; CEventLogNpgsql.Read sets Count = 1 with one-element arrays.
        /// </summary>
        public int Count;
        public DbType[] Type;
        public int[] Size;
        public ParameterDirection[] Direction;
        public object[] Value;
    }

    /// <summary>
    /// テーブルマッピング情報(コマンド1件につきテーブル1件)
    /// </summary>
    public struct TABLE_MAPPING
    {
        /// <summary>
        /// Command[i] and TableName[i] form one pair, so both arrays must have Count elements.
        /// </summary>
        public int Count;
        public string[] Command;
        public string[] TableName;
    }

    /// <summary>
    /// データベース接続情報
    /// </summary>
    public struct CONNECT_INFO
    {
        public string IPAddress;
        public int Port;
        public string UserID;
        public string Password;
        public string Database;
    }

    /// <summary>
    /// 検索・更新プロセスの状態
    /// </summary>
    public enum SearchProcessStatus
    {
        Search,
        Finish,
        Error
    }
}
