/*
 * Loads the customers into an ObservableCollectionEx and keeps the database in step with it. Added
 * items are inserted, removed items are deleted, and an item's EndEdit saves it again, all through
 * the CustomerDataAccessLayer held in the static cDAL. Each GetData replaces cDAL, so handlers on
 * collections made earlier also write through the newest instance. These handlers are not
 * DispatcherObjects, so they run on whichever thread changes the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SeldeRio.Data.DataProvider
{
    public class CustomerDataProvider
    {
        static DataAccessLayer.CustomerDataAccessLayer cDAL;

        public static System.ComponentModel.ICollectionView GetView()
        {
            cDAL = new DataAccessLayer.CustomerDataAccessLayer();
            System.Windows.Data.CollectionViewSource cview = new System.Windows.Data.CollectionViewSource();
            // The collection is a copy of the rows at load time; later database changes are not
            // reflected until GetView runs again. Its changes are stored as GetData's are.
            cview.Source = new CustomerDataProvider().GetData();
            return cview.View;
        }

        /// <summary>
        /// The list the program keeps in GlobalObjects.Customers: edits and additions are written
        /// back through the handlers below.
        /// </summary>
        public Classes.ObservableCollectionEx<Classes.UIObjects.CustomerUIObject> GetData()
        {
            cDAL = new DataAccessLayer.CustomerDataAccessLayer();
            var oc = new Classes.ObservableCollectionEx<Classes.UIObjects.CustomerUIObject>(cDAL.GetData());
            foreach (Classes.UIObjects.CustomerUIObject item in oc)
            {
                item.ItemEndEdit += new Classes.UIObjects.CustomerUIObject.ItemEndEditEventHandler(ItemEndEdit);
            }
            // The handler is subscribed only after the initial items are in place, so loading does
            // not insert them again.
            oc.CollectionChanged += oc_CollectionChanged;
            return oc;
        }
        void oc_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    // New items take UpdateData's insert path and then get the EndEdit handler, so
                    // later edits to them are saved too.
                    foreach (Classes.UIObjects.CustomerUIObject p in e.NewItems)
                    {
                        cDAL.UpdateData(p);
                        p.ItemEndEdit += new Classes.UIObjects.CustomerUIObject.ItemEndEditEventHandler(ItemEndEdit);
                    }
                }
                else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
                    foreach (Classes.UIObjects.CustomerUIObject p in e.OldItems)
                    {
                        cDAL.DeleteData(p);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown rather than rethrown, so the collection keeps a change even
                // when the database write has failed.
                Genel.Messagebox.ShowErrorMessage(ex.Message, "Veri ekleme");
            }
        }

        void ItemEndEdit(System.ComponentModel.IEditableObject sender)
        {
            // The cast throws if the sender is not a CustomerUIObject.
            cDAL.UpdateData((Classes.UIObjects.CustomerUIObject)sender);
        }
    }
}
