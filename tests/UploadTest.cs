using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ScreenRecordCom;
using Xunit;

namespace ScreenRecord.Tests
{
    // Starts Debian's pyftpdlib and the FileWebServer stand-in on 127.0.0.1 for the upload tests.
    public class UploadServers : IDisposable
    {
        public readonly string Root = Capture.NewFile("");
        public readonly int FtpPort = FreePort();
        public readonly int HttpPort;
        readonly Process m_Ftp;
        readonly Process m_Http;

        public UploadServers()
        {
            Directory.CreateDirectory(Root);
            do HttpPort = FreePort(); while (HttpPort == FtpPort);
            m_Ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -u agent -P secret -w -d {1}", FtpPort, Root)) { UseShellExecute = false, RedirectStandardError = true });
            m_Http = Process.Start(new ProcessStartInfo("mono",
                string.Format("{0} 127.0.0.1:{1} {2}", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileWebServer.exe"), HttpPort, Root)) { UseShellExecute = false, RedirectStandardOutput = true });
            m_Ftp.BeginErrorReadLine();
            m_Http.BeginOutputReadLine();
            WaitForPort(FtpPort);
            WaitForPort(HttpPort);
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void WaitForPort(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            m_Ftp.Kill();
            m_Http.Kill();
            Directory.Delete(Root, true);
        }
    }

    public class UploadTest : IClassFixture<UploadServers>, IDisposable
    {
        readonly UploadServers m_Servers;
        readonly FileUploadThread m_Upload = new FileUploadThread();
        readonly string m_Dir = Capture.NewFile("");
        readonly byte[] m_Data = new byte[100000];

        public UploadTest(UploadServers servers)
        {
            m_Servers = servers;
            Directory.CreateDirectory(m_Dir);
            new Random(1).NextBytes(m_Data);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        string Arrived(string name)
        {
            return Path.Combine(m_Servers.Root, "TENANT1", "SCREEN", DateTime.Now.ToString("yyyyMMdd"), "5001", name);
        }

        // HTTP goes in parts (upload unit under the file's size), from a Windows-style source as the
        // control queues it; MONO_IOMAP=all maps the backslash
        [Theory]
        [InlineData("FTP", "/", 0)]
        [InlineData("HTTP", "\\", 30000)]
        public void UploadMovesTheFileToTheServer(string mode, string separator, int unit)
        {
            string path = m_Dir + separator + mode + ".mp4";
            File.WriteAllBytes(path, m_Data);
            int port = mode == "FTP" ? m_Servers.FtpPort : m_Servers.HttpPort;
            Assert.True(m_Upload.UploadScreenFile("127.0.0.1:" + port, "agent", "secret", mode, "TENANT1", "agent01", "5001", mode + ".mp4", path, unit));
            Assert.Equal(m_Data, File.ReadAllBytes(Arrived(mode + ".mp4")));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void RefusedUploadKeepsTheFile()
        {
            string path = m_Dir + "\\kept.mp4";
            File.WriteAllBytes(path, m_Data);
            Assert.False(m_Upload.UploadScreenFile("127.0.0.1:" + m_Servers.FtpPort, "agent", "wrong", "FTP", "TENANT1", "agent01", "5001", "kept.mp4", path, 0));
            Assert.False(m_Upload.UploadScreenFile("127.0.0.1:" + UploadServers.FreePort(), "", "", "HTTP", "TENANT1", "agent01", "5001", "kept.mp4", path, 30000));
            Assert.True(File.Exists(path));
            Assert.False(File.Exists(Arrived("kept.mp4")));
        }
    }
}
