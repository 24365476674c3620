using System.Collections.ObjectModel;
using System.Windows.Data;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Data.DataAccessLayer;
using System.ComponentModel;

namespace SeldeRio.Data.DataProvider
{
    public class ProductDataProvider
    {
        private static ProductsDataAccessLayer pDAL;
        /// <summary>
        /// Each call builds its own collection, so the returned view is not tied to an earlier
        /// GetData list; its edits are stored as GetData's are.
        /// </summary>
        public static ICollectionView GetView()
        {
            pDAL = new ProductsDataAccessLayer();
            ObservableCollection<ProductUIObject> oList = new ProductDataProvider().GetData();
            CollectionViewSource cvs = new CollectionViewSource();
            cvs.Source = oList;       
            return cvs.View;
        }

        /// <summary>
        /// Every product is hooked to ItemEndEdit, so each committed edit is written back to the
        /// database at once.
        /// </summary>
        public ObservableCollection<ProductUIObject> GetData()
        {
            // pDAL is static, so the last GetView or GetData call decides which layer handles
            // every later update.
            pDAL = new ProductsDataAccessLayer();
            ObservableCollection<ProductUIObject> oList = new ObservableCollection<ProductUIObject>(pDAL.GetData());
            foreach (ProductUIObject item in oList)
			{
			    item.ItemEndEdit += new ProductUIObject.ItemEndEditEventHandler(ItemEndEdit);
			}            
            return oList;
        }

        private void ItemEndEdit(IEditableObject sender)
        {
            pDAL.UpdateData((ProductUIObject)sender);
        }
    }
}
