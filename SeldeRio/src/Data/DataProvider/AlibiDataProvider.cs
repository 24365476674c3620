/*
 * Copies each record from AlibiDataAccessLayer into a new in-memory ALIBI table, then hands back
 * the table's default view, or a WPF collection view over it. Every call reads the records again
 * and builds a new table.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Data;
using SeldeRio.Data.DataAccessLayer;

namespace SeldeRio.Data.DataProvider
{
    /// <summary>
    /// Gives the Alibi screen the stored records under the column names its grid binds.
    /// </summary>
    public class AlibiDataProvider
    {
        public DataView GetData()
        {
            DataTable table = new DataTable("ALIBI");
            table.Columns.Add("FISNO", typeof(int));
            table.Columns.Add("PLU", typeof(long));
            table.Columns.Add("ZAMAN", typeof(DateTime));
            table.Columns.Add("TUTAR", typeof(double));
            table.Columns.Add("AGIRLIK", typeof(double));
            foreach (AlibiDataObject a in new AlibiDataAccessLayer().GetData())
            {
                // Values are added by position, so their order must match the order the columns
                // were added in.
                table.Rows.Add(a.FisNo, a.PluNo, a.Zaman, a.Tutar, a.Agirlik);
            }
            return table.DefaultView;
        }

        public ICollectionView GetView()
        {
            return new CollectionViewSource { Source = GetData() }.View;
        }
    }
}
