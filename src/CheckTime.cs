using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Network time: an SNTP query to the time server named by server ("host" or "host:port").
/// </summary>
public static class CheckTime
{
    private const int NtpPort = 123;
    private const int TimeoutMs = 3000;

    public static string server;

    /// <summary>
    /// Network time in milliseconds since 1900-01-01 UTC, or 0 when it cannot be read.
    /// </summary>
    public static double NtpTime()
    {
        if (string.IsNullOrEmpty(server))
            return 0;
        try
        {
            string host = server;
            int port = NtpPort;
            int colon = server.LastIndexOf(':');
            if (colon > 0)
            {
                host = server.Substring(0, colon);
                port = int.Parse(server.Substring(colon + 1));
            }
            IPAddress address;
            if (!IPAddress.TryParse(host, out address))
                address = Dns.GetHostAddresses(host)[0];

            byte[] data = new byte[48];
            // LI 0, version 3, mode 3 (client)
            data[0] = 0x1B;
            using (Socket socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.ReceiveTimeout = TimeoutMs;
                socket.Connect(new IPEndPoint(address, port));
                socket.Send(data);
                if (socket.Receive(data) < 48 || (data[0] & 7) != 4)
                    return 0;
            }

            // The server's transmit time: whole seconds, then the fraction in units of 2^-32 s.
            double seconds = ReadUInt32(data, 40);
            double fraction = ReadUInt32(data, 44);
            return seconds * 1000 + fraction * 1000 / 4294967296.0;
        }
        catch (Exception e)
        {
            Debug.LogWarning("Network time not read: " + e.Message);
            return 0;
        }
    }

    private static uint ReadUInt32(byte[] data, int offset)
    {
        return (uint)data[offset] << 24 | (uint)data[offset + 1] << 16 | (uint)data[offset + 2] << 8 | data[offset + 3];
    }
}
