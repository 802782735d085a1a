/*
 * Declares the COM-facing contract of the screen recorder: an IDispatch event interface, a
 * matching set of delegates, the main IDispatch control interface with recording settings and
 * commands, and a flags enum of object-safety options. Each event method in IScreenRecComEvent has
 * a delegate with the same parameter list, so a .NET handler of that delegate type can be
 * forwarded to the COM event with the same arguments. Script and other late-bound callers reach
 * every member through its fixed Guid and DispId values, so those values are part of the binary
 * contract.
 */
using System;
using System.Runtime.InteropServices;


namespace ScreenRecordCom
{
    #region ---------------------------------------------------------------------------
    #region Interface IScreenRecComEvent

    /// <summary>
    /// The fixed Guid and IDispatch type let script hosts bind to this event interface by
    /// identifier rather than by vtable layout.
    /// </summary>
    [Guid("293149e3-cf81-4a23-a29a-0d71186632cb")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IScreenRecComEvent
    {
        /// <summary>
        /// Late-bound clients may cache these DispId values, so each one must stay unique within
        /// the interface and keep its value when members are edited.
        /// </summary>
        [DispId(1627455488)]
        void OnTest1();

        [DispId(1627521024)]
        void OnTest2(int val1, string val2);

        [DispId(1627586560)]
        void OnScrCapClose(object sender, EventArgs e);

        /// <summary>
        /// DataReceivedEventArgs is the System.Diagnostics type that carries one line of text in
        /// its Data property, so handlers receive the error text that way.
        /// </summary>
        [DispId(1627652096)]
        void OnScrCapError(object sender, System.Diagnostics.DataReceivedEventArgs e);

    }
    #endregion Interface IScreenRecComEvent
    #endregion ---------------------------------------------------------------------------

    #region ---------------------------------------------------------------------------
    #region Delegate OnTest1Handler

    /// <summary>
    /// Marking the delegate ComVisible(false) leaves it out of the type library, so COM clients see
    /// this event only through IScreenRecComEvent.
    /// </summary>
    [ComVisible(false)]
    public delegate void OnTest1Handler();

    #endregion Delegate OnTest1Handler
    #endregion ---------------------------------------------------------------------------
    #region ---------------------------------------------------------------------------
    #region Delegate OnTest2Handler

    [ComVisible(false)]
    public delegate void OnTest2Handler(int intVal, string stringVal);

    #endregion Delegate OnTest2Handler
    #endregion ---------------------------------------------------------------------------
    #region ---------------------------------------------------------------------------
    #region Delegate OnScrCapCloseHandler

    [ComVisible(false)]
    public delegate void OnScrCapCloseHandler(object sender, EventArgs e);

    #endregion Delegate OnScrCapCloseHandler
    #endregion ---------------------------------------------------------------------------
    #region ---------------------------------------------------------------------------
    #region Delegate OnScrCapErrorHandler

    [ComVisible(false)]
    public delegate void OnScrCapErrorHandler(object sender, System.Diagnostics.DataReceivedEventArgs e);

    #endregion Delegate OnScrCapErrorHandler
    #endregion ---------------------------------------------------------------------------
    #region ---------------------------------------------------------------------------

    /// <summary>
    /// The IDispatch interface type means every property and method below is called by DispId, so
    /// reordering members does not break callers while changing a DispId does.
    /// </summary>
    [Guid("2801a72c-aaca-4366-8331-d8851067d014")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IScreenRecCom
    {
        #region TEST

        [DispId(285212672)]
        bool EventInvokeState
        {
            get;
            set;
        }

        [DispId(285278208)]
        string Version
        {
            // The getter explicitly returns a BSTR, the string type that dispatch callers expect.
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(553779200)]
        string TestStringProperty
        {
            get;
            set;
        }

        [DispId(285343744)]
        string TestReadOnlyStringProperty
        {
            get;
        }

        [DispId(553844736)]
        int TestIntProperty
        {
            get;
            set;
        }
        #endregion

        [DispId(553910272)]
        int RecordType
        {
            get;
            set;
        }

        // 녹화여부
        [DispId(553975808)]
        bool ScreenYN
        {
            get;
            set;
        }

        // 코덱종류
        [DispId(554041344)]
        string ScreenCodec
        {
            get;
            set;
        }

        // 매초 glab 수
        [DispId(554106880)]
        int ScreenFps
        {
            get;
            set;
        }

        // 비트레이트
        [DispId(554172416)]
        int ScreenBitrate
        {
            get;
            set;
        }

        // 여분시간
        [DispId(554237952)]
        int ExtraSecond
        {
            get;
            set;
        }

        // timeout seconds
        [DispId(554696704)]
        int ScreenTimeout
        {
            get;
            set;
        }

        [DispId(555745280)]
        int LogLevel
        {
            get;
            set;
        }

        // 분할 업로드 시간
        [DispId(556793856)]
        int UploadUnit
        {
            get;
            set;
        }

        #region TEST
        [DispId(822149120)]
        bool Test1();

        [DispId(822214656)]
        bool Test2(int val1, string val2);

        [DispId(822280192)]
        bool Test3(int val1, string val2);

        #endregion

        /// <summary>
        /// The optional parameters with default values are exported as optional arguments, so a
        /// script caller may pass only fname and omit any trailing arguments.
        /// </summary>
        [DispId(822345728)]
        int ScreenRecStart(String fname, String ani = "", String dnis = "", String direction = "", String codec = "", int fps = 0, int bitrate = 0, int timeout = 0, int x = 0, int y = 0, int w = 0, int h = 0, int dw = 0, int dh = 0);

        [DispId(822411264)]
        int ScreenRecStop();

        [DispId(822476800)]
        int SetVoiceRecordCallId(string callid = "");

        [DispId(822542336)]
        bool SetUserInfo(string tenant, string agentId, string agentDn);

        [DispId(822607872)]
        bool SetFtp(string hostIP, string userName, string password, string ftpmode);

        [DispId(822673408)]
        int SetRecordSelect(bool select);

        [DispId(823132160)]
        bool DeleteScreenRecordCom();
    }

    #endregion
    #region ---------------------------------------------------------------------------

    /// <summary>
    /// Each named value is a distinct bit, so options combine with bitwise OR and are tested with
    /// bitwise AND.
    /// </summary>
    [Flags]
    public enum ObjectSafetyFlags
    {
        INTERFACESAFE_FOR_UNTRUSTED_CALLER = 1,
        INTERFACESAFE_FOR_UNTRUSTED_DATA = 2,
        INTERFACE_USES_DISPEX = 4,
        INTERFACE_USES_SECURITY_MANAGER = 8,
        /// <summary>
        /// SafeForScripting combines the data flag (2) and the caller flag (1) into the value 3, so
        /// a single value declares both options.
        /// </summary>
        SafeForScripting = INTERFACESAFE_FOR_UNTRUSTED_DATA | INTERFACESAFE_FOR_UNTRUSTED_CALLER,
    }
    #endregion ---------------------------------------------------------------------------
}
