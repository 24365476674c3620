/*
 * Runs a dialog that creates a new scale entry. The user picks a scale type, a printer type and a
 * folder. On OK, the bytes from TellaRel.DosyaAl("Terazi") are written to Terazi.mdb in that
 * folder. The new scale is then stored through ScalesDataAccessLayer over the "Scales" XML
 * resource and exposed through AddedScale, and GlobalObjects.Scales is refilled. Cancel clears
 * AddedScale.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Collections.ObjectModel;

using SeldeRio.Data.DataAccessLayer;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Properties;
using Genel;

namespace SeldeRio.Windows
{
    /// <summary>
    /// Interaction logic for wndNewScale.xaml
    /// </summary>
    public partial class wndNewScale : Window
    {
        public wndNewScale()
        {
            InitializeComponent();
            xdata = (XmlDataProvider)FindResource("Scales");
            sDal = new ScalesDataAccessLayer(xdata);
            // The items are enum names, so btnTamam_Click can map the combo text back with
            // Enum.Parse. Index 0 preselects the first value.
            cmbTeraziTipi.ItemsSource = Enum.GetNames(typeof(TeraziTipleri));
            cmbTeraziTipi.SelectedIndex = 0;

            cmbYazicitipi.ItemsSource = Enum.GetNames(typeof(YaziciTipleri));
            cmbYazicitipi.SelectedIndex = 0;
            ChangeUIText();
        }

        XmlDataProvider xdata;
        ScalesDataAccessLayer sDal;
        /// <summary>
        /// Holds the new scale after a successful OK and is null after Cancel; callers read it once
        /// the dialog has closed.
        /// </summary>
        internal ScaleUIObject AddedScale { get; set; }

        #region IMultiLanguage Members

        public void ChangeUIText()
        {
            lblDatabase.Content = Properties.Resources.label_Veritabanı;
            lblTeraziTipi.Content =Properties.Resources.label_TeraziTipi;
            lblYaziciTipi.Content = Properties.Resources.label_YaziciTipi;
            btnIptal.Content = Properties.Resources.label_Iptal;
            btnTamam.Content = Properties.Resources.label_Tamam;
            this.Title = Properties.Resources.label_YeniTerazi;
        }

        #endregion

        private void btnTamam_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returns silently, with no message, when no type is chosen or no folder was
                // entered.
                if (cmbTeraziTipi.SelectedItem == null || txtVeritabani.Text == "")
                    return;

                // The file name is appended to the folder text, so a folder D:\Olcum gives
                // D:\Olcum\Terazi.mdb.
                FileInfo fi = new FileInfo(txtVeritabani.Text + "\\Terazi.mdb");
                // An existing file is never overwritten; the dialog stays open so another folder
                // can be chosen.
                if (fi.Exists)
                {
                    Messagebox.ShowErrorMessage(txtVeritabani.Text + "\\Terazi.mdb " + Properties.Resources.Hata_DosyaZatenMevcut + "\r\n" + Properties.Resources.Hata_BaskaYolSec, Properties.Resources.label_Hata);
                    return;
                }

                byte[] bytes = TellaRel.DosyaAl("Terazi");
                FileStream fs;
                BinaryWriter bw;
                // CreateNew throws if the file exists by now; the outer catch reports that.
                fs = new FileStream(txtVeritabani.Text + "\\Terazi.mdb", FileMode.CreateNew);
                try
                {
                    bw = new BinaryWriter(fs);
                    bw.Write(bytes);
                    bw.Flush();
                }
                finally
                {
                    // The writer is flushed first, and disposing the stream closes the file, also
                    // when the write fails.
                    fs.Dispose();
                }

                ScaleUIObject newScale = new ScaleUIObject();
                newScale.DataFilePath = txtVeritabani.Text + "\\Terazi.mdb";
                // The combo Text is the selected enum name, so parsing restores the enum value.
                newScale.Model = (TeraziTipleri)Enum.Parse(typeof(TeraziTipleri), cmbTeraziTipi.Text);
                newScale.Yazici = (YaziciTipleri)Enum.Parse(typeof(YaziciTipleri), cmbYazicitipi.Text);
                // A new scale starts with Use set to false.
                newScale.Use = false;
                sDal.UpdateData(newScale);
                AddedScale = newScale;
                // The shared collection is cleared and refilled rather than replaced, so anything
                // holding that instance sees the new list.
                GlobalObjects.Scales.Clear();
                ObservableCollection<ScaleUIObject> collection=sDal.GetData();
                foreach (ScaleUIObject obj in collection)
                    GlobalObjects.Scales.Add(obj);
                // The window closes only on success; after an exception it stays open.
                this.Close();
            }
            catch (Exception ex)
            {
                Messagebox.ShowErrorMessage(ex.Message, Properties.Resources.label_Hata);
            }
        }

        private void btnVeritabaniAc_Click(object sender, RoutedEventArgs e)
        {
           FolderBrowserDialog fbd=new FolderBrowserDialog();
            fbd.Description=Properties.Resources.label_DizinSec;
           // Without the new-folder button, only existing folders can be picked.
           fbd.ShowNewFolderButton=false;
           System.Windows.Forms.DialogResult res=fbd.ShowDialog();
            // Cancelling the folder dialog keeps the previous path text.
            if (res != System.Windows.Forms.DialogResult.OK)
                return;

            txtVeritabani.Text = fbd.SelectedPath;
        }

        private void btnIptal_Click(object sender, RoutedEventArgs e)
        {
            // Null tells the caller that no scale was added.
            AddedScale=null;
                this.Close();
        }
    }
}
