// Stand-in, not the serial port: System.IO.Ports.SerialPort for a machine with no serial line,
// where Mono's SerialPort never raises DataReceived. The port name is "host:port" of a TCP
// endpoint that plays the device's end of the line. A reader thread queues what arrives and
// raises DataReceived, as the real port does on a worker thread. GetPortNames lists the names in
// the environment variable SELDERIO_PORTS, separated by ';'. Only the members ComObject and the
// settings screen call are here; line settings are kept but mean nothing over TCP.
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace System.IO.Ports
{
    internal delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);

    internal class SerialDataReceivedEventArgs : EventArgs
    {
        internal SerialDataReceivedEventArgs(SerialData eventType)
        {
            EventType = eventType;
        }

        public SerialData EventType { get; private set; }
    }

    internal class SerialPort
    {
        private readonly List<byte> received = new List<byte>();
        private TcpClient client;
        private Thread reader;

        public SerialPort()
        {
            PortName = "COM1";
            Encoding = Encoding.ASCII;
        }

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }
        public Handshake Handshake { get; set; }
        public Parity Parity { get; set; }
        public Encoding Encoding { get; set; }

        public bool IsOpen
        {
            get { return client != null; }
        }

        public event SerialDataReceivedEventHandler DataReceived;

        /// <summary>
        /// A TCP line has no parity or framing errors, so this is never raised.
        /// </summary>
        public event SerialErrorReceivedEventHandler ErrorReceived { add { } remove { } }

        public static string[] GetPortNames()
        {
            string names = Environment.GetEnvironmentVariable("SELDERIO_PORTS") ?? "";
            return names.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public void Open()
        {
            if (IsOpen) throw new InvalidOperationException("The port is already open.");
            int colon = PortName.LastIndexOf(':');
            if (colon < 0) throw new IOException("The port '" + PortName + "' does not exist.");
            TcpClient connection = new TcpClient();
            connection.Connect(PortName.Substring(0, colon), int.Parse(PortName.Substring(colon + 1)));
            client = connection;
            reader = new Thread(Read);
            reader.IsBackground = true;
            reader.Start(connection.GetStream());
        }

        private void Read(object stream)
        {
            byte[] buffer = new byte[4096];
            try
            {
                int count;
                while ((count = ((NetworkStream)stream).Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (received)
                    {
                        for (int i = 0; i < count; i++) received.Add(buffer[i]);
                    }
                    SerialDataReceivedEventHandler handler = DataReceived;
                    if (handler != null) handler(this, new SerialDataReceivedEventArgs(SerialData.Chars));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        public int BytesToRead
        {
            get { lock (received) return received.Count; }
        }

        public int ReadByte()
        {
            lock (received)
            {
                byte first = received[0];
                received.RemoveAt(0);
                return first;
            }
        }

        public string ReadExisting()
        {
            byte[] bytes;
            lock (received)
            {
                bytes = received.ToArray();
                received.Clear();
            }
            return Encoding.GetString(bytes);
        }

        public void DiscardInBuffer()
        {
            lock (received) received.Clear();
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            client.GetStream().Write(buffer, offset, count);
        }

        public void Close()
        {
            if (client == null) return;
            client.Close();
            client = null;
            reader.Join();
        }
    }
}
