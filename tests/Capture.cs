using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ScreenCaptureLib;

namespace ScreenRecord.Tests
{
    static class Capture
    {
        public static string NewFile(string ext)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
        }

        // a recording that ended by itself: OnClose comes at stderr's end, maybe before Mono reaps ffmpeg,
        // and the next ScrCapFF.Stop writes "q" to the closed pipe while HasExited is still false
        public static void WaitUntilReaped()
        {
            Process proc = (Process)typeof(ScrCapFF).GetField("mProc", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (proc != null)
            {
                proc.WaitForExit(5000);
            }
        }

        // codec,width,height,frame rate of the first video stream, as ffprobe reads them
        public static string Probe(string file)
        {
            ProcessStartInfo info = new ProcessStartInfo("ffprobe", "-v error -select_streams v:0 -show_entries stream=codec_name,width,height,r_frame_rate -of csv=p=0 " + file);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process p = Process.Start(info))
            {
                string text = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                return text;
            }
        }
    }
}
