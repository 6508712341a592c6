/*
 * Updates one t_Index row (its PlayFlag, its Category and its linked t_Memo entry) in a database
 * file opened through COleDb. Separately, it runs "Execute Insert_RecPhoneNum" when t_RecPhoneNum
 * has no rows. Both public entry points reset status and error, then start a background worker.
 * Callers poll SearchStatus until it moves from Search to Finish or Error, then read ErrorCode,
 * ErrorMessage and ID_Memo. Each worker opens its own COleDb and waits in WaitLoop until the open
 * completes. It then chains synchronous ExecuteSelect calls, each gated on the one before, keeps
 * the first error and closes the connection.
 */
using System;
using System.Text;
using System.Threading;

namespace DatabaseLibrary_Npgsql
{
    /// <summary>
    /// 録音索引データベース内のデータを更新する機能を提供する
    /// </summary>
    public class CUpdateIndexOle
    {
        #region 定数

        /// <summary>
        /// メモテーブルのID列の初期値
        /// </summary>
        private long ID_MEMO_DEFAULT = 100000000;

        #endregion

        #region メンバ

        /// <summary>
        /// 更新データベースのパスを保存
        /// </summary>
        private string _FilePath = string.Empty;

        /// <summary>
        /// 索引更新中に発生したエラーの原因になったとき、エラーコードを保存
        /// </summary>
        private long _ErrorCode = 0;

        /// <summary>
        /// 索引更新中に発生したエラーの原因になったとき、エラーメッセージを保存
        /// </summary>
        private string _ErrorMessage = "";

        /// <summary>
        /// 実行中の検索プロセスの状態を取得する
        /// </summary>
        private SearchProcessStatus _SearchStatus = SearchProcessStatus.Search;

        /// <summary>
        /// 索引時に対象となったメモのIDを保存する
        /// </summary>
        private long _ID_Memo = 0;

        #endregion

        #region プロパティ

        /// <summary>
        /// 実行中の検索プロセスの状態を取得する
        /// </summary>
        public SearchProcessStatus SearchStatus
        {
            // Search while a worker runs. The worker sets Finish or Error as its last step, after
            // Close, so ErrorCode, ErrorMessage and ID_Memo are final once this changes.
            get { return _SearchStatus; }
        }

        /// <summary>
        /// 索引更新時に対象となったメモのIDを取得する
        /// </summary>
        public long ID_Memo
        {
            // 0 means no memo is linked. ReadOldValue sets it, and InsertMemo or DeleteMemo then
            // change it; it is the value UpdateIndex writes into the index row.
            get { return _ID_Memo; }
        }

        /// <summary>
        /// 索引更新中に発生したエラーコードを取得
        /// </summary>
        public int ErrorCode
        {
            get { return (int)_ErrorCode; }
        }

        /// <summary>
        /// 索引更新中に発生したエラーメッセージを取得
        /// </summary>
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
        }

        #endregion

        #region 構造体

        /// <summary>
        /// Carries one row's values from Exec to the worker. ReadOldValue fills a second instance
        /// with the stored values.
        /// </summary>
        private struct INDEX_UPDATE_INFO
        {
            public long Index_ID;
            public short PlayFlag;
            public short Category;
            public string Memo;
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 指定した索引IDの再生フラグ、カテゴリ、メモを更新する
        /// </summary>
        /// <param name="FilePath">検索先データベースのパス</param>
        /// <param name="ID">索引ID</param>
        /// <param name="ReproductionFlag">再生フラグ</param>
        /// <param name="Category">カテゴリ</param>
        /// <param name="Memo">メモ</param>
        public void Exec(string FilePath, long ID, short ReproductionFlag, short Category, string Memo)
        {
            // Status is reset to Search and the error to none before the worker starts, so a caller
            // never sees the Finish, Error or error code left from an earlier run.
            _SearchStatus = SearchProcessStatus.Search;
            _ErrorCode = 0; _ErrorMessage = string.Empty;
            // Read by the worker thread, so it must not change until SearchStatus leaves Search.
            _FilePath = FilePath;
            INDEX_UPDATE_INFO NewVals = new INDEX_UPDATE_INFO();
            NewVals.Index_ID = ID; NewVals.PlayFlag = ReproductionFlag;
            NewVals.Category = Category; NewVals.Memo = Memo;

            // Returns at once. The struct is boxed into Start, and the worker receives a copy.
            Thread threadExec = new Thread(ExecThread);
            threadExec.IsBackground = true;
            threadExec.Start(NewVals);
        }

        /// <summary>
        /// 録音データ枝番の再生フラグ、カテゴリ、メモを更新する
        /// 別スレッドでの処理を行う
        /// </summary>
        /// <param name="UpdateParam">更新するIDとその内容</param>
        private void ExecThread(object UpdateParam)
        {
            // Each step runs only while ret is true, so the first failure skips every later step
            // except Close.
            bool ret = true;
            COleDb dbCon = new COleDb();
            INDEX_UPDATE_INFO orgVals = new INDEX_UPDATE_INFO();
            INDEX_UPDATE_INFO NewVals = (INDEX_UPDATE_INFO)UpdateParam;
            orgVals.Index_ID = NewVals.Index_ID;

            // A null memo and an empty memo both count as no memo.
            bool MemoExist = false;
            if (NewVals.Memo != null)
            {
                MemoExist = NewVals.Memo != string.Empty;
            }
            
            // 更新データベースを開いて処理可能状態になるまで待つ
            if (ret)
            {
                // COleDb.Open returns before the connection is open. WaitLoop spins until COleDb's
                // worker ends and returns false on an open error.
                dbCon.Open(_FilePath);
                ret = WaitLoop(ref dbCon);
            }

            // 更新前のデータを取得
            if (ret)
            {
                // Also loads the linked memo ID into _ID_Memo, which the next step depends on.
                ret = ReadOldValue(ref dbCon, ref orgVals);
            }

            // 新規メモ、メモ更新、メモ削除
            if (ret)
            {
                // No linked memo plus new text inserts a memo and links its ID. A linked memo with
                // text is rewritten, and a linked memo with empty text is deleted and unlinked. No
                // memo and no text changes nothing.
                if (_ID_Memo == 0 && MemoExist == true) { ret = InsertMemo(ref dbCon, NewVals); }
                else if (_ID_Memo > 0 && MemoExist == true) { ret = UpdateMemo(ref dbCon, NewVals); }
                else if (_ID_Memo > 0 && MemoExist == false) { ret = DeleteMemo(ref dbCon); }
            }

            // 索引テーブルの更新
            if (ret)
            {
                // Runs after the memo step because it writes _ID_Memo, which that step may have
                // set or zeroed.
                ret = UpdateIndex(ref dbCon, NewVals);
            }

            // データベースを閉じる
            if (ret)
            {
                _ErrorCode = 0;
                _ErrorMessage = string.Empty;
            }
            else
            {
                // An error caught by this class's own methods takes priority; otherwise COleDb's
                // error is copied. The copy happens before Close, because Close resets COleDb's
                // code after a clean close.
                if (_ErrorCode == 0)
                {
                    _ErrorCode = dbCon.ErrorCode;
                    _ErrorMessage = dbCon.ErrorMessage;
                }
            }
            // Closed on both paths, and its own result is not checked.
            dbCon.Close();

            if (ret)
            {
                _SearchStatus = SearchProcessStatus.Finish;
            }
            else
            {
                _SearchStatus = SearchProcessStatus.Error;
            }
        }

        /// <summary>
        /// 更新前の更新データを呼び出す
        /// </summary>
        /// <param name="db">接続中オブジェクト</param>
        /// <param name="oldVal">更新前データ</param>
        /// <returns>処理成功の是非</returns>
        private bool ReadOldValue(ref COleDb db, ref INDEX_UPDATE_INFO oldVal)
        {
            bool ret = true;
            try
            {
                // The LEFT JOIN keeps the index row even when no memo row matches; Memo then comes
                // back as DBNull. For Index_ID 42, the WHERE clause reads "t_Index.[ID]=42".
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT ");
                sb.AppendFormat("{0}.[{1}], ", "t_Index", "PlayFlag");
                sb.AppendFormat("{0}.[{1}], ", "t_Index", "Category");
                sb.AppendFormat("{0}.[{1}], ", "t_Index", "ID_Memo");
                sb.AppendFormat("{0}.[{1}] ", "t_Memo", "Memo");
                sb.AppendFormat("FROM {0} ", "t_Index");
                sb.AppendFormat("LEFT JOIN {0} ", "t_Memo");
                sb.AppendFormat("ON {0}.[{1}] = {2}.[{3}] ", "t_Index", "ID_Memo", "t_Memo", "ID");
                sb.AppendFormat("WHERE {0}.[{1}]={2}", "t_Index", "ID", oldVal.Index_ID);
                // Type 3 is TYPE_BINDING, and the call is synchronous, so the rows are in
                // ReturnDataTable when it returns.
                db.ExecuteSelect(sb.ToString(), 3, false, false);

                if (db.ErrorCode == 0)
                {
                    // If no row matches, Rows[0] throws, and a column not stored as a 16-bit
                    // integer fails the cast. Both are caught below as DB_UNKNOWN_ERROR.
                    oldVal.PlayFlag = (short)db.ReturnDataTable.Rows[0]["PlayFlag"];
                    oldVal.Category = (short)db.ReturnDataTable.Rows[0]["Category"];
                    // Parsed through ToString, so a DBNull ID_Memo becomes "" and long.Parse
                    // throws. The column needs a number, 0 for no memo.
                    _ID_Memo = long.Parse(db.ReturnDataTable.Rows[0]["ID_Memo"].ToString());
                    // DBNull.ToString() returns "", so a missing memo reads as empty.
                    oldVal.Memo = db.ReturnDataTable.Rows[0]["Memo"].ToString();
                }
                ret = (db.ErrorCode == 0);
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                _ErrorMessage = e.Message;
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 索引データを更新する
        /// </summary>
        /// <param name="db">接続中オブジェクト</param>
        /// <param name="newVal">新に更新する値</param>
        /// <returns>処理成功の是非</returns>
        private bool UpdateIndex(ref COleDb db, INDEX_UPDATE_INFO newVal)
        {
            bool ret = true;
            try
            {
                StringBuilder sb = new StringBuilder();
                // Values go straight into the text. PlayFlag 1, Category 2, memo 0 and ID 42 give
                // "UPDATE t_Index SET [PlayFlag] = 1, [Category] = 2, [ID_Memo] = 0 WHERE [ID] =
                // 42".
                sb.AppendFormat("UPDATE {0} ", "t_Index");
                sb.AppendFormat("SET [{0}] = {1}, ", "PlayFlag", newVal.PlayFlag);
                sb.AppendFormat("[{0}] = {1}, ", "Category", newVal.Category);
                sb.AppendFormat("[{0}] = {1} ", "ID_Memo", _ID_Memo);
                sb.AppendFormat("WHERE [{0}] = {1}", "ID", newVal.Index_ID);
                // Type 0 is TYPE_NO_QUERY; ExecuteSelect runs non-queries as well.
                db.ExecuteSelect(sb.ToString(), 0, false, false);
                ret = (db.ErrorCode == 0);
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                _ErrorMessage = e.Message;
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// メモを新規登録する
        /// </summary>
        /// <param name="db">使用するDBオブジェクト</param>
        /// <param name="newVal">新に登録するメモ</param>
        /// <returns>処理成功の是非</returns>
        private bool InsertMemo(ref COleDb db, INDEX_UPDATE_INFO newVal)
        {
            bool ret = true;
            try
            {
                // The new ID is one above the current maximum, so 100000005 gives 100000006. On an
                // empty table MAX yields DBNull, and ID_MEMO_DEFAULT is used instead.
                string sql = string.Format("SELECT MAX([{1}]) FROM {0}", "t_Memo", "ID");
                // Type 1 is TYPE_SCALAR, so the maximum arrives in ReturnValue.
                db.ExecuteSelect(sql, 1, false, false);
                if (db.ErrorCode == 0)
                {
                    if (db.ReturnValue != System.DBNull.Value)
                    {
                        _ID_Memo = long.Parse(db.ReturnValue.ToString()) + 1;
                    }
                    else
                    {
                        _ID_Memo = ID_MEMO_DEFAULT;
                    }

                    StringBuilder InsertCommand = new StringBuilder();
                    InsertCommand.Append("INSERT ");
                    InsertCommand.AppendFormat("INTO {0} ", "t_Memo");
                    InsertCommand.AppendFormat("( [{0}], [{1}] ) ", "ID", "Memo");
                    InsertCommand.Append("VALUES ");
                    // The memo is wrapped in double quotes, with each embedded quote doubled: He
                    // said "hi" becomes "He said ""hi""" in the SQL.
                    InsertCommand.AppendFormat("( {0}, \"{1}\" )", _ID_Memo, newVal.Memo.Replace("\"", "\"\""));
                    db.ExecuteSelect(InsertCommand.ToString(), 0, false, false);
                }
                ret = (db.ErrorCode == 0);
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                _ErrorMessage = e.Message;
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// メモの更新
        /// </summary>
        /// <param name="db">使用するDBオブジェクト</param>
        /// <param name="newVal">新に更新するメモ</param>
        private bool UpdateMemo(ref COleDb db, INDEX_UPDATE_INFO newVal)
        {
            bool ret = true;
            try
            {
                StringBuilder UpdateCommand = new StringBuilder();
                UpdateCommand.AppendFormat("UPDATE {0} ", "t_Memo");
                // Same quoting as InsertMemo; only the memo row with the linked ID is rewritten.
                UpdateCommand.AppendFormat("SET [{0}] = \"{1}\" ", "Memo", newVal.Memo.Replace("\"", "\"\""));
                UpdateCommand.AppendFormat("WHERE [{0}] = {1}", "ID", _ID_Memo);
                db.ExecuteSelect(UpdateCommand.ToString(), 0, false, false);
                ret = (db.ErrorCode == 0);
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                _ErrorMessage = e.Message;
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// メモの消去
        /// </summary>
        /// <param name="db">使用するDBオブジェクト</param>
        private bool DeleteMemo(ref COleDb db)
        {
            bool ret = true;
            try
            {
                StringBuilder DeleteCommand = new StringBuilder();
                DeleteCommand.AppendFormat("DELETE FROM {0} ", "t_Memo");
                DeleteCommand.AppendFormat("WHERE [{0}] = {1}", "ID", _ID_Memo);
                db.ExecuteSelect(DeleteCommand.ToString(), 0, false, false);
                if (db.ErrorCode == 0)
                {
                    // Zeroed only after a successful delete, so UpdateIndex then writes 0 and
                    // unlinks the memo.
                    _ID_Memo = 0;
                }
                ret = (db.ErrorCode == 0);
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                _ErrorMessage = e.Message;
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// 着信履歴テーブルが空の場合、着信履歴を登録する
        /// </summary>
        /// <param name="FilePath">検索先データベースパス</param>
        public void CheckRecPhoneNum(string FilePath)
        {
            // Same reset-then-start pattern as Exec; ID_Memo is left unchanged.
            _SearchStatus = SearchProcessStatus.Search;
            _ErrorCode = 0; _ErrorMessage = string.Empty;
            _FilePath = FilePath;

            Thread threadExec = new Thread(CheckRecPhoneNumThread);
            threadExec.IsBackground = true;
            threadExec.Start();
        }

        /// <summary>
        /// 着信履歴テーブルが空の場合、着信履歴を登録する
        /// 別スレッドでの処理を行う
        /// </summary>
        private void CheckRecPhoneNumThread()
        {
            bool ret = true;
            COleDb dbCon = new COleDb();

            // 検索先データベースを開いて処理可能状態になるまで待つ
            if (ret)
            {
                dbCon.Open(_FilePath);
                ret = WaitLoop(ref dbCon);
            }

            // 着信履歴テーブルの件数を取得
            if (ret)
            {
                // Leaves the row count in dbCon.ReturnValue for the next check.
                ret = CountRecPhoneNum(ref dbCon);
            }

            // 件数が0の場合、着信履歴のインサートクエリを実行
            if (ret && (int)dbCon.ReturnValue == 0)
            {
                // Reached only when the count, unboxed as an int, is 0.
                ret = InsertRecPhoneNum(ref dbCon);
            }

            // データベースを閉じる
            if (ret)
            {
                _ErrorCode = 0;
                _ErrorMessage = string.Empty;
            }
            else
            {
                if (_ErrorCode == 0)
                {
                    // Copied before Close, for the same reason as in ExecThread.
                    _ErrorCode = dbCon.ErrorCode;
                    _ErrorMessage = dbCon.ErrorMessage;
                }
            }
            dbCon.Close();

            if (ret)
            {
                _SearchStatus = SearchProcessStatus.Finish;
            }
            else
            {
                _SearchStatus = SearchProcessStatus.Error;
            }
        }

        /// <summary>
        /// 着信履歴テーブルの件数を取得する
        /// </summary>
        /// <param name="db">使用するDBオブジェクト</param>
        /// <returns>処理成功の是非</returns>
        private bool CountRecPhoneNum(ref COleDb db)
        {
            bool ret = true;
            try
            {
                // COUNT([ID]) counts the rows with a non-null ID; type 1 returns the count as a
                // scalar.
                string sql = string.Format("SELECT COUNT([{1}]) FROM {0}", "t_RecPhoneNum", "ID");
                db.ExecuteSelect(sql, 1, false, false);
                ret = (db.ErrorCode == 0);
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                _ErrorMessage = e.Message;
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 着信履歴にインサートする
        /// </summary>
        /// <param name="db">使用するDBオブジェクト</param>
        /// <returns>処理成功の是非</returns>
        private bool InsertRecPhoneNum(ref COleDb db)
        {
            bool ret = true;
            try
            {
                // Runs the query stored in the database under that name; type 0 returns the rows
                // affected.
                db.ExecuteSelect("Execute Insert_RecPhoneNum", 0, false, false);
                ret = (db.ErrorCode == 0);
            }
            catch (Exception e)
            {
                _ErrorCode = CSearchParam.DB_UNKNOWN_ERROR;
                _ErrorMessage = e.Message;
                ret = false;
            }

            return ret;
        }


        /// <summary>
        /// データベースの状態が処理可能になるまで待機する
        /// </summary>
        /// <param name="db">使用するCOleDbオブジェクト</param>
        /// <returns>処理成功の是非</returns>
        private bool WaitLoop(ref COleDb db)
        {
            short Counter = 0;
            // Polls Status with no timeout, sleeping 1 ms after every 501 checks to yield the CPU
            // (the post-increment compares before adding).
            while (db.Status == COleDb.STATUS_BUSY)
            {
                if (Counter++ == 500)
                {
                    Thread.Sleep(1);
                    Counter = 0;
                }
            }

            // An open or command error left by COleDb's worker becomes false here.
            return (db.ErrorCode == 0);
        }

        #endregion
    }
}
