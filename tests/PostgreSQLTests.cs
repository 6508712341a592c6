using System;
using System.Data;
using System.Threading;
using DatabaseLibrary_Npgsql;
using Xunit;

// 001 の CPostgreSQL を CI が起動する 127.0.0.1:5432 の PostgreSQL に対して動かす
public class PostgreSQLTests
{
    static CPostgreSQL OpenDb()
    {
        var db = new CPostgreSQL("127.0.0.1", CPostgreSQL.CONN_INFO_PORT);
        db.Open();
        Wait(db);
        Assert.True(db.ErrorCode == 0, db.ErrorMessage);
        return db;
    }

    static void Wait(CPostgreSQL db)
    {
        // 3000 checks 10 ms apart, about 30 seconds. It returns silently on timeout, leaving the
        // assertions to fail.
        for (int i = 0; i < 3000 && db.Status == CPostgreSQL.STATUS_BUSY; i++) Thread.Sleep(10);
    }

    static PARAMETER_INFO Params(params object[] values)
    {
        // Value is the array the caller passed in.
        var info = new PARAMETER_INFO { Count = values.Length, Type = new DbType[values.Length], Size = new int[values.Length],
            Direction = new ParameterDirection[values.Length], Value = values };
        for (int i = 0; i < values.Length; i++)
        {
            // Strings map to String and every other value to Int32, each with size 50 and as an
            // input.
            info.Type[i] = values[i] is string ? DbType.String : DbType.Int32;
            info.Size[i] = 50;
            info.Direction[i] = ParameterDirection.Input;
        }
        return info;
    }

    static void Exec(CPostgreSQL db, string sql)
    {
        db.ExecuteSelect(sql, CPostgreSQL.TYPE_NO_QUERY, false, false);
        Assert.True(db.ErrorCode == 0, db.ErrorMessage);
    }

    [Fact]
    public void OpenStatusAndClose()
    {
        var db = new CPostgreSQL("127.0.0.1", CPostgreSQL.CONN_INFO_PORT);
        db.Open();
        // Open is asynchronous: right after the call the status is still BUSY.
        Assert.Equal(CPostgreSQL.STATUS_BUSY, db.Status);
        Wait(db);
        Assert.Equal(CPostgreSQL.STATUS_OPEN, db.Status);
        db.Close();
        Assert.Equal(CPostgreSQL.STATUS_CLOSE, db.Status);

        // The same connection is made again from an explicit CONNECT_INFO, built from the class's
        // constants and the instance's password.
        var info = new CONNECT_INFO { IPAddress = "127.0.0.1", Port = 5432, UserID = CPostgreSQL.CONN_INFO_USER_NAME,
            Password = db.CONN_INFO_PASSWORD, Database = CPostgreSQL.CONN_INFO_DATABASE };
        db.Open(info);
        Wait(db);
        Assert.Equal(CPostgreSQL.STATUS_OPEN, db.Status);
        db.Close();
    }

    [Fact]
    public void OpenOnClosedPortGives998()
    {
        // Nothing listens on port 1, so the open fails with 998 and a message, and the object
        // returns to CLOSE.
        var db = new CPostgreSQL("127.0.0.1", 1);
        db.Open();
        Wait(db);
        Assert.Equal(998, db.ErrorCode);
        Assert.NotEqual("", db.ErrorMessage);
        Assert.Equal(CPostgreSQL.STATUS_CLOSE, db.Status);
    }

    [Fact]
    public void ExecuteSelectOfEachKindWithParameters()
    {
        var db = OpenDb();
        Exec(db, "CREATE TEMP TABLE t_sel (id int, name varchar(50))");
        db.ParameterInfo = Params(1, "ａ");
        db.ExecuteSelect("INSERT INTO t_sel VALUES (:p01, :p02)", CPostgreSQL.TYPE_NO_QUERY, false, false);
        Assert.Equal(1, db.ReturnValue);
        db.ParameterInfo = Params(2, "b");
        // The fourth argument true runs the command in the background, so Wait must come before
        // ReturnValue is read.
        db.ExecuteSelect("INSERT INTO t_sel VALUES (:p01, :p02)", CPostgreSQL.TYPE_NO_QUERY, false, true);
        Wait(db);
        Assert.Equal(1, db.ReturnValue);

        db.ParameterInfo = Params(1);
        db.ExecuteSelect("SELECT name FROM t_sel WHERE id = :p01", CPostgreSQL.TYPE_SCALAR, false, false);
        // The full-width character comes back unchanged through the varchar column.
        Assert.Equal("ａ", db.ReturnValue);

        // The earlier single parameter is cleared so that it does not carry into the query without
        // placeholders.
        db.ParameterClear();
        db.ExecuteSelect("SELECT id FROM t_sel ORDER BY id", CPostgreSQL.TYPE_READER, false, true);
        Wait(db);
        var reader = db.ReturnDataReader;
        Assert.True(reader.Read()); Assert.Equal(1, reader.GetInt32(0));
        Assert.True(reader.Read()); Assert.Equal(2, reader.GetInt32(0));
        reader.Close();

        db.ParameterInfo = Params("b");
        db.ExecuteSelect("SELECT id FROM t_sel WHERE name = :p01", CPostgreSQL.TYPE_BINDING, false, false);
        Assert.Single(db.ReturnDataTable.Rows);
        Assert.Equal(2, db.ReturnDataTable.Rows[0]["id"]);
        db.Close();
    }

    [Fact]
    public void CommandErrors()
    {
        var closed = new CPostgreSQL("127.0.0.1", CPostgreSQL.CONN_INFO_PORT);
        closed.ExecuteSelect("SELECT 1", CPostgreSQL.TYPE_SCALAR, false, false);
        // The object was never opened, so it returns 101.
        Assert.Equal(101, closed.ErrorCode);

        var db = OpenDb();
        // An empty statement and an empty TABLE_MAPPING both give 100, while a statement the
        // server rejects gives 999 with its text in the message.
        db.ExecuteSelect("", CPostgreSQL.TYPE_SCALAR, false, false);
        Assert.Equal(100, db.ErrorCode);
        db.ExecuteSelect("SELEC 1", CPostgreSQL.TYPE_SCALAR, false, false);
        Assert.Equal(999, db.ErrorCode);
        Assert.Contains("SELEC 1", db.ErrorMessage);
        db.ExecuteSelect(new TABLE_MAPPING(), false);
        Assert.Equal(100, db.ErrorCode);
        db.Close();
    }

    [Fact]
    public void TableMappingFillsNamedTables()
    {
        var db = OpenDb();
        // Each command fills the DataSet table of the same index, so "Two" gets both rows of the
        // UNION.
        var map = new TABLE_MAPPING { Count = 2, Command = new[] { "SELECT 1 AS a", "SELECT 'x' AS b UNION ALL SELECT 'y'" }, TableName = new[] { "One", "Two" } };
        db.ExecuteSelect(map, false);
        Assert.True(db.ErrorCode == 0, db.ErrorMessage);
        Assert.Equal(1, db.ReturnDataSet.Tables["One"].Rows[0]["a"]);
        Assert.Equal(2, db.ReturnDataSet.Tables["Two"].Rows.Count);
        db.Close();
    }

    [Fact]
    public void StoredProcedureByPositionCopiesOutputs()
    {
        var db = OpenDb();
        // pg_temp functions exist only for this session.
        Exec(db, "CREATE FUNCTION pg_temp.plus(a integer, b integer) RETURNS integer AS $$ SELECT a + b $$ LANGUAGE sql");
        Exec(db, "CREATE FUNCTION pg_temp.addmul(x int, INOUT y int, OUT m int) AS $$ SELECT x + y, x * y $$ LANGUAGE sql");
        db.ParameterInfo = Params(40, 2);
        // The third argument true calls the function by name, passing the parameters in order: 40
        // + 2 = 42.
        db.ExecuteSelect("pg_temp.plus", CPostgreSQL.TYPE_SCALAR, true, false);
        Assert.True(db.ErrorCode == 0, db.ErrorMessage);
        Assert.Equal(42, db.ReturnValue);

        foreach (int kind in new[] { CPostgreSQL.TYPE_NO_QUERY, CPostgreSQL.TYPE_BINDING })
        {
            var info = Params(2, 3, 0);
            info.Direction[1] = ParameterDirection.InputOutput;
            info.Direction[2] = ParameterDirection.Output;
            db.ParameterInfo = info;
            db.ExecuteSelect("pg_temp.addmul", kind, true, false);
            Assert.True(db.ErrorCode == 0, db.ErrorMessage);
            // addmul(2, 3) gives y = 2 + 3 = 5 and m = 2 × 3 = 6, so the input stays 2 and the
            // InputOutput and Output slots are overwritten. This holds for both kinds.
            Assert.Equal(new object[] { 2, 5, 6 }, db.ParameterInfo.Value);
        }
        // After the BINDING run, the result row also holds the OUT column m.
        Assert.Equal(6, db.ReturnDataTable.Rows[0]["m"]);
        db.Close();
    }

    [Fact]
    public void TransactionCommitAndRollback()
    {
        var db = OpenDb();
        Exec(db, "CREATE TEMP TABLE t_tran (id int)");
        Assert.True(db.StartTransaction());
        Exec(db, "INSERT INTO t_tran VALUES (1)");
        Assert.True(db.Rollback());
        Assert.True(db.StartTransaction());
        Exec(db, "INSERT INTO t_tran VALUES (2)");
        Assert.True(db.Commit());
        // The rolled back 1 is gone, and only the committed 2 remains.
        db.ExecuteSelect("SELECT string_agg(id::text, ',') FROM t_tran", CPostgreSQL.TYPE_SCALAR, false, false);
        Assert.Equal("2", db.ReturnValue);
        db.Close();
    }

    [Fact]
    public void InsertUpdateDeleteWriteTableRows()
    {
        var db = OpenDb();
        Exec(db, "CREATE TEMP TABLE t_iud (\"ID\" int, \"Name\" varchar(20), \"Rate\" double precision)");
        var dt = new DataTable("t_iud");
        dt.Columns.Add("ID", typeof(int));
        dt.Columns.Add("Name", typeof(string)).MaxLength = 20;
        dt.Columns.Add("Rate", typeof(double));
        dt.Rows.Add(1, "a", 0.5); dt.Rows.Add(2, "b", 0.5); dt.Rows.Add(3, "c", 2.5);
        db.ExecuteInsert(dt, false);
        Assert.True(db.ErrorCode == 0, db.ErrorMessage);
        // AcceptChanges after every write resets the row states, so each call sees only the
        // changes made since.
        dt.AcceptChanges();

        dt.Rows[0]["Name"] = "A";
        db.ExecuteUpdate(dt, new[] { "Name" }, new[] { "ID" }, false);
        Assert.True(db.ErrorCode == 0, db.ErrorMessage);
        dt.AcceptChanges();

        dt.Rows[1].Delete();
        db.ExecuteDelete(dt, new[] { "ID" }, false);
        Assert.True(db.ErrorCode == 0, db.ErrorMessage);
        dt.AcceptChanges();

        // The rows are now ID 1 "A" and ID 3 "c". ID 3 becomes "C", ID 4 is added and ID 1 is
        // marked deleted.
        dt.Rows[1]["Name"] = "C";
        dt.Rows.Add(4, "d", 1.25);
        dt.Rows[0].Delete();
        db.ExecuteInsertAndUpdate(dt, new[] { "Name" }, new[] { "ID" }, true);
        Wait(db);
        Assert.True(db.ErrorCode == 0, db.ErrorMessage);

        db.ExecuteSelect("SELECT string_agg(\"ID\" || \"Name\" || \"Rate\", ',' ORDER BY \"ID\") FROM t_iud", CPostgreSQL.TYPE_SCALAR, false, false);
        // The result shows the update and the insert were written and ID 1 was removed: 3 || C ||
        // 2.5 gives "3C2.5".
        Assert.Equal("3C2.5,4d1.25", db.ReturnValue);
        db.Close();
    }

    [Fact]
    public void CancelSelectGivesCode1()
    {
        var db = OpenDb();
        db.ExecuteSelect("SELECT pg_sleep(20)", CPostgreSQL.TYPE_SCALAR, false, true);
        Thread.Sleep(500);
        // Cancelling while pg_sleep runs in the background gives code 1.
        db.CancelSelect();
        Wait(db);
        Assert.Equal(1, db.ErrorCode);
        db.Close();
    }

    [Fact]
    public void ConvWideThroughStoredFunction()
    {
        var db = OpenDb();
        string zen = null;
        Assert.True(db.ConvWide("Ab 1'", ref zen));
        // Half-width letters, digits, space and apostrophe become full-width, with the space
        // becoming an ideographic space.
        Assert.Equal("Ａｂ　１＇", zen);
        Assert.True(db.ConvWide("", ref zen));
        Assert.Equal("", zen);
        Assert.True(db.ConvWide("ｱｲｳ ｶﾞｷﾞｳﾞ ﾊﾟ ｰ｡｢｣､･ ｯﾞ ①", ref zen));
        // Half-width kana with a voicing mark join into one character, so ｶﾞ becomes ガ and ｳﾞ
        // becomes ヴ. ｯﾞ has no joined form and becomes ッ゛, and ① is left as it is.
        Assert.Equal("アイウ　ガギヴ　パ　ー。「」、・　ッ゛　①", zen);

        // the database reads "\\" in a literal as "\", as ConvWide and TEditEscape write it
        Assert.True(db.ConvWide(@"C:\temp", ref zen));
        Assert.Equal("Ｃ：＼ｔｅｍｐ", zen);
        Exec(db, "CREATE TEMP TABLE t_esc (v text)");
        db.ParameterInfo = Params(@"back\slash");
        Exec(db, "INSERT INTO t_esc VALUES (:p01)");
        db.ParameterClear();
        // NpgsqlEqual doubles the backslash, and the server reads it back as one, so the literal
        // matches the row stored through a parameter.
        db.ExecuteSelect("SELECT count(*) FROM t_esc WHERE v = '" + new TEditEscape().NpgsqlEqual(@"back\slash") + "'", CPostgreSQL.TYPE_SCALAR, false, false);
        Assert.Equal(1L, db.ReturnValue);
        db.Close();
    }

    [Fact]
    public void EscapeHelpersAndSearchParamInit()
    {
        var esc = new TEditEscape();
        // NpgsqlEqual doubles both the quote and the backslash, while OleEqual doubles only the
        // quote.
        Assert.Equal(@"it''s a \\", esc.NpgsqlEqual(@"it's a \"));
        // The LIKE and SIMILAR helpers escape their wildcards, and the backtick itself, with a
        // backtick.
        Assert.Equal("50`%`_a``", esc.NpgsqlLike("50%_a`"));
        Assert.Equal("a`.b`*", esc.NpgsqlSimilar("a.b*"));
        Assert.Equal(@"o''k\", esc.OleEqual(@"o'k\"));
        // OleLike wraps * and [ in brackets and leaves ] alone.
        Assert.Equal("5[*][[]]", esc.OleLike("5*[]"));
        // Empty items and exact duplicates are dropped, but items are not trimmed, so " a" stays
        // apart from "a".
        Assert.Equal(new[] { "a", "b", " a" }, esc.CommaSeparateStringToArray("a,,b,a, a"));

        var p = new SEARCH_PARAM_INFO { PlayFlag = 2, DispName = "x", Memo = new[] { "m" } };
        // Init resets Memo to 3 nulls and Category to 2 zeros, and leaves PlayFlag and DispName as
        // they were.
        p.Init(3, 2);
        Assert.Equal(new string[3], p.Memo);
        Assert.Equal(new int[2], p.Category);
        Assert.Equal(2, p.PlayFlag);
        Assert.Equal("x", p.DispName);
    }
}
