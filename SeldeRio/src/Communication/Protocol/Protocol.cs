/*
 * Builds request frames for the serial device and parses its replies. Each request's text is
 * encoded as IBM857, Genel.CheckSum appends a checksum (except on the "OK" acknowledgements), and
 * CR LF ends the frame. Replies arrive as strings and are encoded back to bytes with
 * Program.SerialEncoding. The checksum of a fixed-length prefix is compared to the byte that
 * follows it, and the fields are then cut at fixed character offsets. Those byte and character
 * offsets match only when each character encodes to one byte. Alibi records are raw byte arrays
 * read as little-endian integers.
 */
using System;
using System.Linq;
using System.Text;

namespace SeldeRio.Communication.Protocol
{
    class Protocol
    {
        internal const int UPAnswerLength = 31;
        /// <summary>
        /// Byte i is shifted left by 8*i bits, so {0x34, 0x12} gives 0x1234, which is 4660. An
        /// empty array gives 0.
        /// </summary>
        internal static Int64 LittleEndianNumber(byte[] number)
        {
            Int64 value = 0;
            for (int i = 0; i < number.Length; i++)
            {
                value += ((Int64)number[i] << (8 * i));
            }
            return value;
        }

        internal static byte[] GetParameterQueryData(string Bolum, string Islem)
        {
            // Both parts must already have their exact widths, so the padding in the format string
            // never adds characters: "ABCD" and "XYZ" give "UP.ABCD.XYZ=?".
            if (Bolum.Length != 4 || Islem.Length != 3)
            {
                throw new System.ArgumentException();
            }

            string data = string.Format("UP.{0,-4}.{1,-3}=?", Bolum, Islem);
            byte[] ret = Genel.CheckSum.GetDataWithCheckSum(Genel.Encodings.IBM857Encode(data));
            // Adds CR LF after the checksum.
            byte[] retn = new byte[ret.Length + 2];
            Array.Copy(ret, retn, ret.Length);
            retn[ret.Length] = 0x0D;
            retn[ret.Length + 1] = 0x0A;
            return retn;
        }

        internal static byte[] GetParameterUpdateData(string Bolum, string Islem, string Data)
        {
            if (Bolum.Length != 4 || Islem.Length != 3)
            {
                throw new System.ArgumentException();
            }

            // The value is appended without padding or a length check.
            string data = string.Format("UP.{0,-4}.{1,-3}={2}", Bolum, Islem, Data);
            byte[] ret = Genel.CheckSum.GetDataWithCheckSum(Genel.Encodings.IBM857Encode(data));
            byte[] retn = new byte[ret.Length + 2];
            Array.Copy(ret, retn, ret.Length);
            retn[ret.Length] = 0x0D;
            retn[ret.Length + 1] = 0x0A;
            return retn;
        }

        internal static byte[] GetProductUpdateData(int No, float BirimFiyat, float Dara, string Adi)
        {
            // Writes the tare with 1 to 4 decimals and left-pads it with zeros to 7 characters, so
            // 1.5 becomes "00001.5". The current culture can write a comma as the decimal
            // separator, which the Replace below turns into a point without changing the length.
            string d = string.Format("{0:0.0###}",Dara);
            if (7 - d.Length > 0)
            {
                d = new string('0', 7 - d.Length) + d;
            }
            d=d.Replace(',', '.');
            // Gives the 4-digit number, the price times 100 as six digits (12.5 becomes "001250"),
            // the 7-character tare and the name padded to 16 characters. A name longer than 16
            // characters is not cut. With the 12-character prefix that makes 45 characters, the
            // same layout RipProductData reads.
            string data = string.Format("UP.VERI.ICR={0}{1,-6}{2,-6}{3,-16}", No.ToString("0000"), string.Format("{0:000000}",BirimFiyat*100), d, Adi);
            byte[] ret = Genel.CheckSum.GetDataWithCheckSum(Genel.Encodings.IBM857Encode(data));
            byte[] retn = new byte[ret.Length + 2];
            Array.Copy(ret, retn, ret.Length);
            retn[ret.Length] = 0x0D;
            retn[ret.Length + 1] = 0x0A;
            return retn;
        }

        internal static byte[] GetProductBasicQueryData(int SiraNo)
        {
            byte[] tem;
            // SiraNo 1 sends the checksummed opening query. Any other number sends an
            // acknowledgement with no checksum, such as "OK0007" for 7. The customer version below
            // opens on 0 instead.
            if (SiraNo == 1)
            {
                tem = Genel.CheckSum.GetDataWithCheckSum(Genel.Encodings.IBM857Encode("UP.VERI.ICR=?"));
            }
            else
            {
                tem = Genel.Encodings.IBM857Encode(string.Format("OK{0}", SiraNo.ToString("0000")));
            }
            byte[] retn = new byte[tem.Length + 2];
            Array.Copy(tem, retn, tem.Length);
            retn[tem.Length] = 0x0D;
            retn[tem.Length + 1] = 0x0A;
            return retn;
        }


        internal static byte[] GetCustomerUpdateData(int No, string Adi)
        {
            // Number 12 with name "ALI" gives "UP.0012.ADI=ALI" followed by seven spaces. The name
            // is padded to 10 characters but not cut.
            string data = string.Format("UP.{0:0000}.ADI={1,-10}", No, Adi);
            byte[] ret = Genel.CheckSum.GetDataWithCheckSum(Genel.Encodings.IBM857Encode(data));
            ret = ret.Concat(new byte[] { 0x0D, 0x0A }).ToArray();
            return ret;
        }

        internal static bool RipCustomerData(string sdata, out int no, out string isim)
        {
            isim = "";
            no = 0;
            // Frame layout: 26 checksummed bytes, with name characters 16 to 25, then the
            // checksum at byte 26.
            byte[] tRes = Program.SerialEncoding.GetBytes(sdata);
            // The reply needs at least 27 bytes. A shorter one makes Array.Copy or the index into
            // tRes throw instead of returning false.
            byte[] cRes = new byte[26];
            Array.Copy(tRes, 0, cRes, 0, 26);
            byte checksum = Genel.CheckSum.GetCheckSum(cRes);
            if (checksum != tRes[26])
            {
                return false;
            }
            string res1 = sdata.Substring(0, 12);
            // int.Parse throws on characters that are not digits. The number read is incremented,
            // so "0004" returns 5. The prefix is only checked after these fields have been read.
            no = int.Parse(sdata.Substring(12, 4));
            no++;
            isim = sdata.Substring(16, 10);
            if (res1 != "UP.VERI.ICR=")
            {
                return false;
            }
            return true;
        }

        internal static byte[] GetCustomerBasicQueryData(int SiraNo)
        {
            byte[] tem;
            // SiraNo 0 sends the checksummed opening query. Any other number sends an "OK" plus
            // 4-digit acknowledgement with no checksum.
            if (SiraNo == 0)
            {
                tem = Genel.CheckSum.GetDataWithCheckSum(Genel.Encodings.IBM857Encode("UP.VERI.ICR=?"));
            }
            else
            {
                tem = Genel.Encodings.IBM857Encode(string.Format("OK{0}", SiraNo.ToString("0000")));
            }
            byte[] retn = new byte[tem.Length + 2];
            Array.Copy(tem, retn, tem.Length);
            retn[tem.Length] = 0x0D;
            retn[tem.Length + 1] = 0x0A;
            return retn;
        }

        internal static byte[] GetConstTextQueryData(int SiraNo)
        {
            // The number is written with two digits: 3 gives "UP.SN03.ICR=?".
            byte[] tem = Genel.CheckSum.GetDataWithCheckSum(Genel.Encodings.IBM857Encode(string.Format("UP.SN{0}.ICR=?", SiraNo.ToString("00"))));
            byte[] retn = new byte[tem.Length + 2];
            Array.Copy(tem, retn, tem.Length);
            retn[tem.Length] = 0x0D;
            retn[tem.Length + 1] = 0x0A;
            return retn;
        }

        internal static byte[] GetSettingQueryData(string Menu)
        {
            // "SET", the menu padded to 3 characters, "?" and six spaces make 13 characters.
            // RipSettingData checks a reply of the same length.
            byte[] tem = Genel.CheckSum.GetDataWithCheckSum(Genel.Encodings.IBM857Encode(string.Format("SET{0,-3}?      ",Menu)));
            byte[] retn = new byte[tem.Length + 2];
            Array.Copy(tem, retn, tem.Length);
            retn[tem.Length] = 0x0D;
            retn[tem.Length + 1] = 0x0A;
            return retn;
        }


        /// <summary>
        /// Bytes 0-3 hold the PLU and bytes 4-6 hold a six-digit number. Dots go after its 2nd and
        /// 4th digits, so 123456 gives "12.34.56". The dot at 4 goes in first so that the dot at 2
        /// does not shift its position.
        /// </summary>
        internal static void ResolveAlibiFormat1(byte[] Alibi, out string Tarih, out Int64 Plu)
        {
            byte[] bPlu = new byte[4];
            byte[] zdate = new byte[3];
            Array.Copy(Alibi, bPlu, 4);
            Array.Copy(Alibi, 4, zdate, 0, 3);
            Plu = LittleEndianNumber(bPlu);
            var tstring = LittleEndianNumber(zdate).ToString("000000");
            Tarih = tstring.Insert(4, ".").Insert(2, ".");
        }

        /// <summary>
        /// The record needs at least 13 bytes. Bytes 0-3 hold Tutar, 4-7 Agirlik, 8-9 a four-digit
        /// time with a colon in the middle (1234 gives "12:34"), and 10-12 FisNo.
        /// </summary>
        internal static void ResolveAlibiFormat2(byte[] Alibi, out int FisNo, out Int64 Tutar, out Int64 Agirlik, out string Saat)
        {
            byte[] fisNo = new byte[3];
            byte[] littleEndianTutar = new byte[4];
            byte[] littleEndianAgirlik = new byte[4];
            byte[] zTime2 = new byte[2];
            Array.Copy(Alibi, 0, littleEndianTutar, 0, 4);
            Array.Copy(Alibi, 4, littleEndianAgirlik, 0, 4);
            Array.Copy(Alibi, 8, zTime2, 0, 2);
            Array.Copy(Alibi, 10, fisNo, 0, 3);

            FisNo = (int)LittleEndianNumber(fisNo);
            Tutar = LittleEndianNumber(littleEndianTutar);
            Agirlik = LittleEndianNumber(littleEndianAgirlik);
            var tstring = LittleEndianNumber(zTime2).ToString("0000");
            Saat = tstring.Insert(2, ":");
        }

        internal static bool RipProductData(string sdata, out int plu, out string fiyat, out string dara, out string isim)
        {
            plu = 0;
            fiyat="";
            dara="";
            isim="";
            byte[] tRes = Program.SerialEncoding.GetBytes(sdata);
            byte[] cRes = new byte[45];
            // The 45-byte prefix is checksummed and compared to byte 45. Price, tare and name come
            // back as the raw padded strings, with no parsing.
            Array.Copy(tRes, 0, cRes, 0, 45);
            byte checksum = Genel.CheckSum.GetCheckSum(cRes);
            if (checksum != tRes[45])
            {
                return false;
            }
            string res1 = sdata.Substring(0, 12);
            plu = int.Parse(sdata.Substring(12, 4));
            fiyat = sdata.Substring(16, 6);
            dara = sdata.Substring(22, 7);
            isim = sdata.Substring(29, 16);
            if (res1 != "UP.VERI.ICR=")
            {
                return false;
            }
            return true;
        }

        internal static bool RipConstantTextData(string sdata, out string metin)
        {
            metin = "";
            byte[] cRes = new byte[44];
            byte[] tRes = Program.SerialEncoding.GetBytes(sdata);
            // The checksum covers bytes 0-43 and is compared to byte 44. The text is the 32
            // characters from offset 12. Unlike the other parsers, this one does not check the
            // prefix.
            Array.Copy(tRes, 0, cRes, 0, 44);
            byte checksum = Genel.CheckSum.GetCheckSum(cRes);
            if (checksum != tRes[44])
            {
                return false;
            }
            metin = sdata.Substring(12, 32);
            return true;
        }

        internal static bool RipSettingData(string sdata, out string deger)
        {
            deger = "";
            byte[] cRes = new byte[16];
            byte[] tRes = Program.SerialEncoding.GetBytes(sdata);
            // The checksum is taken over a 16-byte buffer that holds the first 13 reply bytes
            // followed by zeros, and is compared to byte 13. The value is the six characters after
            // "SET", the 3-character menu and "?".
            Array.Copy(tRes, 0, cRes, 0, 13);
            byte checksum = Genel.CheckSum.GetCheckSum(cRes);
            if (checksum != tRes[13])
            {
                return false;
            }
            deger = sdata.Substring(7, 6);
            return true;
        }
    }
}
