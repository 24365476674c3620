/*
 * Sends data over a serial port and blocks until an expected reply arrives, a timer runs out or
 * the wait is cancelled. Each received chunk is appended, under tamponKilidi, both to a byte
 * stream (read and cleared through sData) and to a text buffer that ChkRaise_PoolDataReceivedEvent
 * searches for the expected start string. The waiting SendData and VeriBekle overloads call
 * ResetObject to clear buffers and restart both timers, write, check once for a match, then spin
 * on Application.DoEvents until ExitLoop is set by a match, a timer tick or BeklemeIptal. The
 * result is left in HataKodu, which HataGoster turns into localized text.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Timers;

namespace MelroNor
{
    public class ComObject : IDisposable
    {
        #region Değişken Tanımlamaları

        /// <summary>
        /// Caps stempdata only; before each append the oldest characters are removed so that 10240
        /// remain, so the buffer can briefly exceed this by one chunk.
        /// </summary>
        private const int MAKSIMUMUZUNLUK = 10240;// Tampon Boyutu, Overflow oluyor ise bu değeri arttır.

        // Exception ve Olay anslatım ozellikleri
        private bool bClosed;
        public enum HataKodlari
        {
            /// <summary>
            /// The first five values equal the System.IO.Ports.SerialError values, so
            /// onErrorReceived can cast the port's error type straight into HataKodu; the rest are
            /// this class's own codes.
            /// </summary>
            RXOver = 1, //SerialError.RXOver: Vt dolu hala karakter alındı..
            Overrun = 2,//SerialError.Overrun: Vt den deger okunmadan yeni deger yukleme islemi gerceklesti
            RXParity = 4,//SerialError.RXParity: RX parity hatası
            Frame = 8, //SerialError.Frame: erisilemeyen karaltar mevcut,
            TXFull = 256,//Tampon dolu hala byte ekleniyor 

            VZamanAsimi = 10, //Veri Alma Zaman AŞimı
            BZamanAsimi = 15, //Başlangıç Veri Zaman Aşımı
            TamponDolu = 21, // Tampon Dolu
            KullaniciIptalEtti = 56 //Kullanici Iptal Etti
        }

        public delegate void PoolDataReceivedDelegate(object sender, EventArgs e);
        public event PoolDataReceivedDelegate PoolDataReceived;

        public delegate void SerialErrorDelegate(object sender, EventArgs e);
        public event SerialErrorDelegate SerialErrorOccoured;

        public delegate void PoolTimeOutDelegate(object sender, EventArgs e);
        public event PoolTimeOutDelegate PoolTimeOut;

        public delegate void DataReceivedDelegate(object sender, EventArgs e);
        public event DataReceivedDelegate DataReceived;

        public delegate void PoolStartTimeOutDelegate(object sender, EventArgs e);
        public event PoolStartTimeOutDelegate StartTimeOut;
        //*************************************************

        private SerialPort sPort;

        /// <summary>
        /// Both timers keep their default auto-reset, so they tick repeatedly until ResetTimer or
        /// Dispose stops them.
        /// </summary>
        private System.Timers.Timer vtmr = new System.Timers.Timer();//Veri zaman aşım düzgü
        private System.Timers.Timer btmr = new System.Timers.Timer();//Baslangıc Veri Zaman Aşım düzgü

        private System.Timers.ElapsedEventHandler btimerEventHandler, vtimerEventHandler;

        /// <summary>
        /// When nonzero, a match also needs this many characters present counting from the start of
        /// the expected string; ResetObject sets it back to 0.
        /// </summary>
        private int veriUzunlugu = 0;

        /// <summary>
        /// Raw bytes of everything received since the last reset or sData read.
        /// </summary>
        private MemoryStream sdata = new MemoryStream();

        // Okunan Verinin Eklenecegi Temp Alan
        private StringBuilder stempdata = new StringBuilder();

        // sdata ve stempdata hem seri port iş parçacığında hem bekleyen iş parçacığında kullanılır.
        private readonly object tamponKilidi = new object();

        // Beklenen Baslangıc Verisi
        private string beklenenveri = string.Empty;

        /// <summary>
        /// Both time-outs are in units of 100 ms (5 gives a 500 ms interval); zero or less leaves
        /// that timer stopped.
        /// </summary>
        private int vZamanAsim = 1;
        private int bZamanAsim = 1;

        // Zaman Aşım Bekleme Durumu
        private bool vZamanAsimiIptal = false;
        /// <summary>
        /// When true, a tick of the start timer is ignored; onDataReceived sets it once any data
        /// arrives.
        /// </summary>
        private bool bZamanAsimiIptal = false;
        private bool IlkVeriGeldi = false;

        // VeriBekle Sonlandır Sembolü
        private bool ExitLoop = false;

        //Hata Kodu
        private int hataKodu = 0;

        /// <summary>
        /// Kept in a field so Dispose can detach the same delegate that the constructors attached.
        /// </summary>
        private SerialDataReceivedEventHandler SerialDataReceived;

        private Encoding defaultEncoding;
        #endregion

        #region Yapıcı tanımlaması
        /// <summary>
        /// Opens the named port at once; the pending input is read and dropped before the handlers
        /// are attached, so it never reaches the buffers or events.
        /// </summary>
        public ComObject(string Portname, ComPortParams Parametreler)
        {
            Baslangic(); //Sınıfın yapilandigi ayarlar.

            sPort.PortName = Portname;
            GetConnParameters(Parametreler);
            sPort.Open();
            sPort.ReadExisting(); //port acilir acılmaz bir kez okunur ne olursa olsun abandoned gelebiliyor. Direk okun gitsin 

            sPort.DataReceived += SerialDataReceived;

            sPort.ErrorReceived += new System.IO.Ports.SerialErrorReceivedEventHandler(onErrorReceived);
        }

        /// <summary>
        /// Tries each port from SerialPort.GetPortNames in turn and keeps the first that opens; a
        /// port refusing access is skipped, any other failure closes it before moving on.
        /// </summary>
        public ComObject(ComPortParams Parametreler)
        {
            Baslangic(); //Sınıfın yapilandigi ayarlar.
            string[] ports = SerialPort.GetPortNames();
            foreach (string port in ports)
            {
                sPort.PortName = port;
                try
                {
                    GetConnParameters(Parametreler);
                    sPort.Open();
                    sPort.ReadExisting(); //port acilir acılmaz bir kez okunur ne olursa olsun abandoned gelebiliyor. Direk okun gitsin 
                    sPort.DataReceived += SerialDataReceived;
                    sPort.ErrorReceived += new System.IO.Ports.SerialErrorReceivedEventHandler(onErrorReceived);
                }
                catch (UnauthorizedAccessException)
                {
                    continue;
                }
                catch
                {
                    sPort.Close();
                    continue;
                }
                break;
            }
            // With no port opened, PortName returns this placeholder text and the user is shown an
            // error; the object is still returned unopened.
            if (!sPort.IsOpen)
            {
                sPort.PortName = "Boş port yok";
                Genel.Messagebox.ShowErrorMessage(Genel.TellaRel.MetinAl("HATA_BOSPORTYOK"), "Hata");
            }
        }

        private void Baslangic()
        {
            try
            {
                // Sets the port encoding that DefaultEncoding, sData and the string SendData
                // overloads all use to turn text into bytes and back.
                defaultEncoding = Encoding.GetEncoding(Genel.Encodings.IBM857);
                btimerEventHandler += new System.Timers.ElapsedEventHandler(btimertick);
                vtimerEventHandler += new System.Timers.ElapsedEventHandler(vtimertick);

                sPort = new System.IO.Ports.SerialPort();
                sPort.Encoding = defaultEncoding;
                SerialDataReceived = new System.IO.Ports.SerialDataReceivedEventHandler(onDataReceived);
                IlkVeriGeldi = false;

                btmr.Elapsed += btimerEventHandler;
                vtmr.Elapsed += vtimerEventHandler;

            }
            catch (Exception ex)
            {
                Genel.ZenreTec.ExceptionHandler(ex, new string[0]);
            }

        }
        #endregion

        #region Yıkıcı Tanımlama

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the disposing path does work; bClosed is set before closing so a DataReceived call
        /// already in progress does nothing further.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            // dispose IDesposable objects, close connections if object is being disposed
            if (disposing)
            {
                if (sPort.IsOpen)
                {
                    sPort.DataReceived -= SerialDataReceived;
                    bClosed = true;
                    sPort.DiscardInBuffer();
                    sPort.Close();

                }
                btmr.Dispose();
                vtmr.Dispose();
            }
        }
        ~ComObject()
        {
            Dispose(false);
        }
        #endregion

        #region Veri geldiginde

        /// <summary>
        /// Runs on the port's event thread. Restarting the timers here means the data time-out
        /// measures silence since the last chunk, and setting bZamanAsimiIptal afterwards disarms
        /// the start time-out once anything has arrived.
        /// </summary>
        private void onDataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                if (!this.bClosed)
                {
                    //Eof dönülürse gerçi olmasa gerek sadece char fileformatını okuyanlar için bu durum tanımlanmış çıkıs yap.
                    if (e.EventType == System.IO.Ports.SerialData.Eof)
                    {
                        return;
                    }
                    ResetTimer(false);

                    bZamanAsimiIptal = true;
                    string xdata;
                    // Read and appended under the lock, so a reset or a read of the buffers on the
                    // waiting thread comes wholly before or after this chunk.
                    lock (tamponKilidi)
                    {
                        xdata = sPort.ReadExisting();
                        byte[] mydata = DefaultEncoding.GetBytes(xdata);
                        try
                        {
                            sdata.Write(mydata, 0, mydata.Length);
                        }
                        catch (Exception Exc)
                        {
                            // The wrapped exception is caught by the outer handler below, so no
                            // exception leaves this event.
                            throw new System.Exception(Exc.Message, Exc);
                        }
                        if (stempdata.Length > MAKSIMUMUZUNLUK)
                        {
                            stempdata.Remove(0, stempdata.Length - MAKSIMUMUZUNLUK);
                        }
                        stempdata.Append(xdata);
                    }

                    // DataReceived is raised for every chunk, while the match check runs only when
                    // an expected string is set.
                    if (DataReceived != null)
                    {
                        Genel.ZenreTec.OlayCalistir(DataReceived, this, new EventArgs());
                    }

                    if (!string.IsNullOrEmpty(beklenenveri))
                    {
                        ChkRaise_PoolDataReceivedEvent();
                    }

                }
            }
            catch (Exception Exc)
            {
                Genel.ZenreTec.ExceptionHandler(Exc, new string[0]);
            }
        }
        #endregion

        #region İlgili olayları tetikle

        private void ChkRaise_PoolDataReceivedEvent()
        {
            if (string.IsNullOrEmpty(beklenenveri))
            {
                return;
            }
            string strtempdata;
            // The match and ExitLoop are set under the lock that ResetObject clears the buffers in,
            // so a reply found before a reset cannot end the next wait.
            lock (tamponKilidi)
            {
                strtempdata = stempdata.ToString();
            // Example with expected "AB" and veriUzunlugu 5: buffer "xxABCDE" gives index 2 and 2
            // + 5 = 7, equal to the length 7, so it matches; "xxABCD" does not yet.
            if ((veriUzunlugu == 0 && strtempdata.IndexOf(beklenenveri) >= 0) || (veriUzunlugu != 0 && strtempdata.IndexOf(beklenenveri) >= 0 && strtempdata.IndexOf(beklenenveri) + veriUzunlugu <= strtempdata.Length))
            {
                if (PoolDataReceived != null)
                {
                    // Subscribers run on the calling thread while the lock is held, before
                    // ExitLoop is set.
                    PoolDataReceived(this, new EventArgs());
                }
                ExitLoop = true;
                vZamanAsimiIptal = true;
            }
            }
        }
        private void onErrorReceived(object sender, System.EventArgs e)
        {
            if (SerialErrorOccoured != null)
            {
                // HataKodu is updated only when some handler is subscribed.
                hataKodu = (int)((SerialErrorReceivedEventArgs)e).EventType;
                Genel.ZenreTec.OlayCalistir(SerialErrorOccoured, this, e);
            }
        }
        #endregion

        #region Ayarları yükle

        private void GetConnParameters(ComPortParams Parametreler)
        {
            sPort.BaudRate = Parametreler.Baudrate;
            sPort.DataBits = Parametreler.Databits;
            sPort.StopBits = Parametreler.Stopbits;
            sPort.Handshake = Parametreler.Handshake;
            sPort.Parity = Parametreler.Parity;
        }

        #endregion

        #region Public Özellikler

        public System.Text.Encoding DefaultEncoding
        {
            get { return sPort.Encoding; }
            set { sPort.Encoding = value; }
        }

        public string PortName
        {
            get
            {
                if (sPort != null)
                {
                    return sPort.PortName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Reading returns everything received since the last read or reset and then replaces the
        /// stream with an empty one, so a second read right after returns an empty string. The
        /// nested lock in the setter is re-entered by the same thread.
        /// </summary>
        public string sData
        {
            get
            {
                lock (tamponKilidi)
                {
                    sdata.Position = 0;
                    byte[] buffer = new byte[sdata.Length];
                    sdata.Read(buffer, 0, (int)sdata.Length);
                    string tempSData = DefaultEncoding.GetString(buffer);

                    //Okunan sdata degeri sıfırlanır
                    this.sData = string.Empty;

                    return tempSData;
                }
            }
            set
            {
                lock (tamponKilidi)
                {
                    sdata.Close();
                    sdata.Dispose();
                    sdata = new MemoryStream();
                    sdata.Write(DefaultEncoding.GetBytes(value), 0, value.Length);
                }
            }
        }

        #endregion

        #region Beklemede olayım

        //Senkron ise beklesin de olaylar dogduku anda veri burda geldigi icin beklenen veriyi karsılastır
        public void VeriBekle(int vZamanAsimi, int bZamanAsimi, string BeklenenVeri)
        {
            vZamanAsim = vZamanAsimi;
            bZamanAsim = bZamanAsimi;
            beklenenveri = BeklenenVeri; //Zaten beklenen veri gelmiş olabilir bu durumlara da bakmak gerek

            ResetObject();
            ChkRaise_PoolDataReceivedEvent();
            while (ExitLoop == false)
            {
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Keeps the previous expected string and does no immediate check; with both time-outs zero
        /// or less, only a match or BeklemeIptal ends the wait.
        /// </summary>
        public void VeriBekle(int vZamanAsimi, int bZamanAsimi)
        {
            vZamanAsim = vZamanAsimi;
            bZamanAsim = bZamanAsimi;

            ResetObject();
            while (ExitLoop == false)
            {
                System.Windows.Forms.Application.DoEvents();
            }
        }

        #endregion

        #region Veri Bekleme zaman asımı vesaire
        /// <summary>
        /// Drops bytes still waiting in the port one at a time and starts fresh buffers, so a reply
        /// to an earlier request cannot satisfy this wait. HataKodu returns to 0 and stays there if
        /// a match ends the wait.
        /// </summary>
        private void ResetObject()
        {
            while (sPort.BytesToRead > 0)
            {
                sPort.ReadByte();
            }
            lock (tamponKilidi)
            {
                sdata = new MemoryStream();
                stempdata = new StringBuilder();
                this.ExitLoop = false;
            }
            this.IlkVeriGeldi = false;
            this.hataKodu = 0;
            // Held until ResetTimer restarts the timers, so a data time-out tick left over from
            // the last wait cannot end this one.
            vZamanAsimiIptal = true;
            bZamanAsimiIptal = false;
            veriUzunlugu = 0;
            ResetTimer(true);
        }
        /// <summary>
        /// IlkCagirma true keeps the data time-out disarmed after restart, so before any data only
        /// the start time-out can end the wait; onDataReceived passes false to arm it.
        /// </summary>
        private void ResetTimer(bool IlkCagirma)
        {
            btmr.Stop();
            if (bZamanAsim > 0)
            {
                btmr.Interval = bZamanAsim * 100;
                btmr.Start();
            }
            bZamanAsimiIptal = false;

            vtmr.Stop();
            if (vZamanAsim > 0)
            {
                vtmr.Interval = vZamanAsim * 100;
                vtmr.Start();
            }
            vZamanAsimiIptal = IlkCagirma;
        }
        /// <summary>
        /// Sets code 10 and ends the wait; because the timer auto-resets it can fire again until
        /// the next reset.
        /// </summary>
        private void vtimertick(object sender, System.EventArgs e)
        {
            if (vZamanAsim != 0 && vZamanAsimiIptal == false)
            {
                if (PoolTimeOut != null)
                {
                    PoolTimeOut(this, new EventArgs());
                }

                hataKodu = (int)HataKodlari.VZamanAsimi;
                ExitLoop = true;
            }
        }
        private void btimertick(object sender, System.EventArgs e)
        {
            if (bZamanAsim != 0 && bZamanAsimiIptal == false)
            {
                hataKodu = (int)HataKodlari.BZamanAsimi;
                ExitLoop = true;
                // The time-out code and ExitLoop are set even when StartTimeOut is not raised.
                if (StartTimeOut != null && IlkVeriGeldi == false)
                {
                    StartTimeOut(this, new EventArgs());
                }
            }
        }
        #endregion

        #region Bekleme işlemlerini iptal et

        /// <summary>
        /// Ends any waiting loop at its next check and leaves code 56 in HataKodu.
        /// </summary>
        public void BeklemeIptal()
        {
            ExitLoop = true;
            hataKodu = (int)HataKodlari.KullaniciIptalEtti;
        }

        #endregion

        #region Veri yollama metodları
        public void SendData(string Data, int vZamanAsimi, int bZamanAsimi, string BeklenenVeri)
        {
            try
            {
                byte[] sentdata = DefaultEncoding.GetBytes(Data);
                // Every byte of value 237 in the encoded text is sent as 255 instead.
                for (int i = 0; i < sentdata.Length; i++)
                {
                    if (sentdata[i] == 237)
                    {
                        sentdata[i] = 255;
                    }
                }
                vZamanAsim = vZamanAsimi;
                bZamanAsim = bZamanAsimi;
                this.beklenenveri = BeklenenVeri;
                ResetObject();
                sPort.Write(sentdata, 0, sentdata.Length);
                ChkRaise_PoolDataReceivedEvent();
                while (this.ExitLoop == false)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception Exc)
            {
                Genel.ZenreTec.ExceptionHandler(Exc, new string[0]);
            }
        }

        public void SendData(byte[] Data, int vZamanAsimi, int bZamanAsimi, string Baslangic, int VeriUzunlugu)
        {
            try
            {
                vZamanAsim = vZamanAsimi;
                bZamanAsim = bZamanAsimi;
                this.beklenenveri = Baslangic;
                ResetObject();
                // Set after ResetObject because ResetObject sets veriUzunlugu back to 0.
                this.veriUzunlugu = VeriUzunlugu;
                sPort.Write(Data, 0, Data.Length);
                ChkRaise_PoolDataReceivedEvent();
                while (this.ExitLoop == false)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception Exc)
            {
                Genel.ZenreTec.ExceptionHandler(Exc, new string[0]);
            }
        }
        public void SendData(byte[] Data, int vZamanAsimi, int bZamanAsimi, string BeklenenVeri)
        {
            try
            {
                vZamanAsim = vZamanAsimi;
                bZamanAsim = bZamanAsimi;
                this.beklenenveri = BeklenenVeri;
                ResetObject();
                sPort.Write(Data, 0, Data.Length);
                ChkRaise_PoolDataReceivedEvent();
                while (this.ExitLoop == false)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception Exc)
            {
                Genel.ZenreTec.ExceptionHandler(Exc, new string[0]);
            }
        }
        /// <summary>
        /// Clears the received bytes and writes without waiting; the reply is collected later
        /// through sData or the events.
        /// </summary>
        public void SendData(byte[] Data)
        {
            try
            {
                this.sData = string.Empty;
                sPort.Write(Data, 0, Data.Length);
            }
            catch (Exception Exc)
            {
                Genel.ZenreTec.ExceptionHandler(Exc, new string[0]);
            }
        }
        public void SendData(byte Data)
        {
            try
            {
                this.sData = string.Empty;
                sPort.Write(new byte[] { Data }, 0, 1);
            }
            catch (Exception Exc)
            {
                Genel.ZenreTec.ExceptionHandler(Exc, new string[0]);
            }
        }

        public void SendData(string Data)
        {
            try
            {
                this.sData = string.Empty;
                byte[] sentdata = DefaultEncoding.GetBytes(Data);
                for (int i = 0; i < sentdata.Length; i++)
                {
                    if (sentdata[i] == 237)
                    {
                        sentdata[i] = 255;
                    }
                }
                sPort.Write(sentdata, 0, sentdata.Length);
            }
            catch (Exception Exc)
            {
                Genel.ZenreTec.ExceptionHandler(Exc, new string[0]);
            }
        }

        #endregion
        public string BeklenenVeri
        {
            get { return this.beklenenveri; }
        }
        #region Hatayı ögren
        public int HataKodu
        {
            get { return hataKodu; }
        }

        /// <summary>
        /// Maps a HataKodu value to localized text; TXFull adds the number, as in "(256)", and the
        /// other port error codes fall to the unknown-error text.
        /// </summary>
        public static string HataGoster(int ComHata)
        {
            HataKodlari HataVerenKod = (HataKodlari)ComHata;
            switch (HataVerenKod)
            {
                case HataKodlari.BZamanAsimi:
                    return Genel.TellaRel.MetinAl("HATA_BASLANGICVERISIGELMEDI");
                case HataKodlari.VZamanAsimi:
                    return Genel.TellaRel.MetinAl("HATA_VERIZAMANASIMI");
                case HataKodlari.TXFull:
                    return Genel.TellaRel.MetinAl("HATA_HABERLESMEHATASI") + "(" + ComHata.ToString() + ")";
                case HataKodlari.TamponDolu:
                    return Genel.TellaRel.MetinAl("HATA_TAMPONDOLDU");
                case HataKodlari.KullaniciIptalEtti:
                    return Genel.TellaRel.MetinAl("Sabit_ISLEMIPTAL");
                default:
                    return Genel.TellaRel.MetinAl("HATA_BILINMEYENHATA");
            }
        }
        #endregion
    }
}
