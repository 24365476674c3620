/*
 * Loads the AYARLAR table into a cached typed dataset and wraps each row as a SettingUIObject.
 * UpdateData writes one object back. If the object's Id is not in the cached table, it adds a row,
 * saves it, and reads the new key with SELECT @@IDENTITY on the adapter's connection. Otherwise it
 * copies the object into the matching row and saves that. DeleteTable empties the database table
 * through a separate connection and then refills the cache. All these methods share the cached
 * table, so FindByID can only match rows that a fill has loaded.
 */
using System.Data.OleDb;
using System.Data;
using SeldeRio.Classes.UIObjects;

using SeldeRio.Classes;

namespace SeldeRio.Data.DataAccessLayer
{
    public class SettingDataAccessLayer                     
    {
        private OleDbConnection conn;
        private TDS dataset = new TDS();
        private TDSTableAdapters.AYARLARTableAdapter adapter = new TDSTableAdapters.AYARLARTableAdapter();

        public SettingDataAccessLayer()
        {
            // The connection string is read once, here, so a later change to the setting does not
            // reach conn or the adapter's connection.
            conn = new OleDbConnection(Program.MySettings.TeraziConnectionString);
            adapter.Connection.ConnectionString = Program.MySettings.TeraziConnectionString;
        }

        public ObservableCollectionEx<SettingUIObject> GetData()
        {
            adapter.Fill(dataset.AYARLAR);

            ObservableCollectionEx<SettingUIObject> list = new ObservableCollectionEx<SettingUIObject>();
            foreach (TDS.AYARLARRow row in dataset.AYARLAR.Rows)
            {
                SettingDataObject p = DataObjectFromRow(row);
                list.Add(new SettingUIObject(p));
            }
                        
            return list;
        }

        public bool UpdateData(SettingUIObject p)
        {
            SettingDataObject o = p.GetDataObject();

            // The cache is filled only when it is empty, so rows already loaded are not refreshed
            // before the lookup.
            if (dataset.AYARLAR.Rows.Count == 0)
            {
                adapter.Fill(dataset.AYARLAR);
            }

            TDS.AYARLARRow row = dataset.AYARLAR.FindByID(o.Id);

            if (row == null)
            {
                // The connection is opened before Update and stays open through the identity
                // query, so SELECT @@IDENTITY runs on the same session that did the insert.
                if (adapter.Connection.State != ConnectionState.Open)
                {
                    adapter.Connection.Open();
                }
                
                row = dataset.AYARLAR.NewAYARLARRow();
                row.MENU = o.Menu;
                row.DEGER = o.Deger;
                dataset.AYARLAR.AddAYARLARRow(row);
                adapter.Update(dataset);

                OleDbCommand cmd = new OleDbCommand("SELECT @@IDENTITY", adapter.Connection);
                int key = (int)cmd.ExecuteScalar();
                cmd.Dispose();
                adapter.Connection.Close();

                // The new key is handed back to the caller through p.Id.
                p.Id = key;
            }
            else
            {
                // Copying the object also writes ID back into the row, which is the same value
                // FindByID matched on.
                DataRowFromObject(row, o);
                adapter.Update(dataset);
            }

            return true;
        }

        public bool DeleteData(SettingUIObject p)
        {
            return true;
        }

        public void DeleteTable()
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }

            // No WHERE clause is used, so every row of AYARLAR is removed.
            OleDbCommand cmd = new OleDbCommand("DELETE FROM AYARLAR");

            cmd.CommandType = CommandType.Text;
            cmd.Connection = conn;

            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
            }

            // The new adapter takes the TeraziConnectionString setting of this moment. The cached
            // table is cleared first, so the deleted rows do not stay in it.
            adapter = new TDSTableAdapters.AYARLARTableAdapter();
            dataset.AYARLAR.Clear();
            adapter.Fill(dataset.AYARLAR);
        }

        #region Private Methods
        /// <summary>
        /// When DEGER or MENU is null, the matching field keeps whatever value SettingDataObject
        /// starts with.
        /// </summary>
        private SettingDataObject DataObjectFromRow(TDS.AYARLARRow row)
        {
            SettingDataObject o = new SettingDataObject();
            o.Id = row.ID;

            if (!row.IsDEGERNull())
            {
                o.Deger = row.DEGER;
            }
            if (!row.IsMENUNull())
            {
                o.Menu = row.MENU;
            }

            return o;
        }

        private void DataRowFromObject(TDS.AYARLARRow row, SettingDataObject o)
        {
            row.MENU = o.Menu;
            row.DEGER = o.Deger;
            row.ID = o.Id;
        }
        #endregion
    }
}
