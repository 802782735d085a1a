using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ScreenCaptureLib;
using Xunit;

namespace ScreenRecord.Tests
{
    public class ScrCapFFTest
    {
        [Fact]
        public void RefusesAnEmptyFileNameAndAMissingProgram()
        {
            Assert.False(ScrCapFF.Start(""));
            Assert.Throws<FileNotFoundException>(() => ScrCapFF.FFMPEG = "/no/such/ffmpeg");
            Assert.Equal("ffmpeg", ScrCapFF.FFMPEG);
        }

        static List<string> Record(string file, int w, int h, int dw, int dh)
        {
            List<string> errors = new List<string>();
            ManualResetEvent closed = new ManualResetEvent(false);
            EventHandler onClose = (s, e) => closed.Set();
            EventHandler<DataReceivedEventArgs> onError = (s, e) => errors.Add(e.Data);
            ScrCapFF.OnClose += onClose;
            ScrCapFF.OnError += onError;
            try
            {
                Assert.True(ScrCapFF.Start(file, "x264", 10, 0, 1, 8, 8, w, h, dw, dh));
                Assert.True(closed.WaitOne(10000));
                Capture.WaitUntilReaped();
            }
            finally
            {
                ScrCapFF.OnClose -= onClose;
                ScrCapFF.OnError -= onError;
            }
            return errors;
        }

        [Fact]
        public void RecordsACropAndScaleForItsTimeLimit()
        {
            string file = Capture.NewFile(".mp4");
            Assert.Empty(Record(file, 320, 240, 200, 150));
            Assert.Equal("h264,200,150,10/1", Capture.Probe(file));
            File.Delete(file);
        }

        [Fact]
        public void ReportsErrorLinesThenClose()
        {
            List<string> errors = Record("/no/such/dir/rec.mp4", 0, 0, 0, 0);
            Assert.Contains(errors, line => line.Contains("/no/such/dir/rec.mp4"));
        }
    }
}
