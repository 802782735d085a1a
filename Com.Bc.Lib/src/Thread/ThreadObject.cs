namespace Com.Bc.Lib.Thread
{
    /// <summary>
    /// 파생 클래스의 ThreadProc 을 background thread 로 실행한다.
    /// ThreadStop() 은 IsStopRequest 를 세우고 thread 가 끝날 때까지 기다린다.
    /// </summary>
    public abstract class ThreadObject
    {
        private System.Threading.Thread m_Thread = null;
        private volatile bool m_IsStopRequest = false;

        public bool IsStopRequest { get { return m_IsStopRequest; } }

        public void ThreadStart(object param)
        {
            m_IsStopRequest = false;
            m_Thread = new System.Threading.Thread(ThreadProc);
            m_Thread.IsBackground = true;
            m_Thread.Start(param);
        }

        public void ThreadStop()
        {
            m_IsStopRequest = true;
            if (m_Thread != null)
            {
                m_Thread.Join();
                m_Thread = null;
            }
        }

        public void Sleep(int ms)
        {
            System.Threading.Thread.Sleep(ms);
        }

        protected abstract void ThreadProc(object param);
    }
}
