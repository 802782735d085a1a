/*
 * A Socket subclass that records each socket's role as listener, accepted server side or client.
 * On success it adds every listening, accepted or connected socket to the process-wide list
 * g_SelectReadList, which is locked on itself, and Close removes the socket again. Init creates
 * one NetSocketThread and passes it a timeout parameter only while no thread is active; Release
 * calls ThreadStop on that thread and clears the flag. Accepted and connected sockets get
 * g_NetSocketReceiveTimeout as their receive timeout, and ReadSocket relies on that timeout to
 * give up after repeated failures. OnAccept and OnReceive are empty virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Net;
using System.Net.Sockets;

using System.Collections;
using System.Threading;


using Com.Bc.Lib.Ing;

// SocketThread 객체가 Thread 인 관계로 Net의 Socket 형에 따라 다른 SocketThread를 정의 해함
// 새로 정의되는 모든 소켓은 여기서 파생이 되고 Select() 메쏘드로 Thread 상에서 관리 되어야 한다.
namespace Com.Bc.Lib
{
    namespace Ing
    {
        public class NetSocket : Socket
        {
            /// <summary>
            /// Set by Init and cleared by Release; while it is true, further Init calls do nothing.
            /// </summary>
            static bool g_BoolSocketInit = false;


            static NetSocketThread g_SockThread = null;

            /// <summary>
            /// Shared by all NetSocket instances in the process. The add and remove methods lock
            /// the list object itself, so any code that iterates it must take the same lock.
            /// </summary>
            public static ArrayList g_SelectReadList = new ArrayList();

            /// <summary>
            /// Copied into ReceiveTimeout when a socket is accepted or connected, so changing it
            /// affects only sockets set up afterwards.
            /// </summary>
            public static int g_NetSocketReceiveTimeout = 300; // milli second


            static bool IsSockInit
            {
                get { return g_BoolSocketInit; }
            }

            /// <summary>
            /// Set to LISTENER by Listen, SERVER by Accept and CLIENT by Connect; Close resets it
            /// to UNKNWON.
            /// </summary>
            public EnumNetSocketKind m_NetSocketKind = EnumNetSocketKind.UNKNWON;

            /// <summary>
            /// True from construction until Close runs.
            /// </summary>
            bool m_BoolCreated = false;
            public bool IsCreated { get { return m_BoolCreated; } }

            public NetSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType) : base(addressFamily, socketType, protocolType)
            {
                m_BoolCreated = true;
            }

            ~NetSocket()
            {
            }

            /// <summary>
            /// Net socket 을 초기화 한다.
            /// </summary>
            /// <param name="selectTimeoutMicroSec">Select thread 의 구동 시간</param>


            public static void Init(int selectTimeoutMicroSec)
            {
                if (!g_BoolSocketInit)
                {
                    g_SockThread = new NetSocketThread();

                    NetSocketThreadParam param = new NetSocketThreadParam();

                    param.m_SelectTimeout = selectTimeoutMicroSec;

                    g_SockThread.ThreadStart(param);

                    g_BoolSocketInit = true;
                }
            } // Init
            

            public static void Release()
            {
                // Clearing the flag afterwards lets a later Init create and start a new thread.
                g_SockThread.ThreadStop();

                g_BoolSocketInit = false;
            } // Release

            public static void AddSocketIntoSelectReadList(NetSocket Socket)
            {
                // The lock is taken before the try, so the finally releases it only when it was
                // actually acquired. Any exception from Add is swallowed.
                Monitor.Enter(g_SelectReadList);

                try
                {
                    g_SelectReadList.Add(Socket);
                }
                catch
                {

                }
                finally
                {
                    Monitor.Exit(g_SelectReadList);
                }
            }

            public static void RemoveSocketIntoSelectReadList(NetSocket Socket)
            {
                Monitor.Enter(g_SelectReadList);

                try
                {
                    // ArrayList.Remove ignores an item that is not in the list, so closing a
                    // socket that was never registered is harmless.
                    g_SelectReadList.Remove(Socket);
                }
                catch
                {
                }
                finally
                {
                    Monitor.Exit(g_SelectReadList);
                }
            }
        
            public void Listen(int backLog, IPEndPoint endPoint)
            {
                // The socket must be bound before it can listen, and it is registered only after
                // it is listening.
                Bind(endPoint);
                base.Listen(backLog);
                m_NetSocketKind = EnumNetSocketKind.LISTENER;

                AddSocketIntoSelectReadList(this);
            }
            // ---------------------------------
            // Listen
            // 공유기(라우터)가 없는 환경이라면 ip 환경에 모두 허용, 192.168.0.x 할 경우 무선 공유기에서 서버 프로그램을 허용해줘야한다.
            public void Listen(int backLog, int port)
            {
                // IPAddress.Any binds the port on every local interface.
                Listen(backLog, new IPEndPoint(IPAddress.Any, port));
            }

            public System.Net.Sockets.Socket Accept()
            {
                return null;
            }

            /// <summary>
            /// Accepts the connection directly into a new object of socketType. If socketType does
            /// not derive from NetSocket, the cast below throws after the instance is created.
            /// </summary>
            public object Accept(Type socketType)
            {
                // 기본 생성자가 없는 형식(NetSocket 자체 등)은 listener 와 같은 주소/소켓/프로토콜로 만든다.
                Object obj = (socketType.GetConstructor(Type.EmptyTypes) != null) ? Activator.CreateInstance(socketType)
                    : Activator.CreateInstance(socketType, AddressFamily, SocketType, ProtocolType);

                NetSocket remoteSocket = (NetSocket)obj;

                // 연결을 socketType(NetSocket 파생)의 새 객체에 바로 받는다.
                SocketAsyncEventArgs args = new SocketAsyncEventArgs();
                ManualResetEvent completed = new ManualResetEvent(false);
                args.AcceptSocket = remoteSocket;
                args.Completed += (sender, e) => completed.Set();
                // AcceptAsync returns false when it finishes synchronously and then does not raise
                // Completed, so the wait happens only when it returns true. Either way,
                // args.SocketError holds the result.
                if (AcceptAsync(args)) completed.WaitOne();
                // Reports the failure as a SocketException carrying the native error code.
                if (args.SocketError != SocketError.Success) throw new SocketException((int)args.SocketError);

                remoteSocket.m_NetSocketKind = EnumNetSocketKind.SERVER;

                remoteSocket.ReceiveTimeout = g_NetSocketReceiveTimeout;

                AddSocketIntoSelectReadList(remoteSocket);

                // Returns the same object as remoteSocket, typed as object, so the caller casts it
                // to socketType.
                return obj;
            }
            //-------------------------------------------------------
            // Client
            //-------------------------------------------------------

            public void Connect(EndPoint remoteEP)
            {
                base.Connect(remoteEP);

                // The socket is registered only when base.Connect leaves it connected.
                if (Connected)
                {
                    m_NetSocketKind = EnumNetSocketKind.CLIENT;

                    ReceiveTimeout = g_NetSocketReceiveTimeout;

                    AddSocketIntoSelectReadList(this);
                }
            } // Connect

            public void Connect(IPAddress address, int port)
            {
                base.Connect(address, port);

                if (Connected)
                {
                    m_NetSocketKind = EnumNetSocketKind.CLIENT;
                    ReceiveTimeout = g_NetSocketReceiveTimeout;
                    AddSocketIntoSelectReadList(this);
                }
            }

            public void Connect(IPAddress[] addresses, int port)
            {
                base.Connect(addresses, port);

                if (Connected)
                {
                    m_NetSocketKind = EnumNetSocketKind.CLIENT;
                    ReceiveTimeout = g_NetSocketReceiveTimeout;

                    AddSocketIntoSelectReadList(this);
                }
            }

            public void Connect(string host, int port)
            {
                base.Connect(host, port);

                if (Connected)
                {
                    m_NetSocketKind = EnumNetSocketKind.CLIENT;
                    ReceiveTimeout = g_NetSocketReceiveTimeout;
                    AddSocketIntoSelectReadList(this);
                }
            }

            public void Close()
            {
                // Removes the socket from the shared list before the socket is closed.
                RemoveSocketIntoSelectReadList(this);

                m_NetSocketKind = EnumNetSocketKind.UNKNWON;

                m_BoolCreated = false;

                base.Close();
            }

            public void Close(int timeout)
            {
                RemoveSocketIntoSelectReadList(this);

                m_NetSocketKind =EnumNetSocketKind.UNKNWON;

                m_BoolCreated = false;

                base.Close(timeout);
            }

            //----------------------------------------------------
            // Data communication method
            //----------------------------------------------------
            private int ReadSocket(ref byte[] buffer, int size)
            {
                // Loops until exactly size bytes are in buffer. Each pass receives into szBuf at
                // index 0 and then copies the bytes to buffer at nCurRcv. For example, with size
                // 100, receiving 60 and then 40 copies to offsets 0 and 60 and returns 100. buffer
                // must hold at least size bytes.
                int nRcv = 0;

                int nCurRcv = 0;

                byte[] szBuf = new byte[size];

                int rcvTryCnt = 0;

                while(true)
                {
                    // Asks only for the bytes still missing, so the read never goes past size.
                    nRcv = size - nCurRcv;

                    try
                    {
                        nRcv = base.Receive(szBuf, nRcv, SocketFlags.None);
                    }
                    catch(SocketException )
	                {
                        // time out 발생시 ……..try 3회
                        if (++rcvTryCnt < 3)
                        {
                            // rcvTryCnt is never reset, so the third SocketException in a call
                            // returns the bytes gathered so far, which can be fewer than size. A
                            // receive timeout raises this exception.
                            continue;
                        }
                        return nCurRcv;
	                }
                    catch(System.Exception )
                    {
                        // Any other exception returns 0, dropping the count of bytes already
                        // copied.
                        return 0;
                    }
                    if (nRcv <= 0)
                    {
                        // Zero means the peer closed the connection. This returns that value, not
                        // nCurRcv, even after partial data.
                        return nRcv;
                    }
                    Buffer.BlockCopy(szBuf, 0, buffer, nCurRcv, nRcv);

                    nCurRcv += nRcv;
                    if (nCurRcv >= size)
                        break;
                } // while
                return nCurRcv;
            } // ReadSocket


            // Method overoading
            // Connect, Accept 의 경우 Listen Socket 이 받게 된다. ///
            public virtual void OnAccept()
            {
            }

            /// <summary>
            /// Empty here; derived socket types override it.
            /// </summary>
            public virtual void OnReceive()
            {
            }
        } // class NetSocket
    } // namespace Ing
} // namespace Com.Bc.Lib
