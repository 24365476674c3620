using System;
using System.ComponentModel;

namespace SeldeRio.Classes
{
    /// <summary>
    /// Sınıf özellikleri INotifyPropertyChanged ile kullanılacaksa sınıfın bu ObservableObject sınıfından türetilmesi gerekiyor
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when there are no subscribers. Info must equal the property name, or
        /// bindings will not refresh.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        
    }
}
