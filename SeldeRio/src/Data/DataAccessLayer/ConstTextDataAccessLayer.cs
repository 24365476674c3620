/*
 * Reads the SABITSATIRLAR table into a dataset this object keeps, wraps each row as a
 * ConstTextUIObject, and writes edited objects back. GetData fills the table and turns each row
 * into a data object through DataObjectFromRow. UpdateData reuses the rows already loaded, fills
 * the table only when it is empty, finds the row by ID, copies the edited fields in through
 * DataRowFromObject and saves through the adapter. Because the dataset lives as long as the
 * instance, an update edits the same rows an earlier GetData loaded.
 */
using System;
using System.Collections.Generic;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Data.DataProvider;
using SeldeRio.Interfaces;

namespace SeldeRio.Data.DataAccessLayer
{
    public class ConstTextDataAccessLayer: DataAccessLayer<ConsTextDataObject,ConstTextUIObject>
    {
        /// <summary>
        /// Kept for the object's lifetime so UpdateData can edit the rows GetData loaded instead of
        /// reading them again.
        /// </summary>
        private readonly TDS dataset = new TDS();
        private readonly TDSTableAdapters.SABITSATIRLARTableAdapter constTextAdapter = new TDSTableAdapters.SABITSATIRLARTableAdapter();

        public ConstTextDataAccessLayer()
        {
            // Set before any Fill or Update, since both open this connection.
            constTextAdapter.Connection.ConnectionString = Program.MySettings.TeraziConnectionString;
        }
        #region Implementation of IDataAccessLayer<ConstTextUIObject>

        public List<ConstTextUIObject> GetData()
        {
            // On a table that already holds rows, Fill refreshes the rows whose primary key
            // matches and adds the rest, so repeated calls do not duplicate rows.
            constTextAdapter.Fill(dataset.SABITSATIRLAR);
            var data = new List<ConstTextUIObject>();
            foreach (TDS.SABITSATIRLARRow row in dataset.SABITSATIRLAR.Rows)
            {
                ConsTextDataObject d =  DataObjectFromRow(row);
                data.Add(new ConstTextUIObject(d));
            }
            return data;
        }

        public bool UpdateData(ConstTextUIObject c)
        {
            var o = c.GetDataObject();
            // Lets an update work even when GetData was never called on this instance.
            if (dataset.SABITSATIRLAR.Rows.Count == 0)
            {
                constTextAdapter.Fill(dataset.SABITSATIRLAR);
            }
            // FindByID searches on the primary key; an unknown ID throws instead of adding a new
            // row.
            TDS.SABITSATIRLARRow row = dataset.SABITSATIRLAR.FindByID(c.Id);
            if (row == null)
            {
                throw new ArgumentOutOfRangeException("Constant Text ID not found");
            }
            DataRowFromObject(row, o);
            // Passing the whole dataset saves every pending change in the table, not only this
            // row.
            constTextAdapter.Update(dataset);
            return true;
        }

        public bool DeleteData(ConstTextUIObject p)
        {
            return true;
        }

        #endregion
        #region Private methods

        private ConsTextDataObject DataObjectFromRow(TDS.SABITSATIRLARRow row)
        {
            var c = new ConsTextDataObject();
            c.Id = row.ID;
            // Null columns are skipped, so the object keeps its defaults: a null Metin and false
            // for Kullan and Kalin.
            if (!row.IsMETINNull())
            {
                c.Metin = row.METIN;
            }
            if (!row.IsKULLANNull())
            {
                c.Kullan  = row.KULLAN;
            }
            if (!row.IsKALINNull())
            {
                c.Kalin = row.KALIN;
            }
            return c;
        }

        private void DataRowFromObject(TDS.SABITSATIRLARRow row, ConsTextDataObject ct)
        {
            // ID is not written, because the row was already found by it.
            row.METIN = ct.Metin;
            row.KULLAN = ct.Kullan;
            row.KALIN = ct.Kalin;
        }
        #endregion
    }
}
