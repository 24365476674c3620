/*
 * Hosts the main navigation page, which is set up when it loads. The load sets the UI culture,
 * subscribes to Program.ScaleChanged, loads the scale list from the "Scales" XML resource into
 * GlobalObjects.Scales and sets the encodings and defaults. It then requires a connection string
 * before calling Program.InitGlobals, and any failure on the way is shown in a message box. Each
 * navigation link swaps the single child of the Content panel for a new user control under a wait
 * cursor. Upload and download open dialogs only when Program.ActiveScale is set, and ScaleChanged
 * shows or hides the customer and product panels by the sender's model.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Threading;
using System.Globalization;
using System.Data.SqlClient;
using System.Data;

using SeldeRio.Data.DataAccessLayer;
using SeldeRio.Classes;
using SeldeRio.Classes.UIObjects;
using SeldeRio.UserControls;
using SeldeRio.Windows;
using SeldeRio.Data;
using SeldeRio.Interfaces;
using System.Xml.XPath;
using Microsoft.Win32;
using System.ServiceProcess;
using System.ServiceModel;

using SeldeRio.Properties;
using Genel;

namespace SeldeRio
{
    /// <summary>
    /// Interaction logic for Main.xaml
    /// </summary>
    public partial class Main : Page, IMultiLanguage
    {
        /// <summary>
        /// Holds the exact delegate that was added to Program.ScaleChanged, so Page_Unloaded can
        /// remove that same instance again.
        /// </summary>
        private EventHandler scalechangedhandler;

        public Main()
        {
            InitializeComponent();
            // Setup runs in Main_Loaded rather than here, so its failures land in that method's
            // catch and are reported in a message box.
            this.Loaded += new RoutedEventHandler(Main_Loaded);
           
        }

        void Main_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only English switches the UI culture; any other Dil value leaves the current
                // one. This runs before ChangeUIText so the resource strings are looked up in that
                // culture.
                if (Program.MySettings.Dil == Program.Languages.English.ToString())
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
                }
                scalechangedhandler = new EventHandler(ScaleChanged);
                Program.ScaleChanged += scalechangedhandler;
              
                XmlDataProvider xml = (XmlDataProvider)FindResource("Scales");
                // Serial and file I/O both get the same code page, taken from Encodings.IBM857.
                Program.SerialEncoding = System.Text.Encoding.GetEncoding(Encodings.IBM857);
                Program.FileEncoding = System.Text.Encoding.GetEncoding(Encodings.IBM857);

                ScalesDataAccessLayer dal = new ScalesDataAccessLayer(xml);
                GlobalObjects.Scales = dal.GetData();
                Program.SetDefaults();
                ChangeUIText();
                // The scales, defaults and texts are already in place when this check fails; it
                // only stops Program.InitGlobals from running.
                if (string.IsNullOrEmpty(Program.MySettings.TeraziConnectionString))
                {
                    throw new Exception(Properties.Resources.Hata_BalantiMetniBos);
                }     
                Program.InitGlobals();
            }
            catch (Exception ex)
            {
                // Any exception ends setup at that point, including the empty connection string
                // error thrown above.
                Messagebox.ShowErrorMessage(ex.Message, Properties.Resources.label_Hata);
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes the handler stored in Main_Loaded; a newly built delegate would not match
            // the subscribed one.
            Program.ScaleChanged -= scalechangedhandler;
        }

        #region IMultiLanguage Members

        public void ChangeUIText()
        {
            lnkAyarlar.Content = Properties.Resources.label_Ayarlar;
            lnkDownload.Content = Properties.Resources.label_Indir;
            lnkHakkinda.Content = Properties.Resources.label_Hakkinda;

            lnkMustahsiller.Content = Properties.Resources.label_Muhtahsiller;
            lnkSabitSatirlar.Content = Properties.Resources.label_SabitSatirlar;

            lnkTeraziler.Content = Properties.Resources.label_Teraziler;
            lnkUpload.Content = Properties.Resources.label_Yukle;
            lnkUrunler.Content = Properties.Resources.label_Urunler;

            lblGorevler.Content = Properties.Resources.label_Tasks;
            lblYedekleme.Content = Properties.Resources.label_Yedekleme;
        }

        #endregion

        /// <summary>
        /// Both panels are made visible first so the hiding from an earlier model does not carry
        /// over. For example, switching from NT to SutIndikatoru shows customers again and hides
        /// only products. Meb and Ege hide customers, and NT and NTTaseron hide both. Any other
        /// model shows both. The sender is cast to ScaleUIObject, so any other sender throws
        /// InvalidCastException.
        /// </summary>
        private void ScaleChanged(object sender, EventArgs e)
        {
            stckCustomers.Visibility = Visibility.Visible;
            stckProducts.Visibility = Visibility.Visible;

            if (((ScaleUIObject)sender).Model == TeraziTipleri.SutIndikatoru)
            {
                stckProducts.Visibility = Visibility.Hidden;
            }
            else if (((ScaleUIObject)sender).Model == TeraziTipleri.Meb || ((ScaleUIObject)sender).Model == TeraziTipleri.Ege)
            {
                stckCustomers.Visibility = Visibility.Hidden;
            }
            else if (((ScaleUIObject)sender).Model == TeraziTipleri.NT || ((ScaleUIObject)sender).Model == TeraziTipleri.NTTaseron)
            {
                stckCustomers.Visibility = Visibility.Hidden;
                stckProducts.Visibility = Visibility.Hidden;
            }
        }

        private void lnkUrunler_Click(object sender, RoutedEventArgs e)
        {
            // The previous override cursor is saved so the one in use before the click comes back
            // once the view is built.
            Cursor oldcursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            // Content holds only the current view, so it is cleared before the new control is
            // added.
            Content.Children.Clear();
            Content.Children.Add(new Products());
            Mouse.OverrideCursor = oldcursor;
        }

        private void lnkSabitSatirlar_Click(object sender, RoutedEventArgs e)
        {
            Cursor oldcursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            Content.Children.Clear();
            Content.Children.Add(new ConstLines());
            Mouse.OverrideCursor = oldcursor;
        }

        private void lnkTeraziler_Click(object sender, RoutedEventArgs e)
        {
            Cursor oldcursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            Content.Children.Clear();
            Content.Children.Add(new Scales());
            Mouse.OverrideCursor = oldcursor;
        }

        private void lnkUpload_Click(object sender, RoutedEventArgs e)
        {
            // Upload needs an active scale; without one an error is shown and no dialog opens.
            if (Program.ActiveScale == null)
            {
                Messagebox.ShowErrorMessage(Properties.Resources.Hata_VarsayilanTeraziYok, Properties.Resources.label_Hata);
                return;
            }

            wndChooseUpload w = new wndChooseUpload();
            // ShowDialog blocks until the upload dialog is closed.
            w.ShowDialog();
        }

        private void lnkAyarlar_Click(object sender, RoutedEventArgs e)
        {
            Cursor oldcursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            Content.Children.Clear();
            // Fully qualified to use the Settings user control in SeldeRio.UserControls.
            Content.Children.Add(new UserControls.Settings());
            Mouse.OverrideCursor = oldcursor;
        }

        private void lnkalibi_Click(object sender, RoutedEventArgs e)
        {
            Cursor oldcursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            Content.Children.Clear();
            Content.Children.Add(new Alibi());
            Mouse.OverrideCursor = oldcursor;
        }

        private void lnkDownload_Click(object sender, RoutedEventArgs e)
        {
            // Follows the same active-scale rule as upload.
            if (Program.ActiveScale == null)
            {
                Messagebox.ShowErrorMessage(Properties.Resources.Hata_VarsayilanTeraziYok, Properties.Resources.label_Hata);
                return;
            }

            wndChooseDownload w = new wndChooseDownload();
            w.ShowDialog();
        }

        private void lnkHakkinda_Click(object sender, RoutedEventArgs e)
        {
            // The about window is modal and does not touch the Content panel.
            frmHakkinda f = new frmHakkinda();
            f.ShowDialog();
        }

        private void lnkMustahsiller_Click(object sender, RoutedEventArgs e)
        {
            Cursor oldcursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            Content.Children.Clear();
            // Follows the same cursor and view-swap pattern as the other navigation links.
            Content.Children.Add(new Customers());
            Mouse.OverrideCursor = oldcursor;
        }
    }


}
