/*
 * Reads and writes customer rows of the MUSTAHSILLER table through the typed TDS dataset and its
 * OleDb table adapter, using the connection string from the program settings. Each instance keeps
 * its own dataset. GetData and UpdateData refill it, and DeleteData finds rows only in what an
 * earlier call on this instance loaded.
 */
using System.Collections.Generic;
using System.Data.OleDb;
namespace SeldeRio.Data.DataAccessLayer
{
    public class CustomerDataAccessLayer : SeldeRio.Interfaces.DataAccessLayer<CustomerDataObject, Classes.UIObjects.CustomerUIObject>
    {
        TDS dataset = new TDS();
        TDSTableAdapters.MUSTAHSILLERTableAdapter customersAdapter= new TDSTableAdapters.MUSTAHSILLERTableAdapter();

        public CustomerDataAccessLayer()
        {
            customersAdapter.Connection.ConnectionString = Program.MySettings.TeraziConnectionString;
        }
        public List<Classes.UIObjects.CustomerUIObject> GetData()
        {
            customersAdapter.Fill(dataset.MUSTAHSILLER);
            List<Classes.UIObjects.CustomerUIObject> list = new List<Classes.UIObjects.CustomerUIObject>();
            CustomerDataObject o;
            foreach (TDS.MUSTAHSILLERRow row in dataset.MUSTAHSILLER.Rows)
            {
                o = DataObjectFromRow(row);
                list.Add(new Classes.UIObjects.CustomerUIObject(o));
            }
            return list;
        }

        public bool UpdateData(Classes.UIObjects.CustomerUIObject p)
        {
            CustomerDataObject o = p.GetDataObject();
            customersAdapter.Fill(dataset.MUSTAHSILLER);
            // An Id that is not in the table, such as one of a customer that has not been saved
            // yet, takes the insert path.
            TDS.MUSTAHSILLERRow row = dataset.MUSTAHSILLER.FindByID(o.Id);
            if (row == null)
            {
                row = dataset.MUSTAHSILLER.NewMUSTAHSILLERRow();
                DataRowFromObject(row, o);
                dataset.MUSTAHSILLER.AddMUSTAHSILLERRow(row);
                OleDbConnection connection = customersAdapter.Connection;
                if (connection.State == System.Data.ConnectionState.Closed)
                {
                    connection.Open();
                }
                // The connection is left open after Update so SELECT @@IDENTITY runs on the same
                // session and returns the ID of this insert; it is closed after that.
                customersAdapter.Update(dataset);

                OleDbCommand command = new OleDbCommand("SELECT @@IDENTITY", connection);
                // Replaces the object's Id with the key the database generated for the insert.
                o.Id = (int)command.ExecuteScalar();
                connection.Close();

                // Copies the generated key back into the row, as its stored value, so later
                // FindByID calls and the next Fill match it.
                row.ID = o.Id;
                row.AcceptChanges();
            }
            else
            {
                DataRowFromObject(row, o);
                // Sends only the rows that have changed since the last accepted state.
                customersAdapter.Update(dataset.MUSTAHSILLER);
            }
            return true;
        }

        public bool DeleteData(Classes.UIObjects.CustomerUIObject p)
        {
            TDS.MUSTAHSILLERRow row = dataset.MUSTAHSILLER.FindByID(p.Id);
            // If no row with that Id was loaded, row is null here.
            row.Delete();
            customersAdapter.Update(dataset.MUSTAHSILLER);
            return true;
        }

        CustomerDataObject DataObjectFromRow(TDS.MUSTAHSILLERRow row)
        {
            CustomerDataObject o = new CustomerDataObject();
            o.Id = row.ID;
            // Null columns leave the data object's defaults unchanged.
            if (!row.IsISIMNull()) o.Isim = row.ISIM;
            if (!row.IsNONull()) o.Numara = row.NO;
            return o;
        }
        void DataRowFromObject(TDS.MUSTAHSILLERRow row, CustomerDataObject o)
        {
            row.ID = o.Id;
            row.ISIM = o.Isim;
            row.NO = o.Numara;
        }
    }
}
