/*
 * Drives COleDb and CUpdateIndexOle against a fresh database file made for each test. The
 * constructor creates the tables, two saved queries and two index rows, and Dispose deletes the
 * file. Opening and the updater both run asynchronously, so the helpers poll Status or
 * SearchStatus until the work ends. The tests cover each kind of ExecuteSelect, row writes from a
 * DataTable, stored queries, and the error codes: 998 for a file that cannot be opened, 999 for a
 * statement the database refuses, 100 for an unknown kind and 101 for use after Close.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using DatabaseLibrary_Npgsql;
using Xunit;

// COleDb and CUpdateIndexOle on a database file the test makes, through stubs/oledb
public class OleDbTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own file under a GUID name.
    /// </summary>
    readonly string _file = Path.Combine(Path.GetTempPath(), "index-" + Guid.NewGuid().ToString("N") + ".mdb");

    public OleDbTests()
    {
        // The empty file has to exist before Open.
        File.WriteAllBytes(_file, new byte[0]);
        var db = Open(_file);
        foreach (var sql in new[] {
            "CREATE TABLE t_Index ([ID] INTEGER PRIMARY KEY, [PlayFlag] SMALLINT, [Category] SMALLINT, [ID_Memo] INTEGER)",
            "CREATE TABLE t_Memo ([ID] INTEGER, [Memo] TEXT)",
            "CREATE TABLE t_RecPhoneNum ([ID] INTEGER, [PhoneNum] TEXT)",
            "CREATE TABLE MSysQueries ([Name] TEXT, [SQL] TEXT)",
            "INSERT INTO MSysQueries VALUES (\"qry_Category\", \"SELECT [ID] FROM t_Index WHERE [Category] = @01\")",
            "INSERT INTO MSysQueries VALUES (\"Insert_RecPhoneNum\", \"INSERT INTO t_RecPhoneNum ([ID], [PhoneNum]) SELECT [ID], \"\"0312345678\"\" FROM t_Index\")",
            "INSERT INTO t_Index VALUES (1, 0, 0, 0)",
            "INSERT INTO t_Index VALUES (2, 0, 0, 0)" })
        {
            // Every setup statement must succeed, or the tests that follow would be checking a
            // broken file.
            db.ExecuteSelect(sql, COleDb.TYPE_NO_QUERY, false, false);
            Assert.Equal(0, db.ErrorCode);
        }
        db.Close();
    }

    public void Dispose() { File.Delete(_file); }

    static COleDb Open(string file)
    {
        var db = new COleDb();
        db.Open(file);
        // Open returns while still busy. This waits up to 10 seconds for OPEN or CLOSE.
        App.WaitUntil(() => db.Status != COleDb.STATUS_BUSY, 10, "open");
        return db;
    }

    static void Param(COleDb db, DbType type, object value)
    {
        // Sets a single input parameter, which the SQL names @01.
        db.ParameterInfo = new PARAMETER_INFO { Count = 1, Type = new[] { type }, Size = new[] { 0 }, Direction = new[] { ParameterDirection.Input }, Value = new[] { value } };
    }

    [Fact]
    public void OpenQueryWriteAndClose()
    {
        // A file that does not exist leaves the object CLOSE with code 998 and the file error
        // message.
        var missing = Open(_file + ".none");
        Assert.Equal(998, missing.ErrorCode);
        Assert.Contains("Could not find file", missing.ErrorMessage);
        Assert.Equal(COleDb.STATUS_CLOSE, missing.Status);

        var db = Open(_file);
        Assert.Equal(COleDb.STATUS_OPEN, db.Status);

        // the four kinds, with a parameter; Jet's "text" literals and COUNT as Int32
        Param(db, DbType.Int32, 2);
        db.ExecuteSelect("UPDATE t_Index SET [Category] = 7 WHERE [ID] = @01", COleDb.TYPE_NO_QUERY, false, false);
        // For a statement without results, ReturnValue is the count of rows affected. Here only
        // row 2 gets Category 7.
        Assert.Equal(1, db.ReturnValue);
        Param(db, DbType.Int32, 7);
        db.ExecuteSelect("SELECT COUNT([ID]) FROM t_Index WHERE [Category] = @01", COleDb.TYPE_SCALAR, false, false);
        Assert.Equal(1, db.ReturnValue);
        Param(db, DbType.String, "a\"b'c");
        db.ExecuteSelect("INSERT INTO t_Memo ([ID], [Memo]) VALUES (5, @01)", COleDb.TYPE_NO_QUERY, false, false);
        // Inside a Jet "text" literal a double quote is doubled, so this matches the stored a"b'c
        // exactly.
        db.ExecuteSelect("SELECT [ID] FROM t_Memo WHERE [Memo] = \"a\"\"b'c\"", COleDb.TYPE_READER, false, false);
        var reader = db.ReturnDataReader;
        Assert.True(reader.Read());
        Assert.Equal(5L, Convert.ToInt64(reader["ID"]));
        // The reader has to be closed before the connection can run the next command.
        reader.Close();
        Param(db, DbType.Int32, 2);
        db.ExecuteSelect("SELECT [ID], [Category] FROM t_Index WHERE [ID] = @01", COleDb.TYPE_BINDING, false, false);
        // The SMALLINT column comes back as a short, not an int.
        Assert.Equal((short)7, db.ReturnDataTable.Rows[0]["Category"]);

        // ExecuteInsert and ExecuteUpdate write the added and the changed rows of a table, a long
        // column's values past the 32-bit range too
        var memo = new DataTable("t_Memo");
        memo.Columns.Add("ID", typeof(long));
        memo.Columns.Add("Memo", typeof(string));
        // 5000000006 is above int.MaxValue (2147483647), so it exercises the 64-bit path.
        memo.Rows.Add(5000000006L, "six");
        db.ExecuteInsert(memo, false);
        Assert.True(db.ErrorCode == 0, db.ErrorMessage);
        memo.Rows[0]["Memo"] = "SIX";
        db.ExecuteUpdate(memo, new[] { "Memo" }, new[] { "ID" }, false);
        Assert.Equal(0, db.ErrorCode);
        db.ExecuteSelect("SELECT [Memo] FROM t_Memo WHERE [ID] = 5000000006", COleDb.TYPE_SCALAR, false, false);
        Assert.Equal("SIX", db.ReturnValue);
        // an added row with no INSERT to write it: 999, nothing written
        memo.Rows.Add(7L, "seven");
        db.ExecuteUpdate(memo, new[] { "Memo" }, new[] { "ID" }, false);
        // The command fails as a whole with 999 and a message naming InsertCommand, and row 7 is
        // not written.
        Assert.Equal(999, db.ErrorCode);
        Assert.Contains("InsertCommand", db.ErrorMessage);
        db.ExecuteSelect("SELECT COUNT([ID]) FROM t_Memo WHERE [ID] = 7", COleDb.TYPE_SCALAR, false, false);
        Assert.Equal(0, db.ReturnValue);

        // a stored procedure is the file's saved query of that name, with the parameters
        Param(db, DbType.Int32, 7);
        // The third argument true looks the name up among the file's saved queries, here in
        // MSysQueries. After the UPDATE above, only row 2 has Category 7.
        db.ExecuteSelect("qry_Category", COleDb.TYPE_BINDING, true, false);
        Assert.Equal(0, db.ErrorCode);
        Assert.Equal(2L, Convert.ToInt64(Assert.Single(db.ReturnDataTable.Rows.Cast<DataRow>())["ID"]));

        // a statement the database refuses gives 999 with its message; an unknown kind 100
        db.ExecuteSelect("SELECT [Nothing] FROM t_Memo", COleDb.TYPE_SCALAR, false, false);
        Assert.Equal(999, db.ErrorCode);
        Assert.Contains("Nothing", db.ErrorMessage);
        db.ExecuteSelect("SELECT 1", 9, false, false);
        Assert.Equal(100, db.ErrorCode);

        db.Close();
        Assert.Equal(COleDb.STATUS_CLOSE, db.Status);
        db.ExecuteSelect("SELECT 1", COleDb.TYPE_SCALAR, false, false);
        Assert.Equal(101, db.ErrorCode);
    }

    /// <summary>
    /// Runs one update in the background and waits up to 10 seconds for it to leave Search.
    /// </summary>
    CUpdateIndexOle Exec(long id, short play, short category, string memo)
    {
        var upd = new CUpdateIndexOle();
        upd.Exec(_file, id, play, category, memo);
        App.WaitUntil(() => upd.SearchStatus != SearchProcessStatus.Search, 10, "update");
        return upd;
    }

    object Scalar(string sql)
    {
        // Each read opens its own connection and closes it, so it sees what the updater wrote
        // through its separate connection.
        var db = Open(_file);
        db.ExecuteSelect(sql, COleDb.TYPE_SCALAR, false, false);
        object value = db.ReturnValue;
        db.Close();
        return value;
    }

    [Fact]
    public void UpdateIndexWritesFlagsAndTheMemo()
    {
        // a new memo: MAX + 1, 100000000 on an empty table
        var upd = Exec(1, 1, 3, "say \"hello\"");
        Assert.Equal(SearchProcessStatus.Finish, upd.SearchStatus);
        // On an empty t_Memo the first memo ID is 100000000, and the next is MAX + 1 = 100000001.
        Assert.Equal(100000000, upd.ID_Memo);
        Assert.Equal(100000001, Exec(2, 0, 0, "second").ID_Memo);
        Assert.Equal("say \"hello\"", Scalar("SELECT [Memo] FROM t_Memo WHERE [ID] = 100000000"));
        Assert.Equal(3L, Convert.ToInt64(Scalar("SELECT [Category] FROM t_Index WHERE [ID] = 1")));
        Assert.Equal(100000000L, Convert.ToInt64(Scalar("SELECT [ID_Memo] FROM t_Index WHERE [ID] = 1")));

        // the memo is updated in place, and a null or empty memo deletes it
        Assert.Equal(100000000, Exec(1, 1, 4, "changed").ID_Memo);
        Assert.Equal("changed", Scalar("SELECT [Memo] FROM t_Memo WHERE [ID] = 100000000"));
        // A null memo and an empty memo both give ID_Memo 0 and delete the memo row. After both
        // index rows are cleared, t_Memo is empty.
        Assert.Equal(0, Exec(1, 0, 4, null).ID_Memo);
        Assert.Equal(0, Exec(2, 0, 4, "").ID_Memo);
        Assert.Equal(0, Scalar("SELECT COUNT([ID]) FROM t_Memo"));
        Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT [ID_Memo] FROM t_Index WHERE [ID] = 2")));

        // an unknown index ID; the same object's next run on a missing file reports its own error
        upd = Exec(99, 0, 0, "x");
        Assert.Equal(SearchProcessStatus.Error, upd.SearchStatus);
        Assert.Equal(999, upd.ErrorCode);
        // The same object reused after an error reports 998 for the missing file in place of the
        // earlier 999.
        upd.CheckRecPhoneNum(_file + ".none");
        App.WaitUntil(() => upd.SearchStatus != SearchProcessStatus.Search, 10, "check");
        Assert.Equal(998, upd.ErrorCode);
        upd = Exec(99, 0, 0, "x");
        upd.Exec(_file + ".none", 1, 0, 0, "x");
        App.WaitUntil(() => upd.SearchStatus != SearchProcessStatus.Search, 10, "update");
        Assert.Equal(998, upd.ErrorCode);
    }

    [Fact]
    public void CheckRecPhoneNumFillsOnlyAnEmptyTable()
    {
        var upd = new CUpdateIndexOle();
        upd.CheckRecPhoneNum(_file);
        App.WaitUntil(() => upd.SearchStatus != SearchProcessStatus.Search, 10, "check");
        Assert.Equal(SearchProcessStatus.Finish, upd.SearchStatus);
        // The saved query Insert_RecPhoneNum adds one row per t_Index row with its fixed number,
        // so two rows come from IDs 1 and 2.
        Assert.Equal(2, Scalar("SELECT COUNT([ID]) FROM t_RecPhoneNum"));
        Assert.Equal("0312345678", Scalar("SELECT [PhoneNum] FROM t_RecPhoneNum WHERE [ID] = 1"));

        // The second run finds the table already filled and adds nothing, so the count stays at 2.
        upd.CheckRecPhoneNum(_file);
        App.WaitUntil(() => upd.SearchStatus != SearchProcessStatus.Search, 10, "check");
        Assert.Equal(SearchProcessStatus.Finish, upd.SearchStatus);
        Assert.Equal(2, Scalar("SELECT COUNT([ID]) FROM t_RecPhoneNum"));
    }
}
