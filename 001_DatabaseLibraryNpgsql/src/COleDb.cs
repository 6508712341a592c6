/*
 * Wraps one OLE DB connection to a database file and runs commands on it, either on the calling
 * thread or on a background thread. Exceptions raised while opening, running or closing are
 * caught, and the outcome is stored in ErrorCode and ErrorMessage; results go to ReturnValue,
 * ReturnDataReader or ReturnDataTable. A shared busy flag makes Status report STATUS_BUSY from the
 * start of Open or an execute call until its worker ends, so callers poll Status before reading
 * results. The expected order is Open, wait, optionally set ParameterInfo, run ExecuteSelect,
 * ExecuteInsert or ExecuteUpdate, wait, read the results, then Close. Insert and update SQL is
 * built from a DataTable, and its parameters are held in fields until the worker consumes them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Threading;

namespace DatabaseLibrary_Npgsql
{
    /// <summary>
    /// OleDbConnectionクラスを使用してデータベースに対する命令文を、コマンドパラメータを
    /// 使用して処理する機能を提供する
    /// </summary>
    public class COleDb
    {
        #region 定数

        /// <summary>
        /// データベースに接続する文字列
        /// </summary>
        public const string CONNECTION_STRING = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Database Password='{1}';";

        /// <summary>
        /// データベース接続情報に付加する文字列
        /// </summary>
        public readonly string CONN_INFO_PASSWORD = "<password>";

        /// <summary>
        /// 実行するコマンドの種類が更新系であることを指定
        /// </summary>
        public const int TYPE_NO_QUERY = 0;

        /// <summary>
        /// 実行するコマンドの種類が照合系であることを指定
        /// </summary>
        public const int TYPE_SCALAR = 1;

        /// <summary>
        /// 実行するコマンドの種類がデータリーダ取得系であることを指定
        /// </summary>
        public const int TYPE_READER = 2;

        /// <summary>
        /// 実行するコマンドの種類がデータバインド系であることを指定
        /// </summary>
        public const int TYPE_BINDING = 3;

        /// <summary>
        /// データベース未実行状態を示すステータスデータ値
        /// </summary>
        public const long STATUS_CLOSE = 0;

        /// <summary>
        /// データベース実行可能状態を示すステータスデータ値
        /// </summary>
        public const long STATUS_OPEN = 1;

        /// <summary>
        /// データベース実行中状態を示すステータスデータ値
        /// </summary>
        public const long STATUS_BUSY = 2;

        /// <summary>
        /// プロシージャ実行クエリの構成文字列
        /// </summary>
        private const string FUNC_CMD_EXEC = "SELECT \"{0}\".\"{1}\"('{2}')";

        /// <summary>
        /// データベースコマンド発行結果の正常終了を識別する値
        /// </summary>
        private const int ACCESS_SUCCESSFUL = 0;

        /// <summary>
        /// データベースコマンド発行結果のコマンドキャンセルを識別する値
        /// </summary>
        private const int ACCESS_QUERY_CANCEL = 3059;

        #endregion

        #region 列挙型

        /// <summary>
        /// データベースに対する更新処理の種類
        /// </summary>
        private enum InUpMode
        {
            Insert = 0,
            Update,
            /// <summary>
            /// Sets both adapter commands, so DataAdapter.Update picks per row: Added rows go to
            /// the INSERT and Modified rows to the UPDATE.
            /// </summary>
            InsertAndUpdate
        }

        #endregion

        #region 構造体

        /// <summary>
        /// 実行するコマンド情報を保持
        /// </summary>
        private struct SELDEL_COMMAND_INFO
        {
            public string CommandText;
            /// <summary>
            /// One of the TYPE_ constants. ThreadExecuteSelect branches on it to pick
            /// ExecuteNonQuery, ExecuteScalar, ExecuteReader or a DataAdapter fill.
            /// </summary>
            public int QueryType;
            public bool isProcedure;
        }

        // 実行する更新系のコマンド情報を保持
        private struct INUP_COMMAND_INFO
        {
            /// <summary>
            /// Decides which of the two texts is attached to the adapter. The other one is
            /// string.Empty, as passed by ExecuteInsert or ExecuteUpdate.
            /// </summary>
            public InUpMode Mode;
            public string InsertCommandText;
            public string UpdateCommandText;
        }

        #endregion

        #region メンバ

        /// <summary>
        /// OleDbConnection型のメンバ
        /// </summary>
        private OleDbConnection _conn = null;

        /// <summary>
        /// 発行するINSERT文のプレースホルダ
        /// </summary>
        private OleDbParameter[] _InsertParam;

        /// <summary>
        /// 発行するUPDATE文のプレースホルダ
        /// </summary>
        private OleDbParameter[] _UpdateParam;

        /// <summary>
        /// SELECT文の結果
        /// </summary>
        private object _retVal = null;

        /// <summary>
        /// SELECT文の結果(OleDbDataReader型)
        /// </summary>
        private OleDbDataReader _reader = null;

        /// <summary>
        /// DataTable型のメンバ
        /// </summary>
        private DataTable _dt = null;

        /// <summary>
        /// DataSet型のメンバ
        /// </summary>
        private DataSet _ds = null;

        /// <summary>
        /// 実行の有無
        /// </summary>
        private bool _NowExecute = false;

        /// <summary>
        /// エラーコード保存
        /// </summary>
        private long _ErrorCode = 0;

        /// <summary>
        /// エラー内容保存
        /// </summary>
        private string _ErrorMessage = "";

        #endregion

        #region プロパティ

        /// <summary>
        /// データベース接続状態を取得する
        /// </summary>
        public long Status
        {
            get
            {
                // Starts as closed, so an instance with no connection yet reports STATUS_CLOSE,
                // which CheckCommandInfo rejects.
                long stat = STATUS_CLOSE;
                if (_conn != null)
                {
                    // The busy flag wins over the connection's own state. During Open the
                    // connection still reports Closed, yet callers must see busy until the
                    // background open finishes.
                    if (_NowExecute)
                    {
                        stat = STATUS_BUSY;
                    }
                    else
                    {
                        switch (_conn.State)
                        {
                            // Connecting counts as usable, the same as Open.
                            case ConnectionState.Connecting:
                            case ConnectionState.Open:
                                stat = STATUS_OPEN;
                                break;

                            case ConnectionState.Executing:
                            case ConnectionState.Fetching:
                                stat = STATUS_BUSY;
                                break;

                            // Closed and Broken both fall here.
                            default:
                                stat = STATUS_CLOSE;
                                break;
                        }
                    }
                }

                return stat;
            }
        }

        /// <summary>
        /// エラーコードを取得する
        /// </summary>
        public int ErrorCode
        {
            // Held as a long internally and narrowed to int for callers.
            get { return (int)_ErrorCode; }
        }

        /// <summary>
        /// エラーメッセージを取得する
        /// </summary>
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
        }

        /// <summary>
        /// 実行の結果を取得する(ストアド使用時)
        /// </summary>
        public PARAMETER_INFO ParameterInfo
        {
            // Fill this before ExecuteSelect, because CreateNpgsqlCommand turns each entry into a
            // command parameter. After a procedure call, the Value entries hold what came back.
            // Open and Close replace it with an empty instance.
            get { return _ParamInfo; }
            set { _ParamInfo = value; }
        }

        /// <summary>
        /// 実行の結果を取得する(クエリの種類がTYPE_NO_QUERY、TYPE_SCALARの場合)
        /// </summary>
        public object ReturnValue
        {
            // Holds the rows affected for TYPE_NO_QUERY or the scalar result for TYPE_SCALAR. It
            // is null until the command completes, after a failure, and for other query types,
            // because each execute starts by clearing it.
            get { return _retVal; }
        }

        /// <summary>
        /// 実行の結果を取得する(クエリの種類がTYPE_READERの場合)
        /// </summary>
        public OleDbDataReader ReturnDataReader
        {
            // Set only for TYPE_READER and null otherwise.
            get { return _reader; }
        }

        /// <summary>
        /// 実行の結果を取得/設定する(クエリの種類がTYPE_BINDINGの場合)
        /// </summary>
        public DataTable ReturnDataTable
        {
            // After TYPE_BINDING this is a new table filled from the query. After ExecuteInsert or
            // ExecuteUpdate it is the caller's own table instance.
            get { return _dt; }
            set { _dt = value; }
        }

        /// <summary>
        /// 実行の結果を取得/設定する
        /// </summary>
        public DataSet ReturnDataSet
        {
            // Cleared by InitRetValue at the start of every execute, like the other results.
            get { return _ds; }
            set { _ds = value; }
        }

        #endregion

        #region プライベート処理

        /// <summary>
        /// 実行時パラメータ情報の格納用
        /// </summary>
        private PARAMETER_INFO _ParamInfo = new PARAMETER_INFO();

        #endregion

        #region 構築／破棄

        /// <summary>
        /// クラスのインスタンスを生成する
        /// </summary>
        public COleDb()
        {

        }

        /// <summary>
        /// データベースに接続する
        /// </summary>
        /// <param name="FilePath">接続先データベースのパス</param>
        public void Open(string FilePath)
        {
            // Set before the thread starts, so Status reads STATUS_BUSY as soon as Open returns.
            // CheckCommandInfo refuses commands until the open has finished.
            _NowExecute = true;
            // {0} takes the file path and {1} the password field, both placed into the connection
            // string as given.
            _conn = new OleDbConnection(string.Format(CONNECTION_STRING, FilePath, CONN_INFO_PASSWORD));
            // The open runs on a background thread, so Open returns at once. Failures show up only
            // in ErrorCode and ErrorMessage, once Status is no longer busy. Background threads do
            // not keep the process alive.
            Thread OpenTh = new Thread(ThreadOpen);
            OpenTh.IsBackground = true;
            OpenTh.Start();
        }

        /// <summary>
        /// 別スレッドでデータベースに接続する
        /// </summary>
        private void ThreadOpen()
        {
            try
            {
                // Clears results and ParameterInfo, so any parameters set before Open are
                // discarded.
                InitProperty();
                _conn.Open();
                _ErrorCode = 0;
                _ErrorMessage = "";
            }
            catch (OleDbException e)
            {
                // ErrorCodeConvert supplies the message. The code is then overwritten, so every
                // open failure reports DB_OPEN_ERROR, even one that ErrorCodeConvert classed as
                // success or cancel.
                ErrorCodeConvert(e);
                _ErrorCode = CSearchParam.DB_OPEN_ERROR;
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_OPEN_ERROR;
                _ErrorMessage = e.Message;
            }
            // Cleared only after the error fields are final, because pollers read them as soon as
            // Status stops reporting busy.
            _NowExecute = false;
        }

        /// <summary>
        /// データベースから切断する
        /// </summary>
        public void Close()
        {
            // Close runs synchronously; the flag only shows busy to other polling callers while it
            // runs.
            _NowExecute = true;
            try
            {
                // Also clears ParameterInfo and all results, including the reader reference.
                InitProperty();
                // If Open was never called, _conn is null; the resulting exception is caught below
                // as DB_UNKNOWN_ERROR.
                _conn.Close();
                _ErrorCode = 0;
                _ErrorMessage = "";
            }
            catch (OleDbException oe)
            {
                ErrorCodeConvert(oe);
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                _ErrorMessage = e.Message;
            }
            finally
            {
                // The connection is disposed only after a close without error. Otherwise the
                // object is kept, and Close can be called again.
                if (_ErrorCode == 0)
                {
                    _conn.Dispose();
                }
                _NowExecute = false;
            }
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// パラメータをクリアする
        /// </summary>
        public void ParameterClear()
        {
            // Called by Open and Close through InitProperty. Call it between commands, so that one
            // command's parameters are not applied to the next.
            _ParamInfo = new PARAMETER_INFO();
        }

        /// <summary>
        /// SELECT文を発行する
        /// </summary>
        /// <param name="CommandText">発行するコマンド文字列</param>
        /// <param name="QueryType">コマンドの種類</param>
        /// <param name="isProcedure">コマンド文字列をストアドプロシージャとして実行するか</param>
        /// <param name="Asynchronous">非同期によるコマンドの実行を実行するかどうか</param>
        public void ExecuteSelect(string CommandText, int QueryType, bool isProcedure, bool Asynchronous)
        {
            // Results from the previous command are dropped first, so after a rejected or failed
            // call every Return property is null.
            InitRetValue();
            // Rejects an unknown QueryType, empty text, or a connection that is not STATUS_OPEN,
            // which includes one still busy with another command. Only ErrorCode is set;
            // ErrorMessage keeps its earlier text.
            if (!CheckCommandInfo(CommandText, QueryType))
            {
                return;
            }

            SELDEL_COMMAND_INFO CommandInfo = new SELDEL_COMMAND_INFO();
            if (isProcedure)
            {
                // Appends an argument list sized by ParameterInfo. For example, "GetRows" with two
                // parameters becomes "GetRows(@01, @02)".
                CommandInfo.CommandText = EditStoredCommand(CommandText, _ParamInfo.Count);
            }
            else
            {
                CommandInfo.CommandText = CommandText;
            }
            CommandInfo.QueryType = QueryType;
            CommandInfo.isProcedure = isProcedure;

            // Set on both paths, so Status reports busy even while the synchronous branch runs.
            // ThreadExecuteSelect clears it in its finally block.
            _NowExecute = true;
            if (Asynchronous)
            {
                // Asynchronous path: the call returns at once, and the caller must poll Status
                // before reading ErrorCode or any Return property.
                Thread ExecuteTh = new Thread(ThreadExecuteSelect);
                ExecuteTh.Name = "SQL SELECT Command Execute";
                ExecuteTh.IsBackground = true;
                ExecuteTh.Start(CommandInfo);
            }
            else
            {
                // Synchronous path: results and error state are set by the time this returns.
                ThreadExecuteSelect(CommandInfo);
            }
        }

        /// <summary>
        /// 別スレッドでSELECT文を実行する
        /// </summary>
        /// <param name="CommandInfo">実行するコマンドの情報</param>
        private void ThreadExecuteSelect(object CommandInfo)
        {
            // The struct arrives boxed, through Thread.Start or the direct call, and is unboxed
            // here as a copy.
            SELDEL_COMMAND_INFO cmd = (SELDEL_COMMAND_INFO)CommandInfo;
            try
            {
                // Every command shares the one connection held in _conn.
                OleDbCommand TransferCommand = new OleDbCommand(cmd.CommandText, _conn);

                // 実行するSQL文がストアドプロシージャを含む場合は、引数を作成してからコマンドを生成する
                CreateNpgsqlCommand(cmd.isProcedure, ref TransferCommand);

                // クエリの種類によって実行する処理を変更
                if (cmd.QueryType == TYPE_NO_QUERY)
                {
                    // A boxed int with the number of affected rows.
                    _retVal = TransferCommand.ExecuteNonQuery();
                }
                else if (cmd.QueryType == TYPE_SCALAR)
                {
                    // The first column of the first row. It is null when no rows come back, and
                    // DBNull.Value when that value is NULL.
                    _retVal = TransferCommand.ExecuteScalar();
                }
                else if (cmd.QueryType == TYPE_READER)
                {
                    // The reader stays open on _conn until the caller closes it.
                    _reader = TransferCommand.ExecuteReader();
                }
                else if (cmd.QueryType == TYPE_BINDING)
                {
                    // A new table is created for each call, so a table passed earlier to
                    // ExecuteUpdate is not refilled.
                    OleDbDataAdapter adapter = new OleDbDataAdapter(TransferCommand);
                    _dt = new DataTable();
                    adapter.Fill(_dt);
                }

                // 帰りのパラメータを収集する
                if (cmd.isProcedure && _ParamInfo.Count > 0)
                {
                    // CreateNpgsqlCommand added the parameters in ParameterInfo order, so index i
                    // maps back. This copies output and return values into ParameterInfo.Value.
                    for (int i = 0; i < _ParamInfo.Count; i++)
                    {
                        _ParamInfo.Value[i] = TransferCommand.Parameters[i].Value;
                    }
                }

            }
            catch (OleDbException oe)
            {
                // Provider errors are classified by their HRESULT; any other exception becomes
                // DB_UNKNOWN_ERROR.
                ErrorCodeConvert(oe);
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                _ErrorMessage = e.Message;
            }
            finally
            {
                // Cleared in finally, so pollers stop waiting even after an exception.
                _NowExecute = false;
            }
        }

        /// <summary>
        /// INSERT文を発行する
        /// </summary>
        /// <param name="InsertData">コマンドを実行するならその対象のテーブル情報</param>
        /// <param name="Asynchronous">非同期によるコマンド実行かどうか</param>
        public void ExecuteInsert(DataTable InsertData, bool Asynchronous)
        {
            // Builds the SQL and also fills _InsertParam, which the worker consumes. For a null
            // table it returns an empty string; CheckCommandInfo then rejects that with
            // DB_COMMAND_ERROR, which replaces the null-table code.
            string insCmd = EditInsertCommand(InsertData);
            ExecuteInUp(InsertData, insCmd, string.Empty, InUpMode.Insert, Asynchronous);
        }

        /// <summary>
        /// UPDATE文を発行する
        /// </summary>
        /// <param name="UpdateData">コマンドを実行するならその対象のテーブル情報</param>
        /// <param name="SetCols">SET句のカラム名</param>
        /// <param name="WhereCols">WHERE句のカラム名</param>
        /// <param name="Asynchronous">非同期によるコマンド実行かどうか</param>
        public void ExecuteUpdate(DataTable UpdateData, string[] SetCols, string[] WhereCols, bool Asynchronous)
        {
            // Same pattern for _UpdateParam. SetCols and WhereCols name columns of UpdateData, and
            // the SET parameters come first.
            string updCmd = EditUpdateCommand(UpdateData, SetCols, WhereCols);
            ExecuteInUp(UpdateData, string.Empty, updCmd, InUpMode.Update, Asynchronous);
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// データベースに対する更新系処理を実行する(別スレッドでの処理を含む)
        /// </summary>
        /// <param name="InUpData">INSERT、UPDATE文を実行するならその対象のテーブル情報</param>
        /// <param name="InsertCommandText">INSERT文</param>
        /// <param name="UpdateCommandText">UPDATE文</param>
        /// <param name="mode">INSERT文を実行するか</param>
        /// <param name="Asynchronous">非同期によるコマンド実行かどうか</param>
        private void ExecuteInUp(DataTable InUpData, string InsertCommandText, string UpdateCommandText, InUpMode mode, bool Asynchronous)
        {
            // Clears the results before validation.
            InitRetValue();
            // The texts are joined only to check that the selected command is not empty; the
            // worker executes them separately.
            StringBuilder SqlCommand = new StringBuilder();
            if (mode == InUpMode.Insert || mode == InUpMode.InsertAndUpdate)
            { SqlCommand.Append(InsertCommandText); }
            if (mode == InUpMode.Update || mode == InUpMode.InsertAndUpdate)
            { SqlCommand.Append(UpdateCommandText); }

            // TYPE_BINDING is passed only to get past the type check, leaving the text and
            // connection checks.
            if (!CheckCommandInfo(SqlCommand.ToString(), TYPE_BINDING)) { return; }

            // The caller's table itself is stored, not a copy. Update marks its rows as unchanged
            // as they succeed, and ReturnDataTable hands back this same instance.
            _dt = InUpData;  // 更新データテーブルを指定

            INUP_COMMAND_INFO CommandInfo = new INUP_COMMAND_INFO();
            CommandInfo.Mode = mode;
            CommandInfo.InsertCommandText = InsertCommandText;
            CommandInfo.UpdateCommandText = UpdateCommandText;

            // Busy from here until the finally block in ThreadExecuteInUp, on both paths.
            _NowExecute = true;
            if (Asynchronous)
            {
                Thread ExecuteTh = new Thread(ThreadExecuteInUp);
                // For example, mode Insert gives the thread name "SQL INSERT Command Execute".
                ExecuteTh.Name = string.Format("SQL {0} Command Execute", mode.ToString().ToUpper());
                ExecuteTh.IsBackground = true;
                ExecuteTh.Start(CommandInfo);
            }
            else
            {
                ThreadExecuteInUp(CommandInfo);
            }
        }

        /// <summary>
        /// 別スレッドでINSERT文、UPDATE文を実行する
        /// </summary>
        /// <param name="CommandInfo">実行するコマンドの情報</param>
        private void ThreadExecuteInUp(object CommandInfo)
        {
            // An unboxed copy of the command info built by ExecuteInUp.
            INUP_COMMAND_INFO cmd = (INUP_COMMAND_INFO)CommandInfo;
            try
            {
                OleDbDataAdapter adapter = new OleDbDataAdapter();
                if (cmd.Mode == InUpMode.Insert || cmd.Mode == InUpMode.InsertAndUpdate)
                {
                    OleDbCommand insCmd = new OleDbCommand(cmd.InsertCommandText, _conn);
                    // Takes the parameters built by EditInsertCommand. Each parameter's
                    // SourceColumn makes the adapter read that column from every row it inserts.
                    insCmd.Parameters.AddRange(_InsertParam);
                    adapter.InsertCommand = insCmd;
                }

                if (cmd.Mode == InUpMode.Update || cmd.Mode == InUpMode.InsertAndUpdate)
                {
                    OleDbCommand updCmd = new OleDbCommand(cmd.UpdateCommandText, _conn);
                    updCmd.Parameters.AddRange(_UpdateParam);
                    adapter.UpdateCommand = updCmd;
                }

                // Update skips Unchanged rows and runs InsertCommand for Added rows and
                // UpdateCommand for Modified ones. A row whose command was not set here, such as a
                // Deleted row, makes it throw, which is reported as DB_UNKNOWN_ERROR.
                adapter.Update(_dt);
            }
            catch (OleDbException oe)
            {
                ErrorCodeConvert(oe);
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                _ErrorMessage = e.Message;
            }
            finally
            {
                // Parameters are single-use and are cleared on success and failure alike. Each run
                // therefore needs its command rebuilt by EditInsertCommand or EditUpdateCommand.
                _InsertParam = null;
                _UpdateParam = null;
                _NowExecute = false;
            }
        }

        /// <summary>
        /// INSERT文の生成を生成する
        /// </summary>
        /// <param name="InsertData">INSERT文の元になるDataTable</param>
        /// <returns>INSERT文</returns>
        public string EditInsertCommand(DataTable InsertData)
        {
            // A null table sets DB_COMMAND_ERROR and returns an empty command.
            if (InsertData == null)
            {
                _ErrorCode = CSearchParam.DB_COMMAND_ERROR;
                _ErrorMessage = "登録データテーブルがnullです。";
                return string.Empty;
            }

            // One parameter per column, in column order. OLE DB binds parameters by position, so
            // this order must match the VALUES list.
            _InsertParam = new OleDbParameter[InsertData.Columns.Count];
            StringBuilder sb = new StringBuilder("(");
            for (int i = 0; i < InsertData.Columns.Count; i++)
            {
                // Column names are bracket-quoted; the table name below is not.
                sb.AppendFormat("[{0}], ", InsertData.Columns[i].ColumnName);
                _InsertParam[i] = EditInUpParamCol(i, InsertData.Columns[i]);
            }
            // Drops the trailing ", ". With no columns, only "(" is in the builder, and Remove
            // throws.
            sb.Remove(sb.Length - 2, 2);
            sb.Append(") VALUES ");

            StringBuilder InsertCommand = new StringBuilder("INSERT ");
            InsertCommand.AppendFormat("INTO {0} ", InsertData.TableName);
            // Reuses EditStoredCommand to append "(@01, @02, ...)". For example, table T with
            // columns A and B gives "INSERT INTO T ([A], [B]) VALUES (@01, @02)".
            InsertCommand.Append(EditStoredCommand(sb.ToString(), InsertData.Columns.Count));

            return InsertCommand.ToString();
        }

        /// <summary>
        /// UPDATE文の生成を生成する
        /// </summary>
        /// <param name="UpdateData">UPDATE文の元になるDataTable</param>
        /// <param name="SetCols">UPDATE文SET句の元になるDataTableのカラム名</param>
        /// <param name="WhereCols">UPDATE文WHERE句の元になるDataTableのカラム名</param>
        /// <returns>UPDATE文</returns>
        public string EditUpdateCommand(DataTable UpdateData, string[] SetCols, string[] WhereCols)
        {
            if (UpdateData == null)
            {
                _ErrorCode = CSearchParam.DB_COMMAND_ERROR;
                _ErrorMessage = "更新データテーブルがnullです。";
                return string.Empty;
            }

            // SET and WHERE parameters share one array. A null SetCols or WhereCols throws here.
            _UpdateParam = new OleDbParameter[SetCols.Length + WhereCols.Length];

            // One counter runs through both loops, so the WHERE placeholders continue numbering
            // after the SET ones.
            int cnt = 0;
            StringBuilder sb = new StringBuilder("UPDATE ");
            sb.AppendFormat("{0} ", UpdateData.TableName);
            sb.Append("SET ");
            for (int i = 0; i < SetCols.Length; i++)
            {
                sb.AppendFormat("[{0}] = {1}, ", SetCols[i], FormatParamName(cnt));
                // Columns[name] returns null for a name that is not in the table, and
                // EditInUpParamCol then throws.
                _UpdateParam[cnt] = EditInUpParamCol(cnt, UpdateData.Columns[SetCols[i]]);
                cnt++;
            }
            // Trims the last ", ". Both trims assume at least one name in SetCols and in
            // WhereCols; otherwise they cut into the keywords.
            sb.Remove(sb.Length - 2, 2);
            sb.Append(" WHERE ");
            for (int i = 0; i < WhereCols.Length; i++)
            {
                sb.AppendFormat("[{0}] = {1} AND ", WhereCols[i], FormatParamName(cnt));
                // WHERE parameters also read the row's current values, which is the OleDbParameter
                // default. A row whose key column was edited is therefore matched by its new key.
                _UpdateParam[cnt] = EditInUpParamCol(cnt, UpdateData.Columns[WhereCols[i]]);
                cnt++;
            }
            // Removes the final " AND " (5 characters). For example, SetCols {"A"} and WhereCols
            // {"ID"} on table T give "UPDATE T SET [A] = @01 WHERE [ID] = @02".
            sb.Remove(sb.Length - 5, 5);

            return sb.ToString();
        }

        /// <summary>
        /// 実行結果を初期化する
        /// </summary>
        private void InitRetValue()
        {
            // Drops the references only; nothing here closes the reader or disposes the tables.
            _retVal = null;
            _reader = null;
            _dt = null;
            _ds = null;
        }

        /// <summary>
        /// プロパティを初期化する
        /// </summary>
        private void InitProperty()
        {
            // Used by Open and Close.
            InitRetValue();
            ParameterClear();
        }

        /// <summary>
        /// SELECT文を発行するコマンドを構成する
        /// </summary>
        /// <param name="isProcedure">ストアド実行かどうか</param>
        /// <param name="cmd">構成するコマンド</param>
        private void CreateNpgsqlCommand(bool isProcedure, ref OleDbCommand cmd)
        {
            // StoredProcedure is chosen when isProcedure is set; the text was already extended by
            // EditStoredCommand.
            if (isProcedure)
            {
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
            }
            else
            {
                cmd.CommandType = System.Data.CommandType.Text;
            }

            // Parameters are also added in plain-text mode, so a plain SELECT can use
            // ParameterInfo too.
            if (_ParamInfo.Count > 0)
            {
                for (int i = 0; i < _ParamInfo.Count; i++)
                {
                    OleDbParameter param = new OleDbParameter();
                    // Names are positional labels "@01", "@02" and so on, matching the
                    // placeholders EditStoredCommand writes.
                    param.ParameterName = FormatParamName(i);
                    // Setting DbType also picks a default OleDbType. The branches below replace it
                    // for strings, dates and binary values.
                    param.DbType = _ParamInfo.Type[i];
                    if (param.DbType == DbType.String)
                    {
                        param.OleDbType = OleDbType.VarChar;
                        // Only strings get an explicit Size, taken from ParameterInfo.Size.
                        param.Size = _ParamInfo.Size[i];
                    }
                    else if (param.DbType == DbType.DateTime)
                    {
                        param.OleDbType = OleDbType.DBTimeStamp;
                    }
                    else if (param.DbType == DbType.Binary)
                    {
                        param.OleDbType = OleDbType.Binary;
                    }
                    // Output directions let ThreadExecuteSelect copy values back after the command
                    // runs.
                    param.Direction = _ParamInfo.Direction[i];
                    param.Value = _ParamInfo.Value[i];
                    cmd.Parameters.Add(param);
                }
            }
        }

        /// <summary>
        /// ストアドを実行するSQL文を作る
        /// </summary>
        /// <param name="CommandText">元のSQL文</param>
        /// <returns>ストアドを実行するSQL文</returns>
        private string EditStoredCommand(string CommandText, int ParamCount)
        {
            // Appends "(", the placeholders and ")". For example, ("P", 0) gives "P()" and ("P",
            // 3) gives "P(@01, @02, @03)".
            StringBuilder ret = new StringBuilder(CommandText);
            ret.Append("(");
            if (ParamCount > 0)
            {
                for (int i = 0; i < ParamCount; i++)
                {
                    ret.AppendFormat("{0}, ", FormatParamName(i));
                }
                // Drops the trailing ", " after the last placeholder.
                ret.Remove(ret.Length - 2, 2);
            }
            ret.Append(")");

            return ret.ToString();
        }

        /// <summary>
        /// OleDbParameterのParameterNameのフォーマットを作成する
        /// </summary>
        /// <param name="ParamNum">メソッドの引数の番号(0...n)</param>
        /// <returns>パラメータ名(番号＋１)</returns>
        private string FormatParamName(int ParamNum)
        {
            // Numbers from 1, with at least two digits: 0 gives "@01", 9 gives "@10" and 99 gives
            // "@100".
            return string.Format("@{0:D2}", ParamNum + 1);
        }

        /// <summary>
        /// カラムのデータ型をOleDbTypeの型に変換して返す
        /// </summary>
        /// <param name="DataType">変換前のデータ型</param>
        /// <returns>変換後のデータ型</returns>
        private OleDbType DbTypeConvert(Type DataType)
        {
            // Integer for any other type, such as int and short columns.
            OleDbType dt = OleDbType.Integer;

            // Compares the column's exact runtime Type. Byte, Guid or TimeSpan columns also fall
            // through to Integer.
            if (DataType == Type.GetType("System.String"))
            {
                dt = OleDbType.VarChar;
            }
            else if (DataType == Type.GetType("System.DateTime"))
            {
                dt = OleDbType.DBTimeStamp;
            }
            else if (DataType == Type.GetType("System.Byte[]"))
            {
                dt = OleDbType.Binary;
            }
            else if (DataType == Type.GetType("System.Int64")) { dt = OleDbType.BigInt; }
            else if (DataType == Type.GetType("System.Decimal")) { dt = OleDbType.Decimal; }
            else if (DataType == Type.GetType("System.Double")) { dt = OleDbType.Double; }
            else if (DataType == Type.GetType("System.Single")) { dt = OleDbType.Single; }
            else if (DataType == Type.GetType("System.Boolean")) { dt = OleDbType.Boolean; }

            return dt;
        }

        /// <summary>
        /// カラムを情報からINSERT文、UPDATE文用カラム情報を生成する
        /// </summary>
        /// <param name="ParamNum">0からの連番</param>
        /// <param name="col">変換元カラム</param>
        private OleDbParameter EditInUpParamCol(int ParamNum, DataColumn col)
        {
            // The name comes from the position, the type from DbTypeConvert, and the size from
            // MaxLength (-1 when the column sets no limit). SourceColumn is set to the column
            // name, which is how DataAdapter.Update takes the value from each row.
            return new OleDbParameter(FormatParamName(ParamNum), DbTypeConvert(col.DataType), col.MaxLength, col.ColumnName);
        }

        /// <summary>
        /// SQL文を発行できる状態を確認する
        /// </summary>
        /// <param name="CommandText">SQL文の文字列</param>
        /// <param name="QueryType">SQL文の種類</param>
        /// <returns>発行可能かどうか</returns>
        private bool CheckCommandInfo(string CommandText, int QueryType)
        {
            int ret = 0;

            // SQL文の種類判定
            if (ret == 0)
            {
                switch (QueryType)
                {
                    case TYPE_NO_QUERY:
                    case TYPE_SCALAR:
                    case TYPE_READER:
                    case TYPE_BINDING:
                        // Each known type needs non-empty text.
                        if (CommandText == null || CommandText.Length == 0)
                        {
                            ret = CSearchParam.DB_COMMAND_ERROR;
                        }
                        break;
                    // Any other type value is a command error.
                    default:
                        ret = CSearchParam.DB_COMMAND_ERROR;
                        break;
                }
            }

            // データベース接続判定
            if (ret == 0 && Status != STATUS_OPEN)
            {
                ret = CSearchParam.DB_STATUS_ERROR;
            }

            // Written on success too, which resets an old error code to 0. ErrorMessage is left as
            // it was.
            _ErrorCode = ret;
            return _ErrorCode == 0;
        }

        /// <summary>
        /// 発生した例外からメンバ、プロパティを編集する
        /// </summary>
        /// <param name="oe">発生した例外</param>
        private void ErrorCodeConvert(OleDbException oe)
        {
            // OleDbException.ErrorCode is the HRESULT of the provider error.
            switch (oe.ErrorCode)
            {
                case ACCESS_SUCCESSFUL:
                    _ErrorCode = 0;
                    _ErrorMessage = "";
                    break;

                // Maps to DB_ABORT and keeps the provider's message.
                case ACCESS_QUERY_CANCEL:
                    _ErrorCode = CSearchParam.DB_ABORT;
                    _ErrorMessage = oe.Message;
                    break;

                // Everything else becomes DB_UNKNOWN_ERROR, with the provider's message.
                default:
                    _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                    _ErrorMessage = string.Format("{0}", oe.Message);
                    break;
            }
        }

        #endregion
    }
}
