using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using Com.Bc.Lib.Io;
using ScreenRecordCom;
using Xunit;

namespace ScreenRecord.Tests
{
    public class ScreenRecComTest : IDisposable
    {
        readonly ScreenRecCom m_Rec = new ScreenRecCom();
        readonly ManualResetEvent m_Closed = new ManualResetEvent(false);
        readonly string m_File = Capture.NewFile(".mp4");

        public ScreenRecComTest()
        {
            m_Rec.OnScrCapClose += (s, e) => m_Closed.Set();
            m_Rec.EventInvokeState = true;
            // the queue insert meets OleDb, which Mono lacks: these recordings are not selected
            m_Rec.SetRecordSelect(false);
        }

        public void Dispose()
        {
            m_Rec.DeleteScreenRecordCom();
            File.Delete(m_File);
        }

        [Fact]
        public void RecordsUntilStopped()
        {
            m_Rec.ScreenYN = true;
            m_Rec.ScreenCodec = "x264";
            Assert.Equal(0, m_Rec.ScreenRecStart(m_File, "01012345678", "5001", "IN"));
            Thread.Sleep(1500);
            Assert.Equal(0, m_Rec.ScreenRecStop());
            // raised before ScreenRecStop returns
            Assert.True(m_Closed.WaitOne(0));
            Assert.True(new FileInfo(m_File).Length > 0);
            Assert.Equal(-1, m_Rec.ScreenRecStop());
        }

        [Fact]
        public void RecordsNothingWhenScreenYNIsOff()
        {
            Assert.Equal(-1, m_Rec.ScreenRecStart(m_File));
            Assert.Equal(-1, m_Rec.ScreenRecStop());
            Assert.False(File.Exists(m_File));
        }

        [Fact]
        public void FallsBackToTheProperties()
        {
            m_Rec.ScreenYN = true;
            m_Rec.ScreenCodec = "x264";
            m_Rec.ScreenFps = 5;
            m_Rec.ScreenTimeout = 1;
            m_Rec.ExtraSecond = 1;
            Assert.Equal(0, m_Rec.ScreenRecStart(m_File, w: 320, h: 240, dw: 160, dh: 120));
            Assert.True(m_Closed.WaitOne(10000));
            Capture.WaitUntilReaped();
            Assert.Equal("h264,160,120,5/1", Capture.Probe(m_File));
        }

        [Fact]
        public void TestMethodsRaiseEventsOnlyWhileInvokeStateIsOn()
        {
            List<string> raised = new List<string>();
            m_Rec.OnTest1 += () => raised.Add("1");
            m_Rec.OnTest2 += (i, s) => raised.Add(i + s);
            m_Rec.EventInvokeState = false;
            Assert.True(m_Rec.Test1());
            Assert.True(m_Rec.Test2(7, "x"));
            Assert.Empty(raised);

            m_Rec.EventInvokeState = true;
            m_Rec.Test1();
            m_Rec.Test2(7, "x");
            Assert.Equal(new[] { "1", "7x" }, raised);
            Assert.True(m_Rec.Test3(9, "y"));
            Assert.Equal(9, m_Rec.TestIntProperty);
            Assert.Equal("y", m_Rec.TestReadOnlyStringProperty);
        }

        [Fact]
        public void EachMemberHasItsOwnDispatchId()
        {
            int[] ids = typeof(IScreenRecCom).GetMembers().Select(m => m.GetCustomAttribute<DispIdAttribute>()).Where(a => a != null).Select(a => a.Value).ToArray();
            Assert.Equal(ids.Length, ids.Distinct().Count());
        }

        static string LogText()
        {
            // today's file: the names carry the date
            string file = Directory.GetFiles(ScreenRecCom.g_Logger.LogFileBaseDirectory.TrimEnd('\\')).OrderBy(f => f).LastOrDefault();
            return file == null ? "" : File.ReadAllText(file);
        }

        [Fact]
        public void SettingsReachTheLog()
        {
            Assert.Equal("1.0.0.0", m_Rec.Version);
            m_Rec.SetVoiceRecordCallId("CALL-7");
            m_Rec.ScreenRecStart(m_File, "01012345678", "5001", "IN");
            Assert.Contains("ANI[01012345678] DNIS[5001] DIRECTION[IN] CALLID[CALL-7]", LogText());

            m_Rec.LogLevel = (int)EnumLogLevel.LL_ERR_2;
            m_Rec.SetVoiceRecordCallId("CALL-8");
            m_Rec.ScreenRecStart(m_File);
            m_Rec.LogLevel = (int)Logger.DEFAULT_LOG_LEVEL_LIMIT;
            Assert.DoesNotContain("CALL-8", LogText());
        }

        [Fact]
        public void DeleteEndsTheUploadThread()
        {
            int stops = Regex.Matches(LogText(), "FileUploadThread Stop").Count;
            Assert.True(m_Rec.DeleteScreenRecordCom());
            Assert.Equal(stops + 1, Regex.Matches(LogText(), "FileUploadThread Stop").Count);
        }
    }
}
