/*
 * Shared helpers in the Genel namespace: enums for serial speed, printer type and scale type;
 * conversion between strings and IBM857 or iso-8859-9 bytes; a one-byte checksum appended to a
 * message; WPF message box shortcuts; and loading of images, byte files and strings from the
 * assembly's Properties.Resources. The classes are static and hold no state apart from the lock
 * object that the two text conversions share.
 */
using System;
using System.Text;
using System.Windows.Interop;
using SeldeRio.Properties;
using System.Resources;

using System.Xml.Serialization;
using System.Windows;
using System.Threading;

using System.Reflection;
using System.Runtime.Remoting;
using System.Drawing;

namespace Genel
{
        #region Enums

        /// <summary>
        /// SeriHiz numbers its members from 0 to 4, while SerialBaudRate uses the rates themselves,
        /// so the two cannot be cast into each other by value.
        /// </summary>
        internal enum SeriHiz { S9600 = 0, S19200, S38400, S57600, S115200 }
        public enum YaziciTipleri { DatecsEp50, EpsonLx300 }
        public enum TeraziTipleri { Teb, Meb, Ege, SutIndikatoru, NT, NTTaseron }

        #endregion Enums

        internal static class Encodings
        {
            static object lock_object = new object();

            internal static string iso_8859_9 = "iso-8859-9";
            internal static string IBM857 = "IBM857";
            internal static string iso_8859_1 = "iso-8859-1";



            /// <summary>
            /// Encodes text to IBM857 bytes.
            /// </summary>
            public static byte[] IBM857Encode(string data)
            {
                // Both conversions take the same lock, so only one of them runs at a time.
                lock (lock_object)
                {
                    try
                    {
                        // GetEncoding throws when the code page is not available, and the catch
                        // below rewraps that error.
                        return Encoding.GetEncoding(IBM857).GetBytes(data);
                    }
                    catch (Exception ex)
                    {
                        // Both conversions report their errors with the same "ISO8859Encode" text,
                        // and only the inner message text survives.
                        throw new Exception("ISO8859Encode de hata: " + ex.Message);
                    }
                }
            }

            /// <summary>
            /// Decodes bytes as iso-8859-9 text, which is the opposite direction from IBM857Encode.
            /// </summary>
            public static string ISO8859Decode(byte[] data)
            {
                lock (lock_object)
                {
                    try
                    {
                        return Encoding.GetEncoding(iso_8859_9).GetString(data);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("ISO8859Encode de hata: " + ex.Message);
                    }
                }
            }
        }

        internal static class CheckSum
        {
            /// <summary>
            /// Sums every byte, keeps the low byte of the sum, and subtracts it from 256, so the
            /// data plus the checksum adds up to 0 modulo 256. For example, bytes 0x10 and 0x20
            /// give 48, and 256 - 48 = 208 (0xD0). When the low byte is 0, 256 casts to 0, so an
            /// empty array also yields 0.
            /// </summary>
            public static byte GetCheckSum(byte[] veri)
            {
                int topla = 0;
                foreach (byte item in veri)
                {
                    topla =topla+ item;
                }

                return (byte)(256 - (byte)topla);
            }

            public static byte[] GetDataWithCheckSum(byte[] veri)
            {
                // The result is one byte longer than the input, with the checksum in the last
                // position and the input left unchanged.
                byte[] yeni = new byte[veri.Length + 1];
                Array.Copy(veri, yeni, veri.Length);
                yeni[veri.Length] = GetCheckSum(veri);
                return yeni;
            }
        }

        internal static class Messagebox
        {
            internal static void ShowErrorMessage(string Message, string Title)
            {
                MessageBox.Show(Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            /// <summary>
            /// The procedure name is put in front of the message, so "Oku" gives "Oku(): message".
            /// </summary>
            internal static void ShowErrorMessage(string Message, string Title, string Prosedur)
            {
                MessageBox.Show(Prosedur + "(): " + Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            internal static void ShowNotifyMessage(string Message, string Title)
            {
                MessageBox.Show(Message, Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            /// <summary>
            /// The caller gets Yes or No back from the dialog.
            /// </summary>
            internal static MessageBoxResult ShowQuestionMessage(string Message, string Title)
            {
                return MessageBox.Show(Message, Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            }
        }

        internal static class TellaRel
        {
            /// <summary>
            /// Each call builds a new ResourceManager over "&lt;assembly
            /// name&gt;.Properties.Resources". A missing name returns null, and a resource that is
            /// not an Image fails the cast.
            /// </summary>
            internal static Image ResimAl(string KaynakAdi)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                ResourceManager resource = new ResourceManager(assembly.GetName().Name + ".Properties.Resources", assembly);
                return (Image)resource.GetObject(KaynakAdi);
            }

            internal static byte[] DosyaAl(string KaynakAdi)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                ResourceManager resource = new ResourceManager(assembly.GetName().Name + ".Properties.Resources", assembly);
                return (byte[])resource.GetObject(KaynakAdi);
            }

            internal static string MetinAl(string KaynakAdi)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                ResourceManager resource = new ResourceManager(assembly.GetName().Name + ".Properties.Resources", assembly);
                // Passes the thread's current UI culture explicitly, so the localized string for
                // that culture is picked.
                return resource.GetString(KaynakAdi, Thread.CurrentThread.CurrentUICulture);
            }
        }
}
