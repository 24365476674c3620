/*
 * Manages the list of scales. The user can pick the active one, add one, delete one, or set a
 * scale's data file. Each change is saved through ScalesDataAccessLayer, which wraps the "Scales"
 * XmlDataProvider resource. Program's defaults and globals are then refreshed. The list binds to
 * GlobalObjects.Scales, whose items' Use flags mark the active scale.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using SeldeRio.Data;
using Microsoft.Win32;
using SeldeRio.Data.DataAccessLayer;
using SeldeRio.Windows;
using SeldeRio.Interfaces;
using SeldeRio.Classes;
using SeldeRio.Classes.UIObjects;

namespace SeldeRio.UserControls
{
    /// <summary>
    /// Interaction logic for Scales.xaml
    /// </summary>
    public partial class Scales : UserControl, IMultiLanguage
    {
        XmlDataProvider xdata;
        ScalesDataAccessLayer sDal;
        public Scales()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Scales_Loaded);

            ChangeUIText();
        }
        
        void Scales_Loaded(object sender, RoutedEventArgs e)
        {
            // The provider and data layer are set up in Loaded, so sDal is null in any handler
            // that runs before the control has loaded.
            xdata = (XmlDataProvider)this.FindResource("Scales");
            sDal = new ScalesDataAccessLayer(xdata);

            this.lstScales.ItemsSource = GlobalObjects.Scales;
        }
        public void ChangeUIText()
        {
            this.btnTeraziSil.Content = Properties.Resources.label_TeraziSil;
            this.btnVarsayilan.Content = Properties.Resources.label_Sec;
            this.btnYeniterazi.Content = Properties.Resources.label_YeniTerazi;
        }
        

        private void btnVeriDosyasiAc_Click(object sender, RoutedEventArgs e)
        {
            // The button sits inside a list row, so the row that owns the click is found by
            // walking up the tree. The target can then differ from the selected item.
            var parent = ((DependencyObject)e.OriginalSource).TryFindParent<ListViewItem>();
            ScaleUIObject scale = parent.Content as ScaleUIObject;
                    
            var openDialog = new Microsoft.Win32.OpenFileDialog();
            openDialog.Filter = "Access veritabanı dosyaları(mdb)|*.mdb";

            // A cancelled dialog leaves the scale and its stored data unchanged.
            if (openDialog.ShowDialog() == false)
                return;

            scale.DataFilePath = openDialog.FileName;

            sDal.UpdateData(scale);
            // The new path is saved first, then Program.SetDefaults runs. A notice says when the
            // change takes effect.
            Program.SetDefaults();
        
            Genel.Messagebox.ShowNotifyMessage(Properties.Resources.label_DegisiklikUyarisi, "Uyarı");
        }

        private void btnVarsayilan_Click(object sender, RoutedEventArgs e)
        {
            if (lstScales.SelectedItem == null)
                return;
            ScaleUIObject targetScale = (ScaleUIObject)lstScales.SelectedItem;
            ActivateScale(targetScale);
        }

        private void btnYeniTerazi_Click(object sender, RoutedEventArgs e)
        {
            var wnd = new wndNewScale();
            wnd.ShowDialog();
            // ActivateScale ignores a null AddedScale, so closing the dialog without adding a
            // scale does nothing.
            ActivateScale(wnd.AddedScale);
        }

        private void btnTeraziSil_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstScales.SelectedItem == null)
                    return;

                ScaleUIObject targetScale = (ScaleUIObject)lstScales.SelectedItem;
                // The item leaves the in-memory list only after the data layer reports a
                // successful delete. On failure the list stays as it was.
                if (sDal.DeleteData(targetScale))
                {
                    for (int i = 0; i < GlobalObjects.Scales.Count; i++)
                    {
                        if (GlobalObjects.Scales[i].Id == targetScale.Id)
                        {
                            // Use must be read before removal, because afterwards the item is no
                            // longer reachable through the index.
                            bool deletedItemIsCurrentlyUsed = GlobalObjects.Scales[i].Use;
                            GlobalObjects.Scales.Remove(GlobalObjects.Scales[i]);
                            if (deletedItemIsCurrentlyUsed)
                            {
                                // When the active scale is deleted, the first remaining scale is
                                // marked as in use and ActiveScale is cleared. If none remain, no
                                // scale is active.
                                Program.ActiveScale = null;
                                if (GlobalObjects.Scales.Count > 0)
                                    GlobalObjects.Scales[0].Use = true;
                            }
                            break;
                        }
                    }
                }

                else
                {
                    Genel.Messagebox.ShowErrorMessage(Properties.Resources.Hata_TeraziSilinemedi, "Hata");
                }

                // Runs after both a successful and a failed delete, so Program state is rebuilt
                // from the current list either way.
                Program.SetDefaults();
                Program.InitGlobals();
            }
            catch (Exception ex)
            {
                Genel.Messagebox.ShowErrorMessage(ex.Message, "Hata");
            }
          
        }

        private void mnuAktifTerazi_Click(object sender, RoutedEventArgs e)
        {
            if (lstScales.SelectedItem == null)
                return;
            ScaleUIObject targetScale = (ScaleUIObject)lstScales.SelectedItem;
            ActivateScale(targetScale);
        }

        /// <summary>
        /// Makes one scale the only one in use, matching by Id rather than by reference. A scale
        /// object returned by wndNewScale therefore still matches its entry in the list.
        /// </summary>
        void ActivateScale(ScaleUIObject originalScale)
        {
            if (originalScale == null)
                return;
            foreach (ScaleUIObject scale in GlobalObjects.Scales)
            {
                scale.Use = false;
                if (scale.Id == originalScale.Id)
                    scale.Use = true;
            }

            // Every scale is saved, because activation also clears the Use flag of the one that
            // was active before.
            foreach (ScaleUIObject scale in GlobalObjects.Scales)
            {
                sDal.UpdateData(scale);
            }
            
            // The active-scale parameters are updated before InitGlobals, which then rebuilds from
            // them.
            Program.UpdateActiveScaleRelevantParameters(originalScale);
            Program.InitGlobals();
        }
    }
}
