/*
 * Wraps one Socket for either role: a listener that accepts clients, or a connected endpoint on
 * either end. Once connected, it keeps a zero-length asynchronous receive posted as an arrival
 * signal and leaves the actual reading to the synchronous Receive overloads. Each completion is
 * routed either to the subscribed events or to the virtual OnAccept/OnReceive/OnClose hooks,
 * depending on ExecuteEventHandler. A listener tracks its accepted sockets in m_ServerSocketList:
 * SetAcceptSocket adds each one and Close removes it. Create must run before Listen or Connect,
 * which return false when no socket exists.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Collections;
using System.Collections.Generic;

namespace Com.Bc.Lib.Network
{
    public class NetAsyncSocket : IDisposable
    {
        /// <summary>
        /// Single SocketAsyncEventArgs reused for every asynchronous operation on this instance:
        /// accepts on a listener, or zero-byte receives on a connected socket. Whichever of Listen
        /// or SetRecvSocketAsyncEvtArg creates it fixes its Completed handler.
        /// </summary>
        private SocketAsyncEventArgs m_SocketAsyncEvtArg;
        private Socket m_Socket;
        /// <summary>
        /// Listener that accepted this socket; set only by SetAcceptSocket, and used by Close to
        /// unregister this instance from that listener's list.
        /// </summary>
        private NetAsyncSocket m_ListenSocket;
        private EventHandler<SocketAsyncEventArgs> m_AcceptEventHandler;
        private EventHandler<SocketAsyncEventArgs> m_ReceiveEventHandler;
        private EventHandler<SocketAsyncEventArgs> m_CloseEventHandler;

        /// <summary>
        /// Accepted sockets registered by SetAcceptSocket on this listener instance; the Add,
        /// Remove and snapshot methods take m_SocketListLockObj.
        /// </summary>
        public ArrayList m_ServerSocketList = new ArrayList();
        /// <summary>
        /// When true, completions raise the On*EventHandler events; when false, they call the
        /// virtual hooks instead, never both.
        /// </summary>
        private bool m_ExecuteEventHandler = false;

        /// <summary>
        /// Connection state kept by this class, distinct from Socket.Connected; it is cleared by
        /// failed receives and by Close and decides whether another receive is posted.
        /// </summary>
        private bool m_IsConnected = false;
        /// <summary>
        /// Set when a receive returns zero bytes or fails with a reset or disposal;
        /// IoEventArg_Completed raises the close notification only when this is set.
        /// </summary>
        private bool m_IsPeerClose = false;
        /// <summary>
        /// Serializes the synchronous Receive and Send calls on this socket against each other.
        /// </summary>
        private object m_LockObj = new Object();
        private object m_SocketListLockObj = new Object();

        public Socket Socket
        {
            get { return m_Socket; }
        }

        public int ReceiveBufferSize
        {
            get { return ((m_Socket != null) ? m_Socket.ReceiveBufferSize : 0); }
            set { if (m_Socket != null) m_Socket.ReceiveBufferSize = value;  }
        }

        public int SendBufferSize
        {
            get { return ((m_Socket != null) ? m_Socket.SendBufferSize : 0); }
            set { if (m_Socket != null) m_Socket.SendBufferSize = value; }
        }

        public LingerOption LingerState
        {
            get { return ((m_Socket != null) ? m_Socket.LingerState : null); }
            set { if (m_Socket != null) m_Socket.LingerState = value; }
        }

        /// <summary>
        /// The setter uses a zero linger timeout, so enabling it makes Close discard unsent data
        /// instead of waiting. The getter throws if LingerState returns null.
        /// </summary>
        public bool LingerBoolean
        {
            get { return ((m_Socket == null) ? false : m_Socket.LingerState.Enabled); }
            set { if (m_Socket != null) m_Socket.LingerState = new LingerOption(value, 0); }
        }

        public bool IsCreated
        {
            get { return m_Socket != null; }
        }

        public bool IsConnected
        {
            get { return m_Socket != null && m_Socket.Connected; }
        }

        public bool ExecuteEventHandler
        {
            get { return m_ExecuteEventHandler; }
            set { m_ExecuteEventHandler = value; }
        }
        public event EventHandler<SocketAsyncEventArgs> OnAccptEventHandler
        {
            add { m_AcceptEventHandler += value; }
            remove { m_AcceptEventHandler -= value; }
        }

        public event EventHandler<SocketAsyncEventArgs> OnReceiveEventHandler
        {
            add { m_ReceiveEventHandler += value; }
            remove { m_ReceiveEventHandler -= value; }
        }

        public event EventHandler<SocketAsyncEventArgs> OnCloseEventHandler
        {
            add { m_CloseEventHandler += value; }
            remove { m_CloseEventHandler -= value; }
        }

        public NetAsyncSocket() { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Close already nulls both fields when a socket exists, so the later blocks only release
        /// what Close left behind. The finalizer passes false and releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    Close();
                }
                catch {}
                
                // Dispose managed resources.
                if (m_SocketAsyncEvtArg != null)
                {
                    m_SocketAsyncEvtArg.Dispose();
                    m_SocketAsyncEvtArg = null;
                }

                if (m_Socket != null)
                {
                    m_Socket.Close();
                    m_Socket = null;
                }
            }
        }

        ~NetAsyncSocket()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returns false without replacing anything when a socket already exists, so a caller must
        /// Close or Release first to create a new one.
        /// </summary>
        public bool Create(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
        {
            try
            {
                if (m_Socket != null)
                {
                    return false;
                }
                else
                {
                    m_Socket = new Socket(addressFamily, socketType, protocolType);
                    m_IsPeerClose = false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the socket only when it reports Connected; in every case the field is cleared,
        /// and the event args and listener registration are left as they are.
        /// </summary>
        public void Release()
        {
            if (m_Socket != null)
            {
                if (m_Socket.Connected)
                {
                    m_Socket.Close();
                }
                m_Socket = null;
            }
        }

        /// <summary>
        /// ReuseAddress has to be set before Bind to take effect. The first AcceptAsync is posted
        /// here, and AcceptEventArg_Completed re-arms it after each completion. Any failure while
        /// binding or listening returns false.
        /// </summary>
        public bool Listen(int backLog, IPEndPoint endPoint)
        {
            try
            {
                if (m_Socket == null)
                {
                    return false;
                }

                m_Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                m_Socket.Bind(endPoint);
                m_Socket.Listen(backLog);
                if (m_SocketAsyncEvtArg == null)
                {
                    m_SocketAsyncEvtArg = new SocketAsyncEventArgs();
                    m_SocketAsyncEvtArg.Completed += AcceptEventArg_Completed;
                }
                if (!m_Socket.AcceptAsync(m_SocketAsyncEvtArg))
                    AcceptEventArg_Completed(m_Socket, m_SocketAsyncEvtArg);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool Listen(int backLog, int port)
        {
            return Listen(backLog, new IPEndPoint(IPAddress.Any, port));
        }
       
        /// <summary>
        /// Gives the shared event args a 4-byte buffer with length 0, so each ReceiveAsync
        /// completes as soon as data is available (or the peer closes) without consuming any bytes;
        /// the receive hook then reads with Receive.
        /// </summary>
        private void SetRecvSocketAsyncEvtArg()
        {
            if (m_SocketAsyncEvtArg == null)
            {
                m_SocketAsyncEvtArg = new SocketAsyncEventArgs();
                m_SocketAsyncEvtArg.Completed += IoEventArg_Completed;
            }

            if (m_SocketAsyncEvtArg.Buffer == null)
            {
                m_SocketAsyncEvtArg.SetBuffer(new byte[4], 0, 0);
            }
        }

        /// <summary>
        /// Returns a fresh list of accepted sockets whose m_IsConnected is false. The caller gets a
        /// copy, so closing those sockets, which removes them from m_ServerSocketList, does not
        /// disturb this enumeration.
        /// </summary>
        public List<NetAsyncSocket> GetDisconnectSocketList()
        {
            List<NetAsyncSocket> disconnectSocketList = new List<NetAsyncSocket>();
            lock (m_SocketListLockObj)
            {
                try
                {
                    foreach (NetAsyncSocket eachNetSocket in m_ServerSocketList)
                    {
                        if (!eachNetSocket.m_IsConnected)
                        {
                            disconnectSocketList.Add(eachNetSocket);
                        }
                    }
                }
                catch
                {
                }
                return disconnectSocketList;
            }
        }

        /// <summary>
        /// Adopts a socket produced by an accept, typically e.AcceptSocket from the accept event or
        /// OnAccept. It does nothing and returns false when this instance already owns a socket.
        /// When the new socket is connected, this instance registers with the listener and starts
        /// its receive cycle.
        /// </summary>
        public bool SetAcceptSocket(Socket newSocket, NetAsyncSocket listenSocket, bool bAutoClose = true)
        {
            bool bIsSuccess = false;
            if (m_Socket == null)
            {
                try
                {
                    m_Socket = newSocket;
                    if (m_Socket.Connected)
                    {
                        m_IsConnected = true;
                        m_ListenSocket = listenSocket;
                        m_ListenSocket.AddServerSocketList(this);
                        SetRecvSocketAsyncEvtArg();
                        if (!m_Socket.ReceiveAsync(m_SocketAsyncEvtArg))
                            IoEventArg_Completed(m_Socket, m_SocketAsyncEvtArg);
                        bIsSuccess = true;
                    }
                }
                catch
                {
                }

                // When the adopted socket is not connected or setup throws, Close shuts it down
                // and clears m_Socket, so with bAutoClose the caller must not use newSocket
                // afterwards.
                if (!bIsSuccess)
                {
                    if (bAutoClose)
                    {
                        Close();
                    }
                }
            }
            return bIsSuccess;
        }

        public void AddServerSocketList(NetAsyncSocket Socket)
        {
            lock (m_SocketListLockObj)
            {
                try
                {
                    m_ServerSocketList.Add(Socket);
                }
                catch
                {
                }
            }
        }

        public void RemoveServerSocketList(NetAsyncSocket Socket)
        {
            lock (m_SocketListLockObj)
            {
                try
                {
                    m_ServerSocketList.Remove(Socket);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Called with the accepted socket when ExecuteEventHandler is false; the override is
        /// expected to take ownership, for example via SetAcceptSocket on a new instance.
        /// </summary>
        public virtual void OnAccept(Socket socket)
        {}

        /// <summary>
        /// All Connect overloads connect synchronously, then start the zero-byte receive cycle.
        /// They return true even if the socket ends up not connected without an exception, and
        /// false only when no socket exists or Connect throws.
        /// </summary>
        public bool Connect(EndPoint remoteEP)
        {
            if (m_Socket == null)
            {
                return false;
            }
            try
            {
                m_Socket.Connect(remoteEP);
                if (m_Socket.Connected)
                {
                    m_IsConnected = true;
                    SetRecvSocketAsyncEvtArg();
                    if (!m_Socket.ReceiveAsync(m_SocketAsyncEvtArg))
                        IoEventArg_Completed(m_Socket, m_SocketAsyncEvtArg);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool Connect(IPAddress address, int port)
        {
            if (m_Socket == null)
            {
                return false;
            }
            try
            {
                m_Socket.Connect(address, port);
                if (m_Socket.Connected)
                {
                    m_IsConnected = true;
                    SetRecvSocketAsyncEvtArg();
                    if (!m_Socket.ReceiveAsync(m_SocketAsyncEvtArg))
                        IoEventArg_Completed(m_Socket, m_SocketAsyncEvtArg);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool Connect(IPAddress[] addresses, int port)
        {
            if (m_Socket == null)
            {
                return false;
            }
            try
            {
                m_Socket.Connect(addresses, port);
                if (m_Socket.Connected)
                {
                    m_IsConnected = true;
                    SetRecvSocketAsyncEvtArg();
                    if (!m_Socket.ReceiveAsync(m_SocketAsyncEvtArg))
                        IoEventArg_Completed(m_Socket, m_SocketAsyncEvtArg);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool Connect(string host, int port)
        {
            if (m_Socket == null)
            {
                return false;
            }
            try
            {
                m_Socket.Connect(host, port);
                if (m_Socket.Connected)
                {
                    m_IsConnected = true;
                    SetRecvSocketAsyncEvtArg();
                    if (!m_Socket.ReceiveAsync(m_SocketAsyncEvtArg))
                        IoEventArg_Completed(m_Socket, m_SocketAsyncEvtArg);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Blocking read. A result of 0 or less means the peer closed and marks the socket
        /// disconnected, so the next receive completion reports a close. SocketException ConnectionReset
        /// and ObjectDisposedException set the same flags, while other errors just return 0.
        /// </summary>
        public int Receive(byte[] buffer)
        {
            int iRecvLength = 0;
            try
            {
                if (m_Socket != null)
                {
                    lock (m_LockObj)
                    {
                        iRecvLength = m_Socket.Receive(buffer);
                    }
                    if (iRecvLength <= 0)
                    {
                        m_IsConnected = false;
                        m_IsPeerClose = true;
                    }
                    return iRecvLength;
                }
                else
                {
                    return 0;
                }
            }
            catch (SocketException e)
            {
                // Only ConnectionReset marks the peer as closed; any other SocketException
                // returns 0 and leaves the connection state unchanged.
                if (e.NativeErrorCode == (int)SocketError.ConnectionReset)
                {
                    m_IsConnected = false;
                    m_IsPeerClose = true;
                }
                else
                {
                }  
                return 0;
            }
            catch (ObjectDisposedException)
            {
                m_IsConnected = false;
                m_IsPeerClose = true;
            }
            catch (Exception)
            {
            }
            return 0;
        }
        
        /// <summary>
        /// Same state rules as Receive(byte[]), applied to a slice of buffer starting at offset.
        /// </summary>
        public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            int iRecvLength = 0;
            try
            {
                if (m_Socket != null)
                {
                    lock (m_LockObj)
                    {
                        iRecvLength = m_Socket.Receive(buffer, offset, size, socketFlags);
                    }
                    if (iRecvLength <= 0)
                    {
                        m_IsConnected = false;
                        m_IsPeerClose = true;
                    }
                    return iRecvLength;
                }
                else
                {                
                    return 0;
                }
            }
            catch (SocketException e)
            {
                if (e.NativeErrorCode == (int)SocketError.ConnectionReset)
                {
                    m_IsConnected = false;
                    m_IsPeerClose = true;
                }
                else
                {
                }
                return 0;
            }
            catch (ObjectDisposedException)
            {
                m_IsConnected = false;
                m_IsPeerClose = true;
            }
            catch (Exception)
            {
            }
            return 0;
        }
        
        /// <summary>
        /// Called on each zero-byte receive completion when ExecuteEventHandler is false; the
        /// override reads the pending data with Receive, which also detects a peer close.
        /// </summary>
        public virtual void OnReceive() {}
        
        /// <summary>
        /// Returns 0 when no socket exists. Exceptions from Socket.Send are not caught and reach
        /// the caller.
        /// </summary>
        public int Send(byte[] buffer)
        {
            if (m_Socket != null)
            {
                int sendLength;                
                lock (m_LockObj)
                {
                    sendLength = m_Socket.Send(buffer);
                }
                return sendLength;
            }
            else
            {
                return 0;
            }
        }
        
        public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            if (m_Socket != null)
            {
                int sendLength;
                lock (m_LockObj)
                {
                    sendLength = m_Socket.Send(buffer, offset, size, socketFlags);
                }
                return sendLength;
            }
            else
            {
                return 0;
            }           
        }

        /// <summary>
        /// Shutdown and Close each swallow their own failure, so the state reset and listener
        /// unregistration always run. Close does not raise OnClose or the close event.
        /// </summary>
        public void Close()
        {
            try
            {
                if (m_Socket != null)
                {
                    try
                    {
                        m_Socket.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception)
                    {}

                    try
                    {
                        m_Socket.Close();
                    }
                    catch (Exception)
                    {
                    }
                    m_Socket = null;
                    m_IsConnected = false;
                    if (m_SocketAsyncEvtArg != null)
                    {
                        m_SocketAsyncEvtArg.Dispose();
                        m_SocketAsyncEvtArg = null;
                    }
                }

                if (m_ListenSocket != null)
                {
                    m_ListenSocket.RemoveServerSocketList(this);
                    m_ListenSocket = null;
                }
            }
            catch
            {
            }
        }

        public virtual void OnClose()
        {}

        #region IOEventHandler

        /// <summary>
        /// Reports a successful accept through the event or OnAccept with e.AcceptSocket, then
        /// re-arms the same event args for the next client. A failed accept skips the report but
        /// still re-arms.
        /// </summary>
        public void AcceptEventArg_Completed(object sender, SocketAsyncEventArgs e)
        {
            if (e.SocketError == SocketError.Success)
            {
                try
                {
                    if (m_ExecuteEventHandler)
                    {
                        if (m_AcceptEventHandler != null)
                            m_AcceptEventHandler(this, e);
                    }
                    else
                    {
                        OnAccept(e.AcceptSocket);
                    }
                }
                catch
                {
                }
            }

            int tryCount = 0;
            while (tryCount < 100)
            {
                try
                {
                    // The reused event args must have a null AcceptSocket before the next
                    // AcceptAsync, or the accept would try to reuse the previous client socket.
                    e.AcceptSocket = null;
                    // After Close, m_Socket is null, so every attempt throws and the loop gives up
                    // after 100 tries, which ends the accept cycle.
                    if (!m_Socket.AcceptAsync(e))
                        AcceptEventArg_Completed(sender, e);
                    break;
                }
                catch
                {
                }
                tryCount++;
            }
        }

        /// <summary>
        /// Handles each zero-byte receive completion: it first lets the hook or event read the
        /// data, then decides between posting the next receive and reporting a close. The hook's
        /// own Receive calls are what set m_IsPeerClose when the peer has gone.
        /// </summary>
        private void IoEventArg_Completed(object sender, SocketAsyncEventArgs e)
        { 
            try
            {
                switch (e.LastOperation)
                {
                    case SocketAsyncOperation.Receive:
                        try
                        {
                            if (m_ExecuteEventHandler)
                            {
                                if (m_ReceiveEventHandler != null)
                                    m_ReceiveEventHandler(this, e);
                            }
                            else
                            {
                                OnReceive();
                            }
                        }
                        catch
                        {
                        }
                        break;
                    case SocketAsyncOperation.Send:
                        break;
                    default:
                        break;
                }

                // Syncs the internal flag with Socket.Connected, which is also false once Close
                // has nulled m_Socket.
                if (!IsConnected)
                {
                    m_IsConnected = false;
                }

                if (m_IsConnected)
                {
                    try
                    {
                        // Reposts the same event args, so exactly one receive is outstanding at a
                        // time per socket.
                        if (!m_Socket.ReceiveAsync(e))
                            IoEventArg_Completed(sender, e);
                    }
                    catch (SocketException exc)
                    {
                        if (exc.NativeErrorCode == (int)SocketError.ConnectionReset)
                        {
                            m_IsConnected = false;
                            m_IsPeerClose = true;
                        }
                        else
                        {

                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        m_IsConnected = false;
                        m_IsPeerClose = true;
                    }
                    catch (Exception)
                    {
                    }
                }
                else if(m_IsPeerClose)
                {
                    try
                    {
                        if (m_ExecuteEventHandler)
                        {
                            if (m_CloseEventHandler != null)
                                m_CloseEventHandler(this, e);
                        }
                        else
                        {
                            OnClose();
                        }
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
