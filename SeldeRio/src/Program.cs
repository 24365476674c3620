/*
 * Holds application-wide state: the settings object, a serial interface created on first use, the
 * active scale with its change event, and the two encodings. SetDefaults picks the first scale
 * whose Use flag is set. It then calls UpdateActiveScaleRelevantParameters, which points the OLE
 * DB connection string at that scale's data file and raises ScaleChanged. InitGlobals clears the
 * global product, setting, customer and constant-text lists and reloads them through their
 * providers and data access layer.
 */
using System;
using System.Linq;
using System.Text;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Properties;
using SeldeRio.Data.DataProvider;
using SeldeRio.Data.DataAccessLayer;
using SeldeRio.Communication;

namespace SeldeRio
{
    class Program
    {
        internal enum Languages
        {
            Turkce,
            English
        }

        private static SerialInterface _serialInterface;

        /// <summary>
        /// Throws before any state is changed when DataFilePath is null or empty, because the
        /// connection string cannot be built without it.
        /// </summary>
        internal static void UpdateActiveScaleRelevantParameters(ScaleUIObject Scale)
        {
            //bağlantı stringi kurmak için datapath gerekli.
            if (string.IsNullOrEmpty(Scale.DataFilePath)) throw new Exception("DataFilePath geçersiz.");

            // For example, a DataFilePath of data.mdb gives "Provider=Microsoft.Jet.OLEDB.4.0;Data
            // Source=data.mdb;Persist Security Info=True;".
            MySettings.TeraziConnectionString = String.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True;",
                                                               Scale.DataFilePath);
            ActiveScale = Scale;            
            // Handlers are called only after ActiveScale is set, so they see the new scale.
            if (ScaleChanged != null) ScaleChanged(Scale, EventArgs.Empty);
        }

        internal static void SetDefaults()
        {
            // The string is emptied first, so it stays empty when there are no scales or when the
            // chosen scale's path is empty.
            MySettings.TeraziConnectionString = "";
            if (GlobalObjects.Scales.Count == 0) return;
            var activescale = from ScaleUIObject u in GlobalObjects.Scales
                              where (u.Use == true) select u;

            if (activescale.FirstOrDefault() != null)
            {
                // An empty path skips the update without error, while a null path passes this test
                // and then throws inside UpdateActiveScaleRelevantParameters.
                if (activescale.First().DataFilePath != "")
                {
                    UpdateActiveScaleRelevantParameters(activescale.First());
                }                
            }
            else
            {
                // Reached only when scales exist but none has Use set to true.
                throw new Exception(Resources.Hata_VarsayilanTeraziYok);
            }
        }

        internal static void InitGlobals()
        {
            // Any exception stops the sequence and is shown in a message box; a list after the
            // failing one keeps its cleared contents.
            try
            {
                if (GlobalObjects.Products != null) GlobalObjects.Products.Clear();
                if (GlobalObjects.Settings != null) GlobalObjects.Settings.Clear();
                if (GlobalObjects.Customers != null) GlobalObjects.Customers.Clear();
                if (GlobalObjects.ConstTexts != null) GlobalObjects.ConstTexts.Clear();

                GlobalObjects.Products = new ProductDataProvider().GetData();
                GlobalObjects.Settings = new SettingDataAccessLayer().GetData();
                GlobalObjects.Customers = new CustomerDataProvider().GetData();
                GlobalObjects.ConstTexts = new ConstTextDataProvider().GetData();
            }
            catch (Exception ex){Genel.Messagebox.ShowErrorMessage(ex.Message,Resources.label_Hata);}            
        }

        internal static Settings MySettings
        {
            get { return Settings.Default; }            
        }

        internal static SerialInterface SerialInterface
        {
            get
            {
                // Built once, on first access, from the ComPort and SerialEncoding values current
                // at that moment; later changes to either are not applied to the existing
                // instance.
                if (_serialInterface == null) _serialInterface = new SerialInterface(MySettings.ComPort, (int)SerialBaudRate.S9600,SerialEncoding);
                return _serialInterface;
            }
        }

        internal static ScaleUIObject ActiveScale { get; set; }
        internal static EventHandler ScaleChanged;
        internal static Encoding SerialEncoding { get; set; }
        internal static Encoding FileEncoding { get; set; }
    }
}
