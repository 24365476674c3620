/*
 * Holds the five settings that ComObject.GetConnParameters copies onto the port; the parameterless
 * constructor gives 9600 baud, 8 data bits, no parity, one stop bit and no handshake.
 */
using System.IO.Ports;

namespace MelroNor
{
    public class ComPortParams
    {
        public Handshake Handshake;
        public Parity Parity;
        public StopBits Stopbits;
        public int Baudrate;
        public int Databits;

        public ComPortParams()
        {
            this.Handshake = Handshake.None;
            this.Parity = Parity.None;
            this.Stopbits = StopBits.One;
            this.Baudrate = 9600;
            this.Databits = 8;
        }
        public ComPortParams(Handshake handshake, Parity parity, StopBits stopbits, int baudrate, int databits)
        {
            this.Handshake = handshake;
            this.Parity = parity;
            this.Stopbits = stopbits;
            this.Baudrate = baudrate;
            this.Databits = databits;
        }
    }

}
