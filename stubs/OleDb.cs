// Stand-in, not the Jet OLE DB provider: System.Data.OleDb for machines that are not Windows, where
// Mono's OleDb throws NotImplementedException on every call. Each class hands its calls on to
// Mono.Data.Sqlite and opens the Data Source of the Jet connection string as a SQLite file.
// Parameters bind by position, as in OleDb ('?' or '@name' in the text); Jet's SELECT @@IDENTITY
// is SQLite's last_insert_rowid() on the same connection; a 64-bit integer scalar comes back as
// Int32, since Jet has no wider integer. Only the members the data layer and TDS call do work.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal sealed class OleDbConnection : DbConnection
    {
        private readonly List<SqliteCommand> commands = new List<SqliteCommand>();
        private SqliteConnection sqlite;

        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }

        public override string DataSource
        {
            get
            {
                object path;
                DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
                jet.ConnectionString = ConnectionString;
                return jet.TryGetValue("Data Source", out path) ? (string)path : "";
            }
        }

        public override string Database { get { return ""; } }

        public override string ServerVersion { get { return Sqlite.ServerVersion; } }

        public override ConnectionState State
        {
            get { return sqlite == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        /// <summary>
        /// Like Jet, a missing database file is an error, not a new empty database.
        /// </summary>
        public override void Open()
        {
            if (sqlite != null) throw new InvalidOperationException("The connection is already open.");
            SqliteConnection connection = new SqliteConnection("Data Source=" + DataSource + ";FailIfMissing=True");
            connection.Open();
            sqlite = connection;
        }

        public override void Close()
        {
            if (sqlite == null) return;
            foreach (SqliteCommand command in commands) command.Dispose();
            commands.Clear();
            sqlite.Dispose();
            sqlite = null;
        }

        internal SqliteConnection Sqlite
        {
            get
            {
                if (sqlite == null) throw new InvalidOperationException("The connection is not open.");
                return sqlite;
            }
        }

        /// <summary>
        /// A command whose reader may still be open is disposed when this connection closes.
        /// </summary>
        internal void KeepUntilClose(SqliteCommand command)
        {
            commands.Add(command);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Unlike OleDbConnection, which can change database and begin transactions, both of these
        /// throw NotSupportedException.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { throw new NotSupportedException(); }
        protected override DbCommand CreateDbCommand() { return new OleDbCommand("", this); }
    }

    internal sealed class OleDbCommand : DbCommand
    {
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand(string cmdText) : this(cmdText, null) { }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
            CommandType = CommandType.Text;
            UpdatedRowSource = UpdateRowSource.Both;
        }

        public override string CommandText { get; set; }
        /// <summary>
        /// Here CommandTimeout starts at 0 and is never passed on, unlike OleDbCommand, whose
        /// default is 30 seconds.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OleDbConnection Connection { get; set; }
        public new OleDbParameterCollection Parameters { get { return parameters; } }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbTransaction DbTransaction { get; set; }

        private SqliteCommand ToSqlite()
        {
            SqliteCommand command = Connection.Sqlite.CreateCommand();
            command.CommandText = Regex.Replace(CommandText.Replace("@@IDENTITY", "last_insert_rowid()"), @"@\w+", "?");
            foreach (OleDbParameter p in parameters)
            {
                SqliteParameter sp = new SqliteParameter();
                // Only each parameter's Value is passed on. DbType, Size and Direction are
                // dropped, unlike OleDb, which binds by them, so an output parameter gets no value
                // back.
                sp.Value = p.Value ?? DBNull.Value;
                command.Parameters.Add(sp);
            }
            return command;
        }

        public override int ExecuteNonQuery()
        {
            using (SqliteCommand command = ToSqlite()) return command.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (SqliteCommand command = ToSqlite())
            {
                object value = command.ExecuteScalar();
                return value is long ? (object)checked((int)(long)value) : value;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            SqliteCommand command = ToSqlite();
            Connection.KeepUntilClose(command);
            return command.ExecuteReader(behavior);
        }

        /// <summary>
        /// Cancel and Prepare do nothing here, unlike OleDbCommand, which cancels a running command
        /// or prepares it on the provider.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }
    }

    internal sealed class OleDbParameter : DbParameter
    {
        public OleDbParameter()
        {
            Direction = ParameterDirection.Input;
            SourceVersion = DataRowVersion.Current;
        }

        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }
        /// <summary>
        /// ResetDbType keeps whatever DbType was set, unlike OleDbParameter, where the type goes
        /// back to being inferred from Value.
        /// </summary>
        public override void ResetDbType() { }
    }

    internal sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> items = new List<DbParameter>();

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return items; } }
        public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (object value in values) Add(value); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains((DbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
        public override int IndexOf(string parameterName) { return items.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
        public override void Remove(object value) { items.Remove((DbParameter)value); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
    }

    /// <summary>
    /// Adds nothing to DbDataAdapter: unlike OleDbDataAdapter, it has no RowUpdating or RowUpdated
    /// events.
    /// </summary>
    internal sealed class OleDbDataAdapter : DbDataAdapter
    {
    }
}
