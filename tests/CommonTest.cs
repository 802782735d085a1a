using System;
using System.Diagnostics;
using System.IO;
using Com.Bc.Lib;
using Com.Bc.Lib.Encode;
using Com.Bc.Lib.ExtendedMethod;
using Com.Bc.Lib.Io;
using Com.Bc.Lib.Io.Security;
using Com.Bc.Lib.Msg;
using Xunit;

namespace ScreenRecord.Tests
{
    public class CommonTest
    {
        [Fact]
        public void MethodResultsConvert()
        {
            MethodResult ok = 0, warn = 5, fail = "oops";
            Assert.True(ok);
            Assert.Equal("Success", (string)ok);
            Assert.False(warn);
            Assert.Equal("Warning", warn.ToString());
            Assert.Equal(-1, (int)fail);
            Assert.Equal("oops", (string)fail);

            MethodMultiResult multi = 3;
            Assert.False(multi);
            Assert.Equal("Success", (string)multi);
            multi = "not found";
            multi.AddErrorMessage("second");
            Assert.Equal(-1, (int)multi);
            Assert.Equal("not found", multi.ToString());
            Assert.True(new MethodMultiResult());
        }

        [Fact]
        public void VersionsCompareByValue()
        {
            MsgVersion v = new MsgVersion(1, 2, 3, 4);
            Assert.Equal("1.2.3.4", v.ToString());
            Assert.True(v == new MsgVersion(1, 2, 3, 4));
            Assert.True(v != new MsgVersion(1, 2, 3, 5));
            Assert.False(v == null);
            Assert.False(v.Equals("1.2.3.4"));
        }

        [Fact]
        public void EnumStringValues()
        {
            Assert.Equal("REQ", GeneralMsgFrame.EnumGeneralMsgType.REQUEST.GetStringValue());
            Assert.Equal(GeneralMsgFrame.EnumGeneralMsgType.NOTIFY, GeneralMsgFrame.EnumGeneralMsgType.REQUEST.GetEumValue("ntf", true));
            Assert.False(GeneralMsgFrame.EnumGeneralMsgType.REQUEST.IsStringValue("XXX"));
            Assert.Equal(0, GeneralMsgFrame.EnumGeneralMsgType.EVENT.CompareStringValue("EVT"));
        }

        [Fact]
        public void LoggerWritesAtOrAboveItsLimitOnly()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Logger logger = new Logger(EnumLogLevel.LL_ERR_1, dir, "T_", true);
            Assert.True(logger.Write(EnumLogLevel.LL_ERR_0, "above", "key"));
            Assert.True(logger.Write(EnumLogLevel.LL_RPT_0, "below"));
            logger.IsFileOpenContinue = true;
            Assert.True(logger.Write(new StackFrame(0, true), EnumLogLevel.LL_ERR_1, "framed"));
            logger.IsFileOpenContinue = false;

            string[] files = Directory.GetFiles(dir);
            Assert.Single(files);
            Assert.Matches(@"T_\d{8}_\d{2}\.log$", files[0]);
            string text = File.ReadAllText(files[0]);
            Assert.Contains("[E0]", text);
            Assert.Contains("[key] : above", text);
            Assert.Contains("LoggerWritesAtOrAboveItsLimitOnly] framed", text);
            Assert.DoesNotContain("below", text);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Md5Base64AndFolders()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", SecurityMd5.GetMd5Hash("abc"));
            Assert.True(SecurityMd5.VerifyMd5Hash("abc", "900150983CD24FB0D6963F7D28E17F72"));
            Assert.Equal("7ZWc6riA", Base64Encoding.Base64EncodeFromUtf8("한글"));
            Assert.Equal("한글", Base64Encoding.Base64DecodeToUtf8("7ZWc6riA"));

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.False(FileUtil.CheckDirectory(dir));
            Assert.True(FileUtil.CheckDirectory(dir, true));
            Directory.Delete(dir);
            Assert.Equal("a/b/", FileUtil.CheckEndSlashFromPath("a/b", true));
            Assert.Equal("C:\\work", FileUtil.CheckEndSlashFromPath("C:\\work\\"));
            Assert.Null(FileUtil.CheckEndSlashFromPath(" "));
        }
    }
}
