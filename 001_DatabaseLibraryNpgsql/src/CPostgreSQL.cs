/*
 * Wraps one Npgsql connection to a PostgreSQL server and runs queries, transactions and
 * DataTable-driven insert/update/delete batches through it, optionally on a background thread.
 * Open starts the connection on its own thread, so callers poll Status until it leaves STATUS_BUSY
 * before issuing commands. Every execution first runs CheckCommandInfo, which requires
 * STATUS_OPEN. The worker methods then store results in shared fields read back through
 * ReturnValue, ReturnDataReader, ReturnDataTable and ReturnDataSet. Errors are never thrown to the
 * caller; they are recorded in ErrorCode and ErrorMessage, so each call must be followed by a
 * check of ErrorCode (0 means success).
 */
using System;
using System.Data;
using System.Text;
using System.Threading;
using Npgsql;
using NpgsqlTypes;

namespace DatabaseLibrary_Npgsql
{

	/*-****************************************************************************-*/
	// PostgreSQLデータベースアクセスクラス
	/*-****************************************************************************-*/
	public class CPostgreSQL {
		// *** 定数 ***
		// 接続文字列
		public const string CONNECTION_STRING= "Server={0}; Port={1}; UserID={2}; Password={3}; Database={4}; Pooling={5};";
		// 接続情報
		public const string CONN_INFO_HOST_NAME		= "localhost";		// DBホスト名
		public const int CONN_INFO_PORT				= 5432;				// DB接続ポート
		public const string CONN_INFO_USER_NAME		= "vr-dbadmin";			// DB接続ユーザ名
		public readonly string CONN_INFO_PASSWORD	= "<password>";	// DB接続パスワード
		public const string CONN_INFO_DATABASE		= "VR-700";		// VR-700データベース
		public const string CONN_INFO_SCHEMA_SETTING = "VR-700-Setting";	// VR-700設定用スキーマ
		public const string CONN_INFO_SCHEMA_INDEX	= "VR-700-Index";	// VR-700漢字検索用スキーマ
		public const string CONN_INFO_SCHEMA_LOG	= "VR-700-Log";		// VR-700ログ用スキーマ

		// ***** Query Index. *****
		public const int TYPE_NO_QUERY				= 0;				// SQL NoQuery
		/// <summary>
		/// Together with TYPE_NO_QUERY, these codes select the execution branch in
		/// ThreadExecuteSelect; CheckCommandInfo rejects any other value with DB_COMMAND_ERROR.
		/// </summary>
		public const int TYPE_SCALAR				= 1;				// SQL Scalar
		public const int TYPE_READER				= 2;				// SQL reader
		public const int TYPE_BINDING				= 3;				// SQL Binding
		public const int TYPE_BINDING_PLURAL		= 4;				// SQL Binding (複数Select文)

		// statuses for DB Connection status
		public const long STATUS_CLOSE				= 0x0000;	// 0x0000
		/// <summary>
		/// Values reported by the Status property; STATUS_BUSY also covers the window while this
		/// class's own worker is running.
		/// </summary>
		public const long STATUS_OPEN				= 0x0001;	// 0x0001
		public const long STATUS_BUSY				= 0x0002;	// 0x0002

		// SQLコマンド文
		private const string FUNC_CMD_EXEC          = "SELECT \"{0}\".\"{1}\"(E'{2}')";	// ストアドファンクション実行
		/// <summary>
		/// Transaction control is sent as plain text commands through ExecuteSelect, so it runs on
		/// the same connection as the other statements.
		/// </summary>
		private const string TRAN_CMD_START_TRAN	= "START TRANSACTION";				// トランザクション開始
		private const string TRAN_CMD_COMMIT		= "COMMIT";							// トランザクションコミット
		private const string TRAN_CMD_ROLLBACK		= "ROLLBACK";						// トランザクションロールバック

		// ***** SQL command text. *****
		// *** 定数 ***
		public const string SQL_FUNC_CONVWIDE		= "ConvWide";			// 半角→全角変換

		// Postgre SQL エラーコード
		private const string POSTGRE_SUCCESSFUL		= "00000";			// 正常終了
		/// <summary>
		/// SqlState codes recognised by ErrorCodeConvert; a cancel issued through CancelSelect
		/// surfaces as 57014 and is mapped to DB_ABORT.
		/// </summary>
		private const string POSTGRE_QUERY_CANCEL	= "57014";			// クエリキャンセル

		// *** 変数 ***
		private NpgsqlConnection	_conn;				// PostgreSQL接続オブジェクト
		private NpgsqlCommand		_cmd;				// PostgreSQLコマンドオブジェクト
		/// <summary>
		/// Filled by the matching Edit*Command method and consumed by ThreadExecuteInUpDel, which
		/// sets all three back to null afterwards, so the Edit methods must run again before every
		/// batch.
		/// </summary>
		private NpgsqlParameter[]	_InsertParam;		// Insert コマンドパラメータ
		private NpgsqlParameter[]	_UpdateParam;		// Update コマンドパラメータ
		private NpgsqlParameter[]	_DeleteParam;		// Delete コマンドパラメータ
		/// <summary>
		/// Plain structs are boxed into the thread start argument, so each worker receives its own
		/// copy of the command texts and flags.
		/// </summary>
		private struct INUPDEL_COMMAND_INFO { public string SqlInsert; public string SqlUpdate; public string SqlDelete;};
		private struct SELDEL_COMMAND_INFO { public string CommandText; public int QueryType; public bool isProcedure;};

		/// <summary>
		/// Result slots shared by the workers; InitRetValue nulls them before each execution so a
		/// failed call leaves them null rather than stale.
		/// </summary>
		private	object				_retVal;			// 戻り値
		private	NpgsqlDataReader	_reader;			// Readerクラス
		private	DataTable			_dt;				// DataTable
		private	DataSet				_ds;				// DataSet

		private string 				_DBHost = CONN_INFO_HOST_NAME;		// DB Connect to HostName
		private	int					_DBPort = CONN_INFO_PORT;			// DB Connect to Port number
		private PARAMETER_INFO		_ParamInfo = new PARAMETER_INFO();	// Stored Procedure parameter information.
		private TABLE_MAPPING		_TableMap = new TABLE_MAPPING();	// DataMap table mapping information.
		/// <summary>
		/// Seconds; applied only to commands built in ThreadExecuteSelect, not to the adapter
		/// commands used for insert/update/delete.
		/// </summary>
		private int					_CommandTimeout = 30;				// 30Sec.

		/// <summary>
		/// Set before a worker starts and cleared in its finally block; while true, Status reports
		/// STATUS_BUSY regardless of the connection state.
		/// </summary>
		private	bool				_NowExecute = false;				// 実行中フラグ
		private	long				_ErrorCode = 0;						// エラーコード
		private	string				_ErrorMessage = "";					// エラーメッセージ


		// *** プロパティ ***
		public int CommandTimeout
		{
			get { return _CommandTimeout; }
			set { _CommandTimeout = value; }
		}

		// DB接続ステータス
		public long Status {
			// Precedence: no connection gives CLOSE, a running worker gives BUSY, otherwise the
			// Npgsql state decides; for example Connecting counts as OPEN and Broken falls to
			// CLOSE.
			get {
				long ConnectStatus = STATUS_CLOSE;
				if(_conn != null) {
					if(_NowExecute) {
						ConnectStatus = STATUS_BUSY;
					}
					else {
						switch(_conn.State) {
							case ConnectionState.Open:
							case ConnectionState.Connecting:
								ConnectStatus = STATUS_OPEN;
								break;
							case ConnectionState.Executing:
							case ConnectionState.Fetching:
								ConnectStatus = STATUS_BUSY;
								break;
							default:
								ConnectStatus = STATUS_CLOSE;
								break;
						}
					}
				}
				return ConnectStatus;
			}
		}

		// エラーコードの取得
		public int ErrorCode {
			// The stored value is a long but is narrowed to int here.
			get { return  (int)_ErrorCode; }
		}

		// エラーメッセージの取得
		public string ErrorMessage {
			get { return  _ErrorMessage; }
		}

		// SQL commandのパラメータプロパティ
		public PARAMETER_INFO ParameterInfo {
			set { _ParamInfo = value; }
			get { return _ParamInfo; }
		}

		// ***** Object of TABLE_MAPPING. テーブルマッピング *****
		public TABLE_MAPPING TableMapping {
			set { _TableMap = value; }
			get { return _TableMap; }
		}

		// 戻り値プロパティ
		public object ReturnValue {
			get { return _retVal; }
		}

		// ***** Object of NpgsqlDataReader. *****
		public NpgsqlDataReader ReturnDataReader {
			get { return _reader; }
		}

		// ***** DataTable,DataSet *****
		public DataTable ReturnDataTable {
			set { _dt = value; }
			get { return _dt; }
		}

		public DataSet ReturnDataSet {
			set { _ds = value; }
			get { return _ds; }
		}

		// *** コンストラクタ ***
		public CPostgreSQL() {
				_DBHost = CONN_INFO_HOST_NAME;
				_DBPort = CONN_INFO_PORT;
		}

		public CPostgreSQL(string HostName, int ConnectPort) {
				_DBHost = HostName;
				_DBPort = ConnectPort;
		}

		/*------------------------------------------------------------------------------*/
		// 接続/切断 *****
		/*------------------------------------------------------------------------------*/
		public void Open() {
			// Fills CONNECT_INFO from the class constants and the host/port chosen in the
			// constructor, then delegates to the overload below.
			CONNECT_INFO ConnectInfo = new CONNECT_INFO();
			ConnectInfo.IPAddress = _DBHost;
			ConnectInfo.Port = _DBPort;
			ConnectInfo.UserID = CONN_INFO_USER_NAME;
			ConnectInfo.Password = CONN_INFO_PASSWORD;
			ConnectInfo.Database = CONN_INFO_DATABASE;
			Open(ConnectInfo);
		}

		public void Open(CONNECT_INFO ConnectInfo) {
			_NowExecute = true;
			// Pooling is formatted from false, so every instance opens its own physical connection
			// and Close really closes it.
			_conn = new NpgsqlConnection( string.Format(CONNECTION_STRING, ConnectInfo.IPAddress, ConnectInfo.Port, ConnectInfo.UserID, ConnectInfo.Password, ConnectInfo.Database, false) );
			// 呼び出し元がOpenの直後に設定するパラメータ、マッピングを消さないよう、スレッド開始前に初期化する
			InitProperty();
			// Returns immediately; success or failure of the open is known only once Status is no
			// longer STATUS_BUSY and ErrorCode can be read.
			Thread th = new Thread(new ThreadStart(ThreadOpen));
			th.IsBackground = true;
			th.Start();
		}

		private void ThreadOpen() {
			try {
				// Clearing the error fields here also resets any error left from an earlier
				// attempt on this instance.
				_conn.Open();
				_ErrorCode = 0;
				_ErrorMessage = "";
			}
			catch(NpgsqlException ne) {
				// ErrorCodeConvert fills the message, then the code is overridden so every open
				// failure reports DB_OPEN_ERROR whatever the server's SqlState was.
				ErrorCodeConvert(ne);
				_ErrorCode = CSearchParam.DB_OPEN_ERROR;
			}
			catch(Exception e) {
				_ErrorCode = CSearchParam.DB_OPEN_ERROR;
				_ErrorMessage = e.Message;
			}
			_NowExecute = false;
		}

		public void Close() {
			_NowExecute = true;
			try {
				// Clears results, parameters and table mappings before closing so nothing from
				// this session is carried into the next Open.
				InitProperty();
				_conn.Close();
				_ErrorCode = 0;
				_ErrorMessage = "";
			}
			catch(NpgsqlException ne) {
				ErrorCodeConvert(ne);
			}
			catch(Exception e) {
				_ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
				_ErrorMessage = e.Message;
			}
			finally{
				// The connection object is disposed only when the close reported no error;
				// otherwise _conn keeps the failed instance.
				if(_ErrorCode == 0) { _conn.Dispose(); }
				_NowExecute = false;
			}
		}

		/*------------------------------------------------------------------------------*/
		// トランザクション操作 *****
		/*------------------------------------------------------------------------------*/
		public bool StartTransaction() {
			// Runs synchronously through ExecuteSelect, so it fails with DB_STATUS_ERROR unless
			// Status is STATUS_OPEN at the time of the call.
			ExecuteSelect(TRAN_CMD_START_TRAN, TYPE_NO_QUERY, false, false);
			return (_ErrorCode == 0);
		}

		public bool Commit() {
			ExecuteSelect(TRAN_CMD_COMMIT, TYPE_NO_QUERY, false, false);
			return (_ErrorCode == 0);
		}

		public bool Rollback() {
			ExecuteSelect(TRAN_CMD_ROLLBACK, TYPE_NO_QUERY, false, false);
			return (_ErrorCode == 0);
		}

		/*------------------------------------------------------------------------------*/
		// Select操作 *****
		/*------------------------------------------------------------------------------*/
		// パラメータ情報のクリア
		public void ParameterClear() {
			// Replaces the object rather than emptying it, so a PARAMETER_INFO previously handed
			// out by ParameterInfo is no longer the one used here.
			_ParamInfo = new PARAMETER_INFO();
		}
		public void TableMappingClear() {
			_TableMap = new TABLE_MAPPING();
		}

		// 外部コマンドを実行
		public void ExecuteSelect(string CommandText, int QueryType, bool isProcedure, bool Asynchronous) {
			// Results are cleared before validation, so even a rejected call nulls ReturnValue and
			// the other result properties.
			InitRetValue();
			if(!CheckCommandInfo(CommandText, QueryType)) { return; }

			SELDEL_COMMAND_INFO CommandInfo = new SELDEL_COMMAND_INFO();
			// ストアドの引数リストはNpgsqlが名前なしのパラメータから位置で組み立てる(CreateNpgsqlCommand)
			if(isProcedure) { CommandInfo.CommandText = CommandText; }
			else if(QueryType == TYPE_BINDING_PLURAL){
				// For the multi-select case the CommandText argument is ignored; the statement
				// comes from the table mapping, e.g. commands "A" and "B" become "A;B".
				CommandInfo.CommandText = EditMappingCommand();
			}
			else { CommandInfo.CommandText = CommandText; }
			CommandInfo.QueryType = QueryType;
			CommandInfo.isProcedure = isProcedure;

			_NowExecute = true;
			// In asynchronous mode the method returns at once with _NowExecute set; results and
			// ErrorCode are valid only after Status drops from STATUS_BUSY.
			if(Asynchronous) {
				System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThreadExecuteSelect));
				th.Name = "SQL SELECT Command Execute";
				th.IsBackground = true;
				th.Start(CommandInfo);
			}
			else{
				ThreadExecuteSelect(CommandInfo);
			}
		}

		public void ExecuteSelect(TABLE_MAPPING TableMapping, bool Asynchronous) {
			// Replaces the current mapping, which ThreadExecuteSelect reads later, so the caller
			// must not change it while an asynchronous run is busy.
			_TableMap = TableMapping;
			ExecuteSelect(string.Empty, TYPE_BINDING_PLURAL, false, Asynchronous);
		}

		private void ThreadExecuteSelect(object CommandInfo) {
			SELDEL_COMMAND_INFO Info = (SELDEL_COMMAND_INFO)CommandInfo;
			try {
				// Stored in _cmd rather than a local so CancelSelect can reach the running command
				// from another thread.
				_cmd = new NpgsqlCommand(Info.CommandText, _conn);
				_cmd.CommandTimeout = _CommandTimeout;
				CreateNpgsqlCommand(Info.isProcedure, ref _cmd);

				if(Info.QueryType==TYPE_NO_QUERY) {
					_retVal = _cmd.ExecuteNonQuery();
				}
				else if(Info.QueryType==TYPE_SCALAR) {
					_retVal = _cmd.ExecuteScalar();
				}
				else if(Info.QueryType==TYPE_READER) {
					_reader = _cmd.ExecuteReader();
				}
				else if(Info.QueryType==TYPE_BINDING) {
					NpgsqlDataAdapter da = new NpgsqlDataAdapter(_cmd);
					_dt = new DataTable();
					// ストアドの出力パラメータの行はDataAdapterのSequentialAccessでは二度読めないため、Readerから読み込む
					if(Info.isProcedure) { using(NpgsqlDataReader dr = _cmd.ExecuteReader()) { _dt.Load(dr); } }
					else { da.Fill(_dt); }
				}
				else if(Info.QueryType==TYPE_BINDING_PLURAL) {
					NpgsqlDataAdapter da = new NpgsqlDataAdapter(_cmd);
					for(int i=0; i<_TableMap.Count; i++) {
						// DataAdapter names its result tables "Table", "Table1", "Table2" and so
						// on; the mapping renames them in order to the caller's names.
						if(i==0) { da.TableMappings.Add("Table", _TableMap.TableName[i]); }
						else { da.TableMappings.Add(string.Format("Table{0}", i), _TableMap.TableName[i]); }
					}
					_ds = new DataSet();
					da.Fill(_ds);
				}

				// Copies values back in index order, which relies on CreateNpgsqlCommand having
				// added the parameters in the same order as _ParamInfo.
				if(Info.isProcedure && _ParamInfo.Count>0) {
					for(int i=0; i<_ParamInfo.Count; i++) {
						_ParamInfo.Value[i] = _cmd.Parameters[i].Value;
					}
				}
			}
			catch(NpgsqlException ne) {
				ErrorCodeConvert(ne);
			}
			catch(Exception e) {
				_ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
				_ErrorMessage = e.Message;
			}
			finally {
				_NowExecute = false;
			}
		}

		public void CancelSelect() {
			// Acts on whichever command was created last; a cancelled query is reported as
			// DB_ABORT through ErrorCodeConvert.
			if(_cmd != null) { _cmd.Cancel(); }
		}

		/*------------------------------------------------------------------------------*/
		// 登録,更新,削除操作 *****
		/*------------------------------------------------------------------------------*/
		// Insert実行(マルチスレッド)
		public void ExecuteInsert(System.Data.DataTable InsertData, bool Asynchronous) {
			// If InsertData is null the edit returns an empty string and CheckCommandInfo then
			// reports DB_COMMAND_ERROR, overwriting the code set by the edit.
			string SqlInsert = EditInsertCommand(InsertData);
			ExecuteInUpDel(InsertData, SqlInsert, string.Empty, string.Empty, Asynchronous);
		}

		// Update実行(マルチスレッド)
		public void ExecuteUpdate(System.Data.DataTable UpdateData, string[] SetCols, string[] WhereCols, bool Asynchronous) {
			string SqlUpdate = EditUpdateCommand(UpdateData, SetCols, WhereCols);
			ExecuteInUpDel(UpdateData, string.Empty, SqlUpdate, string.Empty, Asynchronous);
		}

		// Delete実行(マルチスレッド)
		public void ExecuteDelete(System.Data.DataTable DeleteData, string[] WhereCols, bool Asynchronous) {
			string SqlDelete = EditDeleteCommand(DeleteData, WhereCols);
			ExecuteInUpDel(DeleteData, string.Empty, string.Empty, SqlDelete, Asynchronous);
		}

		// InsertUpdate実行(マルチスレッド)
		public void ExecuteInsertAndUpdate(System.Data.DataTable InUpDelData, string[] SetCols, string[] WhereCols, bool Asynchronous) {
			// All three statements are built from the same table, so the adapter can apply added,
			// modified and deleted rows in one Update call.
			string SqlInsert = EditInsertCommand(InUpDelData);
			string SqlUpdate = EditUpdateCommand(InUpDelData, SetCols, WhereCols);
			string SqlDelete = EditDeleteCommand(InUpDelData, WhereCols);
			ExecuteInUpDel(InUpDelData, SqlInsert, SqlUpdate, SqlDelete, Asynchronous);
		}

		// Insert/Update実行処理(マルチスレッド)
		private void ExecuteInUpDel(System.Data.DataTable InUpDelData, string SqlInsert, string SqlUpdate, string SqlDelete, bool Asynchronous) {
			InitRetValue();
			StringBuilder stb = new StringBuilder();
			// The pieces are joined only to test whether at least one statement exists; the
			// separate texts are what the worker actually runs.
			if(SqlInsert!=string.Empty) { stb.Append(SqlInsert); }
			if(SqlUpdate!=string.Empty) { stb.Append(SqlUpdate); }
			if(SqlDelete!=string.Empty) { stb.Append(SqlDelete); }

			// TYPE_BINDING is used so that an empty combined text, or a connection that is not
			// open, is rejected before any thread starts.
			if(!CheckCommandInfo(stb.ToString(), TYPE_BINDING)) { return; }
			// Keeps the caller's table itself; the adapter will change its row states during
			// Update.
			_dt = InUpDelData;

			INUPDEL_COMMAND_INFO CommandInfo = new INUPDEL_COMMAND_INFO();
			CommandInfo.SqlInsert = SqlInsert;
			CommandInfo.SqlUpdate = SqlUpdate;
			CommandInfo.SqlDelete = SqlDelete;

			// As with selects, an asynchronous call returns immediately and completion is
			// signalled by _NowExecute going back to false.
			_NowExecute = true;
			if(Asynchronous) {
				System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThreadExecuteInUpDel));
				th.Name = "SQL InUpDel Command Execute";
				th.IsBackground = true;
				th.Start(CommandInfo);
			}
			else{
				 ThreadExecuteInUpDel(CommandInfo);
			}
		}

		private void ThreadExecuteInUpDel(object CommandInfo) {
			INUPDEL_COMMAND_INFO Info = (INUPDEL_COMMAND_INFO)CommandInfo;
			try {
				// Only the commands whose text is non-empty are attached; a row whose state needs
				// a missing command makes Update throw, which lands in the generic catch.
				NpgsqlDataAdapter da = new NpgsqlDataAdapter();

				if(Info.SqlInsert!=string.Empty) {
					NpgsqlCommand cmdIns = new NpgsqlCommand(Info.SqlInsert, _conn);
					cmdIns.Parameters.AddRange(_InsertParam);
					da.InsertCommand = cmdIns;
				}

				if(Info.SqlUpdate!=string.Empty) {
					NpgsqlCommand cmdUpd = new NpgsqlCommand(Info.SqlUpdate, _conn);
					cmdUpd.Parameters.AddRange(_UpdateParam);
					da.UpdateCommand = cmdUpd;
				}

				if(Info.SqlDelete!=string.Empty) {
					NpgsqlCommand cmdDel = new NpgsqlCommand(Info.SqlDelete, _conn);
					cmdDel.Parameters.AddRange(_DeleteParam);
					da.DeleteCommand = cmdDel;
				}

				// DataAdapter.Update runs the insert, update or delete command for each row
				// according to its row state, taking parameter values from the columns named as
				// SourceColumn.
				da.Update(_dt);
			}
			catch(NpgsqlException ne) {
				ErrorCodeConvert(ne);
			}
			catch(Exception e) {
				_ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
				_ErrorMessage = e.Message;
			}
			finally {
				// Clearing in finally means the parameter arrays are discarded after both success
				// and failure.
				_InsertParam = null;
				_UpdateParam = null;
				_DeleteParam = null;
				_NowExecute = false;
			}
		}

		// Insertコマンド文の編集
		public string EditInsertCommand(System.Data.DataTable InsertData) {
			// Sets the error fields and returns an empty string instead of throwing, which the
			// caller detects as a missing statement.
			if(InsertData==null) {
				_ErrorCode = CSearchParam.DB_COMMAND_ERROR;
				_ErrorMessage = "登録データテーブルがnullです。";
				return string.Empty;
			}

			int iNum;
			// One parameter per column, numbered from 0, so parameter :p01 maps to the first
			// column.
			_InsertParam = new NpgsqlParameter[InsertData.Columns.Count];
			StringBuilder stbValue = new StringBuilder("(");
			for(iNum = 0; iNum < InsertData.Columns.Count; iNum++) {
				// Insert コマンド文の列名リストを作成
				stbValue.AppendFormat("\"{0}\", ", InsertData.Columns[iNum].ColumnName);
				// Insert コマンドのパラメータ情報を設定
				_InsertParam[iNum] = EditInUpParamCol( iNum, InsertData.Columns[iNum] );
			}
			// Drops the trailing ", " after the last column name; a table with two columns a and b
			// gives (\"a\", \"b\") VALUES.
			stbValue.Remove(stbValue.Length-2, 2);
			stbValue.Append(") VALUES ");

			StringBuilder stbCmd = new StringBuilder("INSERT ");
			stbCmd.AppendFormat("INTO {0} ", InsertData.TableName);
			// The placeholder list is appended in column order; for two columns the result is
			// INSERT INTO t ("a", "b") VALUES (:p01, :p02).
			stbCmd.Append(EditStoredCommand(stbValue.ToString(), InsertData.Columns.Count));
			return stbCmd.ToString();
		}

		// Updateコマンド文の編集
		public string EditUpdateCommand(System.Data.DataTable UpdateData, string[] SetCols, string[] WhereCols) {
			int iNum = 0;
			if(UpdateData==null) {
				_ErrorCode = CSearchParam.DB_COMMAND_ERROR;
				_ErrorMessage = "更新データテーブルがnullです。";
				return string.Empty;
			}

			// SET and WHERE parameters share one array and one counter, so WHERE placeholders
			// continue after the SET ones.
			_UpdateParam = new NpgsqlParameter[SetCols.Length+WhereCols.Length];
			StringBuilder stbCmd = new StringBuilder("UPDATE ");
			stbCmd.AppendFormat("{0} ", UpdateData.TableName);
			stbCmd.Append("SET ");
			// Column lookup is by name; for SetCols {a} and WhereCols {id} the text becomes UPDATE
			// t SET "a" = :p01 WHERE "id" = :p02.
			for(int i=0; i<SetCols.Length; i++) {
				// Update コマンド文の"SET"パラメータを作成
				stbCmd.AppendFormat("\"{0}\" = {1}, ", SetCols[i], FormatParamName(iNum));
				// Update コマンドのパラメータ情報を設定
				_UpdateParam[iNum] = EditInUpParamCol( iNum, UpdateData.Columns[ SetCols[i] ] );
				iNum++;
			}
			// Both arrays are expected to hold at least one column; each Remove cuts the separator
			// left behind by the last entry.
			stbCmd.Remove(stbCmd.Length-2, 2);

			stbCmd.Append(" WHERE ");
			for(int i=0; i<WhereCols.Length; i++) {
				// Update コマンド文の"WHERE"パラメータを作成
				stbCmd.AppendFormat("\"{0}\" = {1} AND ", WhereCols[i], FormatParamName(iNum));
				// Update コマンドのパラメータ情報を設定
				_UpdateParam[iNum] = EditInUpParamCol( iNum, UpdateData.Columns[ WhereCols[i] ] );
				iNum++;
			}
			// Five characters is the length of the trailing " AND " separator.
			stbCmd.Remove(stbCmd.Length-5, 5);
			return stbCmd.ToString();
		}

		// Deleteコマンド文の編集
		public string EditDeleteCommand(System.Data.DataTable DeleteData, string[] WhereCols) {
			int iNum = 0;
			if(DeleteData==null) {
				_ErrorCode = CSearchParam.DB_COMMAND_ERROR;
				_ErrorMessage = "削除データテーブルがnullです。";
				return string.Empty;
			}

			// Parameters are created only for the key columns, numbered from :p01, and bound to
			// those columns of each deleted row.
			_DeleteParam = new NpgsqlParameter[WhereCols.Length];
			StringBuilder stbCmd = new StringBuilder("DELETE ");
			stbCmd.AppendFormat("FROM {0} ", DeleteData.TableName);
			stbCmd.Append(" WHERE ");
			for(int i=0; i<WhereCols.Length; i++) {
				// Delete コマンド文の"WHERE"パラメータを作成
				stbCmd.AppendFormat("\"{0}\" = {1} AND ", WhereCols[i], FormatParamName(iNum));
				// Delete コマンドのパラメータ情報を設定
				_DeleteParam[iNum] = EditInUpParamCol( iNum, DeleteData.Columns[ WhereCols[i] ] );
				iNum++;
			}
			// Trims the final " AND "; for WhereCols {id} the result is DELETE FROM t  WHERE "id"
			// = :p01.
			stbCmd.Remove(stbCmd.Length-5, 5);
			return stbCmd.ToString();
		}

		/*------------------------------------------------------------------------------*/
		// 漢字検索用スキーマ操作 *****
		/*------------------------------------------------------------------------------*/
		// 半角→全角変換
		public bool ConvWide(string Hankaku, ref string Zenkaku) {
			// Null and empty input return at once with success and never reach the database.
			if(Hankaku == null) { Zenkaku = null; return true; }
			if(Hankaku == string.Empty) { Zenkaku = string.Empty; return true; }

			// The input is escaped and placed inside an E'' literal, producing SELECT
			// "schema"."ConvWide"(E'...').
			string CmdText = string.Format(FUNC_CMD_EXEC, CONN_INFO_SCHEMA_INDEX, SQL_FUNC_CONVWIDE, ConvertParamString(Hankaku));
			ExecuteSelect(CmdText, TYPE_SCALAR, false, false);

			// The output is assigned only on success; on failure the caller's Zenkaku keeps its
			// previous value.
			if(_ErrorCode == 0) { Zenkaku = _retVal.ToString(); }
			return (_ErrorCode == 0);
		}

		// パラメータ文字列の変換
		private string ConvertParamString(string str) {
			StringBuilder stb = new StringBuilder();
			// Doubles quotes and backslashes because E'' strings treat the backslash as an escape;
			// for example a'b\ becomes a''b\\.
			foreach(char c in str) {
				switch(c) {
					case '\'':
						stb.Append("''");
						continue;
					case '\\':
						stb.Append("\\\\");
						continue;
					default:
						stb.Append(c);
						continue;
				}
			}
			return stb.ToString();
		}

		/*------------------------------------------------------------------------------*/
		// プライベートメソッド *****
		/*------------------------------------------------------------------------------*/
		// 戻り値を初期化
		private void InitRetValue() {
			// Only clears references; an open reader held by the caller is not closed here.
			_retVal = null;
			_reader = null;
			_dt = null;
			_ds = null;
		}

		// プロパティを初期化
		private void InitProperty() {
			InitRetValue();
			ParameterClear();
			TableMappingClear();
		}

		// コマンドを作成
		private void CreateNpgsqlCommand(bool isProcedure , ref NpgsqlCommand cmd) {
			// Stored procedures get unnamed parameters so Npgsql builds the argument list by
			// position; text commands use the :pNN names.
			if(isProcedure) { cmd.CommandType = CommandType.StoredProcedure; }
			else { cmd.CommandType = CommandType.Text; }

			if(_ParamInfo.Count>0) {
				for(int iNum=0; iNum<_ParamInfo.Count; iNum++) {
					NpgsqlParameter param = new NpgsqlParameter();
					// Text parameters follow the same :p01, :p02 numbering that FormatParamName
					// gives the SQL, so parameter order must match placeholder order.
					param.ParameterName  = isProcedure ? string.Empty : FormatParamName(iNum);
					param.DbType         = _ParamInfo.Type[iNum];
					// The DbType is set first; these three cases then pin a specific PostgreSQL
					// type, and only strings carry a Size.
					if(param.DbType == DbType.String) {
						param.NpgsqlDbType   = NpgsqlDbType.Varchar;
						param.Size           = _ParamInfo.Size[iNum];
					}
					else if(param.DbType == DbType.DateTime) {
						param.NpgsqlDbType   = NpgsqlDbType.Timestamp;
					}
					else if(param.DbType == DbType.Binary) {
						param.NpgsqlDbType   = NpgsqlDbType.Bytea;
					}

					param.Direction      = _ParamInfo.Direction[iNum];
					param.Value          = _ParamInfo.Value[iNum];
					cmd.Parameters.Add(param);
				}
			}
		}

		// Optionでストアドコマンドを作成
		private string EditStoredCommand(string CommandText, int ParamCount) {
			StringBuilder stb = new StringBuilder(CommandText);
			stb.Append("(");
			if(ParamCount>0) {
				for(int iNum=0; iNum< ParamCount; iNum++) {
					stb.AppendFormat("{0}, ",  FormatParamName(iNum));
				}
				stb.Remove(stb.Length-2, 2);
			}
			stb.Append(")");
			return stb.ToString();
		}

		// パラメータ名を作成
		private string FormatParamName(int ParamNum) {
			// Index 0 becomes ":p01", 9 becomes ":p10", and 99 widens to ":p100" because D2 is a
			// minimum width.
			return string.Format(":p{0:D2}",  (ParamNum+1));
		}

		// テーブルマッピングのコマンドを連結
		private string EditMappingCommand() {
			// Commands are joined with ";" between them and no trailing separator.
			StringBuilder stb = new StringBuilder();
			if(_TableMap.Count>0) {
				for(int iNum=0; iNum< _TableMap.Count; iNum++) {
					stb.Append(_TableMap.Command[iNum]);
					if(iNum+1 < _TableMap.Count) {
						stb.Append(";");
					}
				}
			}
			return stb.ToString();
		}

		// 引数のTypeをNpgsqlDbType型に変換
		private NpgsqlDbType DbTypeConvert(Type DataType) {
			// Any type not listed below, such as Int32 or Int16, falls through to Integer.
			NpgsqlDbType retType = NpgsqlDbType.Integer;

			if(DataType == Type.GetType("System.String")) {
				retType = NpgsqlDbType.Varchar;
			}
			else if(DataType == Type.GetType("System.DateTime")) {
				retType = NpgsqlDbType.Timestamp;
			}
			else if(DataType == Type.GetType("System.Byte[]")) {
				retType = NpgsqlDbType.Bytea;
			}
			else if(DataType == Type.GetType("System.Int64")) { retType = NpgsqlDbType.Bigint; }
			else if(DataType == Type.GetType("System.Decimal")) { retType = NpgsqlDbType.Numeric; }
			else if(DataType == Type.GetType("System.Double")) { retType = NpgsqlDbType.Double; }
			else if(DataType == Type.GetType("System.Single")) { retType = NpgsqlDbType.Real; }
			else if(DataType == Type.GetType("System.Boolean")) { retType = NpgsqlDbType.Boolean; }

			return retType;
		}

		// 引数のDataColumn型からNpgsqlParameter型を作成
		private NpgsqlParameter EditInUpParamCol(int ParamNum , DataColumn col) {
			// Binds name, PostgreSQL type, size and source column; for non-string columns
			// MaxLength is -1.
			return new NpgsqlParameter(
				FormatParamName(ParamNum),
				DbTypeConvert(col.DataType),
				col.MaxLength,
				col.ColumnName
			);
		}

		// Option コマンド情報のチェック
		private bool CheckCommandInfo(string CommandText, int QueryType) {
			// コマンドのNullチェック
			long errorCode = 0;
			// Single-statement types only need non-empty text; the multi-select type instead
			// validates the table mapping.
			switch(QueryType) {
				case TYPE_NO_QUERY:
				case TYPE_SCALAR:
				case TYPE_READER:
				case TYPE_BINDING:
					if(CommandText==null || CommandText.Length==0) { errorCode = CSearchParam.DB_COMMAND_ERROR; }
					break;
				case TYPE_BINDING_PLURAL:
					// The count must match both arrays and every entry must be non-empty,
					// otherwise nothing is executed.
					if(_TableMap.Count==0) { errorCode = CSearchParam.DB_COMMAND_ERROR; }
					else if(_TableMap.Count!=_TableMap.Command.Length || _TableMap.Count!=_TableMap.TableName.Length) {
						errorCode = CSearchParam.DB_COMMAND_ERROR;
					}
					else{
						for(int iNum=0; iNum<_TableMap.Count; iNum++) {
							if(_TableMap.Command[iNum]==null || _TableMap.Command[iNum].Length==0 ||
								_TableMap.TableName[iNum]==null || _TableMap.TableName[iNum].Length==0) {
								errorCode = CSearchParam.DB_COMMAND_ERROR;
								break;
							}
						}
					}
					break;
				default:
					errorCode = CSearchParam.DB_COMMAND_ERROR;
					break;
			}

			if(errorCode==0) {
				// Even a valid command is refused unless the connection is open and idle, which is
				// why calls made while busy fail with DB_STATUS_ERROR.
				if(Status != STATUS_OPEN) { errorCode = CSearchParam.DB_STATUS_ERROR; }
			}

			_ErrorCode = errorCode;
			return (_ErrorCode == 0);
		}

		// DBエラーコードを自作エラーコードに変更
		private void ErrorCodeConvert(NpgsqlException ne) {
			// Only PostgresException carries a SqlState; other Npgsql errors, such as connection
			// failures, have none and take the default branch.
			PostgresException pe = ne as PostgresException;
			switch(pe != null ? pe.SqlState : null) {
				case POSTGRE_SUCCESSFUL:
					_ErrorCode = 0;
					_ErrorMessage = "";
					break;
				case POSTGRE_QUERY_CANCEL:
					_ErrorCode = CSearchParam.DB_ABORT;
					_ErrorMessage = ne.Message;
					break;
				default:
					_ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
					// The failing statement is appended in parentheses; when it is unavailable the
					// parentheses are left empty.
					_ErrorMessage = string.Format("{0} ({1})", ne.Message, pe != null ? pe.Statement : null);
					break;
			}
		}
	}
/*------------------------------------------------------------------------------*/
}
