// Stand-in for a network time server: a small SNTP responder (server mode of RFC 4330) on the
// loopback address only. It answers each client request with this machine's clock, moved by the
// offset it was given (none by default).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Sntp
{
    public sealed class SntpResponder : IDisposable
    {
        static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        readonly Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        readonly TimeSpan offset;
        volatile bool stopped;

        /// <summary>Listens on 127.0.0.1 at port (0: a free port the system picks).</summary>
        public SntpResponder(int port = 0, TimeSpan offset = default(TimeSpan))
        {
            this.offset = offset;
            socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
            new Thread(Serve) { IsBackground = true, Name = "SNTP responder" }.Start();
        }

        /// <summary>The address a client is pointed at: "127.0.0.1:port".</summary>
        public string Address { get { return "127.0.0.1:" + ((IPEndPoint)socket.LocalEndPoint).Port; } }

        void Serve()
        {
            byte[] request = new byte[68];
            while (!stopped)
            {
                EndPoint client = new IPEndPoint(IPAddress.Any, 0);
                int length;
                try { length = socket.ReceiveFrom(request, ref client); }
                catch (SocketException) { continue; }
                catch (ObjectDisposedException) { return; }
                if (length < 48 || (request[0] & 7) != 3) continue; // only client requests
                DateTime now = DateTime.UtcNow + offset;
                byte[] reply = new byte[48];
                reply[0] = (byte)((request[0] & 0x38) | 4); // no leap warning, the client's version, server mode
                reply[1] = 1; // stratum 1: a reference clock
                reply[2] = request[2];
                reply[3] = 0xEC; // precision 2^-20 s
                reply[12] = (byte)'L'; reply[13] = (byte)'O'; reply[14] = (byte)'C'; reply[15] = (byte)'L';
                Stamp(reply, 16, now); // reference
                Array.Copy(request, 40, reply, 24, 8); // originate: the client's transmit time
                Stamp(reply, 32, now); // receive
                Stamp(reply, 40, now); // transmit
                try { socket.SendTo(reply, client); }
                catch (SocketException) { }
                catch (ObjectDisposedException) { return; }
            }
        }

        static void Stamp(byte[] data, int at, DateTime time)
        {
            double seconds = (time - Epoch).TotalSeconds;
            uint whole = (uint)Math.Floor(seconds);
            uint fraction = (uint)((seconds - Math.Floor(seconds)) * 4294967296.0);
            for (int i = 0; i < 4; i++)
            {
                data[at + i] = (byte)(whole >> (24 - 8 * i));
                data[at + 4 + i] = (byte)(fraction >> (24 - 8 * i));
            }
        }

        public void Dispose()
        {
            stopped = true;
            socket.Close();
        }
    }
}
