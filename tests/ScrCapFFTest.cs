using System.IO;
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
    }
}
