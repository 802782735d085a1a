/*
 * Records the screen to a file by running ffmpeg as a child process that reads the DirectShow
 * device screen-capture-recorder. Start builds the command line from optional codec, frame rate,
 * bitrate, duration, crop and output size settings, launches the process and reads its stderr
 * asynchronously. Stop asks ffmpeg to quit through stdin. All state is one static process and the
 * executable path, so Start stops any earlier recording first.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ScreenCaptureLib
{
    public static class ScrCapFF
    {
        public static event EventHandler OnClose = null;
        public static event EventHandler<DataReceivedEventArgs> OnError = null;
        /// <summary>
        /// Only the setter checks that the path exists and throws FileNotFoundException otherwise;
        /// the default bare name "ffmpeg" is never checked.
        /// </summary>
        public static string FFMPEG
        {
            get
            {
                return mFFmpeg;
            }

            set
            {
                if (File.Exists(value))
                {
                    mFFmpeg = value;
                }
                else
                {
                    throw new FileNotFoundException();
                }
            }
        }

        /// <summary>
        /// A zero or negative value leaves its option out, so ffmpeg uses its own default. Returns
        /// false for an empty name or a failed start.
        /// </summary>
        public static bool Start(string fname,
            string codec = "xvid", int fps = 0, int bitrate = 0, int timeout = 0, int x = 0, int y = 0, int w = 0, int h = 0, int dw = 0, int dh = 0)
        {
            Stop();
            if (string.IsNullOrEmpty(fname))
            {
                return false;
            }
            string arg = @"-v error -y -f dshow -i video=screen-capture-recorder";
            string fpsArg = "";
            string bitrateArg = "";
            string timeoutArg = "";
            string vprop = "";
            string crop = "";
            string scale = "";
            // Any other codec string adds no -vcodec option.
            if (codec == "xvid" || codec == "x264")
            {
                vprop = string.Format(" -vcodec lib{0}", codec);
            }
            // Frame rates above 30 are dropped, not clamped.
            if (fps > 0 && fps <= 30)
            {
                fpsArg = string.Format(" -r {0}", fps);//0～30
            }
            if (bitrate > 0)
            {
                bitrateArg = string.Format(" -b {0}k", bitrate);
            }
            if (timeout > 0)
            {
                timeoutArg = string.Format(" -t {0}", timeout);
            }
            if (w > 0 && h > 0)
            {
                // For example w=640, h=480, x=10, y=20 gives " -vf crop=640:480:10:20", a 640x480
                // area with its top-left corner at (10,20).
                crop = string.Format(" -vf crop={0}:{1}:{2}:{3}", w, h, x, y);
            }
            if (dw > 0 && dh > 0)
            {
                scale = string.Format(" -s {0}x{1}", dw, dh);
            }
            // Quotes inside the name are backslash-escaped so the quoted name stays one argument.
            arg = arg + crop + fpsArg + bitrateArg + timeoutArg + scale + vprop + ' ' + "\"" + fname.Replace("\"", "\\\"") + "\"";
            mProc = new Process();
            mProc.StartInfo.FileName = mFFmpeg;
            mProc.StartInfo.Arguments = arg;
            mProc.StartInfo.UseShellExecute = false;
            mProc.StartInfo.CreateNoWindow = true;
            // Stdin stays open so Stop can send the quit command.
            mProc.StartInfo.RedirectStandardInput = true;
            mProc.StartInfo.RedirectStandardError = true;
            mProc.StartInfo.RedirectStandardOutput = false;
            if (mProc.Start() == false)
            {
                return false;
            }
            mProc.ErrorDataReceived += new DataReceivedEventHandler(OnErrorDataReceived);
            mProc.BeginErrorReadLine();
            return true;
        }
        public static void Stop()
        {
            if (mProc != null)
            {
                if (!mProc.HasExited)
                {
                    // Sending "q" lets ffmpeg finish writing the file; if it has not exited within
                    // 3000 ms, the handle is closed without waiting further.
                    mProc.StandardInput.WriteLine("q");
                    if (mProc.WaitForExit(3000))
                    {
                        mProc.WaitForExit(); // stderr 의 비동기 읽기(OnClose)가 끝날 때까지
                    }
                }
                mProc.Close();
                mProc = null;
            }
        }
        /// <summary>
        /// Frame-dropped and repeat notices are discarded. A null line marks the end of stderr and
        /// becomes OnClose. Both events are raised with a null sender.
        /// </summary>
        private static void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                if (e.Data.Contains("frame dropped"))
                {
                    return;
                }
                if (e.Data.Contains("Last message repeated"))
                {
                    return;
                }
            }
            if (e.Data != null && OnError != null)
            {
                OnError(null, e);
            }
            else if (e.Data == null && OnClose != null)
            {
                OnClose(null, null);
            }
        }
        private static string mFFmpeg = @"ffmpeg";
        private static Process mProc = null;
    }
}
