using System.Collections.Generic;
using System.Text;
using Com.Bc.Lib;
using Xunit;

namespace ScreenRecord.Tests
{
    public class ByteBufferTest
    {
        [Fact]
        public void WritesAndReadsFieldsAndSplits()
        {
            byte[] buf = new byte[10];
            ByteBuffer.SetValueInt(ref buf, 0, 5, 42, true);
            ByteBuffer.SetValueString(ref buf, 5, 5, "ab   ");
            Assert.Equal(42, ByteBuffer.GetValueInt(ref buf, 0, 5));
            Assert.Equal("ab", ByteBuffer.GetValueString(ref buf, 5, 5));

            List<byte[]> parts = ByteBuffer.ByteSplit(new byte[] { 0x61, 0x00, 0x62, 0x00 }, 0, 4, 0x00);
            Assert.Equal(2, parts.Count);
            Assert.Equal(new byte[] { 0x61 }, parts[0]);
            Assert.Equal(new byte[] { 0x62 }, parts[1]);
        }

        [Fact]
        public void PadsNumbersAndTruncatesText()
        {
            byte[] buf = new byte[5];
            ByteBuffer.SetValueInt(ref buf, 0, 5, -42, true);
            Assert.Equal("-0042", Encoding.UTF8.GetString(buf));
            ByteBuffer.SetValueInt(ref buf, 0, 5, 42, false);
            Assert.Equal("   42", Encoding.UTF8.GetString(buf));
            ByteBuffer.SetValueInt(ref buf, 0, 5, 123456, true);
            Assert.Equal("12345", Encoding.UTF8.GetString(buf));

            buf = Encoding.UTF8.GetBytes("hello");
            ByteBuffer.SetValueString(ref buf, 0, 5, "ab");
            Assert.Equal("abllo", Encoding.UTF8.GetString(buf));
            buf = Encoding.UTF8.GetBytes("     ");
            Assert.Equal(0, ByteBuffer.GetValueInt(ref buf, 0, 5));
        }

        [Fact]
        public void SplitKeepsNullsForEmptyPiecesAndClampsTheRange()
        {
            List<byte[]> parts = ByteBuffer.ByteSplit(new byte[] { 0x00, 0x61, 0x00, 0x00, 0x62 }, 0, 5, 0x00);
            Assert.Equal(4, parts.Count);
            Assert.Null(parts[0]);
            Assert.Null(parts[2]);
            Assert.Equal(new byte[] { 0x62 }, parts[3]);

            parts = ByteBuffer.ByteSplit(new byte[] { 0x61, 0x00, 0x62, 0x63 }, 2, 10, 0x00);
            Assert.Single(parts);
            Assert.Equal(new byte[] { 0x62, 0x63 }, parts[0]);
            Assert.Empty(ByteBuffer.ByteSplit(null, 0, 1, 0x00));
        }
    }
}
