/*
 * Presents one customer record to a bound list as properties that raise change notifications. The
 * properties read from and write into the one CustomerDataObject held by the object. EndEdit only
 * raises ItemEndEdit, so storing the record is left to whoever subscribes.
 */
using SeldeRio.Data;
using System.ComponentModel;

namespace SeldeRio.Classes.UIObjects
{
    /// <summary>
    /// Wraps a CustomerDataObject for list binding, as ProductUIObject does for products. A new
    /// object gets a fresh CustomerDataObject, whose Id -1 marks it as not yet stored.
    /// </summary>
    public class CustomerUIObject : ObservableObject, IEditableObject
    {
        CustomerDataObject data;

        /// <summary>
        /// The handler gets the object as IEditableObject; cast it back to reach GetDataObject.
        /// </summary>
        public delegate void ItemEndEditEventHandler(IEditableObject sender);
        public event ItemEndEditEventHandler ItemEndEdit;

        public CustomerUIObject() : this(new CustomerDataObject())
        {
        }

        public CustomerUIObject(CustomerDataObject customerData)
        {
            data = customerData;
        }

        #region IEditableObject Members

        public void BeginEdit()
        {
        }

        public void CancelEdit()
        {
        }

        /// <summary>
        /// With no subscriber, EndEdit does nothing.
        /// </summary>
        public void EndEdit()
        {
            if (ItemEndEdit != null)
                ItemEndEdit(this);
        }

        public CustomerDataObject GetDataObject()
        {
            return data;
        }

        #endregion

        public int Id
        {
            get { return data.Id; }
        }

        public int Numara
        {
            get { return data.Numara; }
            set { data.Numara = value; NotifyPropertyChanged("Numara"); }
        }

        public string Isim
        {
            get { return data.Isim; }
            set { data.Isim = value; NotifyPropertyChanged("Isim"); }
        }
    }
}
