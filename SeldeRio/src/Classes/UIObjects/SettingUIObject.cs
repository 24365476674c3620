/*
 * Wraps a SettingDataObject for data binding: Id, Menu and Deger read and write the wrapped
 * object's fields directly and raise PropertyChanged with the property's name after each set.
 */
using SeldeRio.Data;
namespace SeldeRio.Classes.UIObjects
{
    public class SettingUIObject : ObservableObject
    {
        SettingDataObject data;
        public SettingUIObject(SettingDataObject Data)
        {
            data = Data;
        }

        /// <summary>
        /// Returns the wrapped instance itself, so changes made through the setters show in it.
        /// </summary>
        public SettingDataObject GetDataObject()
        {
            return data;
        }

        #region Property

        public int Id { get { return data.Id; } set { data.Id = value; NotifyPropertyChanged("Id"); } }

        public string Menu { get { return data.Menu; } set { data.Menu = value; NotifyPropertyChanged("Menu"); } }

        public string Deger { get { return data.Deger; } set { data.Deger = value; NotifyPropertyChanged("Deger"); } }

        #endregion
    }
}
