/*
 * Downloads the data groups chosen by check boxes from the connected scale over
 * Program.SerialInterface into the program's global collections and database tables, then closes
 * the window. btnKaydet_Click runs each chosen routine on a thread pool thread via
 * AsyncDelegate.BeginInvoke, pumping window messages until it completes, and EndInvoke brings any
 * worker exception back to the click handler's catch. The workers report progress and status
 * through the Dispatcher-based helpers and poll the shared userCanceled flag that btnIptal_Click
 * sets. The shared busy flag keeps Window_Closing from closing the window while a download runs.
 * The alibi step reads two memory regions into files, checks and strips their blocks, and merges
 * both passes by position into one list of records.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;
using SeldeRio.Data.DataAccessLayer;
using SeldeRio.Data;
using SeldeRio.Classes.UIObjects;
using SeldeRio.Communication.Protocol;
using Genel;
using System.Windows.Forms;
using SeldeRio.Communication;
using System.Windows.Threading;
namespace SeldeRio.Windows
{
    /// <summary>
    /// Interaction logic for wndChooseDownload.xaml
    /// </summary>
    public partial class wndChooseDownload : Window, Interfaces.IMultiLanguage
    {
        /// <summary>
        /// While true, Window_Closing cancels closing. It is set by btnKaydet_Click and by each
        /// download routine and cleared in their finally blocks, so it is false again before the
        /// handler calls Close.
        /// </summary>
        bool busy = false;
        /// <summary>
        /// Set by btnIptal_Click and reset only at the start of btnKaydet_Click. The record loops
        /// check it once per record and return normally when it is set, so a cancel also makes
        /// every later routine in the same run return at its first check.
        /// </summary>
        bool userCanceled = false;
        public wndChooseDownload()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(wndChooseDownload_Loaded);
            // Called after InitializeComponent because the controls it fills in exist only once
            // the XAML is loaded.
            ChangeUIText();
        }

        void wndChooseDownload_Loaded(object sender, RoutedEventArgs e)
        {
            // Both model-specific boxes start hidden. The SutIndikatoru model shows only
            // chkMustahsiller, Meb and Ege show only chkUrunler, and any other model shows
            // neither; the other boxes keep their XAML visibility.
            this.chkMustahsiller.Visibility = System.Windows.Visibility.Hidden;
            this.chkUrunler.Visibility = System.Windows.Visibility.Hidden;
            if (Program.ActiveScale.Model == TeraziTipleri.SutIndikatoru)
            {
                this.chkMustahsiller.Visibility = System.Windows.Visibility.Visible;
                this.chkUrunler.Visibility = System.Windows.Visibility.Hidden;   
            }
            else if(Program.ActiveScale.Model == TeraziTipleri.Meb || Program.ActiveScale.Model == TeraziTipleri.Ege)
            {
                this.chkMustahsiller.Visibility = System.Windows.Visibility.Hidden;
                this.chkUrunler.Visibility = System.Windows.Visibility.Visible;   
            }
        }

        public void ChangeUIText()
        {
            this.chkAyarlar.Content = Properties.Resources.label_Ayarlar;
            this.chkMustahsiller.Content = Properties.Resources.label_Ureticiler;
            this.chkSabitSatirlar.Content = Properties.Resources.label_SabitSatirlar;
            this.chkUrunler.Content = Properties.Resources.label_Urunler;
            this.btnIptal.Content = Properties.Resources.label_Iptal;
            this.btnKaydet.Content = Properties.Resources.label_Indir;
            this.lblIslem.Text = Properties.Resources.label_Hazir;
            this.Title = Properties.Resources.label_BilgisayaraKaydet;
        }

        void ChangeProgressMinMax(int Min, int Max)
        {
            // Called from worker threads. Dispatcher.Invoke runs the change on the progress bar's
            // UI thread and blocks the caller until it has run.
            this.prgShow.Dispatcher.Invoke(DispatcherPriority.Normal, new MethodInvoker(() => { this.prgShow.Minimum = Min; this.prgShow.Maximum = Max; }));
        }

        void ChangeMessage(string message)
        {
            // Same pattern as ChangeProgressMinMax, for the status text.
            this.lblIslem.Dispatcher.Invoke(DispatcherPriority.Normal, new MethodInvoker(() => { this.lblIslem.Text = message; }));
        }

        void ChangeProgress(int Value, bool Indeterminate)
        {
            // Sets the value and the indeterminate flag together in one UI-thread call.
            this.prgShow.Dispatcher.Invoke(DispatcherPriority.Normal, new MethodInvoker(() => { this.prgShow.Value = Value; this.prgShow.IsIndeterminate = Indeterminate; }));
        }

        /// <summary>
        /// Runs the chosen downloads in a fixed order: products, customers, constant lines,
        /// settings, then alibi. The first exception stops the rest and is shown in a message box,
        /// and the finally block still closes the port and the window, so the window closes after
        /// success, cancel or failure alike.
        /// </summary>
        private void btnKaydet_Click(object sender, RoutedEventArgs e)
        {
            busy = true;
            userCanceled = false;
            try
            {
                btnKaydet.IsEnabled = false;
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                AsyncDelegate worker;
                IAsyncResult result;
                if (chkUrunler.IsChecked == true)
                {
                    // The maximum matches the product loop, which queries numbers 1 to 250 and
                    // reports i as progress.
                    prgShow.Maximum = 250;
                    prgShow.Value = 0;
                    prgShow.IsIndeterminate = false;

                    worker = new AsyncDelegate(UrunleriKaydet);
                    // The routine runs on a thread pool thread. The DoEvents loop keeps the UI
                    // thread handling window messages, so the window can repaint, the Cancel click
                    // can run and the workers' Dispatcher calls can complete. EndInvoke then
                    // rethrows any exception from the worker into the catch below.
                    result = worker.BeginInvoke(null, null);

                    while (!result.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    worker.EndInvoke(result);
                    prgShow.IsIndeterminate = false;
                }
                if (chkMustahsiller.IsChecked == true)
                {
                    // Matches the customer loop, which reports i from 0 to 9999.
                    prgShow.Maximum = 10000;
                    prgShow.Value = 0;
                    prgShow.IsIndeterminate = false;
                    worker = new AsyncDelegate(MustahsilleriKaydet);
                    result = worker.BeginInvoke(null, null);
                    while (!result.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    worker.EndInvoke(result);
                    prgShow.IsIndeterminate = false;
                }
                if (chkSabitSatirlar.IsChecked == true)
                {
                    // SabitSatirKaydet sets the range again itself through ChangeProgressMinMax to
                    // 0..RecordCount, so this value is only the starting range.
                    prgShow.Maximum = 10;
                    prgShow.Value = 0;
                    prgShow.IsIndeterminate = false;
                    worker = new AsyncDelegate(SabitSatirKaydet);
                    result = worker.BeginInvoke(null, null);
                    while (!result.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    worker.EndInvoke(result);
                    prgShow.IsIndeterminate = false;
                }
                if (chkAyarlar.IsChecked == true)
                {
                    // 96 is the 12 by 8 settings that AyarlariKaydet queries.
                    prgShow.Maximum = 96;
                    prgShow.Value = 0;
                    prgShow.IsIndeterminate = false;
                    worker = new AsyncDelegate(AyarlariKaydet);
                    result = worker.BeginInvoke(null, null);
                    while (!result.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    worker.EndInvoke(result);
                    prgShow.IsIndeterminate = false;
                }

                if (this.chkAlibi.IsChecked == true)
                {
                    // The alibi routine reports no progress values, only status text, so the bar
                    // stays indeterminate for this step.
                    prgShow.IsIndeterminate = true;
                    prgShow.Maximum = 100;
                    prgShow.IsIndeterminate = true;
                    
                    // The alibi routine does not open the port itself, so it is opened here and
                    // closed in the finally block below, also when an exception is thrown.
                    Program.SerialInterface.Open();
                    worker = new AsyncDelegate(AlibiOku_EP50);
                    result = worker.BeginInvoke(null, null);
                    while (!result.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    worker.EndInvoke(result);
                    
                    prgShow.IsIndeterminate = false;
                }
                // Also reached after a cancel, since the routines return normally when
                // userCanceled is set.
                lblIslem.Text = Properties.Resources.label_Bitti;

            }
            catch (Exception exc)
            {
                // Worker exceptions arrive here through EndInvoke. The routines rewrap them with
                // the same message, so exc.Message is the text raised at the point of failure.
                Messagebox.ShowErrorMessage(exc.Message, Properties.Resources.label_Hata);
            }
            finally
            {
                // Each routine closes the port in its own finally. This call closes the port
                // opened for the alibi step and runs on every path.
                Program.SerialInterface.Close();
                btnKaydet.IsEnabled = true;
                busy = false;
                Mouse.OverrideCursor = null;
                // busy was cleared just above, so Window_Closing lets this close go through.
                this.Close();
            }
        }

        /// <summary>
        /// Signature of the download routines, so they can be started with BeginInvoke and finished
        /// with EndInvoke.
        /// </summary>
        public delegate void AsyncDelegate();
        /// <summary>
        /// Reads product records 1 to 250 into existing entries of GlobalObjects.Products. Each
        /// record gets up to two query attempts. A reply that fails RipProductData uses up one
        /// attempt, and two failures throw Hata_AlmaHatasi. A send failure throws at once, without
        /// a second attempt.
        /// </summary>
        void UrunleriKaydet()
        {
            busy = true;
            int retryCount = 0;
            bool KayitSorgulaniyor = false;
            try
            {
                Program.SerialInterface.Open();
                for (int i = 1; i < 251; i++)
                {
                    if (userCanceled)
                    {
                        return;
                    }
                    ChangeProgress(i, false);
                    KayitSorgulaniyor = true;
                    retryCount = 0;
                    while (KayitSorgulaniyor && retryCount < 2)
                    {
                        retryCount++;
                        var dataToSend = Protocol.GetProductBasicQueryData(i);
                        try
                        {
                            Program.SerialInterface.SendDataByRetry(dataToSend, 20, 50, Environment.NewLine);
                        }
                        catch (Exception exc)
                        {
                            throw new Exception(exc.Message, exc);
                        }
                        var data = Program.SerialInterface.GetActualObjectBuffer();
                        Program.SerialInterface.ClearReceivedData();
                        int plu;
                        string fiyat;
                        string dara;
                        string isim;
                        if (Protocol.RipProductData(data, out plu, out fiyat, out dara, out isim))
                        {
                            KayitSorgulaniyor = false;
                        }
                        else
                        {
                            // A reply that does not parse is asked for again.
                            continue;
                        }
                        // The plu from the reply must match exactly one loaded product. No match
                        // or several matches throws Hata_NumaraliUrunHatali with the loop number,
                        // which stops the whole download. Products are only updated here, never
                        // added.
                        var urunler = GlobalObjects.Products.Where(u => u.Numara == plu);
                        if (urunler.Count() == 1)
                        {
                            var u = urunler.First();
                            u.Numara = plu;
                            
                            // The scale sends tare with a '.' separator. It is replaced with the
                            // tr-TR separator and read as tr-TR, whatever the current culture.
                            dara = dara.Replace('.', System.Globalization.CultureInfo.GetCultureInfo("tr-TR").NumberFormat.NumberDecimalSeparator[0]);
                            
                            u.Dara = double.Parse(dara, System.Globalization.CultureInfo.GetCultureInfo("tr-TR"));
                            // The price arrives as a whole number scaled by 100, so a reply of
                            // "1250" becomes 12.5.
                            u.Fiyat = double.Parse(fiyat) / 100;
                            u.Isim = isim;
                            u.EndEdit();
                        }
                        else
                        {
                            throw new Exception(string.Format("{0} {1}", i, Properties.Resources.Hata_NumaraliUrunHatali));
                        }
                    }
                    // Reached only when both attempts produced no parsable reply.
                    if (KayitSorgulaniyor && retryCount == 2)
                    {
                        throw new Exception(String.Format(SeldeRio.Properties.Resources.Hata_AlmaHatasi, SeldeRio.Properties.Resources.label_Urunler));
                    }
                }
                return;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
            finally
            {
                busy = false;
                Program.SerialInterface.Close();
            }
        }

        /// <summary>
        /// Reads customer numbers 0 to 9999 into GlobalObjects.Customers. An entry whose Numara
        /// matches exactly one item is updated; otherwise a new CustomerUIObject is added, so a
        /// reply number with no match or with several matches is appended. The retry rules follow
        /// UrunleriKaydet, with two attempts per record.
        /// </summary>
        void MustahsilleriKaydet()
        {
            busy = true;
            int retryCount = 0;
            bool KayitSorgulaniyor = false;
            try
            {
                Program.SerialInterface.Open();
                ChangeMessage(Properties.Resources.Durum_MustahsilAliniyor);
                for (int i = 0; i < 10000; i++)
                {
                    if (userCanceled)
                    {
                        return;
                    }
                    ChangeProgress(i, false);
                    KayitSorgulaniyor = true;
                    retryCount = 0;
                    while (KayitSorgulaniyor && retryCount < 2)
                    {
                        retryCount++;
                        var dataToSend = Protocol.GetCustomerBasicQueryData(i);
                        try
                        {
                            Program.SerialInterface.SendDataByRetry(dataToSend, 20, 20, Environment.NewLine);
                        }
                        catch (Exception )
                        {
                            // If sending the query fails, the routine sends the query for number 0
                            // and then resends the query for i. A failure of either of these
                            // throws and ends the download.
                            try
                            {
                                dataToSend = Protocol.GetCustomerBasicQueryData(0);
                                Program.SerialInterface.SendDataByRetry(dataToSend, 20, 20, Environment.NewLine);
                            }
                            catch (Exception excp)
                            {
                                throw new Exception(excp.Message, excp);
                            }
                            dataToSend = Protocol.GetCustomerBasicQueryData(i);
                            try
                            {
                                Program.SerialInterface.SendDataByRetry(dataToSend, 20, 20, Environment.NewLine);
                            }
                            catch (Exception exc)
                            {
                                throw new Exception(exc.Message, exc);
                            }
                        }
                        var data = Program.SerialInterface.GetActualObjectBuffer();
                        Program.SerialInterface.ClearReceivedData();
                        int no;
                        string isim;
                        try
                        {
                            if (Protocol.RipCustomerData(data, out no, out isim))
                            {
                                KayitSorgulaniyor = false;
                            }
                            else
                            {
                                // A reply that does not parse is asked for again.
                                continue;
                            }
                        }
                        catch (Exception exc)
                        {
                            // An exception while parsing shows the raw reply and leaves the retry
                            // loop. On the first attempt retryCount is 1, so the check below does
                            // not throw and the loop moves on to the next number. On the second
                            // attempt it is 2, and the download stops with Hata_AlmaHatasi.
                            Messagebox.ShowErrorMessage(String.Format("Data: {0}\r\n{1}", data, exc.Message), "Download");
                            break;
                        }
                        var customers = GlobalObjects.Customers.Where(u => u.Numara == no);
                        if (customers.Count() == 1)
                        {
                            var u = customers.First();
                            u.Numara = no;
                            u.Isim = isim;
                            u.EndEdit();
                        }
                        else
                        {
                            var customerOb = new CustomerUIObject();
                            customerOb.Isim = isim;
                            customerOb.Numara = no;
                            GlobalObjects.Customers.Add(customerOb);
                        }
                    }
                    if (KayitSorgulaniyor && retryCount == 2)
                    {
                        throw new Exception(String.Format(SeldeRio.Properties.Resources.Hata_AlmaHatasi, SeldeRio.Properties.Resources.label_Ureticiler));
                    }
                }
                return;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
            finally
            {
                busy = false;
                Program.SerialInterface.Close();
            }
        }

        /// <summary>
        /// Reads the constant text lines into GlobalObjects.ConstTexts, whose items are indexed and
        /// not added, so they must already exist. The loop runs from 1 to RecordCount - 1, so the
        /// SutIndikatoru model reads 4 lines and other models read 10, each stored at index i - 1.
        /// </summary>
        void SabitSatirKaydet()
        {
            int retryCount = 0;
            bool KayitSorgulaniyor = false;
            busy = true;
            try
            {
                Program.SerialInterface.Open();
                ChangeMessage(Properties.Resources.Durum_SabitSatirlarOkunuyor);
                int RecordCount = 0;
                if (Program.ActiveScale.Model == Genel.TeraziTipleri.SutIndikatoru)
                {
                    RecordCount = 5;
                }
                else
                {
                    RecordCount = 11;
                }
                ChangeProgressMinMax(0, RecordCount);
                for (int i = 1; i < RecordCount; i++)
                {
                    if (userCanceled)
                    {
                        return;
                    }
                    KayitSorgulaniyor = true;
                    retryCount = 0;
                    while (KayitSorgulaniyor && retryCount < 2)
                    {
                        retryCount++;
                        var dataToSend = Protocol.GetConstTextQueryData(i);
                        try
                        {
                            Program.SerialInterface.SendDataByRetry(dataToSend, 20, 20, Environment.NewLine);
                        }
                        catch (Exception exc)
                        {
                            throw new Exception(exc.Message, exc);
                        }
                        var data = Program.SerialInterface.GetActualObjectBuffer();
                        Program.SerialInterface.ClearReceivedData();
                        string constText;
                        // A failed parse leaves KayitSorgulaniyor true, so the while loop asks
                        // again until both attempts are used up.
                        if (Protocol.RipConstantTextData(data, out constText))
                        {
                            KayitSorgulaniyor = false;
                            // The text up to and including the first 0x0E character is dropped.
                            // When a 0x0C character occurs, the last character of the text is
                            // removed.
                            var index = constText.IndexOf(Convert.ToChar(0x0E));
                            if (index >= 0)
                                constText = constText.Substring(index + 1);
                            index = constText.IndexOf(Convert.ToChar(0x0C));
                            if (index >= 0)
                                constText = constText.Substring(0, constText.Length - 1);

                            GlobalObjects.ConstTexts[i - 1].BeginEdit();
                            GlobalObjects.ConstTexts[i - 1].Metin = constText;
                            GlobalObjects.ConstTexts[i - 1].EndEdit();
                        }
                    }
                    if (KayitSorgulaniyor && retryCount == 2)
                    {
                        throw new Exception(String.Format(SeldeRio.Properties.Resources.Hata_AlmaHatasi, SeldeRio.Properties.Resources.label_SabitSatirlar));
                    }
                    // Progress is reported after the record is stored, so the bar reaches at most
                    // RecordCount - 1.
                    ChangeProgress(i, false);

                }
                return;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
            finally
            {
                busy = false;
                Program.SerialInterface.Close();
            }
        }

        /// <summary>
        /// Reads 96 settings, menus 1.1 through 12.8, into GlobalObjects.Settings and then rewrites
        /// the settings table from that list. The list is cleared first, and the table is replaced
        /// only after every setting has been read. A cancel or failure therefore leaves the list
        /// partial but the table unchanged.
        /// </summary>
        void AyarlariKaydet()
        {
            int retryCount = 0;
            bool KayitSorgulaniyor = false;
            busy = true;
            try
            {
                Program.SerialInterface.Open();
                var dal = new SettingDataAccessLayer();
                GlobalObjects.Settings.Clear();
                ChangeMessage(Properties.Resources.Durum_AyarlarOkunuyor);
                for (int ust = 1; ust < 13; ust++)
                {
                    for (int alt = 1; alt < 9; alt++)
                    {
                        if (userCanceled)
                        {
                            return;
                        }
                        KayitSorgulaniyor = true;
                        retryCount = 0;
                        while (KayitSorgulaniyor && retryCount < 2)
                        {
                            retryCount++;
                            // The menu code is ust and alt joined and right-aligned to three
                            // characters: ust 2 with alt 3 gives " 23", and ust 12 with alt 8
                            // gives "128".
                            var dataToSend = Protocol.GetSettingQueryData(string.Format("{0,3}", ust.ToString() + alt.ToString()));

                            try
                            {
                                Program.SerialInterface.SendDataByRetry(dataToSend, 20, 20, String.Format("OK{0}", Environment.NewLine), 20);
                            }
                            catch (Exception exc)
                            {
                                throw new Exception(exc.Message, exc);
                            }
                            var data = Program.SerialInterface.GetActualObjectBuffer();
                            // The reply is split into lines with empty ones removed, and the value
                            // is parsed from the second line. A reply with fewer than two lines
                            // makes values[1] throw, which ends the download.
                            var values = data.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                            string deger;
                            if (Protocol.RipSettingData(values[1], out deger))
                            {
                                KayitSorgulaniyor = false;
                                GlobalObjects.Settings.Add(
                                    new SettingUIObject(
                                    new SettingDataObject()
                                    {
                                        Menu = string.Format("{0}.{1}", ust, alt),
                                        Deger = deger
                                    }));
                            }
                        }
                        if (KayitSorgulaniyor && retryCount == 2)
                        {
                            throw new Exception(String.Format(SeldeRio.Properties.Resources.Hata_AlmaHatasi, SeldeRio.Properties.Resources.label_Ayarlar));
                        }
                        // Maps the pair to a position on the bar; for example, ust 2 with alt 3
                        // gives 1*9 + 2 = 11.
                        ChangeProgress((ust - 1) * 9 + (alt - 1), false);

                    }
                }
                // The table is emptied, and each setting that was read is then written back
                // through UpdateData.
                dal.DeleteTable();
                foreach (SettingUIObject item in GlobalObjects.Settings)
                {
                    dal.UpdateData(item);
                }
                return;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message, exc);
            }
            finally
            {
                busy = false;
                Program.SerialInterface.Close();
            }
        }

        /// <summary>
        /// Reads the alibi records in two passes. Each pass sends a region command, saves the raw
        /// reply to a file in the working directory, checks its header and trailer, checks and
        /// strips its blocks into a process file, and then decodes fixed-size records. The first
        /// pass uses 7-byte records that set PluNo and the date; the second uses 14-byte records
        /// that set FisNo, Tutar and Agirlik and add the time. The n-th record of each pass updates
        /// the same list entry, and the final list replaces the alibi table.
        /// </summary>
        void AlibiOku_EP50()
        {
            // This routine does not use userCanceled, so Cancel has no effect during the alibi
            // download. It sets busy again, since an earlier routine's finally has cleared it.
            busy = true;
            ChangeMessage("ilk alibi bölgesi okunuyor.");
            Program.SerialInterface.ClearReceivedData();
            // A nonzero HataKodu only shows a message. The routine continues with whatever is in
            // the receive buffer, and IsValidAlibiFile then decides whether that content is
            // usable.
            Program.SerialInterface.SendData("ALIBI F-->01AFFB-03CAA7\r\n", 10, 20, "ALIBISON\r\n");
            if (Program.SerialInterface.HataKodu != 0)
            {
                Messagebox.ShowErrorMessage(Program.SerialInterface.HataGoster(Program.SerialInterface.HataKodu), Properties.Resources.label_Hata);
            }

            BinaryWriter bw = new BinaryWriter(new FileStream("alibi1.dat", FileMode.Create));
            // The received text is turned back into bytes with Program.SerialEncoding, so the file
            // holds the reply as bytes for the binary reading below.
            bw.Write(Program.SerialEncoding.GetBytes(Program.SerialInterface.GetActualObjectBuffer()));
            Program.SerialInterface.ClearReceivedData();
            bw.Flush();
            bw.Close();
            bw = null;

            ChangeMessage("Alibi verisi değerlendiriliyor.");
            BinaryReader br = new BinaryReader(new FileStream("alibi1.dat", FileMode.Open));
            byte[] buffer = new byte[78];
            if (!IsValidAlibiFile(br))
            {
                br.Close();
                throw new Exception("Alibi dosyası hatalı");
            }

            List<Data.AlibiDataObject> aod = new List<AlibiDataObject>();
            // The list is filled up front so that both passes and ReconstructAlibiData can mark
            // and fill entries by index. Every decode loop stops at 19700 records.
            for (int i = 0; i < 19700; i++)
                aod.Add(new AlibiDataObject());


            bw = new BinaryWriter(new FileStream("alibiprocess1.dat", FileMode.Create));
            // ReconstructAlibiData writes only the payload bytes and marks the entries covered by
            // a bad block as Hatali.
            ReconstructAlibiData(bw, br, aod, 7);
            bw.Flush();
            bw.Close();
            br.Close();
            br = new BinaryReader(new FileStream("alibiprocess1.dat", FileMode.Open));
            int recNo = 0;
            try
            {
                // Records are taken 7 bytes at a time until the payload file runs short; a
                // trailing part shorter than 7 bytes is ignored.
                while (br.Read(buffer, 0, 7) == 7 && recNo < 19700)
                {

                    string zaman;
                    long plu;
                    Protocol.ResolveAlibiFormat1(buffer, out zaman, out plu);
                    aod[recNo].PluNo = plu;
                    DateTime tarih;
                    // An unparsable date marks the entry Hatali, and Zaman is not set in this
                    // pass.
                    if (DateTime.TryParse(zaman, out tarih))
                    {
                        aod[recNo].Zaman = tarih;
                    }
                    else
                    {
                        aod[recNo].Hatali = true;
                    }
                    // Metadata gets plu followed by zaman, and the second pass appends to this
                    // same string.
                    aod[recNo].Metadata = plu + zaman;
                    recNo++;

                }
            }
            catch (Exception exc)
            {
                br.Close();
                throw new Exception("Alibi formatı hatalı" + Environment.NewLine + exc.Message);
            }

            br.Close();

            ChangeMessage("İkinci alibi bölgesi okunuyor.");
            Program.SerialInterface.ClearReceivedData();
            Program.SerialInterface.SendData("ALIBI F-->03CAA7-07FFFF\r\n", 10, 20, "ALIBISON\r\n");
            if (Program.SerialInterface.HataKodu != 0)
            {
                Messagebox.ShowErrorMessage(Program.SerialInterface.HataGoster(Program.SerialInterface.HataKodu), Properties.Resources.label_Hata);
            }

            bw = new BinaryWriter(new FileStream("alibi2.dat", FileMode.Create));
            bw.Write(Program.SerialEncoding.GetBytes(Program.SerialInterface.GetActualObjectBuffer()));
            Program.SerialInterface.ClearReceivedData();
            bw.Flush();
            bw.Close();
            bw = null;
            ChangeMessage("Alibi verisi değerlendiriliyor.");
            br = new BinaryReader(new FileStream("alibi2.dat", FileMode.Open));

            if (!IsValidAlibiFile(br))
            {
                br.Close();
                throw new Exception("Alibi dosyası hatalı");
            }

            bw = new BinaryWriter(new FileStream("alibiprocess2.dat", FileMode.Create));
            // The same checking runs with a record length of 14, so a bad block marks a different
            // span of entries than in the first pass.
            ReconstructAlibiData(bw, br, aod, 14);
            bw.Flush();
            bw.Close();
            br.Close();
            br = new BinaryReader(new FileStream("alibiprocess2.dat", FileMode.Open));
            recNo = 0;
            try
            {
                while (br.Read(buffer, 0, 14) == 14 && recNo < 19700)
                {

                    string zaman;
                    long tutar;
                    int no;
                    long agirlik;
                    Protocol.ResolveAlibiFormat2(buffer, out no, out tutar, out agirlik, out zaman);
                    aod[recNo].Agirlik = agirlik;
                    aod[recNo].FisNo = no;
                    aod[recNo].Tutar = tutar;
                    DateTime tarih;
                    if (DateTime.TryParse(zaman, out tarih))
                    {
                        // Only the hour and minute are used: a zaman of "14:35" adds 14 hours and
                        // 35 minutes to the date set in the first pass.
                        aod[recNo].Zaman = aod[recNo].Zaman.Add(new TimeSpan(int.Parse(zaman.Split(':')[0]), int.Parse(zaman.Split(':')[1]), 0));
                    }
                    else
                    {
                        aod[recNo].Hatali = true;
                    }
                    aod[recNo].Metadata += zaman + no + tutar + agirlik;

                    recNo++;

                }
            }
            catch (Exception exc)
            {
                br.Close();
                throw new Exception("Alibi formatı hatalı" + Environment.NewLine + exc.Message);
            }

            br.Close();
            ChangeMessage("Alibi kaydediliyor.");
            var dal = new Data.DataAccessLayer.AlibiDataAccessLayer();
            // The alibi table is emptied and all 19700 entries are added, including entries that
            // neither pass filled.
            dal.DeleteTable();
            foreach (var item in aod)
            {
                dal.AddDataDirectly(item);
            }
        }

        /// <summary>
        /// Walks the file after its header in 78-byte blocks. The first 75 bytes are checksummed
        /// with Genel.CheckSum and compared to byte 75. Whether or not they match, bytes 11 to 74
        /// of the block (64 bytes) are appended to w, so the process file holds only payload. The
        /// loop stops at the first read that returns fewer than 78 bytes.
        /// </summary>
        static void ReconstructAlibiData(BinaryWriter w, BinaryReader breader, List<AlibiDataObject> alibiler, int recordLength)
        {
            int count = 0;
            byte[] buffer = new byte[78];

            while (breader.Read(buffer, 0, 78) == 78)
            {
                byte[] record = new byte[75];
                Array.Copy(buffer, 0, record, 0, 75);
                var checks = Genel.CheckSum.GetCheckSum(record);
                if (checks != buffer[75])
                {
                    // A block's 64 payload bytes hold the records that start near
                    // count*64/recordLength. When count is a multiple of recordLength, for example
                    // length 14 and count 0, start is 0 and stop is 0 + 4 + 1 = 5, so entries 0 to
                    // 5 are marked.
                    if (count % recordLength == 0)
                    {
                        var start = (count / recordLength) * 64;
                        var stop = start + (64 / recordLength) + 1;
                        for (int alibi = start; alibi <= stop; alibi++)
                        {
                            alibiler[alibi].Hatali = true;
                        }
                    }
                    else
                    {
                        // For example, with len 7 and count 3, integer division gives
                        // (3*64)/7+1 = 28 and (4*64)/7+1 = 37, so records 28 to 37 are marked.
                        var start = ((count * 64) / recordLength) + 1;
                        var stop = (((count + 1) * 64) / recordLength) + 1;
                        for (int alibi = start; alibi <= stop; alibi++)
                        {
                            // For the last blocks the upper index can pass the end of the list, so
                            // it is bounded by the list size here.
                            if (alibi < 19700)
                                alibiler[alibi].Hatali = true;
                        }
                    }
                }
                count++;
                byte[] b = new byte[64];
                Array.Copy(record, 11, b, 0, 64);
                w.Write(b);

            }
        }

        /// <summary>
        /// Checks that the file starts with the 16-byte "ALIBIBASLANGIC\r\n" and ends with the
        /// 10-byte "ALIBISON\r\n", decoding both with Program.FileEncoding. On success the position
        /// is left at 16, just after the header, which is where ReconstructAlibiData starts
        /// reading. On failure the position is left wherever the check stopped.
        /// </summary>
        static bool IsValidAlibiFile(BinaryReader breader)
        {
            byte[] buffer = new byte[16];
            breader.Read(buffer, 0, 16);
            var received = Program.FileEncoding.GetString(buffer);
            if (received != "ALIBIBASLANGIC\r\n")
            {
                return false;
            }
            buffer = new byte[10];
            breader.BaseStream.Position = breader.BaseStream.Length - 10;
            breader.Read(buffer, 0, 10);
            received = Program.FileEncoding.GetString(buffer);
            if (received != "ALIBISON\r\n")
            {
                return false;
            }
            breader.BaseStream.Position = 16; //ReadHeader
            return true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is refused while busy, so the window cannot close in the middle of a
            // download; Cancel is the way to stop one.
            if (busy)
            {
                e.Cancel = true;
            }
        }

        private void btnIptal_Click(object sender, RoutedEventArgs e)
        {
            // Only sets the flag. The running routine returns at its next per-record check, and
            // btnKaydet_Click then finishes and closes the window.
            userCanceled = true;
        }
    }
}
