using System;
using System.IO;
using System.Net;

namespace ScreenRecordCom
{
	/// <summary>
	/// FTP 폴더 생성과 파일 업로드 (host 는 host:port 도 가능)
	/// </summary>
	public class SimpleFtp
	{
		private string m_Host;
		private string m_User;
		private string m_Pass;

		public SimpleFtp(string host, string user, string pass)
		{
			m_Host = host;
			m_User = user;
			m_Pass = pass;
		}

		private FtpWebRequest CreateRequest(string path, string method)
		{
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(string.Format("ftp://{0}/{1}", m_Host, path));
			request.Method = method;
			request.Credentials = new NetworkCredential(m_User, m_Pass);
			request.UseBinary = true;
			request.UsePassive = true;
			request.KeepAlive = false;
			return request;
		}

		// 이미 있는 폴더(550)는 오류가 아니다.
		public void MakeDir(string path)
		{
			try
			{
				using (CreateRequest(path, WebRequestMethods.Ftp.MakeDirectory).GetResponse())
				{
				}
			}
			catch (WebException e)
			{
				FtpWebResponse response = e.Response as FtpWebResponse;
				if (response == null || response.StatusCode != FtpStatusCode.ActionNotTakenFileUnavailable)
				{
					throw;
				}
			}
		}

		public void Upload(string remoteDir, string localPath)
		{
			string fileName = localPath.Substring(localPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
			FtpWebRequest request = CreateRequest(remoteDir + "/" + fileName, WebRequestMethods.Ftp.UploadFile);

			using (FileStream source = File.OpenRead(localPath))
			{
				request.ContentLength = source.Length;
				using (Stream target = request.GetRequestStream())
				{
					source.CopyTo(target);
				}
			}
			using (request.GetResponse())
			{
			}
		}
	}
}
