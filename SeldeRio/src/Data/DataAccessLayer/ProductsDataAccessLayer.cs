/*
 * Reads the URUNLER table into a dataset this object keeps, wraps each row as a ProductUIObject,
 * and writes edited products back. GetData fills the table and turns each row into a
 * ProductDataObject through DataObjectFromRow. UpdateData uses the rows already loaded, fills the
 * table only when it is empty, finds the row by the product's ID, copies all fields in through
 * DataRowFromObject and saves that one row. Because the dataset lives as long as the instance,
 * GetData and UpdateData work on the same rows.
 */
using System;
using System.Collections.Generic;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Interfaces;

namespace SeldeRio.Data.DataAccessLayer
{
    public class ProductsDataAccessLayer: DataAccessLayer<ProductDataObject,ProductUIObject>
    {
        /// <summary>
        /// Kept for the object's lifetime so UpdateData can find the rows GetData loaded without
        /// reading them again.
        /// </summary>
        private readonly TDS dataset = new TDS();
        private readonly TDSTableAdapters.URUNLERTableAdapter productsAdapter = new TDSTableAdapters.URUNLERTableAdapter();

        public ProductsDataAccessLayer()
        {
            // Set before any Fill or Update, since both open this connection.
            productsAdapter.Connection.ConnectionString = Program.MySettings.TeraziConnectionString;
        }

        #region IDataAccessLayer<ProductUIObject> Members

        public List<ProductUIObject> GetData()
        {
            // When rows are already present, Fill refreshes rows that share a primary key and adds
            // the others, so calling GetData twice does not duplicate products.
            productsAdapter.Fill(dataset.URUNLER);
            var data = new List<ProductUIObject>();
            foreach (TDS.URUNLERRow row in dataset.URUNLER.Rows)
            {
                ProductDataObject d =  DataObjectFromRow(row);
                data.Add(new ProductUIObject(d));
            }
            return data;
        }

        public bool UpdateData(ProductUIObject p)
        {
            var o = p.GetDataObject();
            // Lets an update work even when GetData was never called on this instance.
            if (dataset.URUNLER.Rows.Count == 0)
            {
                productsAdapter.Fill(dataset.URUNLER);
            }
            // The key comes from the data object; an ID not in the table throws instead of
            // inserting a product.
            TDS.URUNLERRow row = dataset.URUNLER.FindByID(o.ID);
            if (row == null)
            {
                throw new ArgumentOutOfRangeException("Product ID not found");
            }
            DataRowFromObject(row, o);
            // Only this row goes to the database; other changed rows in the cached table are not
            // saved by this call.
            productsAdapter.Update(row);
            return true;
        }

        public bool DeleteData(ProductUIObject p)
        {
            return true;
        }
        #endregion

        #region private methods

        private ProductDataObject DataObjectFromRow(TDS.URUNLERRow row)
        {
            var p = new ProductDataObject();
            p.ID = row.ID;
            // Null columns are skipped, so the object keeps its defaults: a null Isim, 0 for Dara,
            // Fiyat and Numara, and false for Yukle.
            if(!row.IsISIMNull())
            {
                p.Isim = row.ISIM;
            }
            if (!row.IsDARANull())
            {
                p.Dara = row.DARA;
            }
            if (!row.IsFIYATNull())
            {
                p.Fiyat = row.FIYAT;
            }
            if (!row.IsNUMARANull())
            {
                p.Numara = row.NUMARA;
            }
            if (!row.IsYUKLENull())
            {
                p.Yukle = row.YUKLE;
            }
            return p;
        }


        private void DataRowFromObject(TDS.URUNLERRow row, ProductDataObject o)
        {
            row.DARA = o.Dara;
            row.FIYAT = o.Fiyat;
            // ID is written back as well; it is the same value used to find the row, so the key
            // does not change.
            row.ID = o.ID;
            row.ISIM = o.Isim;
            row.NUMARA = o.Numara;
            row.YUKLE = o.Yukle;
        }
        #endregion

    }
}
