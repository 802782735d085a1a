using System.Text;
using Com.Bc.Lib;
using Com.Bc.Lib.Msg;
using Xunit;

namespace ScreenRecord.Tests
{
    public class TestMsg : GeneralMsgFrame
    {
        public string Name;
        public int Count;
    }

    public class MsgFrameTest
    {
        static TestMsg NewMsg(string name, int count)
        {
            TestMsg msg = new TestMsg();
            msg.Name = name;
            msg.Count = count;
            return msg;
        }

        [Fact]
        public void FrameRoundTrips()
        {
            byte[] raw = NewMsg("상담원", 7).GetMsgByte();
            string text = Encoding.UTF8.GetString(raw);
            Assert.StartsWith("FFFFFFFF" + (raw.Length - 24).ToString("D8"), text);
            Assert.EndsWith("FEFEFEFE", text);

            TestMsg back = (TestMsg)GeneralMsgFrame.GetObject(raw, typeof(TestMsg));
            Assert.Equal("상담원", back.Name);
            Assert.Equal(7, back.Count);
            raw[9] = (byte)'9';
            Assert.Null(GeneralMsgFrame.GetObject(raw, typeof(TestMsg)));
        }

        [Fact]
        public void BufferTakesOutWholeFrames()
        {
            byte[] first = NewMsg("a", 1).GetMsgByte();
            byte[] second = NewMsg("b", 2).GetMsgByte();
            GeneralMsgFrameBuffer buffer = new GeneralMsgFrameBuffer(4096);
            Assert.True(buffer.AddData(ref first, first.Length));
            Assert.True(buffer.AddData(ref second, second.Length));
            Assert.True(buffer.AddData(ref first, 30));

            int size = 0, frameSize = 0;
            Assert.Equal(0, (int)buffer.ExistMsg(ref size, ref frameSize));
            Assert.Equal(first.Length, frameSize);

            byte[] msg = null;
            Assert.True(buffer.GetOneMsgWithoutFrameData(ref msg));
            Assert.Equal("a", ((TestMsg)Com.Bc.Lib.Xml.XmlSerialization.LoadXml(msg, 0, msg.Length, typeof(TestMsg))).Name);
            Assert.True(buffer.GetOneMsg(ref msg, true));
            Assert.Equal(second, msg);
            Assert.True(buffer.RemoveOneMsg());
            Assert.Equal(30, buffer.UsedSize);
            Assert.Equal((int)GeneralMsgFrameBuffer.EnumError.NOT_EXIST, (int)buffer.GetOneMsg(ref msg));
        }

        [Fact]
        public void BufferReportsItsErrors()
        {
            int size = 0, frameSize = 0;
            GeneralMsgFrameBuffer buffer = new GeneralMsgFrameBuffer(4096);
            Assert.Equal((int)GeneralMsgFrameBuffer.EnumError.BUFFER_EMPTY, (int)buffer.ExistMsg(ref size, ref frameSize));

            byte[] frame = NewMsg("a", 1).GetMsgByte();
            buffer.AddData(ref frame, frame.Length - 1);
            Assert.Equal((int)GeneralMsgFrameBuffer.EnumError.NOT_EXIST, (int)buffer.ExistMsg(ref size, ref frameSize));

            byte[] bad = (byte[])frame.Clone();
            bad[0] = (byte)'X';
            buffer = new GeneralMsgFrameBuffer(4096);
            buffer.AddData(ref bad, bad.Length);
            Assert.Equal((int)GeneralMsgFrameBuffer.EnumError.INVALID_START_MSG_MARK, (int)buffer.ExistMsg(ref size, ref frameSize));

            bad = (byte[])frame.Clone();
            bad[bad.Length - 1] = (byte)'X';
            buffer = new GeneralMsgFrameBuffer(4096);
            buffer.AddData(ref bad, bad.Length);
            Assert.Equal((int)GeneralMsgFrameBuffer.EnumError.INVALID_END_MSG_MARK, (int)buffer.ExistMsg(ref size, ref frameSize));
            Assert.False(buffer.AddData(ref frame, 5000));
        }
    }
}
