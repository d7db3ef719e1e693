/*
 * One client connection of the game server stand-in: reads RequestData frames on its own thread,
 * hands them to the host, and writes Message frames back. Gamer is the gamer logged in on it.
 */
using System.IO;
using System.Net.Sockets;
using System.Threading;
using CYMEZO.Client;
using ProtoBuf;

namespace GameServer
{
    public sealed class Session
    {
        private readonly TcpClient tcp;
        private readonly NetworkStream stream;
        private readonly GameServerHost host;

        internal Session(TcpClient tcp, GameServerHost host)
        {
            this.tcp = tcp;
            this.host = host;
            tcp.NoDelay = true;
            stream = tcp.GetStream();
        }

        public Gamer Gamer { get; set; }

        public GameServerHost Host { get { return host; } }

        internal void Start()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "GameServer session" }.Start();
        }

        public void Send(Message msg)
        {
            MemoryStream body = new MemoryStream();
            Serializer.Serialize(body, msg);
            byte[] bytes = body.ToArray();
            byte[] header = { (byte)(bytes.Length >> 24), (byte)(bytes.Length >> 16), (byte)(bytes.Length >> 8), (byte)bytes.Length };
            try
            {
                lock (stream)
                {
                    stream.Write(header, 0, 4);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception)
            {
                Close();
            }
        }

        public void Close()
        {
            tcp.Close();
        }

        private void ReadLoop()
        {
            try
            {
                byte[] header = new byte[4];
                while (true)
                {
                    ReadExactly(header);
                    byte[] body = new byte[(header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]];
                    ReadExactly(body);
                    host.Handle(this, Serializer.Deserialize<RequestData>(new MemoryStream(body)));
                }
            }
            catch (Exception)
            {
                // Closed by either side.
            }
            Close();
            host.Remove(this);
        }

        private void ReadExactly(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
        }
    }
}
