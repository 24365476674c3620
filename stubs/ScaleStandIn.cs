// Stand-in, not the scale: the weighing scale is a device and is not rebuilt. A loopback TCP
// listener plays the scale's end of the serial line for the SerialPort stand-in (port name
// "127.0.0.1:port"). It answers the frames that Protocol builds from what it holds: products
// 1..250, producers in 0-based slots (when it is a milk indicator), fixed lines SN01..SN10,
// settings menus 1.1..12.8 and alibi records. Update frames are stored and answered "OK\r\n"; a
// frame it does not know, or whose checksum is wrong, gets no answer. Every checksummed reply ends
// with CR LF, laid out as Protocol.Rip*, ResolveAlibiFormat1/2 and the alibi file checks read it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SeldeRio.StandIns
{
    internal class ScaleStandIn : IDisposable
    {
        internal class Product { public string Fiyat = "000000", Dara = "00000.0", Isim = ""; }

        internal class AlibiRecord { public int Plu, Tarih, Tutar, Agirlik, Saat, FisNo; }

        private static readonly Encoding Ibm857 = Encoding.GetEncoding("IBM857");
        private const int AlibiBolge1 = 0x01AFFB, AlibiBolge2 = 0x03CAA7;

        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Thread server;

        public readonly Dictionary<int, Product> Products = new Dictionary<int, Product>();
        public readonly Dictionary<int, string> Producers = new Dictionary<int, string>();
        public readonly Dictionary<int, string> FixedLines = new Dictionary<int, string>();
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
        public readonly List<AlibiRecord> Alibi = new List<AlibiRecord>();

        /// <summary>
        /// A milk indicator holds producers and answers the numbered query with them, not with
        /// products.
        /// </summary>
        public bool MilkIndicator;

        public ScaleStandIn()
        {
            for (int i = 1; i <= 250; i++) Products[i] = new Product();
            for (int i = 1; i <= 10; i++) FixedLines[i] = new string(' ', 32);
            for (int ust = 1; ust <= 12; ust++)
                for (int alt = 1; alt <= 8; alt++) Settings[string.Format("{0,3}", ust.ToString() + alt.ToString())] = "000000";
            listener.Start();
            server = new Thread(Serve);
            server.IsBackground = true;
            server.Start();
        }

        public string PortName
        {
            get { return "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        Converse(client.GetStream());
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Converse(NetworkStream stream)
        {
            List<byte> frame = new List<byte>();
            int b;
            try
            {
                while ((b = stream.ReadByte()) >= 0)
                {
                    frame.Add((byte)b);
                    int n = frame.Count;
                    if (n < 2 || frame[n - 2] != 0x0D || frame[n - 1] != 0x0A) continue;
                    byte[] reply;
                    lock (this) reply = Answer(frame.Take(n - 2).ToArray());
                    frame.Clear();
                    if (reply != null) stream.Write(reply, 0, reply.Length);
                }
            }
            catch (System.IO.IOException) { }
        }

        private byte[] Answer(byte[] frame)
        {
            string text = Ibm857.GetString(frame);
            if (text.StartsWith("OK")) return Record(int.Parse(text.Substring(2)));
            if (text.StartsWith("ALIBI F-->")) return AlibiDump(Convert.ToInt32(text.Substring(10, 6), 16));
            if (frame.Length < 2 || Sum(frame.Take(frame.Length - 1)) != frame[frame.Length - 1]) return null;
            text = text.Substring(0, text.Length - 1);

            if (text == "UP.VERI.ICR=?") return Record(MilkIndicator ? 0 : 1);
            if (text.StartsWith("UP.VERI.ICR="))
            {
                Products[int.Parse(text.Substring(12, 4))] = new Product { Fiyat = text.Substring(16, 6), Dara = text.Substring(22, 7), Isim = text.Substring(29) };
                return Ok();
            }
            if (text.StartsWith("UP.SN") && text.Substring(7, 5) == ".ICR=")
            {
                int line = int.Parse(text.Substring(5, 2));
                if (text.EndsWith("=?")) return Checksummed(text.Substring(0, 12) + FixedLines[line]);
                FixedLines[line] = text.Substring(12);
                return Ok();
            }
            if (text.StartsWith("UP.") && text.Length > 12 && text.Substring(7, 5) == ".ADI=")
            {
                Producers[int.Parse(text.Substring(3, 4))] = text.Substring(12);
                return Ok();
            }
            if (text.StartsWith("SET") && text.Substring(6, 1) == "?" && Settings.ContainsKey(text.Substring(3, 3)))
            {
                return Ok().Concat(Checksummed("SET" + text.Substring(3, 3) + "=" + Settings[text.Substring(3, 3)])).ToArray();
            }
            return null;
        }

        /// <summary>
        /// A product, or on a milk indicator a producer, checksummed like every other reply.
        /// </summary>
        private byte[] Record(int number)
        {
            if (MilkIndicator)
            {
                string name;
                if (!Producers.TryGetValue(number, out name)) name = "";
                return Checksummed("UP.VERI.ICR=" + number.ToString("0000") + Fit(name, 10));
            }
            Product p;
            if (!Products.TryGetValue(number, out p)) return null;
            return Checksummed("UP.VERI.ICR=" + number.ToString("0000") + p.Fiyat + p.Dara + Fit(p.Isim, 16));
        }

        /// <summary>
        /// The memory from the asked address: "ALIBIBASLANGIC\r\n", 78-byte blocks of an 11-byte
        /// address field, 64 bytes of records, their checksum and CR LF, then "ALIBISON\r\n". The
        /// first region holds PLU and date (7 bytes a record), the second amount, weight, time and
        /// receipt number (14 bytes), all least significant byte first.
        /// </summary>
        private byte[] AlibiDump(int start)
        {
            List<byte> records = new List<byte>();
            foreach (AlibiRecord a in Alibi)
            {
                if (start == AlibiBolge1) records.AddRange(Bytes(a.Plu, 4).Concat(Bytes(a.Tarih, 3)));
                else if (start == AlibiBolge2) records.AddRange(Bytes(a.Tutar, 4).Concat(Bytes(a.Agirlik, 4)).Concat(Bytes(a.Saat, 2)).Concat(Bytes(a.FisNo, 3)));
                else return null;
            }
            List<byte> dump = new List<byte>(Ibm857.GetBytes("ALIBIBASLANGIC\r\n"));
            for (int i = 0; i < records.Count; i += 64)
            {
                byte[] block = Ibm857.GetBytes((start + i).ToString("X6").PadRight(11)).Concat(records.Skip(i).Take(64)).Concat(new byte[64]).Take(75).ToArray();
                dump.AddRange(block);
                dump.AddRange(new[] { Sum(block), (byte)0x0D, (byte)0x0A });
            }
            dump.AddRange(Ibm857.GetBytes("ALIBISON\r\n"));
            return dump.ToArray();
        }

        private static IEnumerable<byte> Bytes(int value, int count)
        {
            for (int i = 0; i < count; i++) yield return (byte)(value >> (8 * i));
        }

        private static string Fit(string text, int width)
        {
            return text.PadRight(width).Substring(0, width);
        }

        private static byte[] Ok()
        {
            return Ibm857.GetBytes("OK\r\n");
        }

        private static byte[] Checksummed(string text)
        {
            byte[] data = Ibm857.GetBytes(text);
            return data.Concat(new[] { Sum(data), (byte)0x0D, (byte)0x0A }).ToArray();
        }

        /// <summary>
        /// The byte that brings the sum of the data to 0 mod 256.
        /// </summary>
        private static byte Sum(IEnumerable<byte> data)
        {
            return (byte)(256 - data.Sum(x => x) % 256);
        }
    }
}
