using System;
using System.IO;
using System.Threading;
using ScreenRecordCom;

namespace ScreenRecordExample
{
	/// <summary>
	/// Host example: does the web page's part. Creates the control, hooks its events, sets it up and records.
	/// Usage: ScreenRecordExample.exe FILE SECONDS
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("usage: ScreenRecordExample FILE SECONDS");
				return 1;
			}

			ScreenRecCom rec = new ScreenRecCom();
			rec.OnScrCapClose += (sender, e) => Console.WriteLine("OnScrCapClose");
			rec.OnScrCapError += (sender, e) => Console.WriteLine("OnScrCapError: " + e.Data);
			rec.EventInvokeState = true;
			rec.ScreenYN = true;
			rec.ScreenCodec = "x264";
			rec.ScreenFps = 10;
			rec.SetUserInfo("TENANT1", "agent01", "5001");
			rec.SetFtp("127.0.0.1:2121", "user", "pass", "FTP");

			Console.WriteLine("ScreenRecStart: {0}", rec.ScreenRecStart(args[0]));
			Thread.Sleep(int.Parse(args[1]) * 1000);
			Console.WriteLine("ScreenRecStop: {0}", rec.ScreenRecStop());
			Console.WriteLine("{0}: {1} bytes", args[0], File.Exists(args[0]) ? new FileInfo(args[0]).Length : 0);
			Console.WriteLine("DeleteScreenRecordCom: {0}", rec.DeleteScreenRecordCom());
			return 0;
		}
	}
}
