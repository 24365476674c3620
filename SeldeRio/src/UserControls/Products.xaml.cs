/*
 * Shows GlobalObjects.Products in the lstUrunler list view, each product wrapped in a
 * ListviewDataTemplateSelector. When the user drags a header gripper, the column width is snapped
 * back to a fixed value chosen by the header text. When the selection changes or the list loses
 * focus, each wrapper marked IsEdited has EndEdit called on its product and then has its flag
 * cleared. For products loaded by ProductDataProvider.GetData, an ItemEndEdit event is routed to
 * the data layer's UpdateData.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SeldeRio.Classes;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Data.DataProvider;
using SeldeRio.Interfaces;
using SeldeRio.Properties;

namespace SeldeRio.UserControls
{
    /// <summary>
    /// Interaction logic for Products.xaml
    /// </summary>
    public partial class Products : UserControl, IMultiLanguage
    {
        /// <summary>
        /// Built in Products_Loaded; it stays null until then, and also when GlobalObjects.Products
        /// is null.
        /// </summary>
        List<ListviewDataTemplateSelector> selectors;

        public Products()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(Products_Loaded);
            // Header texts are set at construction from the current resource strings.
            ChangeUIText();
        }

        public void ChangeUIText()
        {
            hDara.Header = Properties.Resources.label_Dara;
            hFiyat.Header = Properties.Resources.label_Tutar;
            hIsim.Header = Properties.Resources.label_Isim;
            hNumara.Header = Properties.Resources.label_No;
            hYukle.Content = Properties.Resources.label_Yukle;
        }

        private void Products_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GlobalObjects.Products != null)
                {
                    // The wrappers are rebuilt on every Loaded event, so each new set starts with
                    // IsEdited cleared.
                    selectors = new List<ListviewDataTemplateSelector>();
                    foreach (ProductUIObject item in GlobalObjects.Products)
                    {
                        selectors.Add(new ListviewDataTemplateSelector(item));
                    }
                    lstUrunler.ItemsSource = selectors;
                }
                // Passing true for handledEventsToo lets this handler receive DragDelta from the
                // header thumbs even after the header has already handled it.
                lstUrunler.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
            }
            catch(Exception ex){Genel.Messagebox.ShowErrorMessage(ex.Message,Properties.Resources.label_Hata);}            
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb myThumb = e.OriginalSource as Thumb;
            // Only thumbs templated inside a GridViewColumnHeader with content get through; any
            // other thumb leaves here.
            GridViewColumnHeader header = myThumb.TemplatedParent as GridViewColumnHeader;
            if (header == null || header.Content == null) return;
            // The match uses the literal header text. Any other text, such as a resource string in
            // a different language, falls to default and keeps the dragged width.
            switch (header.Content.ToString())
            {
                case "Yükle":
                    header.Column.Width = 25;
                    break;
                case "Numara":
                    header.Column.Width = 100;
                    break;
                case "İsim":
                    header.Column.Width = 150;
                    break;
                case  "Fiyat":
                    header.Column.Width = 100;
                    break;
                case "Dara":
                    header.Column.Width = 100;
                    break;
                default:
                    break;
            }
        }

        private void SelectListItem(object sender, RoutedEventArgs e)
        {
            // Walks up from the clicked element to its row, so clicking a control inside a row
            // also selects that row.
            ListViewItem lvi = UIHelper.TryFindParent<ListViewItem>(e.OriginalSource as DependencyObject);
            if (lvi != null) lvi.IsSelected = true;
        }

        private void lstUrunler_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateDataSource();
        }

        private void UpdateDataSource()
        {
            try
            {
                // Each edited wrapper is committed once. If selectors is null, the resulting
                // exception is caught and shown below.
                foreach (ListviewDataTemplateSelector item in selectors)
                {
                    if (item.IsEdited)
                    {
                        ((ProductUIObject)item.ActualObject).EndEdit();
                        // The flag is cleared only after EndEdit returns. If EndEdit throws, this
                        // flag and the flags of the rows after it stay set, and they are tried
                        // again on the next call.
                        item.IsEdited = false;
                    }
                }
            }
            catch (Exception ex){Genel.Messagebox.ShowErrorMessage(ex.Message, Properties.Resources.label_Hata);}            
        }

        /// <summary>
        /// Leaving the list commits pending edits the same way a selection change does.
        /// </summary>
        private void lstUrunler_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateDataSource();
        }
    }
}
