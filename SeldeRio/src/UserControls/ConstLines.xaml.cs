/*
 * Shows the shared fixed text lines in a grid for editing and offers a preview of them. It adapts
 * the grid to the active scale: it hides the bold column for some printers and cuts the list down
 * for one scale model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SeldeRio.Windows;
using SeldeRio.Interfaces;

namespace SeldeRio.UserControls
{
    /// <summary>
    /// Interaction logic for ConstLines.xaml
    /// </summary>
    public partial class ConstLines : UserControl,IMultiLanguage
    {
        List<SeldeRio.Classes.UIObjects.ConstTextUIObject> constTexts = new List<Classes.UIObjects.ConstTextUIObject>();

        public ConstLines()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ConstLines_Loaded);

            // Runs after InitializeComponent, because the header controls it fills do not exist
            // before then.
            ChangeUIText();
        }

        void ConstLines_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no active scale, the grid is left without an ItemsSource and shows nothing.
                if (Program.ActiveScale == null)
                    return;
                // Bold printing is offered only for the EpsonLx300 printer type, so the bold
                // column is hidden for every other printer.
                if (Program.ActiveScale.Yazici != Genel.YaziciTipleri.EpsonLx300)
                    this.hdrKalin.Visibility = Visibility.Hidden;


                if (GlobalObjects.ConstTexts != null)
                {
                    if (Program.ActiveScale.Model == Genel.TeraziTipleri.SutIndikatoru)
                    {
                        // Removes items from the end of the shared collection itself, not from a
                        // copy, so the preview and other views also see at most four lines. For
                        // example, six items lose items six and five.
                        while (GlobalObjects.ConstTexts.Count > 4)
                        {
                            GlobalObjects.ConstTexts.Remove(GlobalObjects.ConstTexts[GlobalObjects.ConstTexts.Count - 1]);
                        }
                    }
                }
                // Binds to the shared collection, so edits in the grid change
                // GlobalObjects.ConstTexts directly.
                this.gdrTexts.ItemsSource = GlobalObjects.ConstTexts;
            }
            catch (Exception ex)
            {
                Genel.Messagebox.ShowErrorMessage(ex.Message, SeldeRio.Properties.Resources.label_Hata);
            }
            
        }
        public void ChangeUIText()
        {
                this.hdrKalin.Header = SeldeRio.Properties.Resources.label_KalinFont;
                this.hdrKullan.Header = SeldeRio.Properties.Resources.label_Kullan;
                this.hdrMetin.Header = SeldeRio.Properties.Resources.label_Metin;
        }

        private void btnOnIzleme_Click(object sender, RoutedEventArgs e)
        {
            // The preview is modal and reads GlobalObjects.ConstTexts when it paints, so it shows
            // the current edits.
            frmOnIzleme frm = new frmOnIzleme();
            frm.ShowDialog();
        }
    }
}
