/*
 * Edits the program settings: serial port and language, plus a bound grid of the shared scale
 * settings. It saves them to the user settings store. Port and language choices are refilled on
 * every load, and a save also switches the UI culture of the current thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;
using SeldeRio.Interfaces;

namespace SeldeRio.UserControls
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : UserControl
    {
        public Settings()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Settings_Loaded);

            ChangeUIText();
        }

        void Settings_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The port list is read again on each load, so ports added or removed since then
                // appear.
                string[] ports = SerialPort.GetPortNames();
                cmbSeriPort.Items.Clear();
                foreach (var item in ports)
                    cmbSeriPort.Items.Add(item);

                // Shows the stored port even if it is not in the current list.
                cmbSeriPort.Text = Program.MySettings.ComPort;

                this.grdSettings.ItemsSource = GlobalObjects.Settings;

                // The language choices are the names of the Program.Languages enum, so stored Dil
                // values are compared against these names.
                string[] languages = Enum.GetNames(typeof(Program.Languages));

                cmbDil.Items.Clear();
                foreach (var item in languages)
                {
                    cmbDil.Items.Add(item);
                }

                cmbDil.Text = Program.MySettings.Dil;
            }
            catch (Exception ex)
            {
                Genel.Messagebox.ShowErrorMessage(ex.Message, Properties.Resources.label_Hata);
            }
        }
        public void ChangeUIText()
        {
                this.hDeger.Header = Properties.Resources.label_Deger;
                this.hMenu.Header = Properties.Resources.label_Menu;


                this.txbDil.Text = Properties.Resources.label_Dil;
                
                this.gbProgramAyarlari.Header = Properties.Resources.label_ProgramAyar;
                this.txbSeriPort.Text = Properties.Resources.label_SeriPort;

                this.btnKaydet.Content = Properties.Resources.label_Kaydet;
                this.ScaleSettings.Header = Properties.Resources.label_TeraziAyar;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
           Program.MySettings.ComPort = this.cmbSeriPort.Text;


           Program.MySettings.Dil = this.cmbDil.Text;

           // The port and language are saved before the culture switch, so the choice persists
           // even if later steps throw.
           Program.MySettings.Save();

           // Only the English name maps to "en". Any other stored value falls back to "tr".
           if (Program.MySettings.Dil == Program.Languages.English.ToString())
           {
               // Only the current thread's UI culture changes. Texts already on screen are not
               // refreshed here, so a notice tells the user about the change.
               System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en");
           }

           else
           {
               System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("tr");
           }

           Genel.Messagebox.ShowNotifyMessage(Properties.Resources.label_DegisiklikUyarisi, "Bilgi");
        }
    }
}
