/*
 * Tests the serial layer end to end over TCP, with port names of the form host:port.
 * SerialInterface and ComObject talk either to ScaleStandIn or to a short script behind a
 * TcpListener. The shared ScaleStandIn is set up once and its port written into the ComPort
 * setting, because Program keeps the SerialInterface it first makes. Each test on that line opens
 * it, runs its exchanges and closes it in a finally block, so the next test can open it again. The
 * Device helper builds a fresh ComObject against a one-connection script, to check how its waits
 * end on expected text, cancel and time-out, and how it keeps arriving data.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MelroNor;
using SeldeRio.Communication;
using SeldeRio.Communication.Protocol;
using SeldeRio.StandIns;
using Xunit;

namespace SeldeRio.Tests
{
    public class SerialTests
    {
        /// <summary>
        /// One scale for the whole run, since Program keeps the SerialInterface it first makes. Its
        /// port reaches the program through the ComPort setting.
        /// </summary>
        static readonly ScaleStandIn Scale = new ScaleStandIn();

        static SerialTests()
        {
            Program.MySettings.ComPort = Scale.PortName;
            // Set before any frame is built, so Ş, İ and Ü in names and fixed lines are encoded as
            // single bytes.
            Program.SerialEncoding = Encoding.GetEncoding(Genel.Encodings.IBM857);
        }

        /// <summary>
        /// Every test instance gets the same SerialInterface, which is why each test closes it
        /// before the next one opens it.
        /// </summary>
        readonly SerialInterface line = Program.SerialInterface;

        [Fact]
        public void UploadReachesTheScale()
        {
            line.Open();
            try
            {
                // Each upload is retried until the OK CR LF reply, with counts of 20 and 20, or 50
                // and 50 for the longer fixed-line frame; producer 3 is sent as 2 and is found
                // under key 2.
                line.SendDataByRetry(Protocol.GetProductUpdateData(7, 12.5f, 1.5f, "Elma"), 20, 20, "OK\r\n");
                line.SendDataByRetry(Protocol.GetCustomerUpdateData(3 - 1, "Ali"), 20, 20, "OK\r\n");
                line.SendDataByRetry(Protocol.GetParameterUpdateData("SN03", "ICR", string.Format("{0,-32}", "HOŞ GELDİNİZ")), 50, 50, "OK\r\n");
            }
            finally
            {
                line.Close();
            }
            // The device stores each field as the same fixed-width text the protocol built.
            ScaleStandIn.Product product = Scale.Products[7];
            Assert.Equal(new[] { "001250", "00001.5", "Elma            " }, new[] { product.Fiyat, product.Dara, product.Isim });
            Assert.Equal("Ali       ", Scale.Producers[2]);
            Assert.Equal("HOŞ GELDİNİZ".PadRight(32), Scale.FixedLines[3]);
        }

        /// <summary>
        /// Each reply is taken as the download window does: wait for the line end, take the buffer,
        /// clear it, read the record.
        /// </summary>
        string Ask(byte[] query, string until, int length = 0)
        {
            // The length is 0 unless given; only the setting query passes one.
            line.SendDataByRetry(query, 20, 50, until, length);
            string buffer = line.GetActualObjectBuffer();
            // Clearing after the read leaves the next query's reply alone in the buffer.
            line.ClearReceivedData();
            return buffer;
        }

        [Fact]
        public void DownloadReadsProductsProducersFixedLinesAndSettings()
        {
            Scale.Products[1] = new ScaleStandIn.Product { Fiyat = "000250", Dara = "00000.1", Isim = "Ekmek" };
            Scale.Products[2] = new ScaleStandIn.Product { Fiyat = "012000", Dara = "00001.5", Isim = "Peynir" };
            Scale.FixedLines[4] = "TEŞEKKÜRLER".PadRight(32);
            // The key is the three-character right-aligned form produced by the query's {0,3}
            // format.
            Scale.Settings[" 13"] = "000120";
            Scale.Producers[4] = "Veli";
            int plu, no;
            string fiyat, dara, isim, metin, deger;
            line.Open();
            try
            {
                Assert.True(Protocol.RipProductData(Ask(Protocol.GetProductBasicQueryData(1), "\r\n"), out plu, out fiyat, out dara, out isim));
                Assert.Equal("1 000250 00000.1 Ekmek           ", string.Join(" ", plu, fiyat, dara, isim));
                Assert.True(Protocol.RipProductData(Ask(Protocol.GetProductBasicQueryData(2), "\r\n"), out plu, out fiyat, out dara, out isim));
                Assert.Equal("2 012000 00001.5 Peynir          ", string.Join(" ", plu, fiyat, dara, isim));

                Assert.True(Protocol.RipConstantTextData(Ask(Protocol.GetConstTextQueryData(4), "\r\n"), out metin));
                Assert.Equal("TEŞEKKÜRLER".PadRight(32), metin);

                // The reply is read until OK CR LF and split at each CR LF; the setting record is
                // the second piece, index 1.
                string[] values = Ask(Protocol.GetSettingQueryData(string.Format("{0,3}", "13")), "OK\r\n", 20).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.True(Protocol.RipSettingData(values[1], out deger));
                Assert.Equal("000120", deger);

                // With MilkIndicator on, a first producer query with 0 is sent and its reply
                // dropped before asking for index 4.
                Scale.MilkIndicator = true;
                Ask(Protocol.GetCustomerBasicQueryData(0), "\r\n");
                // Producer 5 is asked for as 4, and the name comes back padded to 10 characters.
                Assert.True(Protocol.RipCustomerData(Ask(Protocol.GetCustomerBasicQueryData(5 - 1), "\r\n"), out no, out isim));
                Assert.Equal("5 Veli      ", no + " " + isim);
            }
            finally
            {
                // Reset in finally, so later tests see the device without it, even after a failed
                // assert.
                Scale.MilkIndicator = false;
                line.Close();
            }
        }

        [Fact]
        public void AlibiDumpRecordsAreRead()
        {
            Scale.Alibi.Clear();
            // Tarih and Saat are given as decimal numbers, for example 150623 and 930, and read
            // back as 15.06.23 and 09:30.
            Scale.Alibi.Add(new ScaleStandIn.AlibiRecord { Plu = 17, Tarih = 150623, Tutar = 1250, Agirlik = 1500, Saat = 930, FisNo = 1201 });
            Scale.Alibi.Add(new ScaleStandIn.AlibiRecord { Plu = 250, Tarih = 160623, Tutar = 99, Agirlik = 5, Saat = 931, FisNo = 1202 });
            byte[] first, second;
            line.Open();
            try
            {
                line.ClearReceivedData();
                line.SendData("ALIBI F-->01AFFB-03CAA7\r\n", 10, 20, "ALIBISON\r\n");
                // Error code 0 after a reply that ended on the expected text.
                Assert.Equal(0, line.HataKodu);
                // The text is turned back into bytes with the line's encoding, so the records can
                // be read as binary.
                first = Program.SerialEncoding.GetBytes(line.GetActualObjectBuffer());
                line.ClearReceivedData();
                line.SendData("ALIBI F-->03CAA7-07FFFF\r\n", 10, 20, "ALIBISON\r\n");
                second = Program.SerialEncoding.GetBytes(line.GetActualObjectBuffer());
            }
            finally
            {
                line.Close();
            }
            string tarih, saat;
            long pluNo, tutar, agirlik;
            int fisNo;
            // The records start after the 16-byte start marker and a block's 11-byte address field.
            Assert.Equal("ALIBIBASLANGIC\r\n", Encoding.ASCII.GetString(first, 0, 16));
            Assert.Equal("ALIBISON\r\n", Encoding.ASCII.GetString(first, first.Length - 10, 10));
            // Skipping 7 more bytes passes the first 7-byte record, so this reads the second one:
            // PLU 250 on 16.06.23.
            Protocol.ResolveAlibiFormat1(first.Skip(27 + 7).ToArray(), out tarih, out pluNo);
            Assert.Equal("250 16.06.23", pluNo + " " + tarih);
            // The second range gives the other record layout, and its first record is the first
            // one added, receipt 1201.
            Protocol.ResolveAlibiFormat2(second.Skip(27).ToArray(), out fisNo, out tutar, out agirlik, out saat);
            Assert.Equal("1201 1250 1500 09:30", string.Join(" ", fisNo, tutar, agirlik, saat));
        }

        [Fact]
        public void ReplyThatNeverComesFailsWithTheStartTimeOut()
        {
            line.Open();
            try
            {
                // No OK comes, so SendDataByRetry throws a plain Exception with the
                // HATA_BASLANGICVERISIGELMEDI text and leaves HataKodu at BZamanAsimi.
                Exception e = Assert.Throws<Exception>(() => line.SendDataByRetry(Protocol.GetParameterQueryData("XXXX", "YYY"), 2, 2, "OK\r\n"));
                Assert.Equal((int)ComObject.HataKodlari.BZamanAsimi, line.HataKodu);
                Assert.Equal(Genel.TellaRel.MetinAl("HATA_BASLANGICVERISIGELMEDI"), e.Message);
            }
            finally
            {
                line.Close();
            }
        }

        /// <summary>
        /// A ComObject on a line whose other end runs the given script.
        /// </summary>
        static ComObject Device(Action<NetworkStream> script)
        {
            // Port 0 lets the system choose a free port, read back from LocalEndpoint for the
            // ComObject's port name.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // One connection is served on a worker thread; after the script, the loop reads and
            // discards until the ComObject side closes, so the line stays open while the test
            // waits.
            Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    script(client.GetStream());
                    while (client.GetStream().Read(new byte[16], 0, 16) > 0) { }
                }
                listener.Stop();
            });
            return new ComObject("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, new ComPortParams());
        }

        static void Send(NetworkStream stream, string text, int afterMilliseconds)
        {
            Thread.Sleep(afterMilliseconds);
            // text.Length is the byte count only because ASCII gives one byte per character.
            stream.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
        }

        [Fact]
        public void WaitsEndOnTheExpectedTextOrOnCancel()
        {
            // After 300 ms the device sends xxOK and a CR LF; the wait ends on OK with HataKodu 0,
            // and sData holds everything received, the leading xx and the CR LF included.
            using (ComObject com = Device(s => Send(s, "xxOK\r\n", 300)))
            {
                com.VeriBekle(50, 50, "OK");
                Assert.Equal(0, com.HataKodu);
                Assert.Equal("xxOK\r\n", com.sData);
            }
            // The device stays silent with both counts 0, so only the BeklemeIptal call from
            // another thread ends the wait, leaving KullaniciIptalEtti.
            using (ComObject com = Device(s => { }))
            {
                Task.Run(() => { Thread.Sleep(300); com.BeklemeIptal(); });
                com.VeriBekle(0, 0, "OK");
                Assert.Equal((int)ComObject.HataKodlari.KullaniciIptalEtti, com.HataKodu);
            }
            // With no expected text only a time-out ends the wait.
            foreach (string nothing in new[] { "", null })
            {
                using (ComObject com = Device(s => { }))
                {
                    com.VeriBekle(2, 2, nothing);
                    Assert.Equal((int)ComObject.HataKodlari.BZamanAsimi, com.HataKodu);
                }
            }
        }

        [Fact]
        public void TimersStopWithTheObject()
        {
            // The wait is cancelled after 100 ms and the object disposed; the half-second pause
            // gives any timer still running time to change HataKodu, which must still read
            // KullaniciIptalEtti.
            ComObject com = Device(s => { });
            Task.Run(() => { Thread.Sleep(100); com.BeklemeIptal(); });
            com.VeriBekle(3, 3, "OK");
            com.Dispose();
            Thread.Sleep(500);
            Assert.Equal((int)ComObject.HataKodlari.KullaniciIptalEtti, com.HataKodu);
        }

        [Fact]
        public void DataArrivingWhileTheBufferIsReadIsKept()
        {
            string chunk = "0123456789";
            // The device sends once the line is open: the constructor throws away what came before.
            using (ComObject com = Device(s => { s.ReadByte(); for (int i = 0; i < 300; i++) Send(s, chunk, 1); }))
            {
                // The single 0x3F byte is what the script's ReadByte waits for before it starts
                // sending.
                com.SendData((byte)0x3F);
                StringBuilder read = new StringBuilder();
                DateTime end = DateTime.Now.AddSeconds(5);
                // sData is read again and again while 300 chunks arrive a millisecond apart; the
                // joined reads must equal the chunks exactly, so no read may lose or repeat data.
                while (read.Length < 300 * chunk.Length && DateTime.Now < end)
                {
                    read.Append(com.sData);
                }
                Assert.Equal(string.Concat(Enumerable.Repeat(chunk, 300)), read.ToString());
            }
        }

        [Fact]
        public void ReplyWithALengthWaitsForAllOfIt()
        {
            // The device sends OK12 at once and the rest 300 ms later.
            using (ComObject com = Device(s => { s.ReadByte(); Send(s, "OK12", 0); Send(s, "345678", 300); }))
            {
                // With a length of 8 the wait does not end at the OK in the first part but holds
                // until the second part has come, giving all 10 characters.
                com.SendData(new byte[] { 0x3F }, 50, 50, "OK", 8);
                Assert.Equal(0, com.HataKodu);
                Assert.Equal("OK12345678", com.sData);
            }
        }
    }
}
