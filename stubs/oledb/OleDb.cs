// Stand-in for the System.Data.OleDb classes that COleDb uses, for machines without the Jet engine
// (Mono's System.Data.OleDb is not implemented). Compiled into DatabaseLibrary_Npgsql in place of
// the framework's types; the work is handed on to Mono.Data.Sqlite on the file that Data Source
// names. Jet's ways that the callers rely on are kept: COUNT gives an Int32, "double-quoted" text
// is a text literal, and "Execute <name>" or a stored procedure <name> runs a saved query, kept in
// the database file in the table MSysQueries (Name, SQL); a parameter's value is bound as its
// OleDbType (an Integer parameter takes 2.5 as 2). The database password is not checked.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType { Integer, VarChar, DBTimeStamp, Binary, BigInt, Decimal, Double, Single, Boolean }

    public sealed class OleDbException : Exception
    {
        // E_FAIL, as the provider reports a failure that has no code of its own
        public const int E_FAIL = unchecked((int)0x80004005);

        internal OleDbException(string message, Exception inner) : base(message, inner) { }

        public int ErrorCode { get { return E_FAIL; } }
    }

    public sealed class OleDbConnection : IDisposable
    {
        private readonly string _path;
        internal SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            Match m = Regex.Match(connectionString, @"Data Source=([^;]*)", RegexOptions.IgnoreCase);
            _path = m.Groups[1].Value;
        }

        public ConnectionState State
        {
            get { return Sqlite == null ? ConnectionState.Closed : Sqlite.State; }
        }

        public void Open()
        {
            if (!File.Exists(_path))
            {
                throw new OleDbException(string.Format("Could not find file '{0}'.", _path), null);
            }
            Sqlite = new SqliteConnection("Data Source=" + _path);
            Sqlite.Open();
        }

        public void Close()
        {
            if (Sqlite != null)
            {
                Sqlite.Close();
            }
        }

        public void Dispose()
        {
            if (Sqlite != null)
            {
                Sqlite.Dispose();
                Sqlite = null;
            }
        }
    }

    public sealed class OleDbParameter
    {
        public OleDbParameter() { }

        public OleDbParameter(string name, OleDbType type, int size, string sourceColumn)
        {
            ParameterName = name;
            OleDbType = type;
            Size = size;
            SourceColumn = sourceColumn;
        }

        public string ParameterName { get; set; }
        public DbType DbType { get; set; }
        public OleDbType OleDbType { get { return _type.GetValueOrDefault(); } set { _type = value; } }
        private OleDbType? _type;
        public int Size { get; set; }
        public ParameterDirection Direction { get; set; }
        public object Value { get; set; }
        public string SourceColumn { get; set; }

        // the value as the provider binds it: converted to the parameter's OleDbType, where one is set
        internal object Bind(object value)
        {
            Type[] types = { typeof(int), typeof(string), typeof(DateTime), typeof(byte[]), typeof(long), typeof(decimal), typeof(double), typeof(float), typeof(bool) };
            return _type == null || value is DBNull || !(value is IConvertible) ? value : Convert.ChangeType(value, types[(int)_type.Value]);
        }
    }

    public sealed class OleDbParameterCollection
    {
        private readonly List<OleDbParameter> _list = new List<OleDbParameter>();

        public OleDbParameter this[int index] { get { return _list[index]; } }
        public void Add(OleDbParameter value) { _list.Add(value); }
        public void AddRange(OleDbParameter[] values) { _list.AddRange(values); }
        internal List<OleDbParameter> List { get { return _list; } }
    }

    public sealed class OleDbCommand
    {
        private readonly string _text;
        private readonly OleDbConnection _conn;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            _text = commandText;
            _conn = connection;
            Parameters = new OleDbParameterCollection();
        }

        public CommandType CommandType { get; set; }
        public OleDbParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery() { return Run(c => c.ExecuteNonQuery()); }

        public object ExecuteScalar()
        {
            object value = Run(c => c.ExecuteScalar());
            // Jet counts in a 32-bit integer
            if (value is long && Regex.IsMatch(_text, @"^\s*SELECT\s+COUNT\s*\(", RegexOptions.IgnoreCase))
            {
                value = Convert.ToInt32(value);
            }
            return value;
        }

        public OleDbDataReader ExecuteReader() { return new OleDbDataReader(Run(c => c.ExecuteReader())); }

        // the SQLite command for this text and these parameters (the values of row, if given);
        // a stored procedure "<name>(@01, ...)" is the saved query of that name
        internal SqliteCommand ToSqlite(DataRow row)
        {
            string text = CommandType == CommandType.StoredProcedure ? "Execute " + Regex.Replace(_text, @"\(.*\)\s*$", "") : _text;
            SqliteCommand cmd = new SqliteCommand(JetToSqlite(SavedQuery(text)), _conn.Sqlite);
            foreach (OleDbParameter p in Parameters.List)
            {
                object value = row != null && p.SourceColumn != null ? row[p.SourceColumn] : p.Value;
                cmd.Parameters.Add(new SqliteParameter(p.ParameterName, p.Bind(value ?? DBNull.Value)));
            }
            return cmd;
        }

        private T Run<T>(Func<SqliteCommand, T> action)
        {
            try
            {
                using (SqliteCommand cmd = ToSqlite(null))
                {
                    return action(cmd);
                }
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
        }

        // "Execute <name>": the SQL of the saved query
        private string SavedQuery(string text)
        {
            Match m = Regex.Match(text, @"^\s*EXEC(UTE)?\s+\[?(\w+)\]?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                return text;
            }
            using (SqliteCommand cmd = new SqliteCommand("SELECT SQL FROM MSysQueries WHERE Name = @name", _conn.Sqlite))
            {
                cmd.Parameters.Add(new SqliteParameter("@name", m.Groups[2].Value));
                object sql = cmd.ExecuteScalar();
                if (sql == null || sql == DBNull.Value)
                {
                    throw new OleDbException(string.Format("The query '{0}' is not in the database.", m.Groups[2].Value), null);
                }
                return (string)sql;
            }
        }

        // Jet's "text" literals become SQLite's 'text' literals
        private static string JetToSqlite(string text)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c != '"' && c != '\'')
                {
                    sb.Append(c);
                    continue;
                }
                sb.Append('\'');
                for (i++; i < text.Length; i++)
                {
                    if (text[i] == c && i + 1 < text.Length && text[i + 1] == c)
                    {
                        sb.Append(c == '\'' ? "''" : "\"");
                        i++;
                    }
                    else if (text[i] == c)
                    {
                        break;
                    }
                    else
                    {
                        sb.Append(text[i] == '\'' ? "''" : text[i].ToString());
                    }
                }
                sb.Append('\'');
            }
            return sb.ToString();
        }
    }

    public sealed class OleDbDataReader : IDisposable
    {
        private readonly SqliteDataReader _reader;

        internal OleDbDataReader(SqliteDataReader reader) { _reader = reader; }

        public int FieldCount { get { return _reader.FieldCount; } }
        public object this[int i] { get { return _reader[i]; } }
        public object this[string name] { get { return _reader[name]; } }
        public bool Read() { return _reader.Read(); }
        public void Close() { _reader.Close(); }
        public void Dispose() { _reader.Dispose(); }
    }

    public sealed class OleDbDataAdapter
    {
        private readonly OleDbCommand _select;

        public OleDbDataAdapter() { }
        public OleDbDataAdapter(OleDbCommand selectCommand) { _select = selectCommand; }

        public OleDbCommand InsertCommand { get; set; }
        public OleDbCommand UpdateCommand { get; set; }

        public int Fill(DataTable table)
        {
            try
            {
                using (SqliteCommand cmd = _select.ToSqlite(null))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    int before = table.Rows.Count;
                    table.Load(reader);
                    return table.Rows.Count - before;
                }
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
        }

        // writes the added rows through InsertCommand and the changed ones through UpdateCommand;
        // a row whose command is missing throws, as the framework's adapter does
        public int Update(DataTable table)
        {
            int count = 0;
            try
            {
                foreach (DataRow row in table.Rows)
                {
                    bool added = row.RowState == DataRowState.Added;
                    if (!added && row.RowState != DataRowState.Modified)
                    {
                        continue;
                    }
                    OleDbCommand command = added ? InsertCommand : UpdateCommand;
                    if (command == null)
                    {
                        throw new InvalidOperationException(string.Format("Update requires a valid {0}Command when passed DataRow collection with {1} rows.",
                            added ? "Insert" : "Update", added ? "new" : "modified"));
                    }
                    using (SqliteCommand cmd = command.ToSqlite(row))
                    {
                        count += cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
            table.AcceptChanges();
            return count;
        }
    }
}
