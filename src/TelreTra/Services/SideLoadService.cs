/*
 * Runs a TCP server that receives files into a packages folder. Init must be called before
 * StartServer, which binds a listener and starts a background thread. That thread accepts clients
 * one at a time and passes each to one shared ClientHandler synchronously. Each transfer opens
 * with a four-byte size: zero is a probe answered with four zero bytes. Otherwise a packet with
 * the file name and the file's first bytes follows, and everything the client sends until it
 * closes its side is appended to that file.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TelreTra.Services
{
    public class SideLoadService
    {
        private readonly TcpClient clientSocket = new TcpClient();
        private IPAddress ipAddress;
        private string packagesFolder;
        private int port_number;
        private bool runFlag;
        private TcpListener serverSocket;
        private Thread thread;

        public void Init(IPAddress ipAddress, int port_number, string packagesFolder)
        {
            this.port_number = port_number;
            this.ipAddress = ipAddress;
            this.packagesFolder = packagesFolder;
        }

        public void StartServer()
        {
            serverSocket = new TcpListener(ipAddress, port_number);
            serverSocket.Start();

            runFlag = true;

            thread = new Thread(takeClientRequest) { IsBackground = true };
            thread.Start();
        }

        private void takeClientRequest()
        {
            var clientHandler = new ClientHandler();

            while (runFlag)
            {
                TcpClient clientSocket;
                try
                {
                    clientSocket = serverSocket.AcceptTcpClient();
                }
                catch (Exception) when (!runFlag)
                {
                    // The exception is swallowed only after StopServer has cleared the flag, since
                    // stopping the listener makes the blocked accept throw; otherwise it
                    // propagates out of the thread.
                    break;
                }

                try
                {
                    clientHandler.startSideload(clientSocket, packagesFolder);
                }
                catch (IOException e)
                {
                    Log.Error(e, "SideLoadService");
                }
            }
        }

        private void serveRequest(object clientSock)
        {
            var handler = new ClientHandler();
            handler.startSideload(clientSocket, packagesFolder);
        }

        public void StopServer()
        {
            runFlag = false;
            serverSocket.Stop();

            if (thread != null)
                thread.Join();
        }
    }

    internal class ClientHandler
    {
        /// <summary>
        /// 16,777,216 bytes: the largest first packet accepted.
        /// </summary>
        private const int MaxPacketSize = 1 << 24;

        private TcpClient clientSocket;
        private string packagesFolder;

        public void startSideload(TcpClient inClientSocket, string packagesFolder)
        {
            clientSocket = inClientSocket;
            this.packagesFolder = packagesFolder;

            handleRequest();
        }

        private void handleRequest()
        {
            NetworkStream networkStream = clientSocket.GetStream();

            byte[] bytesPacketSize;

            // With throwOnEndOfStream false, a stream that ends early leaves the unread bytes
            // zero, so a connection closed at once reads as size 0.
            int numBytesRead = networkStream.ReadAtLeast(bytesPacketSize = new byte[4], 4, false);

            int packetSize = BitConverter.ToInt32(bytesPacketSize, 0);
            // A packet holds the file name's length, the file name and at most the start of the file.
            if (packetSize != 0 && (packetSize < 4 || packetSize > MaxPacketSize))
                return;
            byte[] bytesFrom = new byte[packetSize];

            // A size of 0 is a probe: it gets the four-byte zero reply, and the loop below is
            // skipped.
            if (packetSize == 0) respondTestRequest(networkStream);

            while (packetSize > 0)
            {
                networkStream.ReadExactly(bytesFrom, 0, packetSize);

                // The name-length field is divided by four. A field of 40 gives fnLen 10, name
                // bytes at offsets 4 to 13 and file data from offset 44.
                var fnLen = BitConverter.ToInt32(bytesFrom, 0) / 4;
                // Keeps fnLen * 4 + 4 within the packet; for packetSize 44 the largest fnLen is
                // 10.
                if (fnLen < 0 || fnLen > (packetSize - 4) / 4)
                    return;
                var fnArr = new byte[fnLen];
                for (int t = 4; t < fnLen + 4; t++) fnArr[t - 4] = bytesFrom[t];

                var fn = Encoding.Unicode.GetString(fnArr);

                // Null characters become spaces and are trimmed, so zero padding at either end
                // disappears.
                string filename = fn.Replace('\0', ' ').Trim();
                string filepath = Path.Combine(packagesFolder, filename);
                // A name that resolves outside the folder ends the request without writing
                // anything.
                if (!IsInsidePackagesFolder(filepath))
                    return;

                BinaryWriter writer;
                if (File.Exists(filepath))
                    writer = new BinaryWriter(File.Open(filepath, FileMode.Truncate));
                else
                    writer = new BinaryWriter(File.Open(filepath, FileMode.CreateNew));

                var lim = fnLen * 4 + 4;
                for (long i = lim; i < bytesFrom.Length; i++)
                {
                    writer.Write(bytesFrom[i]);
                    writer.Flush();
                }

                // Reads until Read returns 0, which happens when the sender shuts down its side,
                // so the rest of the connection goes into this one file.
                while (true)
                {
                    byte[] nextBytes = new byte[4096];

                    if (networkStream.CanRead)
                    {
                        numBytesRead = networkStream.Read(nextBytes, 0, nextBytes.Length);

                        if (numBytesRead == 0) break;

                        for (long i = 0; i < numBytesRead; i++)
                        {
                            writer.Write(nextBytes[i]);
                            writer.Flush();
                        }
                    }
                    else
                    {
                        Console.WriteLine("Can not write data to this stream");
                        break;
                    }
                }

                writer.Close();

                // After the end of stream this read returns 0 and leaves the new buffer zero, so
                // packetSize is 0 and the loop ends.
                networkStream.Read(bytesPacketSize = new byte[4], 0, 4);
                packetSize = BitConverter.ToInt32(bytesPacketSize, 0);
            }
        }

        private bool IsInsidePackagesFolder(string path)
        {
            // An empty folder setting means the current directory. The trailing separator stops a
            // sibling such as packages2 from passing the prefix test for packages.
            string root = Path.GetFullPath(string.IsNullOrEmpty(packagesFolder) ? "." : packagesFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;

            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(root, StringComparison.Ordinal) && fullPath.Length > root.Length;
        }

        public void respondTestRequest(NetworkStream networkStream)
        {
            byte[] byteSize = BitConverter.GetBytes(0);
            networkStream.Write(byteSize);
        }
    }
}
