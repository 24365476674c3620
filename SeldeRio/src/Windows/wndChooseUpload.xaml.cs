/*
 * Lets the user choose which lists to send to the active scale over the serial interface, sending
 * one item at a time. btnYukle_Click opens the port and runs the product, constant-line and
 * customer uploads in that order, each on a delegate thread. Meanwhile the UI thread pumps
 * messages until that upload completes. The workers update the status label and progress bar
 * through the dispatcher and check the cancel flag before each item. The window refuses to close
 * while busy, and it closes itself once the chosen uploads end or one of them fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Interfaces;
using SeldeRio.Properties;
using System.Windows.Threading;
using SeldeRio.Communication.Protocol;

namespace SeldeRio.Windows
{
    /// <summary>
    /// Interaction logic for wndChooseUpload.xaml
    /// </summary>
    public partial class wndChooseUpload : Window, IMultiLanguage
    {
        /// <summary>
        /// busy blocks Window_Closing during an upload; userCanceled is set by the cancel button
        /// and read by the worker methods between items.
        /// </summary>
        bool busy, userCanceled;

        public delegate void AsyncDelegate();

        public wndChooseUpload()
        {
            InitializeComponent();
            Loaded += wndChooseUpload_Loaded;
            ChangeUIText();
        }

        private void wndChooseUpload_Loaded(object sender, RoutedEventArgs e)
        {
            // Both boxes are hidden first, so any model other than the three named below shows
            // only the constant-line box.
            chkMustahsiller.Visibility = Visibility.Collapsed;
            chkUrunler.Visibility = Visibility.Collapsed;

            // SutIndikatoru models get the customer upload, while Meb and Ege models get the
            // product upload; chkSabitSatirlar stays visible in every case.
            if (Program.ActiveScale.Model == Genel.TeraziTipleri.SutIndikatoru)
            {
                chkMustahsiller.Visibility = Visibility.Visible;
                chkUrunler.Visibility = Visibility.Collapsed;                
            }
            else if (Program.ActiveScale.Model == Genel.TeraziTipleri.Meb ||
                     Program.ActiveScale.Model == Genel.TeraziTipleri.Ege)
            {
                chkMustahsiller.Visibility = Visibility.Collapsed;
                chkUrunler.Visibility = Visibility.Visible;
            }


        }

        public void ChangeUIText()
        {
            chkMustahsiller.Content = Properties.Resources.label_Ureticiler;
            chkSabitSatirlar.Content = Properties.Resources.label_SabitSatirlar;
            chkUrunler.Content = Properties.Resources.label_Urunler;
            btnIptal.Content = Properties.Resources.label_Iptal;
            btnYukle.Content = Properties.Resources.label_Yukle;
            lblIslem.Text = Properties.Resources.label_Hazir;
            Title = Properties.Resources.label_TeraziyeYukle;
        }

        void ChangeMessage(string message)
        {
            // Moves the label change onto the control's dispatcher thread, since the worker
            // methods call this from another thread; Invoke waits until the change has run.
            lblIslem.Dispatcher.Invoke(DispatcherPriority.Normal,
                                       (System.Windows.Forms.MethodInvoker)
                                       delegate
                                       {
                                           lblIslem.Text = message;
                                       }
                                       );
        }

        void ChangeProgressValue(int Value,bool Indeterminate)
        {
            // Value and IsIndeterminate are set together in one dispatcher call.
            prgShow.Dispatcher.Invoke(DispatcherPriority.Normal,
                                      (System.Windows.Forms.MethodInvoker)
                                      delegate
                                      {
                                          prgShow.Value = Value;
                                          prgShow.IsIndeterminate = Indeterminate;
                                      }
                                      );
        }

        void ChangeProgressMinMax(int Min, int Max)
        {
            // Called by each upload with its own item count as Maximum before any items are sent.
            prgShow.Dispatcher.Invoke(DispatcherPriority.Normal,
                                      (System.Windows.Forms.MethodInvoker)
                                       delegate
                                       {
                                           prgShow.Minimum = Min;
                                           prgShow.Maximum = Max;
                                       }
                                       );
        }

        private void btnYukle_Click(object sender, RoutedEventArgs e)
        {
            // userCanceled is reset, so a cancel from an earlier run does not stop this one.
            busy = true; userCanceled = false;
            try
            {
                btnYukle.IsEnabled = false;
                Program.SerialInterface.Open();
                AsyncDelegate d; IAsyncResult r;
                // IsChecked == true already implies HasValue, so the second test never changes the
                // outcome.
                if ((chkUrunler.IsChecked == true) && chkUrunler.IsChecked.HasValue)
                {
                    d = new AsyncDelegate(UrunleriYukle);
                    // BeginInvoke runs the upload on another thread, and EndInvoke rethrows any
                    // exception from it here, where the catch below shows it.
                    r = d.BeginInvoke(null, null);
                    while (!r.IsCompleted) System.Windows.Forms.Application.DoEvents();
                    d.EndInvoke(r); 
                }

                if ((chkSabitSatirlar.IsChecked == true) && chkSabitSatirlar.IsChecked.HasValue)
                {
                    d = new AsyncDelegate(SabitSatirYukle);
                    r = d.BeginInvoke(null, null);
                    while (!r.IsCompleted) System.Windows.Forms.Application.DoEvents();
                    d.EndInvoke(r);                           
                }
                
                if ((chkMustahsiller.IsChecked == true) && chkMustahsiller.IsChecked.HasValue)
                {
                    d = new AsyncDelegate(MustahsilleriYukle); 
                    r = d.BeginInvoke(null, null);
                    while (!r.IsCompleted) System.Windows.Forms.Application.DoEvents();
                    d.EndInvoke(r); 
                }
                // Reached when every chosen upload has returned, whether it finished or stopped
                // because of a cancel.
                lblIslem.Text = Properties.Resources.label_Bitti;                                
            }
            catch (Exception ex){ Genel.Messagebox.ShowErrorMessage(ex.Message,Properties.Resources.label_Hata); }            
            finally
            {                 
                // Runs after success, failure or cancel. busy is cleared before Close so that
                // Window_Closing lets the window close.
                Program.SerialInterface.Close(); 
                btnYukle.IsEnabled = true; busy = false;
                Close();
            }            
        }

        void UrunleriYukle()
        {            
            // The query is deferred: Count enumerates the filtered products once, and the foreach
            // enumerates them again.
            var yuklenecekler = 
                                GlobalObjects.Products.Where(p => p.Yukle == true);
            int itemcount = yuklenecekler.Count();

            ChangeProgressValue(0, false);
            ChangeProgressMinMax(0,itemcount);

            ChangeMessage("Ürünler yükleniyor...");
            int counter = 0;
            byte[] data;
            foreach (ProductUIObject item in yuklenecekler)
            {                
                if (userCanceled) return;
                if (item.Yukle)
                {
                    // Fiyat and Dara are narrowed to float before being packed into the product
                    // frame.
                    data = Protocol.GetProductUpdateData(item.Numara, (float)item.Fiyat, (float)item.Dara, item.Isim);
                    // A send that fails after its retries throws; wrapping it keeps the same
                    // message, and the exception ends the upload, so the remaining products are
                    // skipped.
                    try { Program.SerialInterface.SendDataByRetry(data, 20, 20, "OK\r\n"); }
                    catch (Exception ex) { throw new Exception(ex.Message, ex); }
                    // For example, with 3 products the bar goes 1, 2, 3 against a maximum of 3,
                    // then is reset to 0 below.
                    ChangeProgressValue(++counter, false);
                }
            }
            ChangeProgressValue(0, false);
            ChangeMessage("Hazır...");           
        }

        void MustahsilleriYukle()
        {            
            int itemcount = GlobalObjects.Customers.Count();
            ChangeProgressValue(0, false);
            ChangeProgressMinMax(0, itemcount);
            ChangeMessage("Müstahsiller yükleniyor...");
            int counter = 0;
            byte[] data;
            foreach (CustomerUIObject item in GlobalObjects.Customers)
            {
                if (userCanceled) return;
                // The number is shifted down by one before sending, so customer Numara 1 is sent
                // as 0.
                data = Protocol.GetCustomerUpdateData(item.Numara - 1, item.Isim);
                try { Program.SerialInterface.SendDataByRetry(data, 20, 20, "OK\r\n"); }
                catch (Exception ex) { throw new Exception(ex.Message, ex); }
                ChangeProgressValue(++counter, false);
            }
            ChangeProgressValue(0, false);
            ChangeMessage("Hazır...");
        }

        void SabitSatirYukle()
        {
            int counter = 0;
            // The code works on a copy, so trimming it leaves GlobalObjects.ConstTexts unchanged.
            List<ConstTextUIObject> ConstTextsList = GlobalObjects.ConstTexts.ToList();
            if (Program.ActiveScale.Model == Genel.TeraziTipleri.SutIndikatoru)
            {
                // Keeps only the first four lines; for example, 10 entries give RemoveRange(4, 6).
                // The list needs at least four entries, or RemoveRange throws.
                ConstTextsList.RemoveRange(4, ConstTextsList.Count - 4);
            }

            ChangeProgressMinMax(0, ConstTextsList.Count);
            ChangeProgressValue(0, false);
            ChangeMessage("Sabit satırlar yükleniyor...");         
            // Counts every line visited, including blank ones, so it can detect the last line for
            // the form-feed suffix.
            int itemOrder = 0; 
            foreach (ConstTextUIObject item in ConstTextsList)
            {
                itemOrder++; 
                if (userCanceled) return;
                string content = item.Metin;

                //eğer epson ile yazıyorsak          
                if (Program.ActiveScale.Yazici == Genel.YaziciTipleri.EpsonLx300)
                {
                    // In this printer branch, an empty or unused line is replaced by a 32-byte
                    // filler instead of its text.
                    if (string.IsNullOrEmpty(content) || item.Kullan == false)    
                    {
                        byte[] emptyLine = new byte[32];

                        if (Program.ActiveScale.Model == Genel.TeraziTipleri.Meb || Program.ActiveScale.Model == Genel.TeraziTipleri.Ege)
                        {
                            //satırlar boş biletlerde FF'e dolu olmalı
                            for (int i = 0; i < 32; i++) emptyLine[i] = 0xFF;
                        }
                        else
                        {
                            //satırlar boş biletlerde 20'ye dolu olmalı
                            for (int i = 0; i < 32; i++) emptyLine[i] = 0x20;
                            //ama 1 ve 17. satırlar özel
                            emptyLine[0] = 0xFF; emptyLine[16] = 0xFF;
                        }                        
                        // The filler bytes are turned into text with SerialEncoding, the same
                        // encoding the serial interface is created with.
                        content = Program.SerialEncoding.GetString(emptyLine);
                    }
                    else
                    {
                        //tek tek dolu ya da boş, içindeki dolu değerleri kontrol et
                        //önce 30 karakterlik hizalamayı yap bakalım
                        if (content.Length > 30)
                        {
                            // A 35-character text is cut to its first 30 characters, while a
                            // 12-character text is padded on the right with 18 spaces.
                            content = content.Substring(0, 30);
                        }
                        else
                        {
                            // Every text line is now 30 characters long. A bold line then gets SO
                            // in front and an unbolded line gets a space after it, and the last
                            // line gets a form feed while the others get a space, so each line
                            // ends at 32 characters.
                            content = String.Format("{0,-30}", content);
                        }
                        //kalın mı değil mi?
                        if (item.Kalin)
                        {
                            //kalınsa önüne SO koy
                            content = '\x0E' + content;
                        }
                        else content = content + " ";

                        //son satırsa sonuna FF koy
                        if (itemOrder == ConstTextsList.Count) content = content + '\x0C';
                        else content = content + " ";        
                    }                    
                }
                else
                {
                    // In the other printer branch, non-empty used text is sent unchanged, without
                    // the 30-character alignment or the bold and form-feed handling.
                    if (string.IsNullOrEmpty(content) || item.Kullan == false)
                    {
                        byte[] emptyLine = new byte[32];

                        // Only Meb uses the all-0xFF filler here; Ege falls to the space filler
                        // below, unlike the branch above where Ege also gets 0xFF.
                        if ((Program.ActiveScale.Model == Genel.TeraziTipleri.Meb))
                        {
                            //satırlar boş biletlerde FF'e dolu olmalı   
                            for (int i = 0; i < 32; i++) emptyLine[i] = 0xFF;
                        }
                        else
                        {
                            for (int i = 0; i < 32; i++) emptyLine[i] = 0x20;
                            //ama 1 ve 17. satırlar özel
                            emptyLine[0] = 0xFF; emptyLine[16] = 0xFF;
                        }
                        // Converted the same way as in the branch above, so both fillers reach the
                        // send step as 32-character text.
                        content = Program.SerialEncoding.GetString(emptyLine);
                    }
                }
                //terazi load yap
                try
                {
                    // The parameter key is SN plus a two-digit Id, so Id 3 gives "SN03". The
                    // content is padded on the right to 32 characters, and longer content is not
                    // cut.
                    byte[] data = Protocol.GetParameterUpdateData(String.Format("SN{0}",item.Id.ToString("00")),"ICR", String.Format("{0,-32}",content));
                    Program.SerialInterface.SendDataByRetry(data, 50, 50, "OK\r\n");
                }
                catch (Exception ex) { throw new Exception(ex.Message, ex); }
                // Counts each line sent, including fillers, up to the trimmed list's count.
                ChangeProgressValue(++counter, false);
            }
           
            // Unlike the other two uploads, this one leaves the progress bar at its last value
            // instead of resetting it to 0.
            ChangeMessage("Hazır...");
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Blocks every close attempt while an upload runs, including the window's own close
            // button.
            if (busy) e.Cancel = true;
        }

        private void btnIptal_Click(object sender, RoutedEventArgs e)
        {
            // Only raises the flag: the send in progress finishes, the worker returns at its next
            // check, and the finally block in btnYukle_Click then closes the window.
            userCanceled = true;
        }        
    }
}
