/*
 * Tests the Protocol frame builders and parsers and Genel.CheckSum without any port. Frames are
 * built, decoded as IBM857 text and checked for a trailing CR LF and a checksum that makes the sum
 * of bytes 0 mod 256. They are then fed to the Rip methods, which are also given frames with one
 * changed byte or the wrong header, so that they refuse them. xunit runs the constructor before
 * each test, so Program.SerialEncoding is IBM857 whenever the protocol code encodes, the same
 * encoding the tests decode with.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using SeldeRio.Communication.Protocol;
using Xunit;

namespace SeldeRio.Tests
{
    public class ProtocolTests
    {
        static readonly Encoding Ibm857 = Encoding.GetEncoding("IBM857");

        public ProtocolTests()
        {
            Program.SerialEncoding = Ibm857;
        }

        /// <summary>
        /// The text of a checksummed frame, after checking that it ends in CR LF and that its bytes
        /// and checksum add up to 0 mod 256.
        /// </summary>
        static string Text(byte[] frame)
        {
            Assert.Equal(new byte[] { 0x0D, 0x0A }, frame.Skip(frame.Length - 2));
            Assert.Equal(0, frame.Take(frame.Length - 2).Sum(b => b) % 256);
            // Length - 3 drops the checksum byte and the CR LF, leaving only the text.
            return Ibm857.GetString(frame, 0, frame.Length - 3);
        }

        [Fact]
        public void ProductFrameIsReadBackFieldByField()
        {
            // The same frame is expected under a Turkish and an English culture, so the tare keeps
            // a '.' whatever the culture's decimal separator; the culture is put back afterwards.
            CultureInfo original = Thread.CurrentThread.CurrentCulture;
            foreach (string culture in new[] { "tr-TR", "en-US" })
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                byte[] frame = Protocol.GetProductUpdateData(7, 12.5f, 1.5f, "Elma");
                // The price 12.5 becomes 001250, six digits with no separator, the tare 1.5
                // becomes 00001.5 in seven characters, and the name is padded to 16.
                Assert.Equal("UP.VERI.ICR=0007" + "001250" + "00001.5" + "Elma            ", Text(frame));

                int plu;
                string fiyat, dara, isim;
                // RipProductData is given the whole frame, checksum and line end included, and
                // returns price, tare and name as the same fixed-width text.
                Assert.True(Protocol.RipProductData(Ibm857.GetString(frame), out plu, out fiyat, out dara, out isim));
                Assert.Equal(new object[] { 7, "001250", "00001.5", "Elma            " }, new object[] { plu, fiyat, dara, isim });
            }
            Thread.CurrentThread.CurrentCulture = original;
        }

        [Fact]
        public void ProductReplyWithWrongChecksumOrHeaderIsRefused()
        {
            byte[] frame = Protocol.GetProductUpdateData(7, 1f, 0f, "Elma");
            int plu;
            string fiyat, dara, isim;
            // Byte 45 is the checksum: the 12 header bytes plus 4 + 6 + 7 + 16 field bytes put it
            // right after the name, so raising it by one breaks the sum.
            frame[45]++;
            Assert.False(Protocol.RipProductData(Ibm857.GetString(frame), out plu, out fiyat, out dara, out isim));

            // This frame has a valid checksum and the same body under the header UP.VERI.XYZ=, so
            // refusing it shows that the header is checked, not just the sum.
            byte[] other = Protocol.GetParameterUpdateData("VERI", "XYZ", "0007" + "000100" + "00000.0" + "Elma            ");
            Assert.False(Protocol.RipProductData(Ibm857.GetString(other), out plu, out fiyat, out dara, out isim));
        }

        [Fact]
        public void QueryFrames()
        {
            // The product query with 1 gives the checksummed UP.VERI.ICR=? frame, while 2 gives
            // plain OK0002 with a CR LF and no checksum; the customer query does the same with 0
            // and 1.
            Assert.Equal("UP.VERI.ICR=?", Text(Protocol.GetProductBasicQueryData(1)));
            Assert.Equal("OK0002\r\n", Ibm857.GetString(Protocol.GetProductBasicQueryData(2)));
            Assert.Equal("UP.VERI.ICR=?", Text(Protocol.GetCustomerBasicQueryData(0)));
            Assert.Equal("OK0001\r\n", Ibm857.GetString(Protocol.GetCustomerBasicQueryData(1)));
            Assert.Equal("UP.SN03.ICR=?", Text(Protocol.GetConstTextQueryData(3)));
            // The setting number is right-aligned to three characters by the {0,3} format, so "13"
            // goes in as " 13".
            Assert.Equal("SET 13?      ", Text(Protocol.GetSettingQueryData(string.Format("{0,3}", "13"))));
            Assert.Equal("UP.SN01.ICR=?", Text(Protocol.GetParameterQueryData("SN01", "ICR")));
            // A three-character name or a two-character field is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => Protocol.GetParameterQueryData("SN1", "ICR"));
            Assert.Throws<ArgumentException>(() => Protocol.GetParameterUpdateData("SN01", "IC", "x"));
        }

        [Fact]
        public void ProducerFixedLineAndSettingFrames()
        {
            // Producer names are padded to 10 characters.
            Assert.Equal("UP.0002.ADI=Ali       ", Text(Protocol.GetCustomerUpdateData(2, "Ali")));
            // The producer reply's checksum follows the name and covers every byte before it.
            byte[] reply = Genel.CheckSum.GetDataWithCheckSum(Ibm857.GetBytes("UP.VERI.ICR=0004Veli      "));
            int no;
            string isim;
            Assert.True(Protocol.RipCustomerData(Ibm857.GetString(reply), out no, out isim));
            // For the 0004 in the reply, RipCustomerData returns the number 5.
            Assert.Equal("5 Veli      ", no + " " + isim);
            // Index 25 is the last name byte; the checksum at index 26 no longer matches it.
            reply[25]++;
            Assert.False(Protocol.RipCustomerData(Ibm857.GetString(reply), out no, out isim));

            string line = "HOŞ GELDİNİZ".PadRight(32);
            byte[] frame = Protocol.GetParameterUpdateData("SN03", "ICR", line);
            Assert.Equal("UP.SN03.ICR=" + line, Text(frame));
            string metin;
            Assert.True(Protocol.RipConstantTextData(Ibm857.GetString(frame), out metin));
            Assert.Equal(line, metin);
            // Index 44 is the checksum, after the 12 header bytes and the 32-byte line; IBM857
            // gives one byte for each of Ş and İ.
            frame[44]++;
            Assert.False(Protocol.RipConstantTextData(Ibm857.GetString(frame), out metin));

            string deger;
            // This setting reply has no line end; its checksum sits at index 13, after the 13 text
            // bytes.
            byte[] setting = Genel.CheckSum.GetDataWithCheckSum(Ibm857.GetBytes("SET 13=000120"));
            Assert.True(Protocol.RipSettingData(Ibm857.GetString(setting), out deger));
            Assert.Equal("000120", deger);
            setting[13]++;
            Assert.False(Protocol.RipSettingData(Ibm857.GetString(setting), out deger));
        }

        [Fact]
        public void AlibiRecordsAreLittleEndian()
        {
            string tarih, saat;
            long plu, tutar, agirlik;
            int fisNo;
            // The first four bytes read little-endian as 0x111, the PLU; the last three, 0x5F 0x4C
            // 0x02, are 0x024C5F = 150623, shown as 15.06.23.
            Protocol.ResolveAlibiFormat1(new byte[] { 0x11, 0x01, 0, 0, 0x5F, 0x4C, 0x02 }, out tarih, out plu);
            Assert.Equal(new object[] { 0x111L, "15.06.23" }, new object[] { plu, tarih });

            // E2 04 00 00 is 1250 and DC 05 00 00 is 1500, both four bytes little-endian; A2 03 is
            // 930, shown as 09:30; B1 04 01 gives the receipt number 0x104B1.
            Protocol.ResolveAlibiFormat2(new byte[] { 0xE2, 0x04, 0, 0, 0xDC, 0x05, 0, 0, 0xA2, 0x03, 0xB1, 0x04, 0x01 },
                                         out fisNo, out tutar, out agirlik, out saat);
            Assert.Equal(new object[] { 0x104B1, 1250L, 1500L, "09:30" }, new object[] { fisNo, tutar, agirlik, saat });
        }

        [Fact]
        public void ChecksumBringsTheSumToZero()
        {
            // 0x10 + 0x20 = 0x30 and 0x30 + 0xD0 = 0x100, which is 0 mod 256; sums already at 0
            // mod 256, the empty array included, give 0.
            Assert.Equal(0xD0, Genel.CheckSum.GetCheckSum(new byte[] { 0x10, 0x20 }));
            Assert.Equal(0, Genel.CheckSum.GetCheckSum(new byte[] { 0x80, 0x80 }));
            Assert.Equal(0, Genel.CheckSum.GetCheckSum(new byte[0]));

            byte[] data = { 0x10, 0x20 };
            Assert.Equal(new byte[] { 0x10, 0x20, 0xD0 }, Genel.CheckSum.GetDataWithCheckSum(data));
            // GetDataWithCheckSum returns a longer array and leaves its input's length as it was.
            Assert.Equal(2, data.Length);
        }
    }
}
