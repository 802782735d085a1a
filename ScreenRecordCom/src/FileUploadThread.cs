using System;

using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.IO;
using System.Threading;
using System.Diagnostics;
using Bc = Com.Bc;

namespace ScreenRecordCom
{
	public class FileUploadThreadParam
	{
		private string _hostIP;
		private string _userName;
		private string _password;
		private string _ftpmode;
		private string _tenant;
		private string _agentId;
		private string _agentDn;
		private string _fileName;
		private string _filePath;

		public string hostIP
		{
			get { return _hostIP; }
			set { _hostIP = value; }
		}
		public string userName
		{
			get { return _userName; }
			set { _userName = value; }
		}
		public string password
		{
			get { return _password; }
			set { _password = value; }
		}
		public string ftpmode
		{
			get { return _ftpmode; }
			set { _ftpmode = value; }
		}
		public string Tenant
		{
			get { return _tenant; }
			set { _tenant = value; }
		}
		public string AgentId
		{
			get { return _agentId; }
			set { _agentId = value; }
		}
		public string AgentDn
		{
			get { return _agentDn; }
			set { _agentDn = value; }
		}
		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}
		public string FilePath
		{
			get { return _filePath; }
			set { _filePath = value; }
		}
	}

	public class FileUploadThread : Com.Bc.Lib.Thread.ThreadObject
	{
		public bool g_bStop = false;
		protected override void ThreadProc(object param)
		{
			ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Debug, string.Format("FileUploadThread Start"));

			try
			{
				int iLoopCnt = 0;

				while (!IsStopRequest)
				{
					if (iLoopCnt == 30) //30초에 한번씩 업로드
					{
						iLoopCnt = 0;
						SelectUploadScreenFileFromMdb();
					}

					iLoopCnt++;
					Sleep(1000);
				}
			}
			catch (Exception e)
			{
				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("FileUploadThread Exception - {0}", e.Message));
				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Debug, string.Format("FileUploadThread Stop"));
				return;
			}

			ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Debug, string.Format("FileUploadThread Stop"));
		}

		public void StopThread()
		{
			g_bStop = true;
		}

		public bool IsFileUse(string path)
		{
			try
			{
				FileStream fs = File.Open(path, FileMode.Open, FileAccess.Write, FileShare.None);
				fs.Close();

	            ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Verbose, string.Format("IsFileUse  false"));
				return false;
			}
			catch (Exception e)
			{
				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Verbose, string.Format("IsFileUse true - {0}", e.Message));
				return true;
			}
		}

		public bool FtpUpload(string host, string user, string pass, string tenant, string agentDn, string date, string source, string target)
		{
			try
			{
				SimpleFtp ftp = new SimpleFtp(host, user, pass);

				ftp.MakeDir(string.Format("{0}", tenant));
				ftp.MakeDir(string.Format("{0}/{1}", tenant, "SCREEN"));
				ftp.MakeDir(string.Format("{0}/{1}/{2}", tenant, "SCREEN", date));
				ftp.MakeDir(string.Format("{0}/{1}/{2}/{3}", tenant, "SCREEN", date, agentDn));

				ftp.Upload(string.Format("{0}/{1}/{2}/{3}", tenant, "SCREEN", date, agentDn), source);

				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Debug, string.Format("FtpUpload Success : {0} => {1}.", source, target));
				return true;
			}
			catch (Exception e)
			{
				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("FtpUpload Failed - {0} : {1} => {2}.", e.Message, source, target));
				return false;
			}
		}

		public bool HttpUpload(string host, string tenant, string agentDn, string date, string source, string target, int uploadunit)
		{
			try
			{
				BasicHttpBinding basicbinding = new BasicHttpBinding();
				EndpointAddress endpoint = new EndpointAddress(string.Format("http://{0}/FileWebServer/IFileService.svc", host));
				using (ChannelFactory<ScreenRecordCom.FileService.FileService> channels
					= new ChannelFactory<ScreenRecordCom.FileService.FileService>(basicbinding, endpoint))
				{
					channels.Open();
					FileService.FileService channel = channels.CreateChannel();
					if (channel == null)
					{
						ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("FileService CreateChannel Fail"));
						return false;
					}

					bool bRet = channel.CreateScreenDirectory(tenant, date, agentDn);
					if (bRet == false)
					{
						ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("CreateScreenDirectory Fail"));
						return false;
					}

					int lastIndex = 0;
					lastIndex = source.LastIndexOf('\\');
					if (lastIndex <= 0)
					{
						ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("source.LastIndexOf error"));
						return false;
					}
					string fileName = source.Substring(lastIndex + 1);

					using (FileStream stream = System.IO.File.OpenRead(source))
					{
						bool bCreate = true;
						int count = 0;
						byte[] buffer = new byte[uploadunit];

						while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
						{
							//App 강제종료일 때 true;
							if (g_bStop)
							{
								ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("ScreenFileUpload Fail because App. Stop!!"));
								return false;
							}

							if (bCreate)
							{
								bCreate = false;

								bRet = channel.ScreenFileUpload(tenant, date, agentDn, fileName, buffer, count, true);
								if (bRet == false)
								{
									ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("ScreenFileUpload Create Fail"));
									return false;
								}
								ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Verbose, string.Format("ScreenFileUpload Create -> {0}", count));
							}
							else
							{
								bRet = channel.ScreenFileUpload(tenant, date, agentDn, fileName, buffer, count, false);
								if (bRet == false)
								{
									ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("ScreenFileUpload Append Fail"));
									return false;
								}
								ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Verbose, string.Format("ScreenFileUpload Append -> {0}", count));
							}
						}
					}
					channels.Close();
				}

				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Debug, string.Format("HttpUpload Success : UNIT({0}), {1} => {2}.", uploadunit,source, target));
				return true;
			}
			catch (Exception e)
			{
				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("HttpUpload Failed - {0} : {1} => {2}.", e.Message, source, target));
				return false;
			}
		}

		public bool UploadScreenFile(string host, string user, string pass, string mode, string tenant, 
			string agentId, string agentDn, string Name, string Path, int uploadunit)
		{
			try
			{
				bool bRet = false;
				string target;
				string date = DateTime.Now.ToString("yyyyMMdd");
				target = string.Format("{0}/SCREEN/{1}/{2}/{3}", tenant, date, agentDn, Name);

				while (true)
				{
					if (IsFileUse(Path) == true)
					{
						Thread.Sleep(1 * 1000);
					}
					else
					{
						break;
					}
				}

				if (string.Compare(mode, "FTP", true) == 0)
				{
					bRet = FtpUpload(host, user, pass, tenant, agentDn, date, Path, target);
					if (bRet == true)
					{
						File.Delete(Path);
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					bRet = HttpUpload(host, tenant, agentDn, date, Path, target, uploadunit);
					if (bRet == true)
					{
						File.Delete(Path);
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			catch (Exception e)
			{
				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("UploadScreenFile Failed - {0}", e.Message));
				return false;
			}
		}

		private string GetProgramFilesx86()
		{
			if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
			{
				return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
			}
			return Environment.GetEnvironmentVariable("ProgramFiles");
		}

		public void SelectUploadScreenFileFromMdb()
		{
			try
			{
				System.Data.OleDb.OleDbConnection MDBConn = new System.Data.OleDb.OleDbConnection();

				System.Data.OleDb.OleDbCommand oCommand = new System.Data.OleDb.OleDbCommand();
				String strConn = GetProgramFilesx86() + @"\BroadCns\ScreenRecord\Screen\SCREEN_RECORD.mdb";

				MDBConn.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + strConn + ";Mode=ReadWrite;";
				MDBConn.Open();

				String strQry = string.Format("SELECT TOP 1 * FROM TB_SCREEN_RECORD WHERE DOUPLOAD = 0 ORDER BY ID");

				oCommand.Connection = MDBConn;
				oCommand.CommandText = strQry;
				oCommand.CommandType = System.Data.CommandType.Text;
				System.Data.OleDb.OleDbDataReader rs;
				rs = oCommand.ExecuteReader();

				if (rs.Read())
				{
					int iId = int.Parse(rs["ID"].ToString());
					string hostIP = rs["HOST"].ToString();
					string userName = rs["USERID"].ToString();
					string password = rs["PASS"].ToString();
					string ftpmode = rs["MODE"].ToString();
					string Tenant = rs["TENANT"].ToString();
					string AgentId = rs["AGENTID"].ToString();
					string AgentDn = rs["AGENTDN"].ToString();
					string FileName = rs["FILENAME"].ToString();
					string FilePath = rs["FILEPATH"].ToString();
					int iDoupload = int.Parse(rs["DOUPLOAD"].ToString());
					int uploadunit = int.Parse(rs["UPLOADUNIT"].ToString());

					oCommand.Dispose();

					rs.Dispose();

					MDBConn.Close();
					ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Debug, string.Format("SelectUploadScreenFileFromMdb - {0}", FileName));

					UpdateMdb(iId, 1);

					if (UploadScreenFile(hostIP,
						userName,
						password,
						ftpmode,
						Tenant,
						AgentId,
						AgentDn,
						FileName,
						FilePath,
						uploadunit) == true)
					{
						DeleteMdb(iId);
					}
					else
					{
						UpdateMdb(iId, 0);

					}
				}
				else
				{
					oCommand.Dispose();
					rs.Dispose();
					MDBConn.Close();
				}
			}
			catch (Exception e)
			{
				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("SelectUploadScreenFileFromMdb Failed - {0}", e.Message));
			}
		}

		public bool InsertMdb(FileUploadThreadParam param, int uploadunit)
		{
			try
			{
				System.Data.OleDb.OleDbConnection MDBConn = new System.Data.OleDb.OleDbConnection();

				System.Data.OleDb.OleDbCommand oCommand = new System.Data.OleDb.OleDbCommand();

				String strConn = GetProgramFilesx86() + @"\BroadCns\ScreenRecord\Screen\SCREEN_RECORD.mdb";

				MDBConn.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + strConn + ";Mode=ReadWrite;";
				MDBConn.Open();

				oCommand.Connection = MDBConn;
				oCommand.CommandText = "INSERT INTO TB_SCREEN_RECORD (HOST, USERID, PASS, [MODE], TENANT, AGENTID, AGENTDN, FILENAME, FILEPATH, DOUPLOAD, UPLOADUNIT)"
					+ " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, 0, ?)";
				string[] values = { param.hostIP, param.userName, param.password, param.ftpmode, param.Tenant, param.AgentId, param.AgentDn, param.FileName, param.FilePath };
				foreach (string value in values)
				{
					oCommand.Parameters.AddWithValue("?", value ?? "");
				}
				oCommand.Parameters.AddWithValue("?", uploadunit);
				oCommand.ExecuteNonQuery();

				oCommand.Dispose();

				MDBConn.Close();
			}
			catch (Exception e)
			{
				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("InsertMdb Exception - {0}", e.Message));
				return false;
			}
			return true;
		}

		public bool DeleteMdb(int id)
		{
			System.Data.OleDb.OleDbConnection MDBConn = new System.Data.OleDb.OleDbConnection();

			System.Data.OleDb.OleDbCommand oCommand = new System.Data.OleDb.OleDbCommand();

			try
			{
				String strConn = GetProgramFilesx86() + @"\BroadCns\ScreenRecord\Screen\SCREEN_RECORD.mdb";

				MDBConn.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + strConn + ";Mode=ReadWrite;";
				MDBConn.Open();

				oCommand.Connection = MDBConn;
				String strQry = "DELETE FROM TB_SCREEN_RECORD WHERE ID = " + id;
				oCommand.CommandText = strQry;
				oCommand.ExecuteNonQuery();

				oCommand.Dispose();

				MDBConn.Close();
			}
			catch (Exception e)
			{
				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("DeleteMdb Exception - {0}", e.Message));
				return false;
			}
			return true;
		}

		public bool UpdateMdb(int id, int doupload)
		{
			System.Data.OleDb.OleDbConnection MDBConn = new System.Data.OleDb.OleDbConnection();

			System.Data.OleDb.OleDbCommand oCommand = new System.Data.OleDb.OleDbCommand();
			
			try
			{
				String strConn = GetProgramFilesx86() + @"\BroadCns\ScreenRecord\Screen\SCREEN_RECORD.mdb";

				MDBConn.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + strConn + ";Mode=ReadWrite;";
				MDBConn.Open();

				oCommand.Connection = MDBConn;
				
				String strQry = "UPDATE TB_SCREEN_RECORD SET DOUPLOAD = " + doupload + " WHERE ID = " + id;
				oCommand.CommandText = strQry;
				
				oCommand.ExecuteNonQuery();

				oCommand.Dispose();

				MDBConn.Close();
			}
			catch (Exception e)
			{
				ScreenRecCom.g_Logger.Write(new StackTrace(true).GetFrame(0), Bc.Lib.Io.EnumLogLevel.Error, string.Format("UpdateMdb Exception - {0}", e.Message));
				return false;
			}
			return true;
		}
	}
}
