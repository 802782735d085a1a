using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Com.Bc.Lib.Ing;
using Com.Bc.Lib.Network;
using Xunit;

namespace ScreenRecord.Tests
{
    public class TestNetSocket : NetSocket
    {
        public static TestNetSocket g_Accepted;
        public static string g_Received;
        public static TestNetSocket g_Receiver;
        public static ManualResetEvent g_Done = new ManualResetEvent(false);

        public TestNetSocket() : base(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) { }

        public override void OnAccept()
        {
            g_Accepted = (TestNetSocket)Accept(typeof(TestNetSocket));
        }

        public override void OnReceive()
        {
            byte[] buf = new byte[100];
            int n = Receive(buf);
            g_Received = Encoding.UTF8.GetString(buf, 0, n);
            g_Receiver = this;
            g_Done.Set();
        }
    }

    public class NetTest
    {
        [Fact]
        public void NetAsyncSocketCarriesBytesToTheAcceptedSocket()
        {
            NetAsyncSocket listener = new NetAsyncSocket();
            NetAsyncSocket accepted = new NetAsyncSocket();
            string received = null;
            ManualResetEvent done = new ManualResetEvent(false);
            accepted.ExecuteEventHandler = true;
            accepted.OnReceiveEventHandler += (s, e) =>
            {
                byte[] buf = new byte[100];
                int n = accepted.Receive(buf);
                received = Encoding.UTF8.GetString(buf, 0, n);
                done.Set();
            };
            listener.ExecuteEventHandler = true;
            listener.OnAccptEventHandler += (s, e) => accepted.SetAcceptSocket(e.AcceptSocket, listener);

            Assert.True(listener.Create(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp));
            Assert.True(listener.Listen(5, new IPEndPoint(IPAddress.Loopback, 0)));
            int port = ((IPEndPoint)listener.Socket.LocalEndPoint).Port;

            NetAsyncSocket client = new NetAsyncSocket();
            Assert.False(client.Connect(IPAddress.Loopback, port));
            client.Create(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            Assert.True(client.Connect(IPAddress.Loopback, port));
            Assert.Equal(5, client.Send(Encoding.UTF8.GetBytes("hello")));

            Assert.True(done.WaitOne(5000));
            Assert.Equal("hello", received);
            Assert.Single(listener.m_ServerSocketList);
            accepted.Close();
            Assert.Empty(listener.m_ServerSocketList);
            client.Dispose();
            listener.Dispose();
        }

        [Fact]
        public void NetSocketAcceptsAndReceivesThroughTheSelectThread()
        {
            NetSocket.Init(10000);
            TestNetSocket listener = new TestNetSocket();
            listener.Listen(5, new IPEndPoint(IPAddress.Loopback, 0));
            TestNetSocket client = new TestNetSocket();
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndPoint).Port);
            Assert.Equal(EnumNetSocketKind.CLIENT, client.m_NetSocketKind);
            client.Send(Encoding.UTF8.GetBytes("hello"));

            Assert.True(TestNetSocket.g_Done.WaitOne(5000));
            Assert.Equal("hello", TestNetSocket.g_Received);
            Assert.Equal(EnumNetSocketKind.SERVER, TestNetSocket.g_Accepted.m_NetSocketKind);
            Assert.Equal(NetSocket.g_NetSocketReceiveTimeout, TestNetSocket.g_Accepted.ReceiveTimeout);

            // the accepted connection stays whole through a collection
            GC.Collect();
            GC.WaitForPendingFinalizers();
            TestNetSocket.g_Done.Reset();
            TestNetSocket.g_Accepted.Send(Encoding.UTF8.GetBytes("back"));
            Assert.True(TestNetSocket.g_Done.WaitOne(5000));
            Assert.Equal("back", TestNetSocket.g_Received);

            // a second client on the same listener reaches its own accepted socket
            TestNetSocket first = TestNetSocket.g_Accepted;
            TestNetSocket.g_Done.Reset();
            TestNetSocket second = new TestNetSocket();
            second.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndPoint).Port);
            second.Send(Encoding.UTF8.GetBytes("second"));
            Assert.True(TestNetSocket.g_Done.WaitOne(5000));
            Assert.Equal("second", TestNetSocket.g_Received);
            Assert.NotSame(first, TestNetSocket.g_Accepted);
            Assert.Same(TestNetSocket.g_Accepted, TestNetSocket.g_Receiver);

            first.Close();
            TestNetSocket.g_Accepted.Close();
            second.Close();
            client.Close();
            listener.Close();
            Assert.Empty(NetSocket.g_SelectReadList);
            Thread release = new Thread(NetSocket.Release);
            release.Start();
            Assert.True(release.Join(5000));

            // Init after Release starts the select thread again
            NetSocket.Init(10000);
            TestNetSocket.g_Done.Reset();
            listener = new TestNetSocket();
            listener.Listen(5, new IPEndPoint(IPAddress.Loopback, 0));
            client = new TestNetSocket();
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndPoint).Port);
            client.Send(Encoding.UTF8.GetBytes("again"));
            Assert.True(TestNetSocket.g_Done.WaitOne(5000));
            Assert.Equal("again", TestNetSocket.g_Received);
            TestNetSocket.g_Accepted.Close();
            client.Close();
            listener.Close();
            release = new Thread(NetSocket.Release);
            release.Start();
            Assert.True(release.Join(5000));
        }

        [Fact]
        public void NetSocketAcceptsIntoAPlainNetSocket()
        {
            NetSocket listener = new NetSocket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            listener.Listen(5, new IPEndPoint(IPAddress.Loopback, 0));
            Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndPoint).Port);
            NetSocket accepted = (NetSocket)listener.Accept(typeof(NetSocket));
            Assert.Equal(EnumNetSocketKind.SERVER, accepted.m_NetSocketKind);
            Assert.Equal(NetSocket.g_NetSocketReceiveTimeout, accepted.ReceiveTimeout);
            accepted.Close();
            client.Close();
            listener.Close();
        }
    }
}
