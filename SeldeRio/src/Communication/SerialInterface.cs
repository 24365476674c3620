using System;
using System.IO.Ports;
using System.Text;
using MelroNor;

namespace SeldeRio.Communication
{
    /// <summary>
    /// The program's line to the scale over MelroNor.ComObject. Open and Close may be called more
    /// than once; a send that gets no complete reply is tried again before it fails.
    /// </summary>
    class SerialInterface
    {
        private const int DenemeSayisi = 3;

        private readonly string portName;
        private readonly ComPortParams parametreler;
        private readonly Encoding encoding;
        private ComObject com;

        internal SerialInterface(string PortName, int BaudRate, Encoding Encoding)
        {
            portName = PortName;
            parametreler = new ComPortParams(Handshake.None, Parity.None, StopBits.One, BaudRate, 8);
            encoding = Encoding;
        }

        internal void Open()
        {
            if (com != null) return;
            com = new ComObject(portName, parametreler);
            if (encoding != null) com.DefaultEncoding = encoding;
        }

        internal void Close()
        {
            if (com == null) return;
            com.Dispose();
            com = null;
        }

        internal void SendDataByRetry(byte[] Data, int vZamanAsimi, int bZamanAsimi, string BeklenenVeri)
        {
            SendDataByRetry(Data, vZamanAsimi, bZamanAsimi, BeklenenVeri, 0);
        }

        /// <summary>
        /// With a reply length, the reply counts only when that many characters follow the start
        /// of the expected text. Throws with the last error's text when every try failed.
        /// </summary>
        internal void SendDataByRetry(byte[] Data, int vZamanAsimi, int bZamanAsimi, string BeklenenVeri, int VeriUzunlugu)
        {
            for (int i = 0; i < DenemeSayisi; i++)
            {
                com.SendData(Data, vZamanAsimi, bZamanAsimi, BeklenenVeri, VeriUzunlugu);
                if (com.HataKodu == 0) return;
            }
            throw new Exception(HataGoster(com.HataKodu));
        }

        internal void SendData(string Data, int vZamanAsimi, int bZamanAsimi, string BeklenenVeri)
        {
            com.SendData(Data, vZamanAsimi, bZamanAsimi, BeklenenVeri);
        }

        internal string GetActualObjectBuffer()
        {
            return com.sData;
        }

        internal void ClearReceivedData()
        {
            com.sData = string.Empty;
        }

        internal int HataKodu
        {
            get { return com.HataKodu; }
        }

        internal string HataGoster(int HataKodu)
        {
            return ComObject.HataGoster(HataKodu);
        }
    }
}
