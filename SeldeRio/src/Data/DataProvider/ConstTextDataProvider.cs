/*
 * Builds the ConstText list from ConstTextDataAccessLayer and wires it so that changes are saved.
 * Each loaded item has its ItemEndEdit routed to UpdateData. Items added to the list are saved at
 * once and hooked the same way, and removed items are passed to DeleteData. Because pDAL is
 * static, each GetData or GetView call replaces the access layer that the handlers of every
 * earlier provider instance use. Errors while saving added or removed items are shown in a message
 * box, but errors raised from ItemEndEdit are not caught here.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using SeldeRio.Data.DataAccessLayer;
using SeldeRio.Classes;
using SeldeRio.Classes.UIObjects;

namespace SeldeRio.Data.DataProvider
{
    /// <summary>
    /// Edits made through GetView's view or GetData's list are stored by the handlers below.
    /// </summary>
    public class ConstTextDataProvider
    {
        static ConstTextDataAccessLayer pDAL;
        public static ICollectionView GetView()
        {
            pDAL = new ConstTextDataAccessLayer();

            ObservableCollection<ConstTextUIObject> oc = new ConstTextDataProvider().GetData();
            // The view is built over the hooked collection, so edits made through the view reach
            // the same handlers.
            return new CollectionViewSource { Source = oc }.View;
        }

        /// <summary>
        /// The list the program keeps in GlobalObjects.ConstTexts: each committed edit is written
        /// back through the handlers below.
        /// </summary>
        public ObservableCollectionEx<ConstTextUIObject> GetData()
        {
            pDAL = new ConstTextDataAccessLayer();
            var oc = new ObservableCollectionEx<ConstTextUIObject>(pDAL.GetData());
            foreach (ConstTextUIObject item in oc)
            {
                // Only items present at load time are hooked here; items added later are hooked in
                // oc_CollectionChanged.
                item.ItemEndEdit += new ConstTextUIObject.ItemEndEditEventHandler(ItemEndEdit);
            }
            oc.CollectionChanged += oc_CollectionChanged;
            return oc;
        }

        private void ItemEndEdit(IEditableObject sender)
        {
            pDAL.UpdateData((ConstTextUIObject)sender);
        }
        private void oc_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (ConstTextUIObject p in e.NewItems)
                        {
                            // A new item is written at once, before it is hooked, so its later
                            // edits are stored through ItemEndEdit.
                            pDAL.UpdateData(p);
                            p.ItemEndEdit += new ConstTextUIObject.ItemEndEditEventHandler(ItemEndEdit);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (ConstTextUIObject p in e.OldItems)
                        {
                            pDAL.DeleteData(p);
                        }
                        break;
                    // Replace, Move and Reset are ignored, so a replacing item is neither saved
                    // nor hooked.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Genel.Messagebox.ShowErrorMessage(ex.Message, "Veri ekleme");
            }
        }
    }
}
