/*
 * Wraps a ProductDataObject so that UI bindings can read and write its fields. Each property
 * setter writes straight into the wrapped object and then raises a change notification named after
 * the property. Of the IEditableObject methods, only EndEdit does any work: it raises ItemEndEdit
 * with this object, so a listener can store the finished edit.
 */
using SeldeRio.Data;
using System.ComponentModel;

namespace SeldeRio.Classes.UIObjects
{
    public class ProductUIObject: ObservableObject, IEditableObject
    {
        ProductDataObject data;

        public delegate void ItemEndEditEventHandler(IEditableObject sender);
        public event ItemEndEditEventHandler ItemEndEdit;

        /// <summary>
        /// With this constructor, data stays null, and every property getter and setter
        /// dereferences it.
        /// </summary>
        public ProductUIObject()
        {
        }

        public ProductUIObject(ProductDataObject productData)
        {
            data = productData;
        }

        #region IEditableObject Members

        public void BeginEdit()
        {
        }

        public void CancelEdit()
        {
        }

        public void EndEdit()
        {
            // When nothing is subscribed, ending an edit has no effect.
            if (ItemEndEdit != null)
                ItemEndEdit(this);
        }

        /// <summary>
        /// Returns the same instance that the property setters write into, so the caller sees every
        /// change made through this wrapper.
        /// </summary>
        public ProductDataObject GetDataObject()
        {
            return data;
        }

        #endregion

        public int Numara
        {
            get { return data.Numara; }
            set { data.Numara = value; NotifyPropertyChanged("Numara");  }
        }

        public string Isim
        {
            get { return data.Isim; }
            set { data.Isim = value; NotifyPropertyChanged("Isim");  }
        }

        public double Fiyat
        {
            get { return data.Fiyat; }
            set { data.Fiyat = value; NotifyPropertyChanged("Fiyat"); }
        }

        public double Dara
        {
            get { return data.Dara; }
            set { data.Dara = value; NotifyPropertyChanged("Dara"); }
        }

        public bool Yukle
        {
            get { return data.Yukle; }
            set { data.Yukle = value; NotifyPropertyChanged("Yukle"); }
        }
    }
}
