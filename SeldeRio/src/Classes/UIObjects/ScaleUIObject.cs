/*
 * Holds one scale's settings (Id, Use, Model, Yazici and DataFilePath) as an object for data
 * binding. Each setter stores the new value and then calls the base class's NotifyPropertyChanged
 * with the property's name. That name string has to match the property name exactly for listeners
 * keyed by name. The setters notify even when the new value equals the old one.
 */
using System;
using Genel;


namespace SeldeRio.Classes.UIObjects
{
    public class ScaleUIObject:ObservableObject
    {
        public ScaleUIObject()
        {
                
        }

        private Int32 id;
        public Int32 Id
        {
            get { return id; }
            set
            {
                id = value;
                NotifyPropertyChanged("Id");
            }
        }

        private bool use;
        public bool Use
        {
            get { return use; }
            set
            {
                use = value;
                NotifyPropertyChanged("Use");
            }
        }

        private TeraziTipleri model;
        public TeraziTipleri Model
        {
            get { return model; }
            set
            {
                model = value;
                NotifyPropertyChanged("Model");
            }
        }

        private YaziciTipleri yazici;
        public YaziciTipleri Yazici
        {
            get { return yazici; }
            set
            {
                yazici = value;
                NotifyPropertyChanged("Yazici");
            }
        }

        private String datapath;
        public String DataFilePath
        {
            get { return datapath; }
            set { datapath = value; NotifyPropertyChanged("DataFilePath"); }
        }
    }
}
