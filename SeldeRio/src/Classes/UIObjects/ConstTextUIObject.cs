/*
 * Wraps a ConsTextDataObject for binding. Each property reads from and writes to the wrapped
 * object and then raises a change notification. BeginEdit and CancelEdit do nothing, so a
 * cancelled edit is not rolled back. EndEdit only raises ItemEndEdit, which lets the owner of the
 * item decide whether to save it.
 */
namespace SeldeRio.Classes.UIObjects
{
    public class ConstTextUIObject : Classes.ObservableObject,System.ComponentModel.IEditableObject
    {
        /// <summary>
        /// GetDataObject returns this same instance rather than a copy, so changes made through the
        /// properties appear in it straight away.
        /// </summary>
        private SeldeRio.Data.ConsTextDataObject data;
        public SeldeRio.Data.ConsTextDataObject GetDataObject()
        {
            return data;
        }
        public ConstTextUIObject(SeldeRio.Data.ConsTextDataObject Data)
        {
            data = Data;
        }

        public event ItemEndEditEventHandler ItemEndEdit;
        public delegate void ItemEndEditEventHandler(System.ComponentModel.IEditableObject sender);
        
        public void BeginEdit()
        {
        }

        public void CancelEdit()
        {
        }

        /// <summary>
        /// Does nothing when there is no subscriber; otherwise it passes this object as the sender.
        /// </summary>
        public void EndEdit()
        {
            if (ItemEndEdit != null)
            {
                ItemEndEdit(this);
            }
        }

        #region Properties
        public int Id
        {
            get { return data.Id; }
            // Raises the notification even when the new value equals the old one.
            set
            {
                data.Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        public string Metin
        {
            get { return data.Metin; }
            set
            {
                data.Metin=value;
                NotifyPropertyChanged("Metin");
            }
        }

        public bool Kalin
        {
            get { return data.Kalin; }
            set
            {
                data.Kalin = value;
                NotifyPropertyChanged("Kalin");
            }
        }

        public bool Kullan
        {
            get { return data.Kullan; }
            set
            {
                data.Kullan = value;
                NotifyPropertyChanged("Kullan");
            }
        }
        #endregion
    }
}
