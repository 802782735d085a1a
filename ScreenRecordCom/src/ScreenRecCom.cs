using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Com.Bc.Lib.Io;
using ScreenCaptureLib;

namespace ScreenRecordCom
{
	[ComVisible(true)]
	[Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IObjectSafety
	{
		[PreserveSig]
		int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);

		[PreserveSig]
		int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);
	}

	/// <summary>
	/// 웹 페이지가 COM 으로 생성하는 화면 녹화 컨트롤
	/// </summary>
	[ComVisible(true)]
	[Guid("1bf42b64-c3f5-4ba3-a182-cc273e9bc56b")]
	[ProgId("ScreenRecordCom.ScreenRecCom")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(IScreenRecComEvent))]
	public class ScreenRecCom : IScreenRecCom, IObjectSafety
	{
		public static Logger g_Logger = new Logger(Logger.DEFAULT_LOG_LEVEL_LIMIT, Path.Combine(Path.GetTempPath(), "ScreenRecordCom"), "SCREENREC_", false);

		public event OnTest1Handler OnTest1;
		public event OnTest2Handler OnTest2;
		public event OnScrCapCloseHandler OnScrCapClose;
		public event OnScrCapErrorHandler OnScrCapError;

		private FileUploadThread m_FileUploadThread;

		private bool m_EventInvokeState = false;
		private string m_TestStringProperty;
		private string m_TestReadOnlyStringProperty;
		private int m_TestIntProperty;
		private int m_RecordType;
		private bool m_ScreenYN;
		private string m_ScreenCodec;
		private int m_ScreenFps;
		private int m_ScreenBitrate;
		private int m_ExtraSecond;
		private int m_ScreenTimeout;
		private int m_UploadUnit;

		private string m_HostIP;
		private string m_UserName;
		private string m_Password;
		private string m_FtpMode;
		private string m_Tenant;
		private string m_AgentId;
		private string m_AgentDn;
		private string m_CallId;
		private bool m_RecordSelect = true;

		private bool m_IsRecording = false;
		private string m_RecordFilePath;

		public ScreenRecCom()
		{
			ScrCapFF.OnClose += ScrCapFF_OnClose;
			ScrCapFF.OnError += ScrCapFF_OnError;

			m_FileUploadThread = new FileUploadThread();
			m_FileUploadThread.ThreadStart(null);
		}

		private void ScrCapFF_OnClose(object sender, EventArgs e)
		{
			if (m_EventInvokeState && OnScrCapClose != null)
			{
				OnScrCapClose(sender, e);
			}
		}

		private void ScrCapFF_OnError(object sender, DataReceivedEventArgs e)
		{
			if (m_EventInvokeState && OnScrCapError != null)
			{
				OnScrCapError(sender, e);
			}
		}

		#region Properties
		public bool EventInvokeState { get { return m_EventInvokeState; } set { m_EventInvokeState = value; } }

		public string Version { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }

		public string TestStringProperty { get { return m_TestStringProperty; } set { m_TestStringProperty = value; } }

		public string TestReadOnlyStringProperty { get { return m_TestReadOnlyStringProperty; } }

		public int TestIntProperty { get { return m_TestIntProperty; } set { m_TestIntProperty = value; } }

		public int RecordType { get { return m_RecordType; } set { m_RecordType = value; } }

		public bool ScreenYN { get { return m_ScreenYN; } set { m_ScreenYN = value; } }

		public string ScreenCodec { get { return m_ScreenCodec; } set { m_ScreenCodec = value; } }

		public int ScreenFps { get { return m_ScreenFps; } set { m_ScreenFps = value; } }

		public int ScreenBitrate { get { return m_ScreenBitrate; } set { m_ScreenBitrate = value; } }

		public int ExtraSecond { get { return m_ExtraSecond; } set { m_ExtraSecond = value; } }

		public int ScreenTimeout { get { return m_ScreenTimeout; } set { m_ScreenTimeout = value; } }

		public int LogLevel { get { return (int)g_Logger.LimitLogLevel; } set { g_Logger.LimitLogLevel = (EnumLogLevel)value; } }

		public int UploadUnit { get { return m_UploadUnit; } set { m_UploadUnit = value; } }
		#endregion

		#region TEST
		public bool Test1()
		{
			if (m_EventInvokeState && OnTest1 != null)
			{
				OnTest1();
			}
			return true;
		}

		public bool Test2(int val1, string val2)
		{
			if (m_EventInvokeState && OnTest2 != null)
			{
				OnTest2(val1, val2);
			}
			return true;
		}

		public bool Test3(int val1, string val2)
		{
			m_TestIntProperty = val1;
			m_TestReadOnlyStringProperty = val2;
			return true;
		}
		#endregion

		public int ScreenRecStart(String fname, String ani = "", String dnis = "", String direction = "", String codec = "", int fps = 0, int bitrate = 0, int timeout = 0, int x = 0, int y = 0, int w = 0, int h = 0, int dw = 0, int dh = 0)
		{
			g_Logger.Write(new StackTrace(true).GetFrame(0), EnumLogLevel.Debug, string.Format("ScreenRecStart - ScreenYN[{0}] File[{1}] ANI[{2}] DNIS[{3}] DIRECTION[{4}] CALLID[{5}]",
				m_ScreenYN, fname, ani, dnis, direction, m_CallId));

			if (!m_ScreenYN)
			{
				return -1;
			}

			if (string.IsNullOrEmpty(codec)) codec = m_ScreenCodec;
			if (fps == 0) fps = m_ScreenFps;
			if (bitrate == 0) bitrate = m_ScreenBitrate;
			if (timeout == 0) timeout = m_ScreenTimeout;
			if (timeout > 0) timeout += m_ExtraSecond;

			if (!ScrCapFF.Start(fname, codec, fps, bitrate, timeout, x, y, w, h, dw, dh))
			{
				g_Logger.Write(new StackTrace(true).GetFrame(0), EnumLogLevel.Error, string.Format("ScrCapFF.Start Fail - {0}", fname));
				return -1;
			}

			m_IsRecording = true;
			m_RecordFilePath = fname;
			return 0;
		}

		public int ScreenRecStop()
		{
			ScrCapFF.Stop();

			if (!m_IsRecording)
			{
				return -1;
			}
			m_IsRecording = false;

			g_Logger.Write(new StackTrace(true).GetFrame(0), EnumLogLevel.Debug, string.Format("ScreenRecStop - File[{0}] Select[{1}]", m_RecordFilePath, m_RecordSelect));

			if (m_RecordSelect)
			{
				FileUploadThreadParam param = new FileUploadThreadParam();
				param.hostIP = m_HostIP;
				param.userName = m_UserName;
				param.password = m_Password;
				param.ftpmode = m_FtpMode;
				param.Tenant = m_Tenant;
				param.AgentId = m_AgentId;
				param.AgentDn = m_AgentDn;
				param.FileName = m_RecordFilePath.Substring(m_RecordFilePath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
				param.FilePath = m_RecordFilePath;

				if (!m_FileUploadThread.InsertMdb(param, m_UploadUnit))
				{
					g_Logger.Write(new StackTrace(true).GetFrame(0), EnumLogLevel.Error, string.Format("ScreenRecStop - InsertMdb Fail : {0}", m_RecordFilePath));
				}
			}
			return 0;
		}

		public int SetVoiceRecordCallId(string callid = "")
		{
			m_CallId = callid;
			return 0;
		}

		public bool SetUserInfo(string tenant, string agentId, string agentDn)
		{
			m_Tenant = tenant;
			m_AgentId = agentId;
			m_AgentDn = agentDn;
			return true;
		}

		public bool SetFtp(string hostIP, string userName, string password, string ftpmode)
		{
			m_HostIP = hostIP;
			m_UserName = userName;
			m_Password = password;
			m_FtpMode = ftpmode;
			return true;
		}

		public int SetRecordSelect(bool select)
		{
			m_RecordSelect = select;
			return 0;
		}

		public bool DeleteScreenRecordCom()
		{
			if (m_IsRecording)
			{
				ScreenRecStop();
			}

			m_FileUploadThread.StopThread();
			m_FileUploadThread.ThreadStop();

			ScrCapFF.OnClose -= ScrCapFF_OnClose;
			ScrCapFF.OnError -= ScrCapFF_OnError;
			return true;
		}

		#region IObjectSafety
		public int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
		{
			pdwSupportedOptions = (int)ObjectSafetyFlags.SafeForScripting;
			pdwEnabledOptions = (int)ObjectSafetyFlags.SafeForScripting;
			return 0;
		}

		public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
		{
			return 0;
		}
		#endregion
	}
}
