/*
 * Holds an in-memory copy of five scale tables, each built by one generic table base that adds the
 * ID key and then the listed columns, with a typed row class that reads and writes those columns
 * by name. One adapter per table builds its SELECT, INSERT, UPDATE and DELETE text from its own
 * column list, so a table is loaded with Fill and written back with Update. The table and the
 * adapter list their columns separately, and parameters and result columns are matched by name, so
 * a column must carry the same name in both.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace SeldeRio
{
    /// <summary>
    /// Typed dataset of one scale database. Every table is keyed by its autonumber ID; a row added
    /// here gets a temporary negative ID until the database gives it one.
    /// </summary>
    public class TDS : DataSet
    {
        /// <summary>
        /// Each table is created once and kept in its property, so the property and the entry in
        /// Tables are the same object.
        /// </summary>
        public TDS()
        {
            DataSetName = "TDS";
            Tables.Add(ALIBI = new ALIBIDataTable());
            Tables.Add(SABITSATIRLAR = new SABITSATIRLARDataTable());
            Tables.Add(MUSTAHSILLER = new MUSTAHSILLERDataTable());
            Tables.Add(URUNLER = new URUNLERDataTable());
            Tables.Add(AYARLAR = new AYARLARDataTable());
        }

        public ALIBIDataTable ALIBI { get; private set; }
        public SABITSATIRLARDataTable SABITSATIRLAR { get; private set; }
        public MUSTAHSILLERDataTable MUSTAHSILLER { get; private set; }
        public URUNLERDataTable URUNLER { get; private set; }
        public AYARLARDataTable AYARLAR { get; private set; }

        /// <summary>
        /// TRow fixes the class that FindByID casts to and GetRowType reports. Each subclass must
        /// also override NewRowFromBuilder to build that same class, or the cast in FindByID throws
        /// InvalidCastException.
        /// </summary>
        public abstract class TDSDataTable<TRow> : DataTable where TRow : DataRow
        {
            /// <summary>
            /// Columns come in name and type pairs, after the ID column.
            /// </summary>
            protected TDSDataTable(string tableName, params object[] columns) : base(tableName)
            {
                DataColumn id = Columns.Add("ID", typeof(int));
                id.AutoIncrement = true;
                // With seed and step both -1, the first row added gets ID -1, the next -2, then
                // -3.
                id.AutoIncrementSeed = -1;
                id.AutoIncrementStep = -1;
                // With ID as primary key, Rows.Find in FindByID works, and adding a second row
                // with an ID already in the table throws ConstraintException.
                PrimaryKey = new[] { id };
                // i steps by two over name and type pairs: for ("NO", typeof(int), "ISIM",
                // typeof(string)), i=0 adds NO as int and i=2 adds ISIM as string. An odd count
                // throws IndexOutOfRangeException on the last name, and a pair given type first
                // throws InvalidCastException.
                for (int i = 0; i < columns.Length; i += 2)
                {
                    Columns.Add((string)columns[i], (Type)columns[i + 1]);
                }
            }

            /// <summary>
            /// Gives null when no row has that ID, since the cast lets null through.
            /// </summary>
            public TRow FindByID(int ID)
            {
                return (TRow)Rows.Find(ID);
            }

            /// <summary>
            /// DataTable uses this type when it creates arrays of its rows.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(TRow);
            }
        }

        public class ALIBIDataTable : TDSDataTable<ALIBIRow>
        {
            public ALIBIDataTable() : base("ALIBI", "PLUNO", typeof(int), "TARIH", typeof(DateTime), "TUTAR", typeof(decimal),
                                           "AGIRLIK", typeof(decimal), "FISNO", typeof(int), "HATALI", typeof(bool)) { }
            /// <summary>
            /// NewRow, Fill and Rows.Add all create rows through this override, and the row
            /// constructors are internal, so rows of this class are made only through the table.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ALIBIRow(builder); }
        }

        public class SABITSATIRLARDataTable : TDSDataTable<SABITSATIRLARRow>
        {
            public SABITSATIRLARDataTable() : base("SABITSATIRLAR", "METIN", typeof(string), "KULLAN", typeof(bool), "KALIN", typeof(bool)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SABITSATIRLARRow(builder); }
        }

        public class MUSTAHSILLERDataTable : TDSDataTable<MUSTAHSILLERRow>
        {
            public MUSTAHSILLERDataTable() : base("MUSTAHSILLER", "NO", typeof(int), "ISIM", typeof(string)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MUSTAHSILLERRow(builder); }
            /// <summary>
            /// The cast holds because NewRow goes through NewRowFromBuilder. The row takes its next
            /// negative ID now, but joins the table only when AddMUSTAHSILLERRow is called.
            /// </summary>
            public MUSTAHSILLERRow NewMUSTAHSILLERRow() { return (MUSTAHSILLERRow)NewRow(); }
            public void AddMUSTAHSILLERRow(MUSTAHSILLERRow row) { Rows.Add(row); }
        }

        public class URUNLERDataTable : TDSDataTable<URUNLERRow>
        {
            public URUNLERDataTable() : base("URUNLER", "NUMARA", typeof(int), "ISIM", typeof(string), "FIYAT", typeof(double),
                                             "DARA", typeof(double), "YUKLE", typeof(bool)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new URUNLERRow(builder); }
        }

        public class AYARLARDataTable : TDSDataTable<AYARLARRow>
        {
            public AYARLARDataTable() : base("AYARLAR", "MENU", typeof(string), "DEGER", typeof(string)) { }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new AYARLARRow(builder); }
            public AYARLARRow NewAYARLARRow() { return (AYARLARRow)NewRow(); }
            public void AddAYARLARRow(AYARLARRow row) { Rows.Add(row); }
        }

        /// <summary>
        /// Each getter casts the stored object, so reading a column that holds DBNull throws
        /// InvalidCastException; check the matching Is...Null method first. ID has no such method
        /// because a primary key column cannot hold null.
        /// </summary>
        public class ALIBIRow : DataRow
        {
            internal ALIBIRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public int PLUNO { get { return (int)this["PLUNO"]; } set { this["PLUNO"] = value; } }
            public DateTime TARIH { get { return (DateTime)this["TARIH"]; } set { this["TARIH"] = value; } }
            public decimal TUTAR { get { return (decimal)this["TUTAR"]; } set { this["TUTAR"] = value; } }
            public decimal AGIRLIK { get { return (decimal)this["AGIRLIK"]; } set { this["AGIRLIK"] = value; } }
            public int FISNO { get { return (int)this["FISNO"]; } set { this["FISNO"] = value; } }
            public bool HATALI { get { return (bool)this["HATALI"]; } set { this["HATALI"] = value; } }
            public bool IsPLUNONull() { return IsNull("PLUNO"); }
            public bool IsTARIHNull() { return IsNull("TARIH"); }
            public bool IsTUTARNull() { return IsNull("TUTAR"); }
            public bool IsAGIRLIKNull() { return IsNull("AGIRLIK"); }
            public bool IsFISNONull() { return IsNull("FISNO"); }
            public bool IsHATALINull() { return IsNull("HATALI"); }
        }

        public class SABITSATIRLARRow : DataRow
        {
            internal SABITSATIRLARRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public string METIN { get { return (string)this["METIN"]; } set { this["METIN"] = value; } }
            public bool KULLAN { get { return (bool)this["KULLAN"]; } set { this["KULLAN"] = value; } }
            public bool KALIN { get { return (bool)this["KALIN"]; } set { this["KALIN"] = value; } }
            public bool IsMETINNull() { return IsNull("METIN"); }
            public bool IsKULLANNull() { return IsNull("KULLAN"); }
            public bool IsKALINNull() { return IsNull("KALIN"); }
        }

        public class MUSTAHSILLERRow : DataRow
        {
            internal MUSTAHSILLERRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public int NO { get { return (int)this["NO"]; } set { this["NO"] = value; } }
            public string ISIM { get { return (string)this["ISIM"]; } set { this["ISIM"] = value; } }
            public bool IsNONull() { return IsNull("NO"); }
            public bool IsISIMNull() { return IsNull("ISIM"); }
        }

        public class URUNLERRow : DataRow
        {
            internal URUNLERRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public int NUMARA { get { return (int)this["NUMARA"]; } set { this["NUMARA"] = value; } }
            public string ISIM { get { return (string)this["ISIM"]; } set { this["ISIM"] = value; } }
            /// <summary>
            /// The cast must match the column type exactly: FIYAT is double, and unboxing it as
            /// decimal or float would throw rather than convert.
            /// </summary>
            public double FIYAT { get { return (double)this["FIYAT"]; } set { this["FIYAT"] = value; } }
            public double DARA { get { return (double)this["DARA"]; } set { this["DARA"] = value; } }
            public bool YUKLE { get { return (bool)this["YUKLE"]; } set { this["YUKLE"] = value; } }
            public bool IsNUMARANull() { return IsNull("NUMARA"); }
            public bool IsISIMNull() { return IsNull("ISIM"); }
            public bool IsFIYATNull() { return IsNull("FIYAT"); }
            public bool IsDARANull() { return IsNull("DARA"); }
            public bool IsYUKLENull() { return IsNull("YUKLE"); }
        }

        public class AYARLARRow : DataRow
        {
            internal AYARLARRow(DataRowBuilder builder) : base(builder) { }
            public int ID { get { return (int)this["ID"]; } set { this["ID"] = value; } }
            public string MENU { get { return (string)this["MENU"]; } set { this["MENU"] = value; } }
            public string DEGER { get { return (string)this["DEGER"]; } set { this["DEGER"] = value; } }
            public bool IsMENUNull() { return IsNull("MENU"); }
            public bool IsDEGERNull() { return IsNull("DEGER"); }
        }
    }
}

namespace SeldeRio.TDSTableAdapters
{
    /// <summary>
    /// Reads and writes one table of TDS with Jet SQL and positional parameters. The connection
    /// starts with the TeraziConnectionString setting of the moment the adapter is made.
    /// </summary>
    public abstract class TDSTableAdapter
    {
        /// <summary>
        /// One adapter holds all four commands: Fill runs SelectCommand, and Update picks the
        /// insert, update or delete command for each row by its RowState.
        /// </summary>
        private readonly OleDbDataAdapter adapter = new OleDbDataAdapter();
        /// <summary>
        /// Update(TDS) looks this name up among the dataset's tables, so it must equal the table
        /// name that TDS gives that table.
        /// </summary>
        private readonly string tableName;

        protected TDSTableAdapter(string TableName, params string[] Columns)
        {
            tableName = TableName;
            // The connection is not opened here; Fill and Update open it for the call and close it
            // again if it was closed before.
            Connection = new OleDbConnection(Properties.Settings.Default.TeraziConnectionString);
            // Bracketed, since Jet reads a bare NO as the Yes/No constant.
            string[] names = Columns.Select(c => "[" + c + "]").ToArray();
            // For URUNLER this gives SELECT ID, [NUMARA], [ISIM], [FIYAT], [DARA], [YUKLE] FROM
            // URUNLER ORDER BY ID.
            adapter.SelectCommand = Command("SELECT ID, " + string.Join(", ", names) + " FROM " + TableName + " ORDER BY ID");
            // ID is left out, so the database numbers the row: for MUSTAHSILLER this is INSERT
            // INTO MUSTAHSILLER ([NO], [ISIM]) VALUES (?, ?).
            adapter.InsertCommand = Command("INSERT INTO " + TableName + " (" + string.Join(", ", names) + ") VALUES ("
                                            + string.Join(", ", names.Select(c => "?")) + ")", Columns);
            // ID is appended after the columns because the WHERE ? comes last: for AYARLAR, UPDATE
            // AYARLAR SET [MENU] = ?, [DEGER] = ? WHERE ID = ?, with parameters MENU, DEGER, ID.
            adapter.UpdateCommand = Command("UPDATE " + TableName + " SET " + string.Join(", ", names.Select(c => c + " = ?"))
                                            + " WHERE ID = ?", Columns.Concat(new[] { "ID" }).ToArray());
            // Only the ID is compared. An update or delete that matches no row makes Update throw
            // DBConcurrencyException.
            adapter.DeleteCommand = Command("DELETE FROM " + TableName + " WHERE ID = ?", "ID");
        }

        internal OleDbConnection Connection { get; private set; }

        /// <summary>
        /// The key is matched by its original value, so a row is found even when its ID was changed.
        /// </summary>
        private OleDbCommand Command(string Text, params string[] SourceColumns)
        {
            OleDbCommand command = new OleDbCommand(Text, Connection);
            foreach (string column in SourceColumns)
            {
                OleDbParameter p = new OleDbParameter();
                // OleDb binds parameters by position, so SourceColumns must come in the order of
                // the ? marks in Text; the name only labels the parameter.
                p.ParameterName = column;
                p.SourceColumn = column;
                p.SourceVersion = column == "ID" ? DataRowVersion.Original : DataRowVersion.Current;
                command.Parameters.Add(p);
            }
            return command;
        }

        /// <summary>
        /// Returns the number of rows added or refreshed. Because ID is the primary key, filling a
        /// table that already has rows refreshes the rows with the same ID instead of adding them
        /// twice.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            return adapter.Fill(dataTable);
        }

        /// <summary>
        /// Each changed row is sent by its RowState; every row that is written gets AcceptChanges,
        /// and the count of rows written is returned.
        /// </summary>
        public int Update(TDS dataSet)
        {
            return adapter.Update(dataSet, tableName);
        }

        public int Update(DataTable dataTable)
        {
            return adapter.Update(dataTable);
        }

        public int Update(params DataRow[] dataRows)
        {
            return adapter.Update(dataRows);
        }
    }

    /// <summary>
    /// These column names must match the TDS table's columns, since each parameter's SourceColumn
    /// is found by name.
    /// </summary>
    public class ALIBITableAdapter : TDSTableAdapter
    {
        public ALIBITableAdapter() : base("ALIBI", "PLUNO", "TARIH", "TUTAR", "AGIRLIK", "FISNO", "HATALI") { }
    }

    public class SABITSATIRLARTableAdapter : TDSTableAdapter
    {
        public SABITSATIRLARTableAdapter() : base("SABITSATIRLAR", "METIN", "KULLAN", "KALIN") { }
    }

    public class MUSTAHSILLERTableAdapter : TDSTableAdapter
    {
        public MUSTAHSILLERTableAdapter() : base("MUSTAHSILLER", "NO", "ISIM") { }
    }

    public class URUNLERTableAdapter : TDSTableAdapter
    {
        public URUNLERTableAdapter() : base("URUNLER", "NUMARA", "ISIM", "FIYAT", "DARA", "YUKLE") { }
    }

    public class AYARLARTableAdapter : TDSTableAdapter
    {
        public AYARLARTableAdapter() : base("AYARLAR", "MENU", "DEGER") { }
    }
}
