using System.Collections;
using System.Threading;

namespace Com.Bc.Lib.Ing
{
    public class NetSocketThreadParam
    {
        public int m_SelectTimeout; // micro second
    }

    /// <summary>
    /// NetSocket.g_SelectReadList 의 소켓을 Select() 로 감시하여
    /// LISTENER 이면 OnAccept(), 그 외에는 OnReceive() 를 호출한다.
    /// </summary>
    public class NetSocketThread : Com.Bc.Lib.Thread.ThreadObject
    {
        protected override void ThreadProc(object param)
        {
            int selectTimeout = ((NetSocketThreadParam)param).m_SelectTimeout;

            while (!IsStopRequest)
            {
                ArrayList readList;

                Monitor.Enter(NetSocket.g_SelectReadList);
                try
                {
                    readList = new ArrayList(NetSocket.g_SelectReadList);
                }
                finally
                {
                    Monitor.Exit(NetSocket.g_SelectReadList);
                }

                if (readList.Count == 0)
                {
                    Sleep(selectTimeout / 1000 + 1);
                    continue;
                }

                try
                {
                    System.Net.Sockets.Socket.Select(readList, null, null, selectTimeout);
                }
                catch
                {
                    // 선택 중에 닫힌 소켓은 다음 회차의 목록에서 빠진다.
                    Sleep(selectTimeout / 1000 + 1);
                    continue;
                }

                foreach (NetSocket socket in readList)
                {
                    try
                    {
                        if (socket.m_NetSocketKind == EnumNetSocketKind.LISTENER)
                        {
                            socket.OnAccept();
                        }
                        else
                        {
                            socket.OnReceive();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
