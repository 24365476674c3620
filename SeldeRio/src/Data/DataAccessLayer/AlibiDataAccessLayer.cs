/*
 * Reads, clears and inserts rows of the ALIBI table in the OLE DB database named by
 * Program.MySettings.TeraziConnectionString, which is read once when the object is constructed.
 * GetData fills the typed TDS dataset through the generated table adapter and maps each row to an
 * AlibiDataObject. DeleteTable and AddDataDirectly run SQL text on a separate connection that is
 * opened only if it is not already open. Because the string is copied at construction, an instance
 * keeps using the scale database that was active when it was made.
 */
using System;
using System.Collections.Generic;
using SeldeRio.Classes.UIObjects;


namespace SeldeRio.Data.DataAccessLayer
{
    /// <summary>
    /// Access açarak ALIBI tablosundaki işlemleri yapar
    /// </summary>
    public class AlibiDataAccessLayer
    {
        /// <summary>
        /// Used only by DeleteTable and AddDataDirectly; GetData goes through the adapter's own
        /// connection instead.
        /// </summary>
        System.Data.OleDb.OleDbConnection conn;
        TDS dataset = new TDS();
        TDSTableAdapters.ALIBITableAdapter adapter = new TDSTableAdapters.ALIBITableAdapter();
        
        public AlibiDataAccessLayer()
        {
            // Both the raw connection and the adapter get the same string, so the SQL path and the
            // dataset path reach the same database file.
            conn = new System.Data.OleDb.OleDbConnection(Program.MySettings.TeraziConnectionString);
            adapter.Connection.ConnectionString = Program.MySettings.TeraziConnectionString;
        }

        public List<AlibiDataObject> GetData()
        {                           
            // Loads the whole table into the dataset field, then converts it row by row, so the
            // list order follows the order of the filled rows.
            adapter.Fill(dataset.ALIBI);
            List<AlibiDataObject> list = new List<AlibiDataObject>();
            AlibiDataObject o;
            foreach (TDS.ALIBIRow row in dataset.ALIBI.Rows)
            {
                o = DataObjectFromRow(row);
                list.Add(o);
            }
            return list;
        }        

        public void DeleteTable()
        {
            // The open state is checked first, so later calls on the same instance reuse the
            // connection.
            if (conn.State != System.Data.ConnectionState.Open) conn.Open();
            // Has no WHERE clause, so every row of the table is removed.
            string strDelete = "DELETE FROM ALIBI";
            System.Data.OleDb.OleDbCommand Command = new System.Data.OleDb.OleDbCommand(strDelete);
            Command.CommandType = System.Data.CommandType.Text;
            Command.Connection = conn;
            Command.ExecuteNonQuery(); 
        }

        public void AddDataDirectly(AlibiDataObject a)
        {
            try
            {
                if (conn.State != System.Data.ConnectionState.Open) conn.Open();
                // OleDb binds parameters by position rather than by name, so the six Add calls
                // below must stay in the same order as the columns in the VALUES list.
                System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand("INSERT INTO ALIBI (PLUNO,TARIH,TUTAR,AGIRLIK,FISNO,HATALI)" 
                                                                                 +" VALUES (@PluNo,@Tarih,@Tutar,@Agirlik,@FisNo,@Hatali)");
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = conn;
                System.Data.OleDb.OleDbParameter p = new System.Data.OleDb.OleDbParameter();
                p.DbType = System.Data.DbType.Double;
                p.ParameterName = "PluNo";
                p.Value = a.PluNo;
                cmd.Parameters.Add(p);
                p = new System.Data.OleDb.OleDbParameter();
                p.ParameterName = "Tarih";
                p.DbType = System.Data.DbType.DateTime;
                p.Value = a.Zaman;
                cmd.Parameters.Add(p);
                p = new System.Data.OleDb.OleDbParameter();
                p.ParameterName = "Tutar";
                p.DbType = System.Data.DbType.Decimal;
                p.Value = a.Tutar;
                cmd.Parameters.Add(p);
                p = new System.Data.OleDb.OleDbParameter();
                p.ParameterName = "Agirlik";
                p.DbType = System.Data.DbType.Decimal;
                p.Value = a.Agirlik;
                cmd.Parameters.Add(p);
                p = new System.Data.OleDb.OleDbParameter();
                p.ParameterName = "FisNo";
                p.DbType = System.Data.DbType.Int64;
                p.Value = a.FisNo;
                cmd.Parameters.Add(p);
                p = new System.Data.OleDb.OleDbParameter();
                p.ParameterName = "Hatali";
                p.DbType = System.Data.DbType.Boolean;
                p.Value = a.Hatali;
                cmd.Parameters.Add(p);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                // The message is prefixed with the class and method name, and the original
                // exception is kept as the inner exception.
                throw new Exception("AlibidataAccessLayer:AddDataDirectly\r\n" + ex.Message,ex);
            }            
        }        

        /// <summary>
        /// Each nullable column is copied only when it is not DB null; otherwise the field keeps
        /// the AlibiDataObject default. The decimal AGIRLIK and TUTAR columns become doubles.
        /// </summary>
        private AlibiDataObject DataObjectFromRow(TDS.ALIBIRow row)
        {
            AlibiDataObject o = new AlibiDataObject();
            o.Id = row.ID;
            if (!row.IsAGIRLIKNull()) o.Agirlik = (double)row.AGIRLIK;
            if (!row.IsFISNONull()) o.FisNo = row.FISNO;
            if (!row.IsPLUNONull()) o.PluNo = row.PLUNO;
            if (!row.IsTARIHNull()) o.Zaman = row.TARIH;
            if (!row.IsTUTARNull()) o.Tutar = (double)row.TUTAR;
            if (!row.IsHATALINull()) o.Hatali = row.HATALI;

            return o;
        }

        /// <summary>
        /// This is the reverse of DataObjectFromRow: Agirlik and Tutar become decimal, and Id and
        /// PluNo are cast to int.
        /// </summary>
        private void DataRowFromObject(TDS.ALIBIRow row, AlibiDataObject o)
        {
            row.AGIRLIK  = (decimal)o.Agirlik;
            row.FISNO = o.FisNo;
            row.ID = (int)o.Id;
            row.PLUNO = (int)o.PluNo;
            row.TARIH = o.Zaman;
            row.TUTAR = (decimal)o.Tutar;
            row.HATALI = o.Hatali;
        }
    }
}
