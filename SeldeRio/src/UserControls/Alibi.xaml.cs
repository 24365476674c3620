/*
 * Shows a grid of records from AlibiDataProvider once the control has loaded, with column headers
 * taken from the localized resources. The constructor sets the headers and hooks Loaded, and the
 * Loaded handler fills the grid. Loading is skipped while no active scale is set, and a failure in
 * the provider is shown in an error box instead of being thrown.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SeldeRio.Data.DataProvider;
using SeldeRio.Interfaces;
using SeldeRio.Properties;
using Genel;

namespace SeldeRio.UserControls
{
    public partial class Alibi : IMultiLanguage
    {
        

        public Alibi()
        {
            InitializeComponent();
            Loaded += Alibi_Loaded;

            // Runs after InitializeComponent, because the header columns exist only once the
            // markup is loaded.
            ChangeUIText();
        }



        void Alibi_Loaded(object sender, RoutedEventArgs e)
        {
            // With no active scale the grid gets no ItemsSource and stays empty.
            if (Program.ActiveScale == null) return;
            try
            {
                var adp = new AlibiDataProvider();
                dgridArticles.ItemsSource = adp.GetView();
            }
            catch (Exception exception)
            {

                // The error is shown and swallowed, so the control still loads and the grid stays
                // empty.
                Genel.Messagebox.ShowErrorMessage(exception.Message, Properties.Resources.label_Hata);
            }

        }


        public void ChangeUIText()
        {
            hAgirlik.Header = Properties.Resources.label_Agirlik;
            hFisno.Header = Properties.Resources.label_FisNo;
            hTutar.Header = Properties.Resources.label_Tutar;
            hZaman.Header = Properties.Resources.label_Zaman;
        }

        

        private void UserControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

    }
}
